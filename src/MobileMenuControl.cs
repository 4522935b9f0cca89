/*
 * Runs the main menu. It registers itself as ControlCenter.menuCTRL so button clicks can route
 * action strings into SetAction. It animates the lines and logo in, then moves between panels by
 * sliding arrLines[0] and switching which arrMenuItems entry is active. Coming from the intro, it
 * initialises the Facebook SDK and waits for StartInput before opening; otherwise it opens after a
 * delay and may show the rate prompt. It also fills the local and Facebook leaderboards, shows and
 * sets the SFX and music volumes as rows of sprites, and reads and posts scores through the Graph
 * API.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Facebook.Unity;

public class MobileMenuControl : MonoBehaviour 
{
    /// <summary>
    /// Last score read from /me/scores; static so it stays readable across scene loads.
    /// </summary>
    public static int iScoreOnFB = 0;

    public Image imgLogo;
    public DiagonalLineLoader[] arrLines;

    public GameObject        objStart;

    public AudioSource[]     arrSFX;
    public GameObject[]      arrMenuItems;
    public Image[]           arrImagesSFX, arrImagesMUSIC;
    public Sprite[]          arrVolumes;
    public GameObject[]      arrLeaderboard, arrLeaderboardWarning;
    public MenuButtonControl[] arrButtonLeaderboard;
    public GameObject        objFacebookItem;
    public LeaderboardItem[] arrLeaderboardLocal;

    /// <summary>
    /// These lists are parallel: index i in each holds the same row. ScoresCallback fills them and
    /// QueryScores clears them.
    /// </summary>
    private List<string> fbLeaderboardNames  = new List<string>();
    private List<string> fbLeaderboardScores = new List<string>();
    /// <summary>
    /// Row clones created for the Facebook leaderboard, kept here so QueryScores can destroy them
    /// before a refresh.
    /// </summary>
    private List<GameObject> listFbItems     = new List<GameObject>();

    /// <summary>
    /// 0 while on the main panel, 1 on settings or the leaderboard. It only changes through
    /// SetState, 0.2 s after an action.
    /// </summary>
    private int iState;
    /// <summary>
    /// Set by SetInit when the player is already logged in. StartInput then opens the menu with the
    /// non-intro layout.
    /// </summary>
    private bool bCancelStartIntro;

    private List<object> scoresList;

    public GameObject objBtnBuyGame, objIAP_Thanks, objRate;

    private void Start()
    {
        // Registered first, because MenuButtonControl.OnClick looks up this static to deliver
        // actions.
        ControlCenter.menuCTRL = this;

        // Both coroutines run in parallel. ShowLines shows objStart at its end only when coming
        // from the intro.
        StartCoroutine(ShowLines(ControlCenter.bCameFromIntro));
        StartCoroutine(ShowLogo());

        GameControl.bTrialIsOver = false;

        if (!ControlCenter.bCameFromIntro)
        {
            ControlCenter.ChangeSong(0);
            ControlCenter.UpdateVolume();
            StartCoroutine(OpenMenu(false));

            // The rate prompt appears only when the played-game count is a multiple of 6,
            // including 0. A full game shows it only below 19 (that is, at 0, 6, 12 and 18), while
            // a trial shows it at every multiple.
            if(ControlCenter.iTotalPlayedGames % 6 == 0)
            {
                if (ControlCenter.bFullGame)
                {
                   if(ControlCenter.iTotalPlayedGames < 19)
                        objRate.SetActive(true);
                }
                else
                    objRate.SetActive(true);
            }

        }
        else
        {
            // Either path ends in SetInit, which checks for an existing login.
            if (!FB.IsInitialized)
                FB.Init(SetInit, OnHideUnity);
            else
                SetInit();
        }

        if (ControlCenter.bFullGame)
            objBtnBuyGame.SetActive(false);     

        SetLocalLeaderboard();
        SetSettings();

        // Cleared after every read above, so the next Start of this scene takes the non-intro path
        // unless the flag is set again.
        ControlCenter.bCameFromIntro = false;
    }

    private void Update()
    {
        // Escape acts only in state 1, returning to the main panel.
        if (Input.GetKeyDown(KeyCode.Escape) && iState.Equals(1))
            StartCoroutine(SetAction("menu"));
    }

    public IEnumerator SetAction(string action)
    {
        // Every action first plays the click sound and waits 0.2 s. An unknown action string does
        // nothing beyond the sound.
        arrSFX[1].volume = AudioMaster.GetSFX();
        arrSFX[1].Play();
        yield return new WaitForSeconds(.2f);

        switch (action)
        {
            case "offline":
                HideMenuItems();
                // Slides the lower line from wherever it is to y = -252 and shows panel 1. iState
                // is left unchanged.
                StartCoroutine(PositionLerp(arrLines[0].transSELF, arrLines[0].transSELF.localPosition, new Vector3(0, -252f, 0), 0.75f));
                arrMenuItems[1].SetActive(true);
                yield break;
            case "login":
                if (!FB.IsLoggedIn)
                {
                    // Asks for read permissions and then publish permissions, with both results
                    // going to LoginCallback.
                    List<string> perms = new List<string>() { "user_friends" };
                    FB.LogInWithReadPermissions(perms, LoginCallback);

                    perms = new List<string>() { "publish_actions" };
                    FB.LogInWithPublishPermissions(perms, LoginCallback);
                }
                else
                {
                    AfterFacebookLogin();
                    OnLoggedIn();
                }
                yield break;
            case "start":
                if (ControlCenter.bTutorial)
                    SceneManager.LoadScene("Tutorial");
                else
                    SceneManager.LoadScene("Game");
                yield break;
            case "settings":
                HideMenuItems();
                // The settings and leaderboard panels each slide the line to their own y before
                // their panel is shown.
                StartCoroutine(PositionLerp(arrLines[0].transSELF, arrLines[0].transSELF.localPosition, new Vector3(0, -656f, 0), 0.75f));
                arrMenuItems[2].SetActive(true);
                StartCoroutine(SetState(1));
                yield break;
            case "leaderboard":
                HideMenuItems();
                StartCoroutine(PositionLerp(arrLines[0].transSELF, arrLines[0].transSELF.localPosition, new Vector3(0, -802f, 0), 0.75f));
                arrMenuItems[3].SetActive(true);
                // Both leaderboard panes stay hidden until a tab action picks one.
                arrLeaderboard[0].SetActive(false);
                arrLeaderboard[1].SetActive(false);
                StartCoroutine(SetState(1));
                yield break;
            case "menu":
                HideMenuItems();
                StartCoroutine(PositionLerp(arrLines[0].transSELF, arrLines[0].transSELF.localPosition, new Vector3(0, -252f, 0), 0.75f));
                arrMenuItems[1].SetActive(true);
                // Unpins both tab buttons so their glows close before the main panel returns.
                arrButtonLeaderboard[0].KeepShowing(false);
                arrButtonLeaderboard[1].KeepShowing(false);
                StartCoroutine(SetState(0));
                yield break;
            case "fbLeaderboard":
                arrLeaderboard[0].SetActive(true);
                arrLeaderboard[1].SetActive(false);
                // QueryScores clears old rows before the new request. The tab glows then mark the
                // Facebook tab as selected.
                QueryScores();
                arrButtonLeaderboard[0].KeepShowing(true);
                arrButtonLeaderboard[1].KeepShowing(false);
                yield break;
            case "localLeaderboard":
                arrLeaderboard[0].SetActive(false);
                arrLeaderboard[1].SetActive(true);
                arrButtonLeaderboard[0].KeepShowing(false);
                arrButtonLeaderboard[1].KeepShowing(true);
                yield break;
            case "signInLeaderboard":
                {
                    List<string> perms = new List<string>() { "user_friends" };
                    FB.LogInWithReadPermissions(perms, LoginCallbackLeaderboard);

                    perms = new List<string>() { "publish_actions" };
                    FB.LogInWithPublishPermissions(perms, LoginCallbackLeaderboard);
                }
                yield break;
            case "buy":
                ControlCenter.iapCTRL.BuyFullGame();
                yield break;
            case "buysucceed":
                objIAP_Thanks.SetActive(true);
                objBtnBuyGame.SetActive(false);
                // The thanks message stays for 2.5 s, and this coroutine runs on this object.
                yield return new WaitForSeconds(2.5f);
                objIAP_Thanks.SetActive(false);
                yield break;
            case "rate":
                Application.OpenURL("market://details?id=com.evnetro.QuatrosOrigins");
                objRate.SetActive(false);
                break;
            case "norate":
                objRate.SetActive(false);
                break;
        }
    }

    public void FullGameActive()
    {
        // Starts the purchase confirmation sequence through the normal action path, click sound
        // included.
        StartCoroutine(SetAction("buysucceed"));
    }

    private IEnumerator SetState(int s)
    {
        // The state changes after a delay, so an Escape pressed within 0.2 s of a switch still
        // sees the old state.
        yield return new WaitForSeconds(.2f);
        iState = s;
    }

    private void SetSettings()
    {
        // Example: fSFX 0.5 gives 5 − 1 = 4, so icons 0 to 4 use arrVolumes[1] and the rest use
        // arrVolumes[0].
        int volume = (int)(AudioMaster.fSFX * 10) - 1;

        for (int i = 0; i < arrImagesSFX.Length; i++)
        {
            arrImagesSFX[i].sprite = i <= volume ? arrVolumes[1] : arrVolumes[0];
        }

        volume = (int)(AudioMaster.fMUSIC * 10) - 1;

        for (int i = 0; i < arrImagesMUSIC.Length; i++)
        {
            arrImagesMUSIC[i].sprite = i <= volume ? arrVolumes[1] : arrVolumes[0];
        }      
    }

    public void SetSFX(int s)
    {
        // Volume steps are tenths of s, and the click plays at the new level as a preview.
        // Example: s = 3 sets 0.3 and lights icons 0 to 2; s = 0 lights none.
        ControlCenter.audioCTRL.SetSfxVolume(s * 0.1f);

        arrSFX[1].volume = AudioMaster.GetSFX();
        arrSFX[1].Play();

        // Turns the step count into the index of the last lit icon.
        s--;

        for (int i = 0; i < arrImagesSFX.Length; i++)
        {
            arrImagesSFX[i].sprite = i <= s ? arrVolumes[1] : arrVolumes[0];
        }      
    }

    public void SetMUSIC(int m)
    {
        // Uses the same tenths mapping as SetSFX, but plays no preview sound.
        ControlCenter.audioCTRL.SetMusicVolume(m * 0.1f);

        m--;

        for (int i = 0; i < arrImagesMUSIC.Length; i++)
        {
            arrImagesMUSIC[i].sprite = i <= m ? arrVolumes[1] : arrVolumes[0];
        }      
    }

    private IEnumerator ShowLines(bool fromIntro)
    {
        float t = 0f;
        float m = 0.75f;

        while(t < m)
        {
            // Raises "_Cutoff" on every line material from 0 to 1 over 0.75 s, and the write after
            // the loop sets it to exactly 1.
            for (int i = 0; i < arrLines.Length; i++)
                arrLines[i].matLine.SetFloat("_Cutoff", t / m);

            t += Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < arrLines.Length; i++)
            arrLines[i].matLine.SetFloat("_Cutoff", 1f);

        if (fromIntro)
            objStart.SetActive(true);
    }

    private IEnumerator ShowLogo()
    {
        float t = 0f;
        float m = 1f;
        Color clr = Color.white;

        while (t < m)
        {
            // The logo's alpha rises linearly over 1 s, and the write after the loop sets it to
            // opaque white.
            clr.a          = t / m;
            imgLogo.color = clr;

            t += Time.deltaTime;
            yield return null;
        }

        imgLogo.color = Color.white;
    }

    private IEnumerator OpenMenu(bool fromIntro)
    {
        // From the intro there is no wait, since StartInput triggers this. Otherwise it waits 0.9
        // s, past the 0.75 s line reveal.
        if (!fromIntro)
            yield return new WaitForSeconds(.9f);

        arrSFX[0].volume = AudioMaster.GetSFX();
        arrSFX[0].Play();

        // Three slides run together over 0.75 s: the lower line to y = -152 (intro) or -269, the
        // upper line to 315, and the logo up to 620.
        StartCoroutine(PositionLerp(arrLines[0].transSELF, new Vector3(0, -52f, 0), new Vector3(0, fromIntro ? -152f : -269f, 0), 0.75f));
        StartCoroutine(PositionLerp(arrLines[1].transSELF, new Vector3(0, 0, 0), new Vector3(0, 315f, 0), 0.75f));
        StartCoroutine(PositionLerp(imgLogo.transform, new Vector3(-20, 248f,0), new Vector3(-20, 620f,0), 0.75f));

        // 0.85 s is after the slides finish. The line loaders then start revealing their segments,
        // and panel 0 (intro) or 1 is shown.
        yield return new WaitForSeconds(.85f);

        arrLines[0].enabled = true;
        arrLines[1].enabled = true;

        arrMenuItems[fromIntro ? 0 : 1].SetActive(true);
    }

    private void HideMenuItems()
    {
        for (int i = 0; i < arrMenuItems.Length; i++)
            arrMenuItems[i].SetActive(false);
    }

    private IEnumerator PositionLerp(Transform trans, Vector3 posStart, Vector3 posEnd, float timeMax)
    {
        float t = 0f;

        while (t < timeMax)
        {
            // Linear interpolation from posStart. The write after the loop snaps the position
            // exactly to posEnd.
            trans.localPosition = Vector3.Lerp(posStart, posEnd, t / timeMax);

            t += Time.deltaTime;
            yield return null;
        }

        trans.localPosition = posEnd;
    }

    public void StartInput()
    {
        objStart.SetActive(false);

        // When SetInit has already found a login, the login panel is skipped and the main panel
        // opens as on a non-intro load.
        if (bCancelStartIntro)
            StartCoroutine(OpenMenu(false));
        else
            StartCoroutine(OpenMenu(true));
    }

    private void SetLocalLeaderboard()
    {
        int score = 0;

        // Stops at the first score of 0 or less, so later entries stay hidden. Example: scores
        // {120, 80, 0, 50} show two rows, and 50 is never shown.
        for (int i = 0; i < ControlCenter.arrLocalLeaderboard.Length; i++)
        {
            score = ControlCenter.arrLocalLeaderboard[i];

            if (score > 0)
            {
                arrLeaderboardLocal[i].txtScore.text = score.ToString();
                arrLeaderboardLocal[i].gameObject.SetActive(true);
            }
            else
            {
                // An empty first slot means no local scores at all, so the empty warning is shown
                // instead.
                if (i.Equals(0))
                    arrLeaderboardWarning[1].SetActive(true);

                return;
            }
        }
    }

    private void SetFacebookLeaderboard(bool bLoggedIn = true)
    {
        if (bLoggedIn)
        {
            for (int i = 0; i < fbLeaderboardNames.Count; i++)
            {
                // Each row clones the template into the template's own parent. Passing false to
                // SetParent keeps the clone's local layout values, and ranks are numbered from 1
                // in list order.
                GameObject obj = Instantiate(objFacebookItem);
                obj.transform.SetParent(objFacebookItem.transform.parent, false);
                obj.SetActive(true);

                listFbItems.Add(obj);

                LeaderboardItem item = obj.GetComponent<LeaderboardItem>();
                item.txtScore.text    = fbLeaderboardScores[i];
                item.txtName.text     = fbLeaderboardNames[i];
                item.txtRank.text  = (i + 1).ToString();
            }
        }
        else
        {
            // When not logged in, the warning is shown instead of rows.
            arrLeaderboardWarning[0].SetActive(true);
        }
    }

    private void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            bCancelStartIntro = true;
            OnLoggedIn();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Pauses game time while the Facebook SDK hides the game, and restores normal speed when
        // the game is shown again.
        Time.timeScale = (isGameShown) ? 1 : 0;
    }

    private void OnLoggedIn()
    {
        GetScoreOfUser();
    }

    private void LoginCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            AfterFacebookLogin();
            OnLoggedIn();
        }
    }

    private void LoginCallbackLeaderboard(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            arrLeaderboardWarning[0].SetActive(false);
            OnLoggedIn();
            StartCoroutine(SetAction("fbLeaderboard"));
        }
    }

    private void AfterFacebookLogin()
    {
        HideMenuItems();
        StartCoroutine(PositionLerp(arrLines[0].transSELF, arrLines[0].transSELF.localPosition, new Vector3(0, -252f, 0), 0.75f));
        arrMenuItems[1].SetActive(true);
    }

    private void GetScoreOfUser()
    {
        FB.API("/me/scores", HttpMethod.GET, this.ScoreCallback);
    }

    /// <summary>
    /// Reads the player's own score from /me/scores; the value is reset to 0 first.
    /// </summary>
    private void ScoreCallback(IResult result)
    {
        iScoreOnFB = 0;
        scoresList = Util.DeserializeScores(result.RawResult);

        // With several entries, the last one's score remains. A score that is not an integer makes
        // int.Parse throw.
        foreach (object o in scoresList)
        {
            Dictionary<string, object> scoreInfo = (Dictionary<string, object>)o;
            iScoreOnFB = int.Parse(scoreInfo["score"].ToString());
        }
    }

    private void QueryScores()
    {
        fbLeaderboardNames.Clear();
        fbLeaderboardScores.Clear();

        for (int i = 0; i < listFbItems.Count; i++)
            Destroy(listFbItems[i]);

        listFbItems.Clear();

        // The results arrive in ScoresCallback, which refills the lists and builds the rows.
        if (FB.IsLoggedIn)
            FB.API("/app/scores?fields=score,user.limit(50)", HttpMethod.GET, this.ScoresCallback);
        else
            SetFacebookLeaderboard( false);
    }

    private void ScoresCallback(IResult result)
    {
        scoresList = Util.DeserializeScores(result.RawResult);

        foreach (object o in scoresList)
        {
            Dictionary<string, object> scoreInfo = (Dictionary<string, object>)o;

            // Each entry must carry a "user" dictionary with a "name", plus a "score". A missing
            // key throws and stops the rest of the rows.
            Dictionary<string, object> user      = (Dictionary<string, object>)scoreInfo["user"];

            fbLeaderboardNames.Add(   user["name"].ToString() );
            fbLeaderboardScores.Add( scoreInfo["score"].ToString() );
        }

        SetFacebookLeaderboard();
    }

    public void SetScore(int score)
    {
        // The score is sent as the string form field "score" in a POST to the player's own scores.
        Dictionary<string, string> scoreData = new Dictionary<string, string>();
        scoreData["score"] = score.ToString();

        FB.API("/me/scores", HttpMethod.POST, this.SetScoreResult, scoreData);
    }

    private void SetScoreResult(IResult result)
    {
        // Only logs the response. Nothing here checks it for success.
        Debug.Log("Score submit result: " + result.ToString());
    }
}
