/*
 * Tests the web config, ads, gift rewards, server requests and dialogs, each starting from the
 * save folder, seed and server address that Play's constructor sets. Cases that need a failing
 * server point UNITY_WWW_SERVER at the address NoServer returns, then check the fallback values
 * and empty answers the app uses instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using StandIn;
using UnityEngine;
using Xunit;

public class ServiceTests : Play
{
    /// <summary>
    /// Builds a loopback address from a listener that is already stopped, so requests sent there
    /// cannot reach the server Play starts.
    /// </summary>
    static string NoServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        probe.Stop();
        return "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
    }

    [Fact]
    public void Without_a_server_the_config_falls_back_to_the_default_network_and_gives_no_gift()
    {
        // Overrides the address Play's constructor set, and only for this test, since the next
        // test's constructor sets it again.
        Environment.SetEnvironmentVariable("UNITY_WWW_SERVER", NoServer());
        Start();
        // Start only waits for webConfig.loaded, so a failed load still counts as loaded, and
        // error is what records the failure.
        Assert.True(App.webConfig.error);
        // The fallback order has the single entry "6", where the server's config gives two entries
        // (see TitleTests).
        Assert.Equal(new[] { "6" }, App.webConfig.GetAdOrderArray("GAME"));
        Assert.False(App.webViewTitle.visible);
        App.ads.ShowAdsGame();
        Assert.Equal("6", AdBanner.shown["GAME"]);
        // With no config, the gift count is zero and the gift roll never hits.
        Assert.Equal(0, App.ads.numOfGiftRewardCoins());
        Assert.False(App.ads.IsHitGiftReward());
    }

    [Fact]
    public void Gift_coins_fall_inside_the_configs_range()
    {
        Start();
        // Fifty draws, each of which must lie in 50 to 150 inclusive.
        Assert.All(Enumerable.Range(0, 50), _ => Assert.InRange(App.ads.numOfGiftRewardCoins(), 50, 150));
    }

    [Fact]
    public void An_ads_free_save_shows_no_banner_and_no_interstitial()
    {
        Start();
        // At least one of twenty rolls must hit; Play seeds the random generator with 7, so the
        // rolls repeat from run to run.
        Assert.Contains(Enumerable.Range(0, 20), _ => App.ads.IsHitInterstitial());
        App.ads.RequestInterstitial();
        App.ads.ShowAdsInterstitial();
        Assert.Equal((1, 1), (AdInterstitial.shownCount, App.data.showInterstitialCount));

        // After this, neither the rolls nor the request and show calls may change either counter,
        // which stays at the 1 from before.
        App.data.SetAdsFree();
        Assert.DoesNotContain(Enumerable.Range(0, 20), _ => App.ads.IsHitInterstitial());
        App.ads.RequestInterstitial();
        App.ads.ShowAdsInterstitial();
        App.ads.ShowAdsEnd();
        Assert.Equal((1, 1), (AdInterstitial.shownCount, App.data.showInterstitialCount));
        // Play's constructor cleared shown, so an empty map means neither ShowAdsEnd nor anything
        // before it placed a banner.
        Assert.Empty(AdBanner.shown);
        Assert.False(App.ads.IsHitGiftReward());
    }

    [Fact]
    public void Game_server_requests_are_signed_and_answered_and_empty_without_a_server()
    {
        Start();
        var web = App.GetComponent<WebRequest>();
        var answers = new List<string>();
        web.GetNewUserID(answers.Add);
        web.GetNewUserID(answers.Add);
        web.CheckAlive(answers.Add);
        web.VerifyIOSAppPurchase("receipt", "", "tran1", "ticket1", answers.Add);
        web.VerifyAndroidAppPurchase("1001", "tran2", "ticket3", "1700000000000", answers.Add);
        Assert.True(Host.RunUntil(() => answers.Count == 5, 5f));
        // Digit-only answers are the user IDs, and the rest, sorted, are the alive reply and the
        // two purchase checks.
        Assert.Equal(new[] { "alive", "unpaid", "unpaid" }, answers.Where(a => !a.All(char.IsDigit)).OrderBy(a => a));
        // The two user-ID requests must get different IDs.
        Assert.Equal(2, answers.Where(a => a.All(char.IsDigit)).Distinct().Count());

        // A request sent after this change must fail and hand its callback an empty string, so the
        // address is read per request.
        Environment.SetEnvironmentVariable("UNITY_WWW_SERVER", NoServer());
        web.GetNewUserID(answers.Add);
        Assert.True(Host.RunUntil(() => answers.Count == 6, 5f));
        Assert.Equal("", answers[5]);
    }

    [Fact]
    public void Dialogs_show_confirm_close_and_close_but_keep()
    {
        Start();
        App.gui.ShowDialogHelp();
        GUIDialog help = Find("CanvasDialogHelp(Clone)").GetComponentInChildren<GUIDialog>();
        Assert.True(help.GetComponent<Animator>().GetBool("FadeIn"));
        bool confirmed = false;
        help.SetConfirmEvent(() => confirmed = true);
        help.SetMessageText("Sure?");
        Assert.Equal("Sure?", help.textMessage.text);
        // The confirm handler must have run by the time this returns, and the dialog must be gone
        // within half a second.
        help.CloseConfirmDialogYes();
        Assert.True(confirmed);
        Host.Run(0.5f);
        Assert.Null(Find("CanvasDialogHelp(Clone)"));

        Click("ButtonTicketStore");
        GUIDialog store = Find("DialogTicketStore").GetComponent<GUIDialog>();
        Click("ButtonTicketClose");
        Host.Run(0.5f);
        Assert.Null(Find("DialogTicketStore"));
        // Find ignores inactive objects, and Unity's != is false for destroyed ones, so the store
        // dialog is hidden but not destroyed.
        Assert.True(store != null);
    }
}
