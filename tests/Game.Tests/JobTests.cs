/*
 * Drives the game through the host's text commands, as a user would: clicks, typing into numbered
 * fields, waits, keys and hits on tagged objects. Each test then checks what the screen shows, the
 * static GlobalControl state, and what GameServer stored: users, best results and the statements
 * it received.
 */
using System.Linq;
using Player;
using Servers;
using UnityEngine;
using Xunit;

// One test a job, from the menu as the Player starts it, against the stand-in servers.
public class JobTests : GameTest
{
    [Fact]
    public void Register_refuses_short_and_taken_names_then_logs_in()
    {
        server.users.Add(new GameServer.User { id = 1, name = "dave", password = "secret" });
        Do("click Register", "type 0 abc", "type 1 secret", "click Confirm");
        Assert.True(Shown("Name is too short"));
        Do("wait 1.5", "type 0 carol", "type 1 abc", "click Confirm");
        Assert.True(Shown("Pass is too short"));
        Do("wait 1.5", "type 0 dave", "type 1 secret", "click Confirm");
        // "dave" is already on the server, so only the server's reply can refuse it, and Until
        // waits for that reply.
        Assert.True(Until(() => Shown("Did not register")));
        Do("wait 1.5", "type 0 carol", "type 1 secret", "click Confirm", "wait 4");
        Assert.True(Enabled("Logout") && Shown("carol"));
        Assert.Equal("secret", server.users.Find(u => u.name == "carol").password);
        // Exactly two statements arrive, in this order. The three refused attempts sent none, and
        // one successful registration yields both registered and loggedin.
        Assert.Equal(new[] { "mailto:carol http://adlnet.gov/expapi/verbs/registered http://activitystrea.ms/schema/1.0/game",
            "mailto:carol http://adlnet.gov/expapi/verbs/loggedin http://activitystrea.ms/schema/1.0/game" }, server.statements);
    }

    [Fact]
    public void Login_tells_what_went_wrong_and_logout_ends_the_session()
    {
        server.users.Add(new GameServer.User { id = 1, name = "anna", password = "secret" });
        Do("click Login", "type 0 ann", "type 1 secret", "click Confirm");
        // "ann" has three letters and is refused by the same length rule as in registration.
        Assert.True(Shown("Name is too short"));
        Do("wait 1.5", "type 0 anna1", "type 1 secret", "click Confirm");
        Assert.True(Until(() => Shown("Wrong data")));
        Do("wait 1.5", "type 0 anna", "type 1 secret", "click Confirm", "wait 2");
        Assert.True(Enabled("Logout") && Shown("anna"));
        Assert.Equal(1, GlobalControl.globalUserId);

        Do("click Logout", "wait 1");
        Assert.Equal(-1, GlobalControl.globalUserId);
        server.Stop();
        Do("click Login", "type 0 anna", "type 1 secret", "click Confirm");
        // With the server stopped, the request fails and the screen shows "Network issue".
        Assert.True(Until(() => Shown("Network issue")));
    }

    [Fact]
    public void Leaderboard_shows_each_level_and_marks_the_users_row()
    {
        LogIn("anna");
        server.users.Add(new GameServer.User { id = 2, name = "bob", password = "secret" });
        // best is keyed by (user id, level). anna is 1 and bob is 2, so level 1 holds bob's 90 and
        // anna's 80, and level 2 holds only anna's 70.
        server.best[(1, 1)] = new GameServer.Result { score = 80, time = 30 };
        server.best[(2, 1)] = new GameServer.Result { score = 90, time = 40 };
        server.best[(1, 2)] = new GameServer.Result { score = 70, time = 50 };
        Do("click Leaderboard");
        Assert.Contains("LEVEL 1: Leaderboard\n|", Drawn());
        // Rows run from the highest score down, and times show as mm:ss, so 30 seconds is 00:30.
        // "userRankFrame" is drawn just before the user's own row, and a rank with no result shows
        // "-".
        Assert.Contains("|1|bob|90|00:40|userRankFrame|2|anna|80|00:30|3|-|", Drawn());
        Do("click Next", "wait 0.1");
        Assert.Contains("LEVEL 2: Leaderboard\n|", Drawn());
        Assert.Contains("|userRankFrame|1|anna|70|00:50|2|-|", Drawn());
        Do("click Next", "wait 0.1");
        // Level 3 has no results, so even rank 1 is blank.
        Assert.Contains("|1|-|-|-|", Drawn());
        Do("click Prev", "wait 0.1");
        Assert.Contains("LEVEL 2: Leaderboard\n|", Drawn());
        Do("click Ok");
        Assert.DoesNotContain("leaderboardFrame", Drawn());
        Do("click Leaderboard", "key escape");
        Assert.DoesNotContain("leaderboardFrame", Drawn());

        // The server answers "error", or can't be reached.
        string rankingURL = GlobalControl.getRankingURL;
        GlobalControl.getRankingURL = "http://127.0.0.1:" + port + "/unknown.php";
        Do("click Leaderboard");
        Assert.True(Shown("Unable to connect to the database.\n Try again later."));
        Do("click Ok");
        // The right URL is put back, so the next failure comes only from the stopped server.
        GlobalControl.getRankingURL = rankingURL;
        server.Stop();
        Do("click Leaderboard");
        Assert.True(Shown("Unable to connect to the database.\n Try again later."));
    }

    [Fact]
    public void Options_change_the_server_address_and_a_blank_one_keeps_it()
    {
        Do("click Options", "type 0 127.0.0.1:9999", "click Ok");
        Assert.Equal("http://127.0.0.1:9999/login.php", GlobalControl.loginURL);
        Assert.Equal(Page.Main, Get<MenuManager>("Menu").currentPage);
        Do("click Options", "type 0", "click Ok");
        // An empty entry leaves the address set before in place.
        Assert.Equal("127.0.0.1:9999", GlobalControl.globalServerIp);
    }

    [Fact]
    public void New_game_takes_a_guest_to_level_1_and_a_user_to_the_levels_passed()
    {
        Do("click New Game");
        Assert.Equal("Level1Scene", FrameLoop.loadedScene);

        Host.Start("MenuScene");
        LogIn("anna");
        Do("click New Game");
        // A logged-in user with no results has only level 1 open.
        Assert.True(Enabled("First level") && !Enabled("Second level"));
        server.best[(1, 1)] = new GameServer.Result { score = 70, time = 30 };
        Host.Start("MenuScene");
        // Now that level 1 has a score of 70, the restarted menu opens level 2.
        Do("click New Game", "click Second level");
        Assert.Equal("Level2Scene", FrameLoop.loadedScene);
        Assert.Equal(2, GlobalControl.globalLevelId);
        // Back in the menu, the scores come from level 1 on.
        Do("key escape", "click Main Menu", "click New Game");
        // Level 2 has no result yet, so level 3 stays closed.
        Assert.True(Enabled("Second level") && !Enabled("Third level"));
    }

    [Fact]
    public void Quit_ends_the_game()
    {
        Do("click Quit");
        // GameTest's constructor clears this flag before each test.
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void A_level_asks_its_questions_with_the_book_pause_and_idle_prompt()
    {
        LogIn("anna");
        UnityEngine.Random.InitState(3); // The first three questions are of types 1, 2 and 3.
        Do("click New Game", "click First level", "click Tutorial Start");
        foreach (string line in Lines("introduction.txt").Take(6)) Assert.True(Until(() => Shown(line)), line);
        Assert.Contains("mailto:anna http://adlnet.gov/expapi/verbs/attempted https://curatr3.com/define/type/level1", server.statements);

        GameManager game = Get<GameManager>("GameController");
        Assert.True(Until(() => game.answerActive));
        Assert.True(Shown(game.questionList[game.randomOrder[0]]));
        Do("key h");
        Assert.True(Enabled("Resume"));
        Do("click Resume", "wait 15");
        // After fifteen seconds without an answer, a clip whose name begins with "waiting" starts.
        Assert.Contains(AudioSource.started, clip => clip.StartsWith("waiting"));

        Do("key escape", "hit monitor", "hit keyboard");
        // While the game is paused, hits change nothing, and progress stays 0.
        Assert.Equal(0, game.progress);
        Do("click Resume");
        Play(1);
        // One wrong answer in ten: nine right answers at 10 points each give 90, and all ten
        // questions asked give 100%.
        Assert.True(Shown("90") && Shown("100%"));
    }

    [Fact]
    public void The_end_of_a_level_keeps_the_best_result_and_opens_the_next_level()
    {
        string[] ending = Lines("ending.txt");
        LogIn("anna");
        Do("click New Game", "click First level", "click Quick Start");
        Play(0);
        Assert.True(Until(() => Shown(ending[0])));
        Assert.True(Until(() => Shown(ending[1])));
        Assert.True(Until(() => Shown(ending[3])));
        Assert.True(Until(() => Enabled("Main Menu")));
        // "Previous best: 0 in 00:00" appears when there was no earlier result.
        Assert.True(Shown("Score: 100") && Shown("Previous best: 0 in 00:00"));
        Assert.Equal(100, server.best[(1, 1)].score);
        Do("click Main Menu", "click New Game");
        // The stored 100 reaches the goal, which opens level 2.
        Assert.True(Enabled("Second level"));

        // A worse attempt is not kept.
        Do("click First level", "click Quick Start");
        Play(10);
        Assert.True(Until(() => Shown(ending[2])));
        Assert.True(Until(() => Shown(ending[4])));
        Assert.True(Until(() => Shown("Previous best: 100 in " + GlobalControl.GetTime(server.best[(1, 1)].time))));
        Assert.Equal(100, server.best[(1, 1)].score);
    }
}
