using UnityEngine;

/// <summary>
/// S key saves a screenshot at 8x resolution; names repeat only within the same minute.
/// </summary>
public class Screenshotter : MonoBehaviour
{
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            var name = "Screenshot_" + System.DateTime.Now.ToString("yyyyMMdd_HHmm") + ".png";
            Application.CaptureScreenshot(name, 8);
        }
	}
}
