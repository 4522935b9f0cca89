/*
 * Static hub shared across scenes. It holds game flags, a ten-entry local leaderboard, the
 * played-game count and references to the audio and menu controllers. Awake loads these from
 * PlayerPrefs, creating any missing keys. The static music methods pass calls to audioCTRL, so
 * AudioMaster must have registered itself before they are used.
 */
using UnityEngine;

public class
    ControlCenter : MonoBehaviour
{
    public static bool
        bCameFromIntro = true,
        bTutorial = false;
    public static int[]
        arrLocalLeaderboard = new int[10];
    public static bool
        bFullGame = false;
    public static int
        iTotalPlayedGames = 1;
    public static AudioMaster
        audioCTRL;
    public static MobileMenuControl
        menuCTRL;
    public static GameMenuControl
        gameMenuCTRL;
    public static IAPControl
        iapCTRL;

    // MONOBEHAVIOUR METHODS

    private void
        Awake()
    {
        // TUTORIAL
        if (!PlayerPrefs.HasKey("TUT"))
        {
            // The tutorial runs whenever the TUT key has never been saved.
            bTutorial = true;
        }

        // GAMES
        if (!PlayerPrefs.HasKey("GAMES"))
        {
            PlayerPrefs.SetInt("GAMES", iTotalPlayedGames);
        }
        else
        {
            iTotalPlayedGames = PlayerPrefs.GetInt("GAMES");
        } 

        CheckIfUserHasFullGame();

        // LOCAL LEADERBOARD
        SetLocalLeaderboard();

        // This is reset each time Awake runs, although the statics persist between scenes.
        bCameFromIntro = true;
        Application.targetFrameRate = 60;
    }
    public static void
        AddGame()
    {
        iTotalPlayedGames++;
        PlayerPrefs.SetInt("GAMES", iTotalPlayedGames);
    }
    private void
        CheckIfUserHasFullGame()
    {
        if (PlayerPrefs.HasKey("FULLGAME"))
        {
            bFullGame = (PlayerPrefs.GetInt("FULLGAME").Equals(1));
        }
        else
        {
            PlayerPrefs.SetInt("FULLGAME", 0);
        }
    }
    public static void
        BuyFullGame(bool
            b = true)
    {
        bFullGame = b;
        // Buying or changing the flag also clears the trial-over state in GameControl.
        GameControl.bTrialIsOver = false;
        PlayerPrefs.SetInt("FULLGAME",
            (bFullGame) ? 1 : 0);

        // Notifies the main menu if one is registered, otherwise the in-game menu.
        if (menuCTRL != null)
        {
            menuCTRL.FullGameActive();
        }
        else if (gameMenuCTRL != null)
        {
            gameMenuCTRL.FullGameActive();
        }
    }

    // LOCAL LEADERBOARD DATA

    private void
        SetLocalLeaderboard()
    {
        for (int a = 0; a < arrLocalLeaderboard.Length; a++)
        {
            // Scores are stored under keys Local0 to Local9, and a missing key reads as 0.
            if (PlayerPrefs.HasKey("Local" + a.ToString()))
            {
                arrLocalLeaderboard[a] = PlayerPrefs.GetInt("Local" + a.ToString());
            }
            else
            {
                arrLocalLeaderboard[a] = 0;
            }
        }
    }
    public static void
        SetLocalScore(int
            score)
    {
        int
            a = -1;

        for (int b = 0; b < arrLocalLeaderboard.Length; b++)
        {
            // The board is kept in descending order. The new score goes before the first entry
            // that is strictly lower, so ties go after equal scores. Example: [50,30,10,0,...]
            // with 30 becomes [50,30,30,10,...].
            if (arrLocalLeaderboard[b] < score)
            {
                a = b;

                break;
            }
        }

        if (a >= 0)
        {
            // Shifts lower entries down one place, and the last entry drops off.
            for (int c = arrLocalLeaderboard.Length - 1; c > a; c--)
            {
                arrLocalLeaderboard[c] = arrLocalLeaderboard[c - 1];
            }

            arrLocalLeaderboard[a] = score;

            // All ten keys are rewritten. When no entry is lower than the score, nothing changes
            // or is saved.
            for (int d = 0; d < arrLocalLeaderboard.Length; d++)
            {
                PlayerPrefs.SetInt("Local" + d.ToString(), arrLocalLeaderboard[d]);
            }
        }
    }

    // MUSIC METHODS

    public static void
        StartBgMusic()
    {
        // Starts a 5-second fade from the current volume, then starts playback.
        audioCTRL.FadeInBG(5.0f);
        audioCTRL.sourceMUSIC.Play();
    }
    public static void
        UpdateVolume()
    {
        audioCTRL.UpdateMusicVolume();
    }
    public static void
        SetMusicVolume(float
            v)
    {
        audioCTRL.SetMusicVolume(v);
    }
    public static void
        SetSfxVolume(float
            v)
    {
        audioCTRL.SetSfxVolume(v);
    }
    public static void
        ChangeSong(int
            s)
    {
        audioCTRL.ChangeMusic(s);
    }

    // SHARED METHODS

    public static float
        GetNormalizedTime(float
            start,
            float end,
            float time)
    {
        // Clamps time into the range either way round, then returns its fraction of the way from
        // start to end. Example: start 4, end 2 and time 3 give 0.5.
        time = ((start < end) ? Mathf.Clamp(time, start, end) : Mathf.Clamp(time, end, start));
        time = Mathf.Abs(time - start) / GetDistance(start, end);

        // When start equals end the division is 0/0, which gives NaN and is turned into 0.
        if (float.IsNaN(time))
        {
            time = 0.0f;
        }

        return time;
    }
    public static
        float GetDistance(float
            d1, float d2)
    {
        return Mathf.Abs(d1 - d2);
    }
}
