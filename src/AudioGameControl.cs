/*
 * Plays the game's sound effects by number, either right away or after a delay. Start sets all
 * their volumes from the saved SFX level, with the rotate sound at half.
 */
using System.Collections;
using UnityEngine;

public class
    AudioGameControl : MonoBehaviour
{
    public AudioSource
        audioMoveHorizontal,
        audioMoveFail,
        audioRotate,
        audioSet,
        audioButton,
        audioGameOver,
        audioExplos,
        audioDefuseDoubleSpeed,
        audioIntro;

    // INITIALIZATION

    private void
        Start()
    {
        // The volume is read only once here, so a later SFX change does not reach these sources
        // until Start runs again.
        float v = AudioMaster.GetSFX();

        audioMoveHorizontal.volume = 
            audioMoveFail.volume = 
            audioSet.volume = 
            audioButton.volume = 
            audioGameOver.volume = 
            audioExplos.volume = 
            audioDefuseDoubleSpeed.volume =
            audioIntro.volume = v;
        audioRotate.volume = v * 0.5f;
    }

    // CALLBACK METHODS

    public void
        Play(int p,
            float t = 0.0f)
    {
        // Each call starts its own coroutine, so several sounds can overlap or be delayed
        // independently.
        StartCoroutine(PlayDelay(p, t));
    }
    private IEnumerator
        PlayDelay(int p,
            float t)
    {
        yield return new WaitForSeconds(t);

        // The numbers 0 to 8 follow the field order above. Any other number waits and then plays
        // nothing.
        if (p == 0)
        {
            audioMoveHorizontal.Play();
        }
        else if (p == 1)
        {
            audioMoveFail.Play();
        }
        else if (p == 2)
        {
            audioRotate.Play();
        }
        else if (p == 3)
        {
            audioSet.Play();
        }
        else if (p == 4)
        {
            audioButton.Play();
        }
        else if (p == 5)
        {
            audioGameOver.Play();
        }
        else if (p == 6)
        {
            audioExplos.Play();
        }
        else if (p == 7)
        {
            audioDefuseDoubleSpeed.Play();
        }
        else if (p == 8)
        {
            audioIntro.Play();
        }
    }
}
