/*
 * Lowers the camera's yaw by 90 degrees when asked, then asks GameControl for a new block once the
 * turn lands. RotateRight sets the start and target yaw. Update then moves the yaw each frame by a
 * curve value, sampled at the fraction of the turn done and scaled by SPEED and frame time. While
 * bPause is set, the turn stops where it is.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

    private float SPEED = 250;
    private float fSpeed = 2.0f;
    public bool bPause = false;

    public Transform transSelf;
    public AnimationCurve curveCamera;

    private float fOldY = 0;
    private float fTargetY = 0;
    private bool bTranslate = false;
    private float fRotYTranslate = 0.0f;

    public GameControl gameCTRL;

    void Update() {
        if (bPause) {
            return;
        }

        if (bTranslate)  // Rotate Camera to Y 90 degrees
        {
            Vector3 angles = transSelf.eulerAngles;
            // This is the fraction of the turn done. With fOldY at 90 and the target at 0, a yaw
            // of 45 gives |45-90|/90 = 0.5.
            float fNormTime = GetNormalizedTime(fOldY, fTargetY, fRotYTranslate);
            if (fNormTime >= 1.0f)  // Last frame
            {
                angles.y = fTargetY;
                bTranslate = false;
                gameCTRL.NewBlock(true);
            }
            else  // Normal frame
            {
                fSpeed = curveCamera.Evaluate(fNormTime);
                fSpeed *= SPEED * Time.deltaTime;

                fRotYTranslate += -fSpeed;
                angles.y = fRotYTranslate;
                // The clamp applies once the next step would pass the target. The next frame then
                // reads a normalized time of 1 and takes the last-frame branch.
                if (fRotYTranslate - fSpeed < fTargetY) {
                    fRotYTranslate = fTargetY;
                }
            }

            transSelf.eulerAngles = angles;
        }
    }

    // ROTATE THE CAMERA LIKE TETRIS WORLDS:
    public void RotateRight() {
        fOldY = transSelf.eulerAngles.y;
        fTargetY = fOldY - 90f;
        // Starting 0.05 into the turn makes the first normalized time slightly above 0.
        fRotYTranslate = fOldY - 0.05f;
        bTranslate = true;
    }

    public static float GetNormalizedTime(float start, float end, float time) {
        if (start < end) {
            time = (time + Mathf.Abs(start)) / 90;
        }
        else {
            time = (time - Mathf.Abs(start)) / 90;
        }

        return Mathf.Abs(time);
    }

    public static float GetDistance(float d1, float d2) {
        return Mathf.Abs(d1 - d2);
    }

    public void SetSPEED(float s) {
        SPEED = s;
    }
}
