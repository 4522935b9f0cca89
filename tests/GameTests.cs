/*
 * Plays the falling-block game through screen input: taps, drags, keys and timed waits all go
 * through Play.Do. The falling piece is read as world cell positions with Play.Piece, and landed
 * cells are read from the block dump's children. Each test enters a game with Play.ToGame, a fresh
 * launch past the tutorial. The tests check movement, landing and board turns, line clears and
 * scoring, pause, the trial limit, game over and the screenshot key. Heights are compared to three
 * decimal places because positions are floats.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    static float MinY(Vector3[] cells) => cells.Min(c => c.y);
    static Vector3[] Landed(GameControl game) => game.transBlockDump.Cast<Transform>().Select(t => t.position).ToArray();

    /// <summary>Runs frames until the piece falls a row, so that the next fall is a full step away.</summary>
    static void UntilFall()
    {
        float y = MinY(Play.Piece());
        // Caps the wait at 60 frames, so a piece that never falls cannot hang the test.
        for (int i = 0; i < 60 && MinY(Play.Piece()) == y; i++)
            Engine.Frame();
    }

    [Fact]
    public void Piece_FallsARowAStep_MovesByDrag_RotatesByTap_DropsByABottomTap_AlsoOnATurnedFace()
    {
        GameControl game = Play.ToGame();
        UntilFall();
        Vector3[] before = Play.Piece();
        // Right after a fall, 0.63 s passes without another fall, so the step at level one is
        // longer than that.
        Play.Do("wait 0.63");
        Assert.Equal(before, Play.Piece());
        UntilFall();
        Assert.Equal(MinY(before) - 1, MinY(Play.Piece()), 3);

        before = Play.Piece();
        // A 60-pixel drag to the left moves the piece one column left, and the drag to the right
        // then brings it back.
        Play.Do("drag 360 600 300 600");
        Assert.Equal(before.Select(c => c + Vector3.left), Play.Piece());
        Play.Do("drag 360 600 420 600");
        Assert.Equal(before, Play.Piece());
        // A downward drag moves the piece one row down.
        Play.Do("drag 360 600 360 540");
        Assert.Equal(MinY(before) - 1, MinY(Play.Piece()), 3);

        before = Play.Piece();
        Play.Do("tap 500 600");
        Assert.NotEqual(before, Play.Piece());

        // A tap near the bottom drops the piece to row 0. The landing then turns the board, which
        // gives rotate info 1.
        Play.Do("tap 360 100");
        Assert.Equal(0, MinY(Landed(game)), 3);
        Play.Do("wait 1.5");
        Assert.Equal(1, game.GetRotateInfo());

        UntilFall();
        before = Play.Piece();
        // On the turned face the piece lies in the plane x = 9, and the same left drag moves it
        // along -z.
        Assert.All(before, c => Assert.Equal(9, c.x, 3));
        Play.Do("drag 360 600 300 600");
        Assert.Equal(before.Select(c => c + Vector3.back), Play.Piece());
    }

    [Fact]
    public void Landing_TurnsTheBoard_AndThePieceThatNextShowedComesNext()
    {
        GameControl game = Play.ToGame();
        string next = Play.Find<NextControl>().arrSlots[0].Cast<Transform>().Single(t => t.gameObject.activeSelf).GetComponent<DynamicText>().text;

        Play.Do("tap 360 100", "wait 1.5");

        Assert.Equal(270, game.camCTRL.transSelf.eulerAngles.y, 3);
        // Splitting the new piece's name on spaces and '(' gives the word after the first space,
        // which must match the preview text that follows "NEXT ".
        Assert.Equal("NEXT " + Play.Find<BlockControl>().name.Split(' ', '(')[1], next);
    }

    [Fact]
    public void FullRow_Clears_ShiftsTheGridAndTheBlocksAbove_ScoresAndSpeedsUp()
    {
        GameControl game = Play.ToGame();
        // Row 0 is filled in every column, so the dropped piece completes it.
        Play.Fill(game, 0, Enumerable.Range(0, 10).ToArray());
        int[] cols = Play.Piece().Select(c => Mathf.RoundToInt(c.x)).Distinct().ToArray();

        Play.Do("tap 360 100");

        // 20 + 250 × 2 = 520, which the HUD shows below padded to eight digits as "00000520".
        Assert.Equal(20 + 250 * 2, game.GetScore());
        Assert.Equal(2, game.GetLevel());
        AudioSource clearSound = Play.Find<AudioGameControl>().audioExplos;
        // The clear sound starts between 0.9 and 1.1 s after the drop.
        Play.Do("wait 0.9");
        Assert.False(clearSound.isPlaying);
        Play.Do("wait 0.2");
        Assert.True(clearSound.isPlaying);
        Play.Do("wait 0.9");
        // After the clear, every landed cell is back in row 0 and the dump holds four blocks. Row
        // 0 is occupied in just the columns the piece covered.
        Assert.Equal(0, MinY(Landed(game)), 3);
        Assert.Equal(4, game.transBlockDump.childCount);
        Assert.All(Enumerable.Range(0, 10), c => Assert.Equal(cols.Contains(c), game.BlockTest(0, c)));
        Assert.True(Play.Shows("00000520"));
        Assert.True(Play.Shows("0 1"));
        Assert.True(Play.Shows("02"));

        // After the next spawn, one row falls within 0.55 s, which is quicker than the 0.63 s that
        // passed without a fall at level one.
        Play.Do("wait 1.5");
        Vector3[] start = Play.Piece();
        Play.Do("wait 0.55");
        Assert.Equal(MinY(start) - 1, MinY(Play.Piece()), 3);
    }

    [Fact]
    public void TapAtTheTopRight_Pauses_AndResumeGoesOn()
    {
        GameControl game = Play.ToGame();
        // A tap at the top right opens the pause, and its RESUME button appears only after a delay
        // of up to 2 s.
        Play.Do("tap 700 1270");
        Assert.False(Play.Shows("RESUME"));
        Play.Do("wait 2");
        Assert.True(Play.Shows("RESUME"));
        Vector3[] held = Play.Piece();
        Play.Do("wait 2");

        Assert.True(GameControl.bPause);
        Assert.True(Play.Shows("PAUSE"));
        Assert.Equal(held, Play.Piece());

        Play.Do("click resume", "wait 0.8");
        Assert.False(GameControl.bPause);
        Assert.False(Play.Shows("PAUSE"));
        Assert.NotEqual(held, Play.Piece());

        // A second pause shows PAUSE at once but shows RESUME only later.
        Play.Do("tap 700 1270", "wait 0.1");
        Assert.True(Play.Shows("PAUSE"));
        Assert.False(Play.Shows("RESUME"));
        Play.Do("wait 0.5");
        Assert.True(Play.Shows("RESUME"));
    }

    [Fact]
    public void Trial_FreezesPlayAfter210Seconds_ARefusedBuyLeavesItSo_AndASaleResumes()
    {
        GameControl game = Play.ToGame();
        // Sets the private play-time counter to 209 s, so the 210 s limit is crossed between 0.9
        // and 1.1 s later.
        Play.Set(game, "fTimeTotalGamePlay", 209f);
        Play.Do("wait 0.9");
        Assert.False(GameControl.bTrialIsOver);
        Play.Do("wait 0.2");

        Assert.True(GameControl.bTrialIsOver);
        Assert.True(Play.Shows("THE TRIAL IS OVER: BUY THE FULL GAME TO PLAY ON"));
        Vector3[] held = Play.Piece();
        Play.Do("click buy", "wait 2");
        Assert.Contains("Purchase of the full game failed.", Play.log);
        Assert.True(GameControl.bPause);
        Assert.Equal(held, Play.Piece());

        Store.AppStore.bSellForTests = true;
        Play.Do("click buy", "wait 1");
        Assert.False(GameControl.bPause);
        Assert.False(Play.Shows("THE TRIAL IS OVER: BUY THE FULL GAME TO PLAY ON"));
        Assert.NotEqual(held, Play.Piece());
    }

    [Fact]
    public void BlockedSpawn_EndsTheGameAndSavesTheScore_RestartAndMenuLoadTheirScenes()
    {
        GameControl game = Play.ToGame();
        Play.DropUntilGameOver();

        Assert.True(GameControl.bGameOver);
        int score = game.GetScore();
        Assert.True(score > 0);
        Assert.True(Play.Shows(score.ToString()));
        // The final score is saved under the first local leaderboard key.
        Assert.Equal(score, PlayerPrefs.GetInt("Local0"));

        Play.Do("click restart", "wait 0.5");
        Assert.Equal("Game", Play.Scene);
        // Restart loads a new game scene, with a new GameControl and the game-over flag cleared.
        Assert.NotSame(game, Play.Find<GameControl>());
        Assert.False(GameControl.bGameOver);
        Play.Do("tap 700 1270", "wait 0.5", "click menu", "wait 0.5");
        Assert.Equal("Menu", Play.Scene);
    }

    [Fact]
    public void KeyS_WritesAScreenshot_AndTheFpsBoxShows()
    {
        Play.ToGame();
        // Old screenshots are deleted first, so that exactly one file can be counted after the key
        // press.
        foreach (string f in Directory.GetFiles(".", "Screenshot_*.png"))
            File.Delete(f);

        Play.Do("key S");

        Assert.Single(Directory.GetFiles(".", "Screenshot_*.png"));
        Assert.Contains(Host.Show(), l => l.StartsWith("FPS: "));
    }
}
