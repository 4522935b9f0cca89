using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Facebook.Unity;

/// <summary>
/// In-game menu: the pause, trial and game over panels, and the actions of their buttons.
/// </summary>
public class GameMenuControl : MonoBehaviour
{
    public bool bPause;

    public GameControl gameCTRL;
    public GameObject  objPause, objTrial, objGameOver, objBtnBuyGame;
    public Text        txtScore, txtLines, txtLevel, txtTime;
    public AudioSource audioClick;

    private void Start()
    {
        // Registers itself so MenuButtonControl.OnClick can route actions here.
        ControlCenter.gameMenuCTRL = this;
    }

    /// <summary>
    /// Shows the trial panel when paused by the trial, the pause panel when paused, otherwise the
    /// game over panel, which also saves the score; false hides them all.
    /// </summary>
    public void ActiveMenu(bool b)
    {
        objTrial.SetActive(b && bPause && GameControl.bTrialIsOver);
        objPause.SetActive(b && bPause && !GameControl.bTrialIsOver);
        objGameOver.SetActive(b && !bPause);

        if (b && !bPause)
        {
            int score = gameCTRL.GetScore();
            int time  = gameCTRL.GetTime();

            txtScore.text = score.ToString();
            txtLines.text = gameCTRL.GetLines().ToString();
            txtLevel.text = gameCTRL.GetLevel().ToString();
            txtTime.text  = (time / 60) + ":" + (time % 60).ToString("00");

            ControlCenter.SetLocalScore(score);

            // The menu controller outlives its scene, and SetScore uses nothing of it.
            if (FB.IsLoggedIn && score > MobileMenuControl.iScoreOnFB)
            {
                ControlCenter.menuCTRL.SetScore(score);
                MobileMenuControl.iScoreOnFB = score;
            }
        }
    }

    /// <summary>
    /// Handles a menu action after a click sound and a 0.2 s delay, as the main menu does.
    /// </summary>
    public IEnumerator SetAction(string action)
    {
        audioClick.volume = AudioMaster.GetSFX();
        audioClick.Play();
        yield return new WaitForSeconds(.2f);

        switch (action)
        {
            case "resume":
                ActiveMenu(false);
                gameCTRL.SetPause(false);
                yield break;
            case "restart":
                SceneManager.LoadScene("Game");
                yield break;
            case "menu":
                SceneManager.LoadScene("Menu");
                yield break;
            case "buy":
                ControlCenter.iapCTRL.BuyFullGame();
                yield break;
            case "buysucceed":
                objBtnBuyGame.SetActive(false);
                goto case "resume";
        }
    }

    public void FullGameActive()
    {
        StartCoroutine(SetAction("buysucceed"));
    }
}
