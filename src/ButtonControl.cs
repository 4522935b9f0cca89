/*
 * Animates a button's background bar by scaling only its x axis: a press opens it to full width
 * over about 0.01 s, and a release or cancel shrinks it to zero over 0.12 s. The action string is
 * reported on press or on release, depending on bActionWithDown. The full width is read from
 * transBG once, on the first enable, and the bar is then collapsed, so that capture must happen
 * before Open or Close run. KeepShowing pins the bar open, and Close checks the pin on every
 * frame.
 */
using UnityEngine;
using System.Collections;

public class ButtonControl : MonoBehaviour 
{
    private const float fTime2Open = 0.01f, fTime2Close = 0.12f;

    public string   sAction;
    public Transform transBG;

    /// <summary>
    /// Full bar width captured at first enable. Open scales up to it and Close scales down from it.
    /// </summary>
    private float fXScale;
    private bool  bKeepShowing;
    public  bool  bActionWithDown;

    private Vector3 vScaleRef;
    /// <summary>
    /// Guards the one-time capture. Without it, a later enable would read the collapsed width (x =
    /// 0) or a width partway through an animation as the full width.
    /// </summary>
    private bool bReady;

    public int iOrder;

    private void OnEnable()
    {
        if (!bReady)
        {
            vScaleRef      = transBG.localScale;
            fXScale        = vScaleRef.x;
            vScaleRef.x    = 0f;
            transBG.localScale = vScaleRef;
            bReady      = true;
        }

        if (bKeepShowing)
            StartCoroutine(Open());
    }

    public string ButtonDown()
    {
        // A close still running from the last release would shrink the bar again.
        StopAllCoroutines();
        StartCoroutine(Open());

        // With bActionWithDown false, the press returns an empty string and the action is reported
        // by ButtonUp instead.
        return bActionWithDown ? sAction : string.Empty;
    }

    public string ButtonUp()
    {
        // For "fb" and "me" the bar stays open on release, while every other action starts Close.
        // Both branches report the action only when it was not already reported on press.
        if (!sAction.Equals("fb") && !sAction.Equals("me"))
        {
            StartCoroutine(Close());

            if (!bActionWithDown)
                return sAction;
        }
        else
        {
            if (!bActionWithDown)
                return sAction;
        }

        return string.Empty;
    }

    public void ButtonCancel()
    {
        // Cancel closes the bar without returning any action. A pinned bar stays open.
        if (!bKeepShowing)
            StartCoroutine(Close());
    }

    public void KeepShowing(bool b)
    {
        // Unpinning a pinned bar runs Close when the object is active, or hides it at once when it
        // is not, since coroutines cannot start on an inactive object.
        if (!b && bKeepShowing)
        {
            if (gameObject.activeInHierarchy)
                StartCoroutine(Close());
            else
            {
                vScaleRef.x        = 0f;
                transBG.localScale = vScaleRef;
            }
        }

        // This is assigned after Close has started. StartCoroutine runs Close up to its first
        // yield at once, so Close still sees the old true value, skips its loop and zeroes the
        // width within this call.
        bKeepShowing = b;
    }

    private IEnumerator Open()
    {
        float t = 0f;

        // Example: at 60 fps, deltaTime ≈ 0.0167 s exceeds 0.01 s, so one frame draws x = 0 and
        // the next frame snaps to full width.
        while (t < fTime2Open)
        {
            vScaleRef.x        = fXScale * (t / fTime2Open);
            transBG.localScale = vScaleRef;

            t += Time.deltaTime;
            yield return null;
        }

        vScaleRef.x        = fXScale;
        transBG.localScale = vScaleRef;
    }

    private IEnumerator Close()
    {
        float t = fTime2Close;

        while (t > 0f && !bKeepShowing)
        {
            // Time is reduced before scaling, so the first frame already shrinks the bar. Example:
            // a 0.02 s frame gives 0.10 / 0.12 ≈ 83% of full width.
            t -= Time.deltaTime;

            vScaleRef.x        = fXScale * (t / fTime2Close);
            transBG.localScale = vScaleRef;

            yield return null;
        }

        // This runs both when time runs out and when a pin ends the loop early, so in both cases
        // the bar finishes at zero width.
        vScaleRef.x        = 0f;
        transBG.localScale = vScaleRef;
    }
}
