/*
 * Checks the start-up flow and the menus from a fresh launch. It covers the intro scene, the
 * panels reached by the tapToStart, offline, settings and leaderboard clicks, the sound bars, the
 * local board, the full-game purchase, the rate prompt and the tutorial. Some tests boot a second
 * time with Play.Boot(true), which keeps the prefs file, to check what a later launch reads back.
 * Waits give each panel transition time to finish before the next click or assertion.
 */
using System.Linq;
using Store;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartUp_ShowsTheIntroThenTheMenu_AndTheFirstRunCountsOneGameAndAsksForTheTutorial()
    {
        Play.Boot();
        Assert.Equal("Intro", Play.Scene);
        Assert.True(Play.Shows("LOGO"));

        // The intro gives way to the menu within 1.2 s. A launch with no saved prefs counts its
        // first game and sets the tutorial flag.
        Play.Do("wait 1.2");

        Assert.Equal("Menu", Play.Scene);
        Assert.True(Play.Find<AudioMaster>().sourceMUSIC.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("GAMES"));
        Assert.True(ControlCenter.bTutorial);
    }

    [Fact]
    public void Navigation_TapToStartOfflineSettingsEscapeAndLeaderboardTabs()
    {
        Play.Boot();
        Play.Do("wait 2");
        MobileMenuControl menu = Play.Find<MobileMenuControl>();
        Assert.True(Play.Shows("TAP TO START"));

        Play.Do("click tapToStart", "wait 2");
        // Panel 0 holds the OFFLINE choice, and the asserts below map panel 1 to the main menu, 2
        // to settings and 3 to the leaderboards.
        Assert.True(menu.arrMenuItems[0].activeSelf);
        Assert.True(Play.Shows("OFFLINE"));

        Play.Do("click offline", "wait 1.5");
        Assert.False(menu.arrMenuItems[0].activeSelf);
        Assert.True(Play.Shows("START"));

        Play.Do("click settings", "wait 1.5");
        Assert.True(menu.arrMenuItems[2].activeSelf);
        // Escape starts closing settings: 0.3 s later START is still not shown, and after 1.2 s
        // more settings is off and the main menu is on.
        Play.Do("key Escape", "wait 0.3");
        Assert.False(Play.Shows("START"));
        Play.Do("wait 1.2");
        Assert.False(menu.arrMenuItems[2].activeSelf);
        Assert.True(menu.arrMenuItems[1].activeSelf);

        Play.Do("click leaderboard", "wait 1.5");
        Assert.True(menu.arrMenuItems[3].activeSelf);
        Play.Do("click localLeaderboard", "wait 0.5");
        Assert.True(menu.arrLeaderboard[1].activeSelf);
        Assert.False(menu.arrLeaderboard[0].activeSelf);
        // Pressing and releasing the Facebook tab by hand while KeepShowing is set must leave its
        // glow at full width 1.
        MenuButtonControl tab = menu.arrButtonLeaderboard[0];
        tab.OnPressed();
        tab.OnPressedUp();
        tab.KeepShowing(true);
        Play.Do("wait 0.5");
        Assert.Equal(1, tab.transGlow.localScale.x);
        Play.Do("click fbLeaderboard", "wait 0.5");
        Assert.True(menu.arrLeaderboard[0].activeSelf);
        Assert.False(menu.arrLeaderboard[1].activeSelf);
        // Turning the leaderboard panel off and on again must not collapse the kept glow.
        menu.arrMenuItems[3].SetActive(false);
        menu.arrMenuItems[3].SetActive(true);
        Play.Do("wait 1");
        Assert.Equal(1, tab.transGlow.localScale.x);
        Play.Do("click menu", "wait 1.5");
        Assert.True(menu.arrMenuItems[1].activeSelf);
    }

    [Fact]
    public void SoundSettings_LightTheBarsAndAreSavedForTheNextLaunch()
    {
        Play.Boot();
        MobileMenuControl menu = Play.ToMenu();
        Play.Do("click settings", "wait 1.5", "click sfx3", "click music5");

        // Bars showing arrVolumes[1] are counted: three for SFX after sfx3 and five for music
        // after music5.
        Assert.Equal(3, menu.arrImagesSFX.Count(i => i.sprite == menu.arrVolumes[1]));
        Assert.Equal(5, menu.arrImagesMUSIC.Count(i => i.sprite == menu.arrVolumes[1]));
        // Music level 5 gives the source a volume of 0.25 × 0.5 = 0.125.
        Assert.Equal(0.25f * 0.5f, Play.Find<AudioMaster>().sourceMUSIC.volume, 4);

        // Boot(true) keeps the prefs file, so the next launch reads the levels back, and three SFX
        // bars give 0.3.
        Play.Boot(true);
        menu = Play.ToMenu();
        Assert.Equal(0.3f, AudioMaster.fSFX, 4);
        Assert.Equal(3, menu.arrImagesSFX.Count(i => i.sprite == menu.arrVolumes[1]));
        Assert.Equal(5, menu.arrImagesMUSIC.Count(i => i.sprite == menu.arrVolumes[1]));
    }

    [Fact]
    public void LocalLeaderboard_ShowsSavedScoresBestFirst_OrTheNoScoresWarning()
    {
        // The two saved local scores must be listed best first, with the no-scores warning hidden.
        Play.Boot(false, ("Local0", 900), ("Local1", 500));
        MobileMenuControl menu = Play.ToMenu();
        Play.Do("click leaderboard", "wait 1.5", "click localLeaderboard", "wait 0.5");

        Assert.Equal(new[] { "900", "500" }, menu.arrLeaderboardLocal.Where(r => r.gameObject.activeInHierarchy).Select(r => r.txtScore.text));
        Assert.False(menu.arrLeaderboardWarning[1].activeSelf);

        // A plain Boot starts a new prefs file, so the board has no scores.
        Play.Boot();
        menu = Play.ToMenu();
        Play.Do("click leaderboard", "wait 1.5", "click localLeaderboard", "wait 0.5");
        Assert.True(Play.Shows("NO SCORES YET"));
        Assert.DoesNotContain(menu.arrLeaderboardLocal, r => r.gameObject.activeSelf);
    }

    [Fact]
    public void Buy_RefusedByTheStoreKeepsTheGameLocked_ASaleShowsThanksAndHidesTheButton()
    {
        Play.Boot();
        MobileMenuControl menu = Play.ToMenu();
        Play.Do("click buy", "wait 0.5");

        Assert.False(ControlCenter.bFullGame);
        Assert.True(menu.objBtnBuyGame.activeSelf);
        Assert.Contains("Purchase of the full game failed.", Play.log);

        AppStore.bSellForTests = true;
        Play.Do("click buy", "wait 0.5");
        Assert.True(ControlCenter.bFullGame);
        Assert.True(menu.objIAP_Thanks.activeSelf);
        Assert.False(menu.objBtnBuyGame.activeSelf);
        // A sale is saved as FULLGAME 1, and the thanks panel hides again within 3 s.
        Assert.Equal(1, PlayerPrefs.GetInt("FULLGAME"));
        Play.Do("wait 3");
        Assert.False(menu.objIAP_Thanks.activeSelf);
    }

    [Theory]
    [InlineData(5, "rate")]
    [InlineData(11, "norate")]
    public void RatePrompt_ComesBackFromEverySixthGame_AndEitherAnswerClosesIt(int games, string answer)
    {
        // The saved game counts 5 and 11 are each one below a multiple of six. In both cases the
        // prompt is expected on the return to the menu.
        Play.ToGame(("GAMES", games));
        Play.Do("tap 700 1270", "wait 0.5", "click menu", "wait 2");

        Assert.Equal("Menu", Play.Scene);
        MobileMenuControl menu = Play.Find<MobileMenuControl>();
        Assert.True(menu.objRate.activeSelf);
        Play.Do("click " + answer, "wait 0.5");
        Assert.False(menu.objRate.activeSelf);
        Assert.Equal(answer == "rate", Play.log.Any(l => l.StartsWith("OpenURL: market://")));
    }

    [Fact]
    public void Tutorial_ShowsItsPanelsInTurnThenTheGame_AndTheNextLaunchGoesStraightToTheGame()
    {
        Play.Boot();
        Play.ToMenu();
        // With no TUT pref saved, start leads to the Tutorial scene.
        Play.Do("click start", "wait 0.5");
        Assert.Equal("Tutorial", Play.Scene);
        TutorialControl tut = Play.Find<TutorialControl>();
        Assert.Equal(new[] { true, false, false }, tut.arrInfo.Select(p => p.activeSelf));
        // Each panel shows for about 4.25 s, and the game follows the third panel.
        Play.Do("wait 4.25");
        Assert.Equal(new[] { false, true, false }, tut.arrInfo.Select(p => p.activeSelf));
        Play.Do("wait 4.25");
        Assert.Equal(new[] { false, false, true }, tut.arrInfo.Select(p => p.activeSelf));
        Play.Do("wait 4.5");
        Assert.Equal("Game", Play.Scene);

        // The kept prefs record the finished tutorial, so start goes straight to the game.
        Play.Boot(true);
        Play.ToMenu();
        Play.Do("click start", "wait 0.5");
        Assert.Equal("Game", Play.Scene);
    }
}
