/*
 * Pulses the glow material's alpha between 0 and 1 on a sine wave, repeating about every 3.14
 * seconds.
 */
using UnityEngine;

public class SpecialGlowFX : MonoBehaviour {

    private float fTime = 0;
    public Material matGlow;

    void Update() {
        fTime += Time.deltaTime * 2.0f;
        float f = (Mathf.Sin(fTime) + 1.0f) / 2;
        matGlow.color = new Color(0, 0, 0, f);
    }
}
