/*
 * On every enable, resets "_Cutoff" to 0 on every renderer's material and raises it linearly to 1
 * over fTimeMAX seconds, finishing at exactly 1. Using .material gives each renderer its own
 * instance, so the shared asset is not changed.
 */
using UnityEngine;
using System.Collections;

public class ShowLines : MonoBehaviour 
{
    public Renderer[] arrLines;

    private float   fTime;
    public float fTimeMAX = .75f;

	void OnEnable ()
    {
        for (int i = 0; i < arrLines.Length; i++)
        arrLines[i].material.SetFloat("_Cutoff", 0f);

        StartCoroutine(DrawLines());
	}

    private IEnumerator DrawLines()
    {
        fTime = 0f;

        while (fTime < fTimeMAX)
        {
            fTime += Time.deltaTime;

            for (int i = 0; i < arrLines.Length; i++)
                arrLines[i].material.SetFloat("_Cutoff", fTime / fTimeMAX);

            yield return null;
        }

        for (int i = 0; i < arrLines.Length; i++)
            arrLines[i].material.SetFloat("_Cutoff", 1f);
    }
}
