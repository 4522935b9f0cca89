/*
 * Fades a text mesh in, holds it, then fades it out, and deactivates its object at the end.
 * OnEnable resets the stages, so each activation replays the effect. While fading in, the object
 * can also grow by 0.1 scale units per second, and its scale is restored when it deactivates.
 */
using UnityEngine;

public class CheerWordFX : MonoBehaviour {

    public DynamicText txtMesh;
    float fTime = 0;
    float fTimeMAX = 0;
    public float fTime2FadeIn;
    public float fTime2FadeOut;
    public float fTime2Stay;
    int iStage = 0;
    public float fAlphaMAX;
    Color clr;
    public bool bScale = true;
    Vector3 vScale = Vector3.zero;

    void OnEnable() {
        fTime = 0;
        fTimeMAX = fTime2FadeIn;
        iStage = 0;
        clr = txtMesh.color;
        clr.a = 0;
        txtMesh.color = clr;

        if (bScale)
            vScale = transform.localScale;
    }

    void Update() {
        fTime += Time.deltaTime;

        if (bScale && iStage == 0) {
            transform.localScale += Vector3.one * 0.1f * Time.deltaTime;
        }

        Stages();

        if (fTime >= fTimeMAX) {
            iStage++;
            // Stage 1 lasts fTime2Stay and stage 2 lasts fTime2FadeOut. Stage 3 ends the effect.
            fTimeMAX = iStage == 1 ? fTime2Stay : fTime2FadeOut;
            fTime = 0;
            if (iStage > 2) {
                gameObject.SetActive(false);

                if (bScale)
                    transform.localScale = vScale;
            }
        }
    }

    void Stages() {
        if (iStage == 0)  // FADE IN
        {
            // Stages runs before the stage check, so on a stage's last frame fTime can be at or
            // past fTimeMAX.
            clr.a = (fTime / fTimeMAX) * fAlphaMAX;
            txtMesh.color = clr;
        }
        else if (iStage == 2)  // FADE OUT
        {
            float fAlpha = (fTime / fTimeMAX) * fAlphaMAX;
            fAlpha = Mathf.Clamp(fAlpha, 0, fAlphaMAX);
            // The clamped value is subtracted from fAlphaMAX. With fAlphaMAX 0.8, halfway through
            // gives 0.8 - 0.4 = 0.4.
            clr.a = Mathf.Abs(fAlpha - fAlphaMAX);
            txtMesh.color = clr;
        }
    }

}
