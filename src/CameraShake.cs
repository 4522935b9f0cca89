/*
 * Shakes the object for fTimeMAX seconds around the position it had when enabled, scaled by a
 * curve over time, then turns itself off.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    private float fTime = 0.0f;
    public float fTimeMAX = 10.0f;
    public float fScale = 20.0f;
    public AnimationCurve curveShakeScale;
    public Vector3 vOriginalPos;
    public Transform transSelf;

    void OnEnable() {
        fTime = 0;
        vOriginalPos = transSelf.position;
    }

    void Update() {
        fTime += Time.deltaTime;
        float t = fTime / fTimeMAX;
        float fAnimScale = curveShakeScale.Evaluate(t);
        // Each frame's offset starts again from vOriginalPos, so the shake does not drift. It is
        // scaled by frame time, fScale and the curve value.
        Vector3 v = Time.deltaTime * Random.insideUnitSphere * fScale * fAnimScale;
        transSelf.position = vOriginalPos + v;

        if (t >= 1) {
            enabled = false;
        }

    }


}
