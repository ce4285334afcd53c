using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// The two colours a miss-count image is checked against: opaque red, and half-transparent
    /// white.
    /// </summary>
    static readonly Color missed = new Color(1f, 0f, 0f, 1f), notMissed = new Color(1f, 1f, 1f, 0.5f);

    [Fact]
    public void VS_game_of_ten_pitches_won_with_home_runs_clears_the_pitcher_and_opens_the_next()
    {
        StartGame("ButtonVS", "ButtonNext");
        // Normal mode asks for 3 home runs; the strong game below asks for 4.
        Assert.Equal("Victory Condition: 3 home runs", TextOf("TextGameStart"));
        Assert.Equal(1, App.data.helpOn);
        Assert.Contains("BGM_VS", Playing());
        // Traced: i below 4 passes true four times, the first three into HomeRunZone and the
        // fourth into FoulZoneLeft, so 3 of the 10 pitches are home runs, which meets the 3
        // needed.
        for (int i = 0; i < 10; i++) Pitch(i < 4, i < 3 ? "HomeRunZone" : "FoulZoneLeft");
        Host.Run(12f);
        Assert.Equal(3, Game.homerunCount);
        Assert.NotNull(Find("TextWin"));
        Assert.Null(Find("TextLose"));
        // The same shape as in DataTests: the first pitcher is cleared and the second opened.
        Assert.Equal(new[] { 2, 1, 0, 0, 0, 0, 0, 0, 0 }, App.data.pitcherClearDataNormal);
        Assert.True(App.data.coinData > 0);
        // The save started with no coins, so the total equals the earned amount shown.
        Assert.Equal(App.data.coinData.ToString(), TextOf("TextEarnedCoins"));
    }

    [Fact]
    public void Strong_VS_game_is_a_night_game_that_needs_one_more_home_run()
    {
        StartGame("ButtonVS", "ButtonEnemyMode", "ButtonNext");
        Assert.Equal("Victory Condition: 4 home runs", TextOf("TextGameStart"));
        Assert.NotNull(Find("Pitcher_1S"));
        Assert.Null(Find("Pitcher_1"));
        var land = Find("Landscape").GetComponent<LandscapeController>();
        Assert.Equal("LightNight", land.mtlLight.GetTexture("_MainTex").name);
        Assert.Equal("SkyNight", land.skyMap.skyMaterial.GetTexture("_MainTex").name);
        Assert.Equal(0.86f, land.mainLight.intensity);
        Assert.Equal("Grass", Find("Field").GetComponent<Renderer>().material.GetTexture("_MainTex").name);
        // Three home runs out of ten fall one short of the 4 needed, so the first strong pitcher
        // stays at its default of 1.
        for (int i = 0; i < 10; i++) Pitch(i < 3, "HomeRunZone");
        Host.Run(12f);
        Assert.Equal(3, Game.homerunCount);
        Assert.NotNull(Find("TextLose"));
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 }, App.data.pitcherClearDataStrong);
    }

    [Fact]
    public void A_hit_follows_the_ball_counts_the_home_run_in_feet_and_a_levelled_bat_hits_harder()
    {
        StartGame("ButtonFree");
        GameController gc = Game;
        // A drag of 100 pixels right and 100 up on the 750 by 1334 screen must put the hit point
        // at these world coordinates to three decimals.
        Host.Press(375, 600);
        Host.Move(475, 500);
        Assert.Equal(0.433f, gc.hitPointTransform.position.x, 3);
        Assert.Equal(1.167f, gc.hitPointTransform.position.y, 3);
        Host.Release(475, 500);
        Assert.Contains("SE_SwingS", Playing());

        float[] speeds = new float[2];
        // The first pitch uses the starting bat; the second comes after SetBatDataAllLevelMax at
        // the end of the first pass.
        for (int pitch = 0; pitch < 2; pitch++)
        {
            Transform ball = NextBall();
            foreach (string camera in new[] { "MainCamera", "SubCamera" })
                Assert.Equal(Quaternion.LookRotation(ball.position - Find(camera).transform.position), Find(camera).transform.rotation);
            // Putting the ball on the hit point lets the collision with the bat register.
            ball.position = gc.hitPointTransform.position;
            Assert.True(Host.Collide("Ball(Clone)", "Bat"));
            speeds[pitch] = ball.GetComponent<Rigidbody>().velocity.magnitude;
            Assert.Null(Find("HitPoint"));
            Assert.Single(gc.arrayCamera, c => c.activeSelf);
            App.data.SetBatDataAllLevelMax();
        }
        // The ratio 1.5 / (1 + 0.5/99), about 1.4925, is what a multiplier of 1 + 0.5·level/99
        // gives between level 1 and level 99.
        Assert.Equal(speeds[0] * 1.5f / (1f + 0.5f / 99f), speeds[1], 3);

        Host.Run(3f);
        Vector3 flown = Find("Ball(Clone)").transform.position - gc.hitPointTransform.position;
        flown.y = 0f;
        Assert.True(Host.Trigger("Ball(Clone)", "HomeRunZone"));
        // Traced: the horizontal metres flown plus 15, times 3.28084, truncated; 100 m flown gives
        // 115 × 3.28084 = 377.3, shown as "377 ft".
        Assert.Equal((int)((flown.magnitude + 15f) * 3.28084f) + " ft", TextOf("TextHomeRunDistance"));
        Assert.Equal(1, gc.homerunCount);
        Assert.Equal("GuestCheer", Find("Guests").GetComponent<Renderer>().material.GetTexture("_MainTex").name);
        // A second trigger on the same ball after the home run returns false, so one ball counts
        // once.
        Assert.False(Host.Trigger("Ball(Clone)", "FoulZoneLeft"));
        Host.Run(2f);
        Assert.NotNull(Find("MainCamera"));
        Assert.NotNull(Find("HitPoint"));

        Host.DrawGizmos();
        // A pink gizmo at (0, 0.9, 0) with size 0.6 has to be among those drawn.
        Assert.Contains((new Vector3(0f, 0.9f, 0f), 0.6f, new Color(1f, 0.4f, 0.7f)), Gizmos.drawn);
    }

    [Fact]
    public void Free_game_changes_pitcher_every_five_and_ends_after_three_misses_with_the_best_saved()
    {
        StartGame("ButtonFree");
        Assert.Contains("BGM_Free", Playing());
        for (int i = 0; i < 5; i++) Pitch(true, "HomeRunZone");
        // After five pitches Pitcher_2 must replace Pitcher_1 within 5 simulated seconds.
        Assert.True(Host.RunUntil(() => Find("Pitcher_2") != null, 5f));
        Assert.Null(Find("Pitcher_1"));
        Pitch(true, "FoulZoneRight");
        Assert.True(Game.animatorFoulBallText.GetBool("flagOpen"));
        Pitch(false);
        Pitch(false);
        Assert.Equal(new[] { missed, notMissed, notMissed }, Game.imageMissCount.Select(i => i.color));
        Pitch(false);
        Host.Run(12f);
        Assert.Equal(5, Game.homerunCount);
        Assert.Equal(5, App.data.freeBestScore);
        // Traced: 5000 plus the distance in feet, truncated; a homerunDistance of 400 gives 5000 +
        // 1312 = 6312.
        Assert.Equal(5000 + (int)(Game.homerunDistance * 3.28084f), App.data.latestScore);
        Assert.Equal(App.data.latestScore, Social.bestScores["homerun_free_score"]);
        Assert.NotNull(Find("NewRecord"));
        Assert.Null(Find("TextWin"));
        Assert.True(App.data.coinData > 0);
    }

    /// <summary>
    /// Six home runs and then three misses; the continue panel has to appear within 5 seconds.
    /// </summary>
    static void FreeGameToContinue()
    {
        for (int i = 0; i < 6; i++) Pitch(true, "HomeRunZone");
        for (int i = 0; i < 3; i++) Pitch(false);
        Assert.True(Host.RunUntil(() => Find("PanelContinue") != null, 5f));
    }

    [Fact]
    public void Continue_is_offered_near_the_best_score_yes_uses_a_ticket_and_no_ends_the_game()
    {
        StartGame("ButtonFree");
        // A best of 10 is stored first, so the six home runs of the helper land near it.
        App.data.SendFreeScoreData(10);
        FreeGameToContinue();
        // Shows the 3 tickets minus the one continuing would use.
        Assert.Equal("2", TextOf("TextTicketAfter"));
        Click("ButtonContinueYes");
        Assert.Equal(2, App.data.tickets);
        // Continuing clears the first miss mark.
        Assert.Equal(notMissed, Game.imageMissCount[0].color);
        for (int i = 0; i < 3; i++) Pitch(false);
        Host.Run(12f);
        // After three more misses the game ends without offering to continue a second time.
        Assert.Null(Find("PanelContinue"));
        Click("ButtonRetry");
        Host.Run(1f);
        FreeGameToContinue();
        Click("ButtonContinueNo");
        Host.Run(12f);
        Assert.Equal(2, App.data.tickets);
        Assert.NotNull(Find("PanelGameEndUI"));
    }

    [Fact]
    public void Pause_stops_time_retry_skips_the_start_panel_and_exit_returns_to_the_one_app()
    {
        StartGame("ButtonVS", "ButtonNext");
        AppManager app = App;
        app.data.AddCoin(77);
        Click("ButtonPause");
        float time = Time.time;
        Host.Run(1f);
        // Time.time moves only by deltaTime, so the unchanged value holds only if timeScale stays
        // 0 while paused.
        Assert.Equal(time, Time.time);
        Assert.NotNull(Find("PanelPauseUI"));
        Assert.Equal("7", AdBanner.shown["PAUSE"]);
        Click("ButtonResume");
        Host.Run(1f);
        Assert.True(Time.time > time);
        Assert.Null(Find("PanelPauseUI"));
        Click("ButtonPause");
        Host.Run(1f);
        Click("ButtonPauseRetry");
        Host.Run(2f);
        Assert.True(GameController.flatRetry);
        Assert.Equal("", TextOf("TextGameStart"));
        Click("ButtonPause");
        Host.Run(1f);
        Click("ButtonPauseExit");
        Host.Run(2f);
        Assert.Contains("BGM_Title", Playing());
        Assert.NotNull(Find("PanelEnemySelect"));
        // Back at the title there is still exactly one AppManager, the same instance, and one
        // SoundManager, and the coins added before the pause remain.
        Assert.Same(app, Assert.Single(Host.Active<AppManager>()));
        Assert.Single(Host.Active<SoundManager>());
        Assert.Equal(77, App.data.coinData);
    }

    [Fact]
    public void Game_end_gives_bonus_coins_a_gift_movie_shares_a_screenshot_and_shows_the_end_ads()
    {
        Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
        StartGame("ButtonFree");
        App.fRateWasabiBonus = 1.5f;
        for (int i = 0; i < 4; i++) Pitch(i == 0, "HomeRunZone");
        Host.Run(12f);
        int coins = App.data.coinData;
        // Traced: the distance is truncated before the 1.5 bonus and again after; 120.7 gives 120,
        // then 180 coins.
        Assert.Equal((int)((int)Game.homerunDistance * 1.5f), coins);
        Assert.Equal(coins.ToString(), TextOf("TextEarnedCoins"));
        Assert.Equal("x 1.5", TextOf("TextWasabiBonusRate"));
        Assert.Equal("2", AdBanner.shown["END"]);
        Assert.Equal(AdInterstitial.shownCount, App.data.showInterstitialCount);
        Assert.True(App.webViewGameEnd.visible);
        Assert.Equal("https://myad.example/native_jp.html", App.webViewGameEnd.url);

        Click("ButtonReward");
        // The reward movie adds between 100 and 300 coins.
        Assert.InRange(App.data.coinData - coins, 100, 300);
        Assert.Equal("+ " + (App.data.coinData - coins), TextOf("TextRewardCoins"));

        Click("ButtonTwitter", "ButtonFacebook");
        // The short run gives the screenshot time to be written before the share texts are
        // checked.
        Host.Run(0.1f);
        string share = "ホームラン競争で " + App.data.latestScore + " 点！ https://homerun.example/jp [" + Path.Combine(dir, "screenshot.png") + "]";
        Assert.Equal(new[] { "Twitter: " + share, "Facebook: " + share }, ShareSheet.posts);
        Assert.True(File.Exists(Path.Combine(dir, "screenshot.png")));
        Assert.False(App.webViewGameEnd.visible);

        Game.OnClickLeaderBoard();
        // The board keeps the latest score, since it is the only one reported.
        Assert.Equal(App.data.latestScore, Social.bestScores["homerun_free_score"]);
    }
}
