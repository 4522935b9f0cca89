using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program afresh for a test, as a new launch would, and drives it with the example's
/// commands.
/// </summary>
static class Play
{
    public static readonly List<string> log = new List<string>();

    /// <summary>A new launch: new statics, a new prefs file unless kept, the example's scenes.</summary>
    public static void Boot(bool keepPrefs = false, params (string key, float v)[] prefs) => BootAt(null, keepPrefs, prefs);

    public static void BootAt(string scene, bool keepPrefs = false, params (string key, float v)[] prefs)
    {
        Engine.Reset();
        FB.Reset();
        AppStore.bSellForTests = false;
        ControlCenter.bCameFromIntro = true;
        ControlCenter.bTutorial = false;
        ControlCenter.arrLocalLeaderboard = new int[10];
        ControlCenter.bFullGame = false;
        ControlCenter.iTotalPlayedGames = 1;
        ControlCenter.menuCTRL = null;
        ControlCenter.gameMenuCTRL = null;
        GameControl.bPause = GameControl.bTrialIsOver = GameControl.bGameOver = false;
        MobileMenuControl.iScoreOnFB = 0;
        AudioMaster.fMUSIC = AudioMaster.fSFX = 1;
        LineDestroyer.bScoreOnTurn = false;
        if (!keepPrefs)
            PlayerPrefs.path = Path.GetTempFileName();
        foreach ((string key, float v) in prefs)
            PlayerPrefs.SetFloat(key, v);
        log.Clear();
        Engine.Log = log.Add;
        UnityEngine.Random.InitState(3);
        Host.Start(scene);
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands)
            Host.Command(c);
    }

    /// <summary>From the intro to the main menu, offline.</summary>
    public static MobileMenuControl ToMenu()
    {
        Do("wait 2", "click tapToStart", "wait 2", "click offline", "wait 1.5");
        return Find<MobileMenuControl>();
    }

    /// <summary>A new launch, past the tutorial, into a game.</summary>
    public static GameControl ToGame(params (string key, float v)[] prefs)
    {
        Boot(false, prefs.Append(("TUT", 1)).ToArray());
        ToMenu();
        Do("click start", "wait 0.5");
        return Find<GameControl>();
    }

    /// <summary>Drops each piece as it comes until a spawn is blocked.</summary>
    public static void DropUntilGameOver()
    {
        for (int i = 0; i < 80 && !GameControl.bGameOver; i++)
            Do("tap 360 100", "wait 1.5");
    }

    /// <summary>The cells of the falling piece, in world positions.</summary>
    public static Vector3[] Piece() => Find<BlockControl>().arrBlocks.Select(c => c.position).ToArray();

    /// <summary>Lays landed cells, copies of a piece's own, into the given row on the face in view.</summary>
    public static void Fill(GameControl game, int row, params int[] cols)
    {
        foreach (int c in cols)
        {
            GameObject cell = Object.Instantiate(game.arrBlocks[0].transform.GetChild(0).gameObject);
            cell.transform.parent = game.transBlockDump;
            cell.transform.position = new Vector3(c, row, 0);
            game.SetMatrixValue(row, c, 1);
        }
    }

    public static void Set(object o, string field, object v) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, v);

    public static T Find<T>() where T : Component => Engine.FindAll<T>().FirstOrDefault();
    public static string Scene => SceneManager.GetActiveScene().name;
    public static bool Shows(string text) => Host.Show().Contains(text);

    public static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
}
