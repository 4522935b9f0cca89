/*
 * Fades a DynamicText in from fully transparent to opaque over half a second each time the object
 * is enabled, keeping its RGB colour.
 */
using System.Collections;
using UnityEngine;

public class
    FadeInGUI : MonoBehaviour
{
    public DynamicText
        txtMesh;
    private float
        fTimeMAX = 0.5f;
    private Color
        clr;

    private void
        OnEnable()
    {
        StartCoroutine(FadeIn());
    }
    private IEnumerator
        FadeIn()
    {
        float
            t;
        clr = txtMesh.color;
        // Sets alpha to 0 before the first frame so that the text does not flash at full opacity.
        clr.a = 0.0f;
        txtMesh.color = clr;
        t = 0.0f;

        while (t < fTimeMAX)
        {
            t += Time.deltaTime;
            clr.a = (t / fTimeMAX);
            txtMesh.color = clr;
            yield return null;
        }

        // The last step can overshoot t / fTimeMAX, so alpha is set to exactly 1 here.
        clr.a = 1.0f;
        txtMesh.color = clr;
    }
}
