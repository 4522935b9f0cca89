/*
 * Runs a falling-block game on an 18 by 10 board that can be viewed from four sides, keeping one
 * occupancy grid for the front and one for the side, and the current view picks which grid is
 * read. Update counts frame time and calls InputDown(true) every fSpeedBlock seconds. When a block
 * lands, CheckLines finds the full rows in the viewed grid, and ActivatedLineDestroyer compacts
 * both grids and enables LineDestroyer to animate the clear; LineDestroyer then calls
 * ContinueGame. If no rows are full, Update calls ContinueGame itself after 0.5 s. The static
 * bPause and bGameOver flags are also read by InputControl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameControl : MonoBehaviour
{
	/// <summary>
	/// Static, so other components such as InputControl can read it without a reference. Update and
	/// the move methods return early while it is set.
	/// </summary>
	public static bool bPause = false;
	public static bool bTrialIsOver = false;

	/// <summary>
	/// GetRandomBlock draws indexes 0 to 6 for ordinary picks and indexes from 7 up to Length for
	/// its rare pick, so it expects entries past index 6.
	/// </summary>
	public GameObject[] arrBlocks = new GameObject[7];
	public Transform transBlockDump;

	public CameraControl camCTRL;
	public GUIControl guiCTRL;
	public LineDestroyer lineDestroyer;
	public NextControl nextCTRL;

	/// <summary>
	/// Counts quarter turns of the view, from 0 to 3. Even values read and write arr2DFront and odd
	/// values arr2DSide.
	/// </summary>
	private int iRotateState = 0;
	private int iNextBlock = 0;
	private int iLines = 0;

	private BlockControl blockCTRL;
	private Rect rctPause;
	private Rect rctDrop;

	/// <summary>
	/// Static so the field initializers below can use them for the grid sizes.
	/// </summary>
	private static int h = 18;
	private static int w = 10;
	/// <summary>
	/// Indexed [row, column], with row 0 at the bottom because rows come from rounded world y. A
	/// cell holds 1 when occupied and 0 when empty.
	/// </summary>
	private int[,] arr2DFront = new int[h, w];
	private int[,] arr2DSide = new int[h, w];

	private float fTime = 0.0f;
	public InputControl inputCTRL;

	/// <summary>
	/// Set when a block lands without completing a row. Update waits 0.5 s and then calls
	/// ContinueGame.
	/// </summary>
	private bool bContinue = false;
	private float fTimeContinue = 0.0f;

	private float fTimeTotalGamePlay = 0.0f;

	/// <summary>
	/// The value -1 marks an empty queue, so the first GetRandomBlock call fills all three slots.
	/// </summary>
	private int iNextBlockPremonition = -1;
	private int iNextBlockPremonition2 = -1;
	/// <summary>
	/// A roll at or above this value, about one in ten, takes the next block from the pool past
	/// index 6.
	/// </summary>
	private float fNextBlockPercentage = 0.9f;

	public static bool bGameOver = false;
	public AudioGameControl audioGameCTRL;

	public EndWarning endWarning;

	private int iLevel = 1;
	private int iScoreBlockDown = 15;
	private int iScoreBlockDrop = 20;
	private int iScoreLine = 250;
	/// <summary>
	/// Each level table has 20 entries and is indexed by iLevel - 1.
	/// </summary>
	private float[] arrScoreLevel = new float[] { 1.0f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 2.0f, 2.25f, 2.5f, 2.75f, 3.0f, 3.5f, 4.0f, 4.5f, 5.0f, 6.0f, 8.0f, 9.0f, 10.0f, 15.0f };

	private float fSpeedBlock = 0.5f;
	/// <summary>
	/// Seconds between automatic down steps at each level.
	/// </summary>
	private float[] arrSpeedLevelUnlimit = new float[] { 0.65f, 0.5f, 0.4f, 0.3f, 0.275f, 0.25f, 0.225f, 0.2f, 0.175f, 0.17f, 0.165f, 0.16f, 0.15f, 0.125f, 0.125f, 0.125f, 0.1f, 0.1f, 0.1f, 0.1f };
	/// <summary>
	/// Total lines needed to leave each level. For example, level 1 advances once iLines &gt;= 1,
	/// and level 2 advances at 5.
	/// </summary>
	private int[] arrLinesLevel = new int[] { 1, 5, 10, 15, 20, 25, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160 };

	private bool bStart = false;

	public CheerFX cheerFX;

	private ButtonControl btnCurrent;

	public Camera guiCam;

	// Use this for initialization
	void Start()
	{
		ResetArr();
		GetRandomBlock();
		nextCTRL.SetBlock(iNextBlock, iNextBlockPremonition, iNextBlockPremonition2);
		SetSpeedBlock();

		rctPause = new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height * 0.12f);
		rctDrop = new Rect(0, Screen.height * 0.81f, Screen.width, Screen.height * 0.19f);

		ControlCenter.ChangeSong(1);
		ControlCenter.UpdateVolume();

		// Seeds the timer with the step time multiplied by the h - 2 = 16 rows below the spawn
		// height. At level 1 this is 0.65 * 16 = 10.4 s.
		guiCTRL.SetTimer(arrSpeedLevelUnlimit[iLevel - 1] * (h - 2));

		bPause = false;
		bGameOver = false;

		ControlCenter.AddGame();

		StartGame();
	}

	public void Update()
	{
		if (bPause || bGameOver)
		{
			return;
		}

		// BlockControl is a Unity object, so this test is false when the reference is null or its
		// object has been destroyed.
		if (blockCTRL)
		{
			fTime += Time.deltaTime;
			if (fTime >= fSpeedBlock)
			{
				InputDown(true);
			}
		}

		if (bContinue)
		{
			fTimeContinue += Time.deltaTime;
			if (fTimeContinue >= 0.5f)
			{
				ContinueGame();
				bContinue = false;
				fTimeContinue = 0.0f;
			}
		}

		fTimeTotalGamePlay += Time.deltaTime;
		if (!ControlCenter.bFullGame)
		{
			// Accumulated play time counts only unpaused frames because of the early return above.
			// The 210 s limit applies unless ControlCenter.bFullGame is set.
			if (fTimeTotalGamePlay >= 210.0f)
			{
				TrialVersionIsOver();
			}
		}
	}

	private void TrialVersionIsOver()
	{
		bTrialIsOver = true;
		audioGameCTRL.Play(8, 1.0f);

		guiCTRL.SetTrialWarning();
		endWarning.SetPause(true);
		bPause = true;
		camCTRL.bPause = true;
	}

	public void GameOver()
	{
		audioGameCTRL.Play(5, 0);

		endWarning.Deactive();

		// Clearing blockCTRL stops the auto drop and every move method that checks it.
		blockCTRL = null;
		bGameOver = true;
		guiCTRL.SetGameOver();
		camCTRL.bPause = true;

		Debug.Log("game over");
	}

	public int GetScore()
	{
		return guiCTRL.GetScore();
	}

	public int GetTime()
	{
		return (int)fTimeTotalGamePlay;
	}

	public int GetLevel()
	{
		return iLevel;
	}

	public int GetLines()
	{
		return iLines;
	}

	public void AddLines(int lines)
	{
		iLines += lines;
	}

	public void StartGame()
	{
		bStart = true;

		NewBlock();
	}

	private void SetSpeedBlock()
	{
		fSpeedBlock = arrSpeedLevelUnlimit[iLevel - 1];
	}

	public void PlaySFX(int s)
	{
		audioGameCTRL.Play(s, 0.0f);
	}

	public void PlaySFX(int s, float delay)
	{
		audioGameCTRL.Play(s, delay);
	}

	private void ResetArr()
	{
		arr2DFront = new int[h, w];
		arr2DSide = new int[h, w];

		for (int r = 0; r < h; r++)
		{
			for (int c = 0; c < w; c++)
			{
				arr2DFront[r, c] = 0;
				arr2DSide[r, c] = 0;
			}
		}
	}

	/// <summary>
	/// With check set, NewBlock first looks for rows completed in the newly viewed grid. If it
	/// finds any, they are cleared and the spawn is deferred by 2 s to ContinueBlockWhenSpinned,
	/// which calls back with check false so the test does not repeat.
	/// </summary>
	public void NewBlock(bool check = true)
	{
		if (check && CheckLinesWhenSpinned())
		{
			return;
		}

		// Spawns the block queued in iNextBlock, then shifts the queue and refreshes the preview.
		GameObject g = Instantiate(arrBlocks[iNextBlock], GetPositionForNewBlock(), GetRotationForNewBlock());
		blockCTRL = g.GetComponent<BlockControl>();
		GetRandomBlock();
		nextCTRL.SetBlock(iNextBlock, iNextBlockPremonition, iNextBlockPremonition2);

		guiCTRL.SetTimer(arrSpeedLevelUnlimit[iLevel - 1] * (h - 2));
		SetSpeedBlock();
	}

	/// <summary>
	/// Places the block at the top centre of the face the camera sees. For example, state 0 gives
	/// (5, 16, 0) and state 1 gives (9, 16, 5).
	/// </summary>
	private Vector3 GetPositionForNewBlock()
	{

		if (iRotateState == 0)
		{
			return new Vector3(w / 2, h - 2, 0);
		}


		else if (iRotateState == 1)
		{
			return new Vector3(w - 1, h - 2, w / 2);
		}


		else if (iRotateState == 2)
		{
			return new Vector3(w / 2 - 1, h - 2, w - 1);
		}

		else
		{
			return new Vector3(0, h - 2, w / 2 - 1);
		}

	}

	/// <summary>
	/// Turns the block about y to match the view: 0, 270, 180 or 90 degrees for states 0 to 3.
	/// </summary>
	private Quaternion GetRotationForNewBlock()
	{
		if (iRotateState == 0)
		{
			return Quaternion.Euler(0, 0, 0);
		}


		else if (iRotateState == 1)
		{
			return Quaternion.Euler(0, 270, 0);
		}


		else if (iRotateState == 2)
		{
			return Quaternion.Euler(0, 180, 0);
		}


		else
		{
			return Quaternion.Euler(0, 90, 0);
		}


	}

	public void Pause()
	{
		bPause = !bPause;
	}

	public void Reset()
	{
		ResetArr();
	}

	/// <summary>
	/// True means blocked. An index outside the grid throws IndexOutOfRangeException, which is
	/// caught, so the walls and the floor count as blocked; for example row -1 returns true.
	/// </summary>
	public bool BlockTest(int row, int col)
	{
		try
		{
			return GetMatrixValue(row, col) == 1;
		}
		catch (System.Exception)
		{
			return true;
		}
	}

	int GetMatrixValue(int r, int c)
	{
		if (iRotateState % 2 == 0) // FRONT
		{
			return arr2DFront[r, c];
		}
		else // SIDE
		{
			return arr2DSide[r, c];
		}

	}

	/// <summary>
	/// Writes the cell in the viewed grid and marks the same row of the other grid at the edge
	/// column of the plane the block sits in, matching the spawn positions. State 0 sets side
	/// column 0 (z = 0), state 1 sets front column 9 (x = 9), state 2 sets side column 9 and state
	/// 3 sets front column 0.
	/// </summary>
	public void SetMatrixValue(int r, int c, int v)
	{
		if (iRotateState == 0)
		{
			// ROW, COLUM, VALUE
			arr2DFront[r, c] = v;
			arr2DSide[r, 0] = v;
		}


		else if (iRotateState == 1)
		{
			arr2DSide[r, c] = v;
			arr2DFront[r, w - 1] = v;
		}


		else if (iRotateState == 2)
		{
			arr2DFront[r, c] = v;
			arr2DSide[r, w - 1] = v;
		}


		else
		{
			arr2DSide[r, c] = v;
			arr2DFront[r, 0] = v;
		}

	}

	/// <summary>
	/// Writes only the front grid and does nothing in side views.
	/// </summary>
	public void SetMatrixValueForColumn(int r, int c, int v)
	{
		if (iRotateState % 2 == 0) // FRONT
		{
			arr2DFront[r, c] = v;
		}
	}

	public int GetRotateInfo()
	{
		return iRotateState;
	}

	/// <summary>
	/// A row counts as full when its w cells sum to 10. Rows are scanned from the bottom up, so the
	/// result is in ascending order, which ActivatedLineDestroyer relies on.
	/// </summary>
	public int[] CheckLines()
	{
		List<int> lines = new List<int>();

		int lineSum = 0;
		for (int r = 0; r < h; r++)
		{
			lineSum = 0;
			for (int c = 0; c < w; c++)
			{
				lineSum += GetMatrixValue(r, c);
			}
			if (lineSum >= w)
			{
				Debug.Log("You made a line in row " + r + ".");
				lines.Add(r);
			}
		}
		return lines.ToArray();
	}

	public void LevelCheck()
	{
		// Raises at most one level per call. For example, if iLines jumps from 0 to 5 at level 1,
		// the level becomes 2, and level 2's threshold of 5 is only met on the next call. The
		// Length test caps the level at 20, which keeps iLevel - 1 inside the tables.
		if (iLevel < arrLinesLevel.Length && iLines >= arrLinesLevel[iLevel - 1])
		{
			iLevel++;
			guiCTRL.AddLevel();

			camCTRL.SetSPEED(250.0f);
		}

	}

	private void DestroyLineMatrix(int row)
	{
		for (int c = 0; c < w; c++)
		{
			arr2DFront[row, c] = 0;
			arr2DSide[row, c] = 0;
		}
	}

	public void PushOneRowDown(int row)
	{
		DestroyLineMatrix(row);

		// Every row above the given row moves down by one, and the top row is left empty.
		for (int r = row + 1; r < h; r++)
		{
			for (int c = 0; c < w; c++)
			{
				arr2DFront[r - 1, c] = arr2DFront[r, c];
				arr2DSide[r - 1, c] = arr2DSide[r, c];
			}
		}

		DestroyLineMatrix(h - 1);
	}

	public void PushOneColumnDown(int x, int y)
	{
		for (int r = y + 1; r < h; r++)
		{
			if (iRotateState % 2 == 0) //FRONT
			{
				arr2DFront[r - 1, x] = arr2DFront[r, x];
			}

			else
			{
				arr2DSide[r - 1, x] = arr2DSide[r, x];
			}
		}
	}

	public void ActivatedLineDestroyer(int[] rows, bool bAllowNew)
	{
		for (int i = 0; i < rows.Length; i++)
		{
			// Each earlier removal shifts the higher rows down by one, so the i-th row is found at
			// rows[i] - i. For rows {2, 5}, row 2 is removed first and the old row 5 is then at 4.
			PushOneRowDown(rows[i] - i);
		}

		// LineDestroyer reads these fields in OnEnable, so they must be set before enabled is
		// turned on.
		lineDestroyer.arrRows = rows;
		lineDestroyer.iRotateState = iRotateState;
		lineDestroyer.bAllowContinue = bAllowNew;
		lineDestroyer.enabled = true;
	}

	public void ContinueGame()
	{
		RotateRight();
	}

	public void LineScore(int lines, int special)
	{
		// Maps the number of cleared lines to a multiplier: 1 stays 1, 2 becomes 3, 3 becomes 5,
		// and 4 or more becomes 8.
		if (lines == 2)
		{
			lines = 3;
		}
		else if (lines == 3)
		{
			lines = 5;
		}
		else if (lines >= 4)
		{
			lines = 8;
		}

		// For example, 2 lines at level 1 with no special cubes and multiplier 0 give 250 * 3 *
		// 1.0 * 2 * 1 = 1500. A clear found on a turn multiplies this by 15.
		float score = iScoreLine * lines;

		score *= arrScoreLevel[iLevel - 1];

		score *= (2 * (special + 1));

		score *= (guiCTRL.iCurrentMulti + 1);

		if (LineDestroyer.bScoreOnTurn)
		{
			score *= 15;
		}

		guiCTRL.AddScore((int)score);

		cheerFX.SetCheer(guiCTRL.GetFutureColor(), (int)score);

	}

	public void AddScorePowerUp(int score)
	{
		guiCTRL.AddScore(score);
		cheerFX.SetCheer(guiCTRL.GetFutureColor(), score);
	}

	public void RotateRight()
	{
		if (bPause || bGameOver)
		{
			return;
		}

		iRotateState++;

		// Wraps from state 3 back to 0, for four views in all.
		if (iRotateState > 3)
		{
			iRotateState = 0;
		}

		camCTRL.RotateRight();
	}

	public void InputRight()
	{
		if (bPause || bGameOver)
		{
			return;
		}

		if (blockCTRL)
		{
			if (blockCTRL.PushRight())
			{
				audioGameCTRL.Play(0, 0.0f);
			}
			else
			{
				audioGameCTRL.Play(1, 0.0f);
			}
		}
	}

	public void InputLeft()
	{
		if (bPause || bGameOver)
		{
			return;
		}

		if (blockCTRL)
		{
			if (blockCTRL.PushLeft())
			{
				audioGameCTRL.Play(0, 0.0f);
			}
			else
			{
				audioGameCTRL.Play(1, 0.0f);
			}
		}
	}

	public void InputDown(bool bAuto)
	{
		if (bPause || bGameOver)
		{
			return;
		}

		if (blockCTRL)
		{
			// An automatic step subtracts one interval so leftover frame time carries over; a
			// manual step restarts the count.
			fTime = (bAuto) ? fTime - fSpeedBlock : 0.0f;

			guiCTRL.Add2Timer(arrSpeedLevelUnlimit[iLevel - 1]);

			// The true branch treats the block as landed: it freezes the piece, scores it and
			// checks for full rows.
			if (blockCTRL.PushDown())
			{
				guiCTRL.AddScore(iScoreBlockDown);

				blockCTRL.DestroyBlockScript();

				int[] l = CheckLines();

				if (l.Length > 0)
				{
					guiCTRL.ChangeAmbientColor(l.Length - 1);

					guiCTRL.AddLines(l.Length);
					iLines += l.Length;

					// Clearing the block stops the auto drop while LineDestroyer animates;
					// LineDestroyer later calls ContinueGame because bAllowNew is true.
					blockCTRL = null;
					ActivatedLineDestroyer(l, true);
					LevelCheck();
				}
				else
				{
					bContinue = true;
				}

				audioGameCTRL.Play(3, 0.0f);
			}
			else
			{
				if (!bAuto)
				{
					audioGameCTRL.Play(0, 0.0f);
				}
			}
		}
	}

	public void InputDrop()
	{
		if (bPause || bGameOver)
		{
			return;
		}

		if (blockCTRL)
		{
			guiCTRL.AddScore(iScoreBlockDrop);

			blockCTRL.Drop();

			blockCTRL.DestroyBlockScript();

			int[] l = CheckLines();
			if (l.Length > 0)
			{
				guiCTRL.ChangeAmbientColor(l.Length - 1);

				guiCTRL.AddLines(l.Length);
				iLines += l.Length;

				blockCTRL = null;
				ActivatedLineDestroyer(l, true);
				LevelCheck();
			}
			else
			{
				bContinue = true;
			}

			audioGameCTRL.Play(3, 0.0f);
		}
	}

	public void InputRotate(int r)
	{
		if (blockCTRL)
		{
			if (blockCTRL.Rotate(r))
			{
				audioGameCTRL.Play(2, 0);
			}
			else
			{
				audioGameCTRL.Play(1, 0.0f);
			}
		}
	}

	public void InputStart()
	{
		if (bStart)
		{
			SetPause(true);
		}
	}

	public void OnTouchEnded(Vector2 v)
	{
		if (bPause || !bStart || bGameOver)
		{
			return;
		}

		// Touch y is measured from the bottom of the screen and these Rects from the top, so y is
		// flipped. The pause area is the top right 12% of the screen and the drop area is the
		// bottom 19%; any other tap rotates, with the right half passing -1 and the left half
		// passing 1.
		if (rctPause.Contains(new Vector2(v.x, Mathf.Abs(Screen.height - v.y))))
		{
			SetPause(true);
			audioGameCTRL.Play(4, 0.0f);
		}
		else if (rctDrop.Contains(new Vector2(v.x, Mathf.Abs(Screen.height - v.y))))
		{
			InputDrop();
		}
		else
		{
			if (v.x > Screen.width / 2)
			{
				InputRotate(-1);
			}
			else
			{
				InputRotate(1);
			}
		}
	}

	public void SetPause(bool b)
	{
		if (b)
		{
			// A request to pause while already paused does nothing. Unpausing always applies.
			if (!bPause)
			{
				audioGameCTRL.Play(8, 1.0f);

				guiCTRL.SetPause(true);
				endWarning.SetPause(b);
				bPause = b;
				camCTRL.bPause = b;
			}
		}
		else
		{
			guiCTRL.SetPause(false);
			endWarning.SetPause(b);
			bPause = b;
			camCTRL.bPause = b;
		}
	}

	private void GetRandomBlock()
	{
		if (iNextBlockPremonition < 0)
		{
			// Fills the three-slot queue on the first call. Later calls shift the queue forward
			// and draw only the last slot.
			iNextBlock = Random.Range(0, 7);
			iNextBlockPremonition = Random.Range(0, 7);
			iNextBlockPremonition2 = Random.Range(0, 7);
		}
		else
		{
			iNextBlock = iNextBlockPremonition;
			iNextBlockPremonition = iNextBlockPremonition2;

			if (Random.Range(0.0f, 1.0f) >= fNextBlockPercentage)
			{
				iNextBlockPremonition2 = Random.Range(7, arrBlocks.Length);
			}
			else
			{
				iNextBlockPremonition2 = Random.Range(0, 7);
			}
		}
	}

	/// <summary>
	/// Rebuilds both grids from the world positions of the landed cubes, row from y and column from
	/// x on the front grid and from z on the side grid.
	/// </summary>
	public void Recheck2DArray()
	{
		Debug.Log("reset");
		ResetArr();

		int r, c, z;
		foreach (Transform child in transBlockDump)
		{
			if (child.name != transBlockDump.name)
			{
				r = Mathf.RoundToInt(child.position.y);
				c = Mathf.RoundToInt(child.position.x);
				z = Mathf.RoundToInt(child.position.z);

				// Builds both grids again from the world positions of the landed blocks. The
				// column comes from x on the front grid and from z on the side grid.
				arr2DFront[r, c] = 1;
				arr2DSide[r, z] = 1;
			}
		}
	}

	/// <summary>
	/// Copies the 20 base entries, so lvls must be at least 20, and then extends each table. Every
	/// added level adds 5 to the score multiplier, repeats the last speed and adds 10 to the line
	/// threshold; level 21 gets 20.0, 0.1 and 170.
	/// </summary>
	private void ExpandLevels(int lvls)
	{
		float[] arrScore = new float[lvls];
		float[] arrSpeed = new float[lvls];
		int[] arrLines = new int[lvls];

		for (int i = 0; i < arrScoreLevel.Length; i++)
		{
			arrScore[i] = arrScoreLevel[i];
			arrSpeed[i] = arrSpeedLevelUnlimit[i];
			arrLines[i] = arrLinesLevel[i];
		}


		for (int i = arrScoreLevel.Length; i < lvls; i++)
		{
			arrScore[i] = arrScore[i - 1] + 5.0f;
			arrSpeed[i] = arrSpeed[i - 1];
			arrLines[i] = arrLines[i - 1] + 10;
		}

		arrScoreLevel = arrScore;
		arrSpeedLevelUnlimit = arrSpeed;
		arrLinesLevel = arrLines;
	}

	private bool CheckLinesWhenSpinned()
	{
		int[] l = CheckLines();
		if (l.Length > 0)
		{
			// Must be set before ActivatedLineDestroyer, because LineDestroyer.OnEnable calls
			// LineScore, which applies the 15x multiplier and then clears the flag.
			LineDestroyer.bScoreOnTurn = true;

			guiCTRL.ChangeAmbientColor(l.Length - 1);
			guiCTRL.AddLines(l.Length);
			iLines += l.Length;

			// Passing false keeps LineDestroyer from calling ContinueGame; the coroutine spawns
			// the next block instead.
			ActivatedLineDestroyer(l, false);
			LevelCheck();

			StartCoroutine(ContinueBlockWhenSpinned());

			return true;

		}
		return false;
	}

	private IEnumerator ContinueBlockWhenSpinned()
	{
		yield return new WaitForSeconds(2);

		NewBlock(false);

		yield break;
	}


}
