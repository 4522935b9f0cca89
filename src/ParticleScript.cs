/*
 * A debris piece. When enabled it leaves its parent, picks a lifetime from 0.5 to 1.5 seconds, and
 * destroys its object once that time has passed.
 */
using UnityEngine;

public class ParticleScript : MonoBehaviour {

    public float fLifeTime = 0;
    private float fTime = 0;
    public Transform transSELF;
    private Vector2 vLifeRandom = new Vector2(0.5f, 1.5f);

    void OnEnable() {
        transSELF.parent = null;
        fLifeTime = Random.Range(vLifeRandom.x, vLifeRandom.y);
    }

    void Update() {

        fTime += Time.deltaTime;

        if (fTime >= fLifeTime) {
            Destroy(gameObject);
        }
    }

}
