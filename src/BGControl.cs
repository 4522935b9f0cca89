/*
 * Pulses the alpha of several background renderers on offset sine waves every frame. It can also
 * bring a full-screen background material forward with a fade or send it back with a fade. The
 * bReset flag asks SetColors to clear hue shifts once.
 */
using System.Collections;
using UnityEngine;

public class
    BGControl : MonoBehaviour
{
    public Renderer[]
        arrRenderParts;
    public Renderer renStatic;
    public Camera camBG;
    public Material matBG;
    private float[]
        arrTimes;
    private float
        fTime,
        fMax = 0.05f,
        fMin;
    public bool
        bReset;
    private float
        fGameOverMulti = 1.0f;

    // MONOBEHAVIOUR METHODS

    private void
        Start()
    {
        arrTimes = new float [arrRenderParts.Length];

        for (int a = 0; a < arrTimes.Length; a++)
        {
            // Random phases keep the parts from pulsing in step.
            arrTimes[a] = Random.Range(-3.0f, 3.0f);
        }

        SetColors();
    }
    private void
        Update()
    {
        fTime += Time.deltaTime;
        SetColors();
    }
    private void
        SetColors()
    {
        float v;

        for (int a = 0; a < arrRenderParts.Length; a++)
        {
            // Ranges from 0 to 2, then is halved into 0 to 1 before GetValue. Example: sin 0 gives
            // v = 1, then 0.5, which maps to 0.025.
            v = Mathf.Sin(arrTimes[a] + fTime) + 1;

            Color clr = arrRenderParts[a].material.color;

            arrRenderParts[a].material.color = new Color(clr.r, clr.g, clr.b, GetValue(v * 0.5f) * fGameOverMulti);

            if (bReset)
            {
                // Uses the current part's RGB with a fixed alpha of 15/255 for the static
                // renderer. The flag is consumed the first time this runs.
                arrRenderParts[a].material.SetFloat("_HueShift", 0.0f);
                renStatic.material.color = new Color(clr.r, clr.g, clr.b, 15 / 255.0f);
                renStatic.material.SetFloat("_HueShift", 0.0f);
                bReset = false;
            }
        }
    }

    // GET MIN-MAX LIGHT

    private float
        GetValue(float
            v)
    {
        // Maps 0 to 1 linearly onto fMin to fMax, which is 0 to 0.05 with fMin left at 0.
        v *= (fMax - fMin);
        v += fMin;

        return v;
    }

    // BG AND FG

    public void
        SetToFG(bool
            b = true,
            float t = 0.5f)
    {
        // Depth 4 draws the background camera in front and -10 draws it behind. Showing fades over
        // t, while hiding always takes 0.5 s.
        camBG.depth = (b) ? 4 : -10;
        if (b)
        {
            StartCoroutine(ShowBackground(t));
        }
        else
        {
            StartCoroutine(HideBackground());
        }
    }
    private IEnumerator
        ShowBackground(float
            m = 0.5f)
    {
        float
            t = 0.0f;
        Color
            clr = matBG.color;

        while (t < m)
        {
            // Alpha rises from 0 toward 1 over m seconds and is set to exactly 1 after the loop.
            clr.a = (t / m);
            matBG.color = clr;
            t += Time.deltaTime;
            yield return null;
        }

        clr.a = 1.0f;
        matBG.color = clr;
    }
    private IEnumerator
        HideBackground()
    {
        float
            m = 0.5f,
            t = m;
        Color
            clr = matBG.color;

        while (t > 0.0f)
        {
            clr.a = (t / m);
            matBG.color = clr;
            t -= Time.deltaTime;
            yield return null;
        }

        clr.a = 0.0f;
        matBG.color = clr;
    }
}
