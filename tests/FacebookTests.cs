using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Xunit;

public class FacebookTests
{
    /// <summary>Keeps a score for another player of the stand-in's Graph server.</summary>
    static void PostAs(string id, string name, int score)
    {
        FB.sPlayerId = id;
        FB.sPlayerName = name;
        FB.LogInWithReadPermissions(null, null);
        FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { ["score"] = score.ToString() });
        FB.LogOut();
        // Puts back the identity that the test's own menu login uses, so that rows for id "1" read
        // "Player".
        FB.sPlayerId = "1";
        FB.sPlayerName = "Player";
    }

    /// <summary>
    /// Walks the first leaderboard panel's children in order and keeps only the active ones that
    /// carry a LeaderboardItem. Inactive spare rows are skipped, and a board with no rows gives an
    /// empty array.
    /// </summary>
    static string[][] Rows() => Play.Find<MobileMenuControl>().arrLeaderboard[0].transform.Cast<UnityEngine.Transform>()
        .Select(t => t.GetComponent<LeaderboardItem>()).Where(r => r != null && r.gameObject.activeSelf)
        .Select(r => new[] { r.txtRank.text, r.txtName.text, r.txtScore.text }).ToArray();

    [Fact]
    public void Login_FromTheIntroMenu_ShowsTheMainMenuAndReadsThePlayersScore()
    {
        Play.Boot();
        PostAs("1", "Player", 700);
        PostAs("2", "Ann", 300);
        // After the login, the player's own posted score of 700 is read, not Ann's 300.
        Play.Do("wait 2", "click tapToStart", "wait 2", "click login", "wait 1.5");

        Assert.True(FB.IsLoggedIn);
        Assert.True(Play.Find<MobileMenuControl>().arrMenuItems[1].activeSelf);
        Assert.Equal(700, MobileMenuControl.iScoreOnFB);
    }

    [Fact]
    public void FacebookBoard_ListsOneRowPerScoreRankedFrom1_AndOpeningAgainDoesNotStack()
    {
        Play.Boot();
        PostAs("2", "Ann", 300);
        PostAs("3", "Bob", 500);
        Play.Do("wait 2", "click tapToStart", "wait 2", "click login", "wait 1.5", "click leaderboard", "wait 1.5", "click fbLeaderboard", "wait 0.5");

        // Bob was posted after Ann yet comes first, because rows are ranked by score and counted
        // from rank 1.
        string[][] rows = { new[] { "1", "Bob", "500" }, new[] { "2", "Ann", "300" } };
        Assert.Equal(rows, Rows());
        // Opening the board a second time must replace the rows, not append a second set.
        Play.Do("click fbLeaderboard", "wait 0.5");
        Assert.Equal(rows, Rows());
    }

    [Fact]
    public void LoggedOut_TheBoardShowsItsWarning_AndSignInFillsIt()
    {
        Play.Boot();
        PostAs("2", "Ann", 300);
        Play.ToMenu();
        Play.Do("click leaderboard", "wait 1.5", "click fbLeaderboard", "wait 0.5");
        Assert.True(Play.Shows("LOG IN TO SEE YOUR FRIENDS"));
        Assert.Empty(Rows());

        Play.Do("click signInLeaderboard", "wait 0.5");

        Assert.False(Play.Shows("LOG IN TO SEE YOUR FRIENDS"));
        // Only Ann has a score on the server, so she is rank 1 even though the player signs in as
        // id "1".
        Assert.Equal(new[] { new[] { "1", "Ann", "300" } }, Rows());
    }

    [Fact]
    public void GameOver_PostsABetterScore_AndTheBoardShowsItAfterwards()
    {
        Play.Boot(false, ("TUT", 1));
        Play.Do("wait 2", "click tapToStart", "wait 2", "click login", "wait 1.5", "click start", "wait 0.5");
        GameControl game = Play.Find<GameControl>();
        Play.DropUntilGameOver();
        int score = game.GetScore();
        // The score reached at game over is the one kept as the Facebook score.
        Assert.Equal(score, MobileMenuControl.iScoreOnFB);

        Play.Do("click menu", "wait 3", "click leaderboard", "wait 1.5", "click fbLeaderboard", "wait 0.5");
        Assert.Equal(new[] { new[] { "1", "Player", score.ToString() } }, Rows());
    }

    [Fact]
    public void DeserializeScores_GivesTheDataEntriesWithTheirUsers()
    {
        List<object> scores = Util.DeserializeScores("{\"data\":[{\"score\":500,\"user\":{\"id\":\"3\",\"name\":\"Bob\"}},{\"score\":300,\"user\":{\"id\":\"2\",\"name\":\"Ann\"}}]}");

        Assert.Equal(2, scores.Count);
        Dictionary<string, object> second = (Dictionary<string, object>)scores[1];
        // The score is compared as text, so the check holds whatever number type the parser gives.
        Assert.Equal("300", second["score"].ToString());
        Assert.Equal("Ann", ((Dictionary<string, object>)second["user"])["name"]);
    }

    [Fact]
    public void PayExample_CallsPayForTheTypedProduct_AndShowsNotPaid()
    {
        Play.BootAt("Pay");
        // "type gems" fills the product field before the click, and the reply is an error that
        // must appear both in the log and on screen.
        Play.Do("wait 0.1", "type gems", "click Call Pay");

        Assert.Contains("Error Response: Not paid: gems", Play.log);
        Assert.True(Play.Shows("Error Response: Not paid: gems"));
    }
}
