/*
 * Checks the rules the end-to-end jobs rest on by calling the scene components directly instead of
 * through host commands. These cover GameManager's answer checks, scoring, hiding and the end of a
 * level, the text-file readers, GlobalControl's time and URL helpers, the leaderboard rows, level
 * unlocking, pause, and the LRS interface. Each test sets fields such as questionCount, score or
 * currentPage, then calls a method or steps one frame.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, on the components of the Player's scenes.
public class RulesTests : GameTest
{
    /// <summary>
    /// For each tag, the mouse is moved to that object's position before check runs. With
    /// Camera.ScreenPointToRay and Physics.Raycast as defined here, the ray then starts at the
    /// object's x and y and hits it if it has a Collider.
    /// </summary>
    static void Answer(GameManager game, int question, Action check, params string[] tags)
    {
        game.randomOrder[game.questionCount] = question;
        foreach (string tag in tags)
        {
            Input.mousePosition = GameObject.FindGameObjectWithTag(tag).transform.position;
            check();
        }
    }

    static void Expect(GameManager game, int score, float progress)
    {
        Assert.Equal(score, game.score);
        // Progress is compared to 3 decimals, since sums of 0.1 in float are not exact.
        Assert.Equal(progress, game.progress, 3);
    }

    [Fact]
    public void Questions_are_read_and_answers_of_each_type_are_checked()
    {
        Host.Start("Level1Scene");
        GameManager game = Get<GameManager>("GameController");
        Assert.Equal("Click the device you use to type letters and numbers.", game.questionList[0]);
        // These are the indexes used below: question 0 is type 1, 13 is type 2 and 19 is type 3.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { game.questionTypeList[0], game.questionTypeList[13], game.questionTypeList[19] });
        Assert.Equal("keyboard,mouse", game.answerList[13].toString());

        Answer(game, 0, game.CheckAnswerT1, "mouse");
        // A wrong device scores nothing but still counts as asked: progress goes from 0 to 0.1.
        Expect(game, 0, 0.1f);
        Answer(game, 0, game.CheckAnswerT1, "keyboard");
        Expect(game, 10, 0.2f);

        // Type 2: every tag, a repeated one ignored; a wrong one ends the question.
        Answer(game, 13, game.CheckAnswerT2, "mouse", "mouse");
        // Mouse alone is only part of "keyboard,mouse", so score and progress stay put until
        // keyboard comes.
        Expect(game, 10, 0.2f);
        Answer(game, 13, game.CheckAnswerT2, "keyboard");
        Expect(game, 20, 0.3f);
        Answer(game, 13, game.CheckAnswerT2, "monitor");
        // Monitor is wrong and closes the question with no points, bringing progress to 0.4.
        Expect(game, 20, 0.4f);

        // Type 3: only the three shown devices and their panels stay visible.
        game.randomOrder[game.questionCount] = 19;
        game.hideSceneObjects();
        string[] visible = FrameLoop.objects.Where(o => o.GetComponent<Renderer>() != null && o.GetComponent<Renderer>().enabled).Select(o => o.tag).ToArray();
        // The tags come out in FrameLoop.objects order.
        Assert.Equal(new[] { "gamingPc", "lowPc", "mediumPc", "gamingPcinfopane", "lowPcinfopane", "mediumPcinfopane" }, visible);
        Answer(game, 19, game.CheckAnswerT3, "gamingPc");
        Expect(game, 20, 0.5f);
        Answer(game, 19, game.CheckAnswerT3, "lowPc");
        // gamingPc was wrong, giving 0.5 with no points. lowPc is right, giving 30 points and 0.6.
        Expect(game, 30, 0.6f);
        game.showSceneObjects();
        Assert.False(GameObject.FindGameObjectWithTag("lowPc").GetComponent<Renderer>().enabled);
        // Showing the scene again brings the monitor back while lowPc stays hidden.
        Assert.True(GameObject.FindGameObjectWithTag("monitor").GetComponent<Renderer>().enabled);

        // CRLF lines and a trailing newline read the same; lines beyond the arrays are left out.
        game.textFile = new TextAsset(string.Concat(Enumerable.Repeat("2|Q&speaker#headset\r\n", 26)));
        game.ProcessTextFile();
        // "speaker#headset" reads as "speaker,headset", with no '\r' left at the end.
        Assert.Equal("speaker,headset", game.answerList[24].toString());
        string[] lines = new string[2];
        Get<AnimationControl>("Character").ProcessTextFile(new TextAsset("a\nb\nc\n"), lines);
        // The three lines go into an array of two: the third line and the trailing newline are
        // dropped.
        Assert.Equal(new[] { "a", "b" }, lines);
    }

    [Fact]
    public void The_last_question_ends_the_level_with_the_goal_reached_or_not()
    {
        Host.Start("Level1Scene");
        GameManager game = Get<GameManager>("GameController");
        game.questionCount = 8;
        game.score = 70;
        game.NextQuestion();
        Assert.NotEqual(LevelState.ended, game.currentState);
        game.NextQuestion();
        // Index 9 is the last question, so this second call ends the level. 70 reaches the goal,
        // and 60 below does not.
        Assert.Equal(LevelState.ended, game.currentState);
        Assert.True(game.goalComplete);

        game.questionCount = 9;
        game.score = 60;
        game.NextQuestion();
        Assert.False(game.goalComplete);
    }

    [Fact]
    public void Time_is_shown_in_minutes_and_the_server_address_changes_every_url()
    {
        // 125.9 seconds is 2 minutes and 5.9 seconds. The fraction is dropped, not rounded, which
        // gives 02:05 rather than 02:06.
        Assert.Equal("02:05", GlobalControl.GetTime(125.9f));
        GlobalControl.AjustServerIp("localhost:81");
        Assert.Equal(new[] { "http://localhost:81/login.php", "http://localhost:81/register.php", "http://localhost:81/setResults.php",
            "http://localhost:81/getUserResults.php", "http://localhost:81/getRanking.php" },
            new[] { GlobalControl.loginURL, GlobalControl.registerURL, GlobalControl.setResultsURL, GlobalControl.getUserResultsURL, GlobalControl.getRankingURL });
    }

    [Fact]
    public void A_blank_ranking_line_keeps_its_rank()
    {
        LeaderboardControl leaderboard = Get<LeaderboardControl>("Menu");
        Get<MenuManager>("Menu").currentPage = Page.Leaderboard;
        leaderboard.rankingUpdate = false;
        leaderboard.SaveRanking("ann|50|65\n\nbob|40|70");
        FrameLoop.Step();
        // The blank line keeps rank 2 with dashes, so bob is rank 3. 65 seconds shows as 01:05,
        // and rank 4 is empty.
        Assert.Contains("1|ann|50|01:05|2|-|-|-|3|bob|40|01:10|4|-", Drawn());
    }

    [Fact]
    public void A_level_opens_when_the_level_before_reached_the_goal()
    {
        MenuManager menu = Get<MenuManager>("Menu");
        menu.currentPage = Page.LevelSelection;
        menu.scoreLevel1 = 70;
        menu.scoreLevel2 = 69;
        FrameLoop.Step();
        // A score of 70 on level 1 opens level 2, while 69 on level 2 keeps level 3 closed.
        Assert.True(Enabled("First level") && Enabled("Second level") && !Enabled("Third level"));

        menu.scoreLevel1 = 69;
        menu.scoreLevel2 = 70;
        FrameLoop.Step();
        // With level 1 at 69, level 2 closes, and level 3 stays closed even though level 2 holds
        // 70.
        Assert.True(Enabled("First level") && !Enabled("Second level") && !Enabled("Third level"));
    }

    [Fact]
    public void Pause_stops_time_until_resumed_or_left()
    {
        Host.Start("Level1Scene");
        Do("key escape");
        float time = Time.time;
        Do("wait 1");
        // While the game is paused, a second of waiting leaves game time unchanged.
        Assert.Equal(time, Time.time);
        Assert.Equal(Page.Main, Get<PauseControl>("GameController").currentPage);
        Do("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(Page.None, Get<PauseControl>("GameController").currentPage);

        Do("key escape", "click Main Menu");
        Assert.Equal("MenuScene", FrameLoop.loadedScene);
        // Leaving through the pause menu loads the menu with the time scale back at 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void A_statement_to_an_unreachable_store_does_not_stop_the_game()
    {
        TinCanInterface lrs = new TinCanInterface("http://127.0.0.1:" + FreePort() + "/", "key", "secret");
        lrs.SetupLRS();
        // Nothing listens on that port, so the test passes only if neither call throws.
        lrs.SendStatement("ann", "attempted", "en-US", "https://example.org/level1", false, false, 50, 30);
    }
}
