/*
 * Reveals arrLines one at a time, activating one more line per 0.02 s of play time, and plays an
 * optional sound at the SFX volume when enabled. Once every line is active, it destroys itself,
 * or, with bReset set, only disables itself so Reset can rewind it. Reset hides the lines, moves
 * transSELF and sets matLine's "_Cutoff" back to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DiagonalLineLoader : MonoBehaviour
{
    public Transform         transSELF;
    public Material          matLine;
    public GameObject[]      arrLines;
    public AudioSource       audioLine;
    public bool              bReset;

    private float fTime;
    private float fTimePerLine = 0.02f;

    private void OnEnable()
    {
        // This applies only outside build index 2 and only when transSELF is unassigned. Because
        // it writes to sharedMaterial, it affects every renderer using that material.
        if (SceneManager.GetActiveScene().buildIndex != 2 && transSELF == null)
            arrLines[0].GetComponent<Renderer>().sharedMaterial.SetFloat("_HueShift", 0f);

        if (audioLine != null)
        {
            audioLine.volume = AudioMaster.GetSFX();
            audioLine.Play();
        }
    }

    private void Update()
    {
        fTime += Time.deltaTime;

        // Example: after 0.05 s, iLine is 2, so lines 0 to 2 are active. A long frame can step
        // past the last lines, so all are shown before stopping.
        int iLine = (int)(fTime / fTimePerLine);

        for (int i = 0; i < arrLines.Length && i <= iLine; i++)
            arrLines[i].SetActive(true);

        // Example: with 4 lines at 0.02 s each, iLine reaches 4 at fTime 0.08 s, and the component
        // stops.
        if (iLine >= arrLines.Length)
        {
            if (!bReset)
                Destroy(this);
            else
                enabled = false;
        }
    }

    public void Reset(Vector3 pos)
    {
        fTime = 0f;

        for (int i = 0; i < arrLines.Length; i++)
            arrLines[i].SetActive(false);

        transSELF.localPosition = pos;
        matLine.SetFloat("_Cutoff", 0f);
    }
}
