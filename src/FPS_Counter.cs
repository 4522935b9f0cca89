/*
 * Averages the frame rate over half-second windows and draws it in a box at the top right of the
 * screen.
 */
using UnityEngine;

public class
    FPS_Counter : MonoBehaviour
{
    float
        accum = 0,
        updateInterval = 0.5f,
        timeLeft = 0.5f;
    int
        frames = 0;
    float
        fps;

    // MONOBEHAVIOUR METHODS

    private void Update()
    {
        timeLeft -= Time.deltaTime;
        // Adds each frame's rate, scaled by timeScale. Example: 30 frames at 60 fps average to 60,
        // and a timeScale of 0 reads 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeLeft <= 0.0f)
        {
            fps = accum / frames;
            timeLeft = updateInterval;

            accum = 0.0f;
            frames = 0;
        }
    }
    private void
        OnGUI()
    {
        GUI.Box(new Rect(Screen.width - 150, 10, 150, 30), "FPS: " + fps);
    }
}
