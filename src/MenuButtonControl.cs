/*
 * Drives a menu button's glow and label. On every enable the label fades in over 0.5 s and the
 * glow's x scale is reset. A press opens the glow and a release closes it unless the glow is
 * pinned. A click forwards sAction to whichever menu controller ControlCenter holds. KeepShowing
 * pins or unpins the glow, and Close checks the pin after each frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MenuButtonControl : MonoBehaviour
{
    private const float fTime2Open = 0.01f, fTime2Close = 0.12f;

    public string    sAction;
    public Text      txtButton;
    public Transform transGlow;

    private bool bKeepShowing;

    private void OnEnable()
    {
        // Glow starts collapsed on each enable, or open while pinned.
        transGlow.localScale = bKeepShowing ? Vector3.one : new Vector3(0f, 1f, 1f);
        StartCoroutine(FadeInText());
    }

    public void OnPressed()
    {
        // A pinned glow ignores presses and releases. Only KeepShowing changes it.
        if (!bKeepShowing)
            StartCoroutine(Open());
    }

    public void OnPressedUp()
    {
        if (!bKeepShowing)
            StartCoroutine(Close());
    }

    public void OnClick()
    {
        // menuCTRL takes priority when both controllers are set, and the click does nothing when
        // neither is set. SetAction runs as a coroutine on this button, so it ends early if this
        // button's object is deactivated.
        if (ControlCenter.menuCTRL != null)
            StartCoroutine(ControlCenter.menuCTRL.SetAction(sAction));
        else if (ControlCenter.gameMenuCTRL != null)
            StartCoroutine(ControlCenter.gameMenuCTRL.SetAction(sAction));
    }

    public void KeepShowing(bool b)
    {
        if (b)
        {
            if (!bKeepShowing)
                StartCoroutine(Open());
        }
        else
        {
            // Unpinning an inactive button starts nothing. The next OnEnable then finds the pin
            // false and collapses the glow.
            if (bKeepShowing && isActiveAndEnabled)
                StartCoroutine(Close());
        }

        bKeepShowing = b;
    }

    private IEnumerator Open()
    {
        float t = 0f;
        Vector3 s = Vector3.one;

        while (t < fTime2Open)
        {
            s.x = t / fTime2Open;
            transGlow.localScale = s;

            t += Time.deltaTime;
            yield return null;
        }

        transGlow.localScale = Vector3.one;
    }

    private IEnumerator Close()
    {
        float t = fTime2Close;
        Vector3 s = Vector3.one;

        // Like ButtonControl, this close is cut short by pinning, which leaves the glow to Open.
        while (t > 0f)
        {
            // Example: x starts at 1 and drops by deltaTime / 0.12 each frame, reaching 0 after
            // about 0.12 s.
            s.x = t / fTime2Close;
            transGlow.localScale = s;

            t -= Time.deltaTime;
            yield return null;

            // The pin is checked only after a yield, so at least one shrinking frame is always
            // drawn.
            if (bKeepShowing)
                yield break;
        }

        transGlow.localScale = new Vector3(0f, 1f, 1f);
    }

    private IEnumerator FadeInText()
    {
        Color clr = txtButton.color;
        clr.a = 0f;
        txtButton.color = clr;

        float t = 0f;
        float m = 0.5f;

        while (t < m)
        {
            // Alpha rises linearly over 0.5 s. The write after the loop sets it to exactly 1,
            // since the loop exits before t / m reaches 1.
            clr.a = t / m;
            txtButton.color = clr;

            t += Time.deltaTime;
            yield return null;
        }

        clr.a = 1f;
        txtButton.color = clr;
    }
}
