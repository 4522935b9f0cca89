/*
 * Fades the assigned text and image in from transparent to opaque over half a second each time
 * this object is enabled, with one coroutine per element running side by side.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShowTutorial : MonoBehaviour
{
    #region Variable

    public Text txtTut;
    public Image imgTut;

    #endregion

    #region System

    void OnEnable()
    {
        if (txtTut != null)
        {
            StartCoroutine(FadeInText());
        }

        if (imgTut != null)
        {
            StartCoroutine(FadeInImage());
        }
    }
    IEnumerator FadeInText()
    {
        Color clr = txtTut.color;

        clr.a = 0f;
        txtTut.color = clr;

        float t = 0f;
        float m = 0.5f;

        while (t < m)
        {
            // Alpha grows linearly with elapsed time, so at t = 0.25 alpha is 0.5.
            clr.a = t / m;
            txtTut.color = clr;

            t += Time.deltaTime;

            yield return null;
        }

        // The loop ends before alpha is set to exactly 1, so full opacity is forced here.
        clr.a = 1;
        txtTut.color = clr;
    }
    IEnumerator FadeInImage()
    {
        Color clr = imgTut.color;

        clr.a = 0f;
        imgTut.color = clr;

        float t = 0f;
        float m = 0.5f;

        while (t < m)
        {
            clr.a = t / m;
            imgTut.color = clr;

            t += Time.deltaTime;

            yield return null;
        }

        clr.a = 1;
        imgTut.color = clr;
    }
    #endregion
}
