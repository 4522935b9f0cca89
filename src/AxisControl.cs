/*
 * Turns an analog input axis into discrete presses that repeat while held. The first push past the
 * threshold fires once. Holding fires again after 0.35 s, then every 0.05 s, and letting go resets
 * the timing. CheckUp must be called once per frame, because it adds up Time.deltaTime.
 */
using UnityEngine;

public class
    AxisControl
{
    private string
        sInput = string.Empty;
    private float
        fTime;
    private bool
        bNegative;
    private float
        fMaxTimeReset = 0.35f,
        fMaxTime = 0.35f,
        fMaxTimeMin = 0.05f;
    /// <summary>
    /// -1 means idle and 1 means held past the threshold.
    /// </summary>
    private int
        iAxisState = -1;
    private float
        fMin = 0.1f,
        fMax = 0.5f;

    // CONSTRUCTOR

    public
        AxisControl(string i,
            bool nega = false)
    {
        sInput = i;
        bNegative = nega;

        // In negative mode the thresholds become -0.1 and -0.5, and the comparisons below are
        // reversed.
        if (nega)
        {
            fMin *= -1.0f;
            fMax *= -1.0f;
        }
    }

    // HELPER METHODS

    public bool
        CheckUp()
    {
        if (!bNegative)
        {
            // Values between fMin and fMax neither fire nor release. This gap keeps a shaky stick
            // from firing again and again.
            if (Input.GetAxis(sInput) > fMax && iAxisState == -1)
            {
                iAxisState = 1;

                return true;
            }
            else if (Input.GetAxis(sInput) > fMax && iAxisState == 1)
            {
                fTime += Time.deltaTime;

                if (fTime > fMaxTime)
                {
                    // Subtracting keeps the leftover time, and the first repeat changes the delay
                    // to the short interval. Example: at 0.36 s it fires, and later presses come
                    // about every 0.05 s.
                    fTime -= fMaxTime;

                    if (fMaxTime == fMaxTimeReset)
                    {
                        fMaxTime = fMaxTimeMin;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (Input.GetAxis(sInput) < fMin && iAxisState == 1)
            {
                // Going back below fMin restores the long first delay for the next hold.
                fMaxTime = fMaxTimeReset;
                fTime = 0.0f;
                iAxisState = -1;

                return false;
            }
        }
        else
        {
            if (Input.GetAxis(sInput) < fMax && iAxisState == -1)
            {
                iAxisState = 1;

                return true;
            }
            else if (Input.GetAxis(sInput) < fMax && iAxisState == 1)
            {
                fTime += Time.deltaTime;

                if (fTime > fMaxTime)
                {
                    fTime -= fMaxTime;

                    if (fMaxTime == fMaxTimeReset)
                    {
                        fMaxTime = fMaxTimeMin;
                    } 

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (Input.GetAxis(sInput) > fMin && iAxisState == 1)
            {
                fMaxTime = fMaxTimeReset;
                fTime = 0.0f;
                iAxisState = -1;

                return false;
            }
        }
        
        return false;
    }
}
