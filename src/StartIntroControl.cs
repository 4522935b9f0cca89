/*
 * Pulses the text's grey level with a sine wave: one cycle every π seconds, swinging 0.25 either
 * side of 46/255.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartIntroControl : MonoBehaviour
{
    private float fTime;
    private float fSin, fColor = 46f/255, fRadius = .25f;

    public Text txt;
	
	void Update ()
    {
        fTime += Time.deltaTime * 2;
        fSin  =  fColor + Mathf.Sin(fTime) * fRadius;

        txt.color = new Color(fSin, fSin, fSin, 1f);
	}
}
