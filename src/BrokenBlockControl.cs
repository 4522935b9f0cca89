/*
 * Turns a block into debris: Explode turns on each broken part and objP, unparents objP so it
 * survives, then destroys this object.
 */
using UnityEngine;

public class BrokenBlockControl : MonoBehaviour {

    public Transform[] transBrokenParts;
    public GameObject objP;
    public ParticleScript[] arrBrokenParts;

    public void Explode() {

        for (int i = 0; i < arrBrokenParts.Length; i++) {
            arrBrokenParts[i].gameObject.SetActive(true);
        }

        objP.SetActive(true);
        objP.transform.parent = null;
        Destroy(gameObject);        
    }

}
