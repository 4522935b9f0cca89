/*
 * Turns single-touch gestures into moves for GameControl. Each frame it compares the touch's world
 * position with an anchor; once the drag passes one unit along the axes the current view shows, it
 * sends left, right or down and moves the anchor to the touch, so a long drag repeats steps. A
 * release that did not drag is passed to GameControl.OnTouchEnded as a tap. DesktopInput mirrors
 * this for the mouse.
 */
using UnityEngine;

public class InputControl : MonoBehaviour
{
	public GameControl gameCTRL;
	public Camera objCAM;

	private Touch touchVar;

	private bool bDrag = false;

	private Vector3 vStartPoint;
	private Vector3 vDir;

	/// <summary>
	/// Slot 0 is the anchor the drag is measured from, and slot 1 is the latest point.
	/// </summary>
	private Vector3[] arrPoint = new Vector3[2] { Vector3.zero, Vector3.zero };
	private int iState = 0;

	// Update is called once per frame
	void Update()
	{
		TouchInput();
	}

	void DesktopInput()
	{
		if (Input.GetMouseButtonDown(0))
		{
			arrPoint[0] = objCAM.ScreenToWorldPoint(Input.mousePosition);
			arrPoint[1] = arrPoint[0];

			vStartPoint = arrPoint[0];
		}
		else if (Input.GetMouseButton(0))
		{
			arrPoint[1] = objCAM.ScreenToWorldPoint(Input.mousePosition);

			Vector2 v = Vector2.zero;

			vDir = arrPoint[0] - arrPoint[1];

			iState = gameCTRL.GetRotateInfo();

			if (iState % 2 == 0)
			{
				v = vDir;
			}
			else
			{
				v = new Vector2(vDir.z, vDir.y);
			}

			if (iState > 1)
			{
				v.x *= -1;
			}

			if (v.magnitude >= 1.0f)
			{
				v = GetNormalizedDir(v);

				if (v.x == 1.0f)
				{
					gameCTRL.InputLeft();
				}
				else if (v.x == -1.0f)
				{
					gameCTRL.InputRight();
				}
				else if (v.y == 1.0f)
				{
					gameCTRL.InputDown(false);
				}

				arrPoint[0] = arrPoint[1];

			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if ((vStartPoint - arrPoint[1]).magnitude < 0.1f)
			{
				gameCTRL.OnTouchEnded(Input.mousePosition);
			}
			else if (GameControl.bPause || GameControl.bGameOver)
			{
				gameCTRL.OnTouchEnded(Input.mousePosition);
			}
		}
	}

	void TouchInput()
	{
		if (Input.touchCount == 1)
		{
			touchVar = Input.GetTouch(0);
			if (touchVar.phase == TouchPhase.Began)
			{
				arrPoint[0] = objCAM.ScreenToWorldPoint(touchVar.position);

				arrPoint[1] = arrPoint[0];

				bDrag = false;

				vStartPoint = arrPoint[0];
			}
			else if (touchVar.phase == TouchPhase.Moved || touchVar.phase == TouchPhase.Stationary)
			{
				arrPoint[1] = objCAM.ScreenToWorldPoint(touchVar.position);

				Vector2 v = Vector2.zero;

				vDir = arrPoint[0] - arrPoint[1];

				iState = gameCTRL.GetRotateInfo();

				// Even views use world x and y, while odd views use z and y. Views 2 and 3 face
				// the opposite way, so x is negated to keep screen left and right consistent.
				if (iState % 2 == 0)
				{
					v = vDir;
				}
				else
				{
					v = new Vector2(vDir.z, vDir.y);
				}

				if (iState > 1)
				{
					v.x *= -1;
				}

				// A one-unit threshold, about one cell, so small jitters produce no move.
				if (v.magnitude >= 1.0f)
				{
					v = GetNormalizedDir(v);

					// vDir is the anchor minus the current point, so a drag to the left gives +x
					// (InputLeft) and a drag downward gives +y (InputDown). An upward drag gives y
					// = -1 and sends nothing.
					if (v.x == 1.0f)
					{
						gameCTRL.InputLeft();
					}
					else if (v.x == -1.0f)
					{
						gameCTRL.InputRight();
					}
					else if (v.y == 1.0f)
					{
						gameCTRL.InputDown(false);
					}

					arrPoint[0] = arrPoint[1];
					// Marks the touch as a drag so its release is not taken as a tap.
					bDrag = true;

				}
			}
			else if (touchVar.phase == TouchPhase.Ended)
			{
				if ((touchVar.tapCount > 0 && !bDrag))
				{
					gameCTRL.OnTouchEnded(Input.mousePosition);
				}
				else if (GameControl.bPause || GameControl.bGameOver)
				{
					gameCTRL.OnTouchEnded(Input.mousePosition);
				}
			}
		}
	}

	/// <summary>
	/// Snaps a vector to its dominant axis as a unit step, and a tie goes to y. For example, (0.8,
	/// -0.6) becomes (1, 0).
	/// </summary>
	public Vector2 GetNormalizedDir(Vector2 dir)
	{
		dir = dir.normalized; // ZERO --> Does'n matter

		// get absolutes
		float x = Mathf.Abs(dir.x);
		float y = Mathf.Abs(dir.y);

		// if x > y then we know the direction is more x than y
		if (x > y)
		{
			//we want the direction to go 1 on x 
			dir.x = 1.0f * Mathf.Sign(dir.x);

			//we want it to go 0 on y (since it originally goes some amount on y
			dir.y = 0;
		}
		else // otherwise the direction is more y than x
		{
			//do the opposite
			dir.y = 1.0f * Mathf.Sign(dir.y);
			dir.x = 0;
		}

		return dir;
	}
}
