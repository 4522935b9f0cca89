/*
 * Calls the game's rule methods directly, mostly on a GameControl from Play.ToGame, to pin down
 * the grid model. BlockTest and SetMatrixValue take a row, then a column. The board has a front
 * grid and a side grid, chosen by the private iRotateState, which Play.Set writes without turning
 * the camera. Other tests build a component on a bare GameObject, or find one in a scene, and
 * drive it with Play.Do waits or Engine.Frame. These check helpers such as buttons, the axis
 * repeat, the end warning and the background.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's rules, and the public calls that no scene reaches yet.</summary>
public class RulesTests
{
    [Fact]
    public void BlockTest_CountsTheWallsFloorAndTopAsOccupied()
    {
        // Columns run from 0 to 9 and rows start at 0. Columns -1 and 10, row -1 and row 18 all
        // read as occupied, while an empty cell inside the grid reads as free.
        GameControl game = Play.ToGame();

        Assert.True(game.BlockTest(5, -1));
        Assert.True(game.BlockTest(5, 10));
        Assert.True(game.BlockTest(-1, 5));
        Assert.True(game.BlockTest(18, 5));
        Assert.False(game.BlockTest(5, 0));
    }

    [Theory]
    [InlineData(0, "arr2DSide", 0)]
    [InlineData(1, "arr2DFront", 9)]
    [InlineData(2, "arr2DSide", 9)]
    [InlineData(3, "arr2DFront", 0)]
    public void SetMatrixValue_AlsoMarksTheMirroredEdgeCellOfTheOtherGrid(int state, string other, int edge)
    {
        GameControl game = Play.ToGame();
        Play.Set(game, "iRotateState", state);

        game.SetMatrixValue(4, 6, 1);

        Assert.True(game.BlockTest(4, 6));
        Assert.Equal(1, Play.Get<int[,]>(game, other)[4, edge]);
    }

    [Fact]
    public void CheckLines_ListsOnlyFullRows()
    {
        GameControl game = Play.ToGame();
        for (int c = 0; c < 10; c++)
            game.SetMatrixValue(2, c, 1);
        // Row 3 stays one cell short, so only row 2 is listed.
        for (int c = 0; c < 9; c++)
            game.SetMatrixValue(3, c, 1);

        Assert.Equal(new[] { 2 }, game.CheckLines());
    }

    [Fact]
    public void ActivatedLineDestroyer_OnSeveralRows_ShiftsTheGridAndDropsEachBlockByTheRowsBelowIt()
    {
        GameControl game = Play.ToGame();
        // Rows 3 and 5 are full, and single blocks sit at row 4 column 2 and row 6 column 7.
        Play.Fill(game, 3, Enumerable.Range(0, 10).ToArray());
        Play.Fill(game, 5, Enumerable.Range(0, 10).ToArray());
        Play.Fill(game, 4, 2);
        Play.Fill(game, 6, 7);

        game.ActivatedLineDestroyer(new[] { 3, 5 }, false);

        // Each block drops by the number of cleared rows below it. Row 4 has one (row 3) below it,
        // so its block moves to row 3; row 6 has two, so its block moves to row 4.
        Assert.True(game.BlockTest(3, 2));
        Assert.True(game.BlockTest(4, 7));
        Assert.False(game.BlockTest(5, 7));
        // Two lines score 1500, the same gain that LineScore(2, 0) gives below.
        Assert.Equal(1500, game.GetScore());
        Play.Do("wait 2.5");
        Assert.Equal(new[] { new Vector3(2, 3, 0), new Vector3(7, 4, 0) }, game.transBlockDump.Cast<Transform>().Select(t => t.position).OrderBy(p => p.x));
    }

    [Fact]
    public void LineScore_PaysMultiLineBonusesSpecialCellsAndTheTurnBonus()
    {
        GameControl game = Play.ToGame();
        // Each pair is lines, then special cells. The gains are 1500 for two lines, 2500 for
        // three, 4000 for five, and 1500 for one line with two special cells.
        int[] gains = new[] { (2, 0), (3, 0), (5, 0), (1, 2) }.Select(l =>
        {
            int before = game.GetScore();
            game.LineScore(l.Item1, l.Item2);
            return game.GetScore() - before;
        }).ToArray();
        // With the turn bonus on, one plain line gains 7500.
        LineDestroyer.bScoreOnTurn = true;
        int score = game.GetScore();
        game.LineScore(1, 0);

        Assert.Equal(new[] { 1500, 2500, 4000, 1500 }, gains);
        Assert.Equal(7500, game.GetScore() - score);
    }

    [Fact]
    public void LevelCheck_RisesOneLevelACall_AndStopsAtTheTopLevel()
    {
        GameControl game = Play.ToGame();
        // 10000 lines are enough for every level, so each LevelCheck call is limited only by its
        // one-step rise.
        game.AddLines(10000);

        game.LevelCheck();
        Assert.Equal(2, game.GetLevel());
        // Thirty more calls would pass level 20, but the level stops there and the HUD shows it.
        for (int i = 0; i < 30; i++)
            game.LevelCheck();

        Assert.Equal(20, game.GetLevel());
        Assert.True(Play.Shows("20"));
    }

    [Fact]
    public void GetNormalizedTime_OfTheCameraTurnAndOfControlCenter()
    {
        // The arguments are start, end and current. Turning from 0 to -90, the turn is half done
        // at -45, and the other two cases are also halfway.
        Assert.Equal(0.5f, CameraControl.GetNormalizedTime(0, -90, -45), 4);
        Assert.Equal(0.5f, CameraControl.GetNormalizedTime(270, 180, 225), 4);
        Assert.Equal(0.5f, CameraControl.GetNormalizedTime(0, 90, 45), 4);

        // (7.5 - 10) / (0 - 10) = 0.25. 20 lies past the end of 0 to 10, so it gives 1 rather than
        // 2. When start equals end, the result is 0.
        Assert.Equal(0.25f, ControlCenter.GetNormalizedTime(10, 0, 7.5f), 4);
        Assert.Equal(1f, ControlCenter.GetNormalizedTime(0, 10, 20), 4);
        Assert.Equal(0f, ControlCenter.GetNormalizedTime(5, 5, 5));
    }

    [Fact]
    public void GetNormalizedDir_SnapsToTheMainAxis_AndToYOnATie()
    {
        InputControl input = Play.ToGame().inputCTRL;

        // The larger component wins and keeps its sign: (0.8, 0.3) gives right and (-0.2, -0.9)
        // gives down. The tie (1, 1) goes to y.
        Assert.Equal(new Vector2(1, 0), input.GetNormalizedDir(new Vector2(0.8f, 0.3f)));
        Assert.Equal(new Vector2(-1, 0), input.GetNormalizedDir(new Vector2(-3, 1)));
        Assert.Equal(new Vector2(0, -1), input.GetNormalizedDir(new Vector2(-0.2f, -0.9f)));
        Assert.Equal(new Vector2(0, 1), input.GetNormalizedDir(new Vector2(1, 1)));
    }

    [Fact]
    public void AddScorePowerUp_AddsTheScoreAndCheers()
    {
        GameControl game = Play.ToGame();

        game.AddScorePowerUp(300);

        Assert.Equal(300, game.GetScore());
        Assert.True(Play.Shows("GREAT"));
    }

    [Fact]
    public void ColumnPowerUps_SetACellOnTheFrontGridOnly_AndPushOneColumnDown()
    {
        GameControl game = Play.ToGame();
        game.SetMatrixValueForColumn(6, 3, 1);

        // The cell marked at row 6 of column 3 is one row lower, at row 5, after the push.
        game.PushOneColumnDown(3, 4);

        Assert.True(game.BlockTest(5, 3));
        Assert.False(game.BlockTest(6, 3));
        // In state 1 BlockTest does not read the front grid, so a column mark made there does not
        // show.
        Play.Set(game, "iRotateState", 1);
        game.SetMatrixValueForColumn(2, 2, 1);
        Assert.False(game.BlockTest(2, 2));
    }

    [Fact]
    public void LineBomb_RebuildsTheGridFromTheLandedBlocks()
    {
        GameControl game = Play.ToGame();
        // Blocks at columns 4 and 5 land in row 0, and column 7 is marked with no block behind it.
        // The last block, the one at column 5, is then moved to x 9, z 3.
        Play.Fill(game, 0, 4, 5);
        game.SetMatrixValue(0, 7, 1);
        game.transBlockDump.GetChild(game.transBlockDump.childCount - 1).position = new Vector3(9, 0, 3);

        // A copy of the line destroyer's explosive with bRecheck set makes the grid be rebuilt
        // within a second, logged as "reset".
        LineBlockFX bomb = Object.Instantiate(game.lineDestroyer.objExplosive).GetComponent<LineBlockFX>();
        bomb.bRecheck = true;
        Play.Do("wait 1");

        Assert.Contains("reset", Play.log);
        // Column 4 keeps its block, and column 7 had no block, so it is cleared. On the turned
        // face, the moved block's z of 3 reads as column 3.
        Assert.True(game.BlockTest(0, 4));
        Assert.False(game.BlockTest(0, 7));
        Play.Set(game, "iRotateState", 1);
        Assert.True(game.BlockTest(0, 3));
    }

    [Fact]
    public void AlgorithmOneTouch_ListsEachRestingPlacementOfAPieceAcrossTheGrid()
    {
        Play.Boot();
        // On an empty 20-by-10 grid, the three-cell piece, two cells wide, is expected at eight
        // resting placements, left edge x 0 to 7, each on row 0.
        AlgorithmOneTouch algo = new GameObject("Algorithm").AddComponent<AlgorithmOneTouch>();
        Vector3[] piece = { new Vector3(3, 10, 0), new Vector3(4, 10, 0), new Vector3(3, 11, 0) };

        algo.Calculate(new int[20, 10], piece, 1, 0, piece[0]);

        Vector3[][] placements = Enumerable.Range(0, 8).Select(x => new[] { new Vector3(x, 0, 0), new Vector3(x + 1, 0, 0), new Vector3(x, 1, 0) }).ToArray();
        Assert.Equal(placements, Play.Get<List<Vector3[]>>(algo, "listAlgorithms"));
    }

    [Fact]
    public void EndWarning_FlashesInTheWarningColourFrom3_StopsFrom5_AndLoopsTheSoundBelow3()
    {
        Play.ToGame();
        EndWarning warning = Play.Find<EndWarning>();
        Color normal = warning.guiTXT.color, blue = new Color(0, 0, 1);
        warning.SetWarningColor(blue);

        // A block count of 3 starts the warning sound. The text is in the warning colour at 0.27 s
        // and back to normal at 0.52 s.
        warning.CurrentBlock(3);
        Assert.True(warning.audioWarning.isPlaying);
        Play.Do("wait 0.27");
        Assert.Equal(blue, warning.guiTXT.color);
        Play.Do("wait 0.25");
        Assert.Equal(normal, warning.guiTXT.color);
        Play.Do("wait 0.25");

        // A count of 5 stops the sound and restores the colour, and a count of 2 starts it again,
        // looping.
        warning.CurrentBlock(5);
        Assert.False(warning.audioWarning.isPlaying);
        Assert.Equal(normal, warning.guiTXT.color);
        warning.CurrentBlock(2);
        Assert.True(warning.audioWarning.isPlaying && warning.audioWarning.loop);
    }

    [Fact]
    public void ButtonControl_OpensOnPressAndClosesOnRelease_ReturningItsAction()
    {
        Play.Boot();
        GameObject g = new GameObject("Button");
        // The button is set up while its object is inactive, so activation collapses the bar from
        // width 2 to 0.
        g.SetActive(false);
        Transform bar = new GameObject("Bar").transform;
        bar.SetParent(g.transform, false);
        bar.localScale = new Vector3(2, 1, 1);
        ButtonControl button = g.AddComponent<ButtonControl>();
        button.sAction = "play";
        button.transBG = bar;
        g.SetActive(true);
        Assert.Equal(0, bar.localScale.x);

        // With KeepShowing on, a re-activation opens the bar back to width 2 within 0.05 s. With
        // it off, the bar stays closed.
        button.KeepShowing(true);
        g.SetActive(false);
        g.SetActive(true);
        Play.Do("wait 0.05");
        Assert.Equal(2, bar.localScale.x);
        g.SetActive(false);
        button.KeepShowing(false);
        g.SetActive(true);
        Assert.Equal(0, bar.localScale.x);

        // By default the action comes from ButtonUp: the bar opens on press and closes within 0.2
        // s of release. bActionWithDown moves the action to ButtonDown.
        Assert.Equal("", button.ButtonDown());
        Play.Do("wait 0.05");
        Assert.Equal(2, bar.localScale.x);
        Assert.Equal("play", button.ButtonUp());
        Play.Do("wait 0.2");
        Assert.Equal(0, bar.localScale.x);

        button.bActionWithDown = true;
        Assert.Equal("play", button.ButtonDown());
        Assert.Equal("", button.ButtonUp());
    }

    [Fact]
    public void AxisControl_FiresOnPress_RepeatsAfterAHold_AndRearmsOnRelease()
    {
        Play.Boot();
        // The second control, built with true, watches the negative direction of the same axis.
        AxisControl axis = new AxisControl("Horizontal"), negative = new AxisControl("Horizontal", true);
        Engine.SetAxis("Horizontal", 1);
        List<int> fired = new List<int>();

        for (int f = 0; f < 30; f++)
        {
            Engine.Frame();
            if (axis.CheckUp())
                fired.Add(f);
        }

        // Held at 1, the axis fires on the first frame, again on frame 21 after the hold, then
        // every third frame. A release rearms it at once.
        Assert.Equal(new[] { 0, 21, 24, 27 }, fired);
        Engine.SetAxis("Horizontal", 0);
        Assert.False(axis.CheckUp());
        Engine.SetAxis("Horizontal", 1);
        Assert.True(axis.CheckUp());
        Engine.SetAxis("Horizontal", -1);
        Assert.True(negative.CheckUp());
    }

    [Fact]
    public void BGControl_SetToFG_BringsTheBackgroundForwardAndBack()
    {
        Play.ToGame();
        BGControl bg = Play.Find<BGControl>();

        // SetToFG raises the background camera to depth 4 and fades its material in to alpha 1
        // within 0.6 s. Passing false sends the camera back to -10 and fades to 0.
        bg.SetToFG();
        Assert.Equal(4, bg.camBG.depth);
        Play.Do("wait 0.6");
        Assert.Equal(1, bg.matBG.color.a);

        bg.SetToFG(false);
        Assert.Equal(-10, bg.camBG.depth);
        Play.Do("wait 0.6");
        Assert.Equal(0, bg.matBG.color.a);
    }

    [Fact]
    public void DiagonalLineLoader_Reset_HidesTheLinesToReplayTheReveal()
    {
        Play.Boot();
        Play.Do("wait 2");
        DiagonalLineLoader line = Play.Find<MobileMenuControl>().arrLines[0];
        // The flag is set before the lines are revealed. Once they are shown, Reset hides them,
        // moves the loader to the given local position and sets the cutoff to 0.
        line.bReset = true;
        Play.Do("click tapToStart", "wait 2");
        Assert.All(line.arrLines, s => Assert.True(s.activeSelf));

        line.Reset(new Vector3(0, 50, 0));

        Assert.All(line.arrLines, s => Assert.False(s.activeSelf));
        Assert.Equal(new Vector3(0, 50, 0), line.transSELF.localPosition);
        Assert.Equal(0, line.matLine.GetFloat("_Cutoff"));
        // A doubled time scale and re-enabling replay the reveal within 0.5 s.
        Time.timeScale = 2;
        line.enabled = true;
        Play.Do("wait 0.5");
        Assert.All(line.arrLines, s => Assert.True(s.activeSelf));
    }

    [Fact]
    public void LeaderboardItem_SetAsUser_HighlightsTheRow()
    {
        Play.Boot();
        LeaderboardItem row = Play.ToMenu().arrLeaderboardLocal[0];

        row.SetAsUser();
        // SetAsUser colours the name, and SetAsUser(false) gives the score text the plain grey of
        // 50/255 in each channel.
        Assert.Equal(new Color(0, 196f / 255, 1), row.txtName.color);
        row.SetAsUser(false);
        Assert.Equal(new Color(50f / 255, 50f / 255, 50f / 255), row.txtScore.color);
    }
}
