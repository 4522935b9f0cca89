/*
 * Moves tranSELF in world space from its Start position to vNewPos over fTimeMAX seconds, snaps it
 * exactly to the end point and then removes this component.
 */
using UnityEngine;

public class LinesComeIn : MonoBehaviour
{
    public Transform tranSELF;

    public float   fTimeMAX = 0.75f;

    private float   fTime; 
    private Vector3 vOldPos;
    public  Vector3 vNewPos;

    private void Start()
    {
        vOldPos = tranSELF.position;
    }

    private void Update()
    {
        fTime += Time.deltaTime;

        // Vector3.Lerp clamps its factor to 1, so a long final frame cannot carry the object past
        // vNewPos.
        tranSELF.position = Vector3.Lerp(vOldPos, vNewPos, fTime / fTimeMAX);

        if (fTime >= fTimeMAX)
        {
            tranSELF.position = vNewPos;
            Destroy(this);
        }
    }
}
