/*
 * Each test gets a GameServer on a port the system just reported free, GlobalControl aimed at that
 * server with no user logged in, and the host started in MenuScene; Dispose stops the server. The
 * helpers send Host.Run commands, step FrameLoop, and read FrameLoop.screen and FrameLoop.objects.
 * Play combines them to answer a whole level as a player would. The helpers and the game share
 * static state, so the assembly attribute runs the tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Player;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts where a user starts, with the stand-in servers on a free port of this machine.
public abstract class GameTest : IDisposable
{
    protected readonly int port = FreePort();
    protected readonly GameServer server;

    protected GameTest()
    {
        server = new GameServer(port);
        server.Start();
        GlobalControl.AjustServerIp("127.0.0.1:" + port);
        GlobalControl.lrsAddress = "http://127.0.0.1:" + port + "/";
        GlobalControl.globalUserId = -1;
        GlobalControl.globalUsername = string.Empty;
        Application.quitRequested = false;
        Host.Start("MenuScene");
    }

    public void Dispose()
    {
        server.Stop();
    }

    protected static int FreePort()
    {
        // Port 0 asks the system for any free loopback port. The listener stops at once, so that
        // port is free again for GameServer to bind.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int free = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return free;
    }

    protected static void Do(params string[] commands)
    {
        // Each command must return null. The first one that returns anything else fails the test
        // and shows that value, and the commands after it don't run.
        foreach (string command in commands) Assert.Null(Host.Run(command));
    }

    protected static bool Shown(string text)
    {
        // The text must match exactly, and an item drawn with alpha 0 does not count as shown.
        return FrameLoop.screen.Exists(d => d.text == text && d.alpha > 0);
    }

    protected static bool Enabled(string caption)
    {
        return FrameLoop.screen.Exists(d => d.kind == "Button" && d.text == caption && d.enabled);
    }

    // All that the screen shows, in draw order.
    protected static string Drawn()
    {
        return string.Join("|", FrameLoop.screen.Select(d => d.text));
    }

    // Runs frames until the condition holds, for at most the given game time.
    protected static bool Until(Func<bool> condition, float seconds = 20)
    {
        // The condition is checked before each frame and once more at the end. Game time moves by
        // Time.fixedStep a frame, so the default 20 seconds allow about 20 / Time.fixedStep
        // frames.
        for (float t = 0; t < seconds && !condition(); t += Time.fixedStep) FrameLoop.Step();
        return condition();
    }

    protected static T Get<T>(string objectName) where T : Component
    {
        return FrameLoop.objects.Find(o => o.name == objectName).GetComponent<T>();
    }

    protected static string[] Lines(string file)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)).Split('\n');
    }

    protected void LogIn(string name)
    {
        server.users.Add(new GameServer.User { id = server.users.Count + 1, name = name, password = "secret" });
        Do("click Login", "type 0 " + name, "type 1 secret", "click Confirm", "wait 2");
    }

    // Answers the level's questions as they are asked, the first `wrong` ones with a wrong device.
    protected static void Play(int wrong)
    {
        // Each question is answered only once it is open. Its answer tags are hit in order:
        // "keyboard,mouse" gives keyboard, then mouse. A type 3 question gives one tag, the part
        // of the second entry before '%'. A wrong answer is a single hit on monitor, or on mouse
        // when monitor is one of the right tags.
        GameManager game = Get<GameManager>("GameController");
        for (int asked = 0; asked < game.levelQuestions; asked++)
        {
            Assert.True(Until(() => game.currentState == LevelState.initiated && !game.newQuestion));
            int question = game.randomOrder[game.questionCount];
            string[] answer = game.answerList[question].toString().Split(',');
            string[] tags = game.questionTypeList[question] == 3 ? new[] { answer[1].Split('%')[0] } : answer;
            if (asked < wrong) tags = new[] { tags.Contains("monitor") ? "mouse" : "monitor" };
            foreach (string tag in tags) Do("hit " + tag);
            Assert.True(Until(() => game.questionCount > asked || game.currentState == LevelState.ended));
        }
    }
}
