/*
 * Animates a row clear after GameControl has already compacted its grids. OnEnable sorts every
 * cube under BlockDump into ten column buckets counted from the viewer's left, split into cubes in
 * cleared rows and the rest, and scores the clear once. After 0.5 s, Update handles one column
 * every 0.05 s, spawning explosion effects, destroying the cleared cubes and handing the others to
 * LineBlockFX with a downward offset. After the 10th column it waits 1.5 s, optionally calls
 * ContinueGame, resets its timers and disables itself until GameControl enables it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineDestroyer : MonoBehaviour
{
	public GameControl gameCTRL;

	public int[] arrRows;
	public int iRotateState;

	public bool bAllowContinue;

	private float fTime = 0.0f;
	private static float fTimeMAX = 0.05f;

	private int iLineCount = 0;

	private float fTime2Start = 0.0f;
	private float fTime2End = 0.0f;

	private float fTime2StartMAX = 0.5f;
	private float fTime2EndMAX = 1.5f;

	public GameObject objExplosive;

	public CameraShake camShake;

	/// <summary>
	/// Set by GameControl before it enables this component, read by LineScore during OnEnable, and
	/// cleared right after.
	/// </summary>
	public static bool bScoreOnTurn = false;

	/// <summary>
	/// Ten buckets, one per board column.
	/// </summary>
	private List<Transform>[] arrEqual = new List<Transform>[10];
	private List<Transform>[] arrNoEqual = new List<Transform>[10];

	// Use this for initialization
	void OnEnable()
	{
		// The lists are recreated on each enable, so earlier clears leave nothing behind.
		for (int i = 0; i < 10; i++)
		{
			arrEqual[i] = new List<Transform>();
			arrNoEqual[i] = new List<Transform>();
		}

		GameObject o = GameObject.Find("BlockDump");

		int iCounter = 0;

		int r, c, z;
		foreach (Transform child in o.transform)
		{
			if (child.name != o.name)
			{
				r = Mathf.RoundToInt(child.position.y);
				c = Mathf.RoundToInt(child.position.x);
				z = Mathf.RoundToInt(child.position.z);

				bool b = true;
				for (int i = 0; i < arrRows.Length; i++)
				{
					if (r == arrRows[i])
					{
						b = false;
						if (iRotateState == 0)
						{
							arrEqual[c].Add(child);
						}
						else if (iRotateState == 1)
						{
							arrEqual[z].Add(child);
						}
						else if (iRotateState == 2)
						{
							// Views 2 and 3 mirror the index so bucket 0 stays on the viewer's
							// left; for example, x = 9 goes to bucket 0.
							arrEqual[Mathf.Abs(c - 9)].Add(child);
						}
						else
						{
							arrEqual[Mathf.Abs(z - 9)].Add(child);
						}

						// Counts cubes in cleared rows whose name contains "Special"; LineScore
						// doubles the score per step of this count.
						if (child.name.Contains("Special"))
						{
							iCounter++;
						}
					}
				}
				if (b)
				{
					switch (iRotateState)
					{
						case 0:
							arrNoEqual[c].Add(child);
							break;
						case 1:
							arrNoEqual[z].Add(child);
							break;
						case 2:
							arrNoEqual[Mathf.Abs(c - 9)].Add(child);
							break;
						default:
							arrNoEqual[Mathf.Abs(z - 9)].Add(child);
							break;
					}
				}
			}
		}

		gameCTRL.LineScore(arrRows.Length, iCounter);

		camShake.enabled = true;

		bScoreOnTurn = false;
	}

	// Update is called once per frame
	void Update()
	{
		fTime2Start += Time.deltaTime;
		if (fTime2Start >= fTime2StartMAX)
		{
			fTime += Time.deltaTime;
			if (fTime >= fTimeMAX)
			{
				//animation speed
				if (iLineCount < 10)
				{
					// Subtracting the interval keeps leftover time, so columns advance at a steady
					// rate.
					fTime -= fTimeMAX;
					PushRowDown();
					iLineCount++;
				}
				else
				{
					// Once all 10 columns are done, fTime stays at or above fTimeMAX, so this end
					// timer grows every frame.
					fTime2End += Time.deltaTime;
					if (fTime2End >= fTime2EndMAX)
					{
						fTime2End = 0;
						if (bAllowContinue)
						{
							gameCTRL.ContinueGame();
						}
						// Resetting the counters lets the next enable replay the animation from
						// the start.
						fTime = 0;
						fTime2Start = 0;
						iLineCount = 0;
						enabled = false;
					}
				}
			}
		}
	}

	private Texture2D GetTex(int y)
	{
		for (int i = 0; i < arrEqual[iLineCount].Count; i++)
		{
			if (Mathf.RoundToInt(arrEqual[iLineCount][i].position.y) == y)
			{
				return arrEqual[iLineCount][i].GetComponent<LineBlockFX>().tex;
			}
		}

		return null;
	}

	private void PushRowDown()
	{
		Texture[] texResult = new Texture[arrRows.Length];
		GameObject[] objResult = new GameObject[arrRows.Length];
		LineBlockFX b = null;
		// Spawns one explosion per cleared row at the cube position GetPos finds, and gives each
		// the texture of the cube in that row and column.
		for (int j = 0; j < arrRows.Length; j++)
		{
			texResult[j] = arrEqual[iLineCount][0].GetComponent<LineBlockFX>().tex;
			objResult[j] = Instantiate(objExplosive, GetPos(arrRows[j]), GetRot());
			b = objResult[j].GetComponent<LineBlockFX>();
			b.tex = GetTex(arrRows[j]);
		}




		for (int i = 0; i < arrEqual[iLineCount].Count; i++)
		{
			Destroy(arrEqual[iLineCount][i].gameObject);
		}
		for (int i = 0; i < arrNoEqual[iLineCount].Count; i++)
		{
			int r = Mathf.RoundToInt(arrNoEqual[iLineCount][i].position.y);

			// Hands the column's remaining cubes to the effect spawned last, each with an offset
			// of one unit per cleared row below it.
			b.listBlocks.Add(arrNoEqual[iLineCount][i]);
			b.listTrans.Add(Vector3.down * HowManyDown(r));
		}

		// The clear sound plays once, on the first column.
		if (iLineCount == 0) // line destoyed
		{
			gameCTRL.PlaySFX(6, 0.5f);
		}

	}

	/// <summary>
	/// Takes the position of this column's cube in row y and pins the depth to the face plane: z =
	/// 0, x = 9, z = 9 or x = 0 for views 0 to 3.
	/// </summary>
	private Vector3 GetPos(int y)
	{

		Vector3 pos = Vector3.zero;
		for (int i = 0; i < arrEqual[iLineCount].Count; i++)
		{
			if (Mathf.RoundToInt(arrEqual[iLineCount][i].position.y) == y)
			{
				pos = arrEqual[iLineCount][i].position;
			}
		}



		if (iRotateState == 0)
		{
			return new Vector3(pos.x, pos.y, 0);
		}


		else if (iRotateState == 1)
		{
			return new Vector3(9, pos.y, pos.z);
		}


		else if (iRotateState == 2)
		{
			return new Vector3(pos.x, pos.y, 9);
		}

		else
		{
			return new Vector3(0, pos.y, pos.z);
		}

	}

	private Quaternion GetRot()
	{

		if (iRotateState == 0)
		{
			return Quaternion.Euler(new Vector3(0, 0, 0));
		}


		else if (iRotateState == 1)
		{
			return Quaternion.Euler(new Vector3(0, 270, 0));
		}


		else if (iRotateState == 2)
		{
			return Quaternion.Euler(new Vector3(0, 180, 0));
		}

		else
		{
			return Quaternion.Euler(new Vector3(0, 90, 0));
		}

	}

	/// <summary>
	/// Counts the cleared rows below r. With rows {2, 5}, a cube at row 7 drops 2 and one at row 4
	/// drops 1.
	/// </summary>
	private int HowManyDown(int r)
	{
		int i = 0;
		for (int j = 0; j < arrRows.Length; j++)
		{
			if (arrRows[j] < r)
			{
				i++;
			}
		}
		return i;
	}
}
