/*
 * Controls a warning text and sound from the count passed to CurrentBlock. While active, the text
 * switches between its starting colour and cWarning every 0.25 s. Pausing mutes the sound and
 * freezes the flashing. cWarning has to be set with SetWarningColor before the flashing shows it.
 */
using UnityEngine;

public class EndWarning : MonoBehaviour {

    public DynamicText guiTXT;
    public AudioSource audioWarning;

    private bool bActive = false;
    private float fTime = 0;
    private float fTimeMAX = 0.25f;
    private bool bColor = false;
    private Color cNormal, cWarning;
    private bool bPause = false;

    // Use this for initialization
    void Start() {
        cNormal = guiTXT.color;
    }

    // Update is called once per frame
    void Update() {

        if (bActive && !bPause) {
            fTime += Time.deltaTime;
            if (fTime >= fTimeMAX) {
                // Subtracting keeps leftover time, so the flash rate does not drift with the frame
                // rate.
                fTime -= fTimeMAX;
                ChangeColor();
            }
        }
    }

    public void SetPause(bool b) {
        // When paused the volume is set to 0 and the sound is not stopped, so it carries on from
        // where it was.
        if (b)
            audioWarning.volume = 0;
        else
            audioWarning.volume = AudioMaster.GetSFX();
        bPause = b;
    }

    public void CurrentBlock(int b) {

        // Values 3 and 4 start the warning, and 5 or more stops it and restores the normal colour.
        // Values of 2 or less play the sound on loop and leave the flashing state as it is.
        if (b > 2) {
            if (b < 5) // Show warning
            {
                audioWarning.volume = AudioMaster.GetSFX();
                audioWarning.Play();
                bActive = true;
            }
            else // Back to normal
            {
                audioWarning.Stop();
                bActive = false;
                guiTXT.color = cNormal;
            }
        }
        else {
            audioWarning.volume = AudioMaster.GetSFX();
            audioWarning.Play();
            audioWarning.loop = true;
        }
    }

    void ChangeColor() {
        bColor = !bColor;

        if (bColor)
            guiTXT.color = cWarning;
        else
            guiTXT.color = cNormal;
    }

    public void SetWarningColor(Color c) {
        cWarning = c;
    }

    public void Deactive() {
        audioWarning.Stop();
        // Only this component is removed; the GameObject stays.
        Destroy(this);
    }
}
