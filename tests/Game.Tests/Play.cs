using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: its own save folder, seed and language, the stand-in server, and the example's scenes.
public abstract class Play : IDisposable
{
    static readonly string server = "http://127.0.0.1:" + StartServer();
    protected readonly string dir = Directory.CreateTempSubdirectory("homerun").FullName;

    static int StartServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        StandInServer.Start(port);
        return port;
    }

    protected Play()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Environment.SetEnvironmentVariable("UNITY_WWW_SERVER", server);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        UnityEngine.Random.InitState(7);
        Screen.width = 750;
        Screen.height = 1334;
        AppManager.currentGamePhase = AppManager.GamePhase.Title;
        AppManager.selectedBatNum = AppManager.selectedPitcherNum = TitleController.EnemyMode = 0;
        AdBanner.shown.Clear();
        AdInterstitial.loaded = null;
        AdInterstitial.shownCount = 0;
        ShareSheet.posts.Clear();
        AdfurikunMovieRewardUtility.instance.reloadMovieReward();
        Host.Reset();
    }

    public void Dispose() => Assert.Empty(Host.Errors);

    protected static AppManager App => AppManager.Instance;
    protected static GameController Game => GameObject.FindWithTag("GameController").GetComponent<GameController>();
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static IEnumerable<string> Playing() => Host.Active<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name);

    protected static void Start()
    {
        Scenes.Register();
        Host.Load("Title");
        Assert.True(Host.RunUntil(() => App.webConfig.loaded, 5f));
    }

    protected static void Click(params string[] names)
    {
        foreach (string name in names)
        {
            Assert.True(Host.Click(name), "no button to press: " + name);
            Host.Frame();
        }
    }

    // From the title to the first pitch of a game: closes the help of the first play and readies the batter.
    protected static void StartGame(params string[] clicks)
    {
        Start();
        Click(clicks);
        Click("ButtonStart");
        if (Host.RunUntil(() => Find("ButtonHelpClose") != null, 1.5f)) Click("ButtonHelpClose");
        Host.Press(375, 600);
        Host.Release(375, 600);
    }

    static GameObject lastBall;

    // Waits for the next ball to leave the pitcher's hand and fly for the given time.
    protected static Transform NextBall(float flight = 0.4f)
    {
        Assert.True(Host.RunUntil(() => Find("Ball(Clone)") is GameObject b && b != lastBall, 20f));
        lastBall = Find("Ball(Clone)");
        Host.Run(1f + flight);
        return lastBall.transform;
    }

    // One pitch: the ball meets the bat (or not) and, hit, lands in a zone three seconds later.
    protected static void Pitch(bool hit, string zone = null)
    {
        NextBall();
        if (!hit) return;
        Assert.True(Host.Collide("Ball(Clone)", "Bat"));
        Host.Run(3f);
        if (zone != null) Assert.True(Host.Trigger("Ball(Clone)", zone));
    }
}
