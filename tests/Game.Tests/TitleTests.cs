/*
 * Tests the title screen: what a new save holds, texts that depend on language, choosing pitchers
 * and bats, the gacha, the ticket store, the sound switch and the ad panel layout. Where a case
 * needs it, a test changes the language, the screen size or the save before calling Start, and it
 * changes the save through App.data rather than through play. Locked or hidden entries are checked
 * by Host.Click returning false when there is no button to press.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : Play
{
    /// <summary>
    /// The nine-entry level array of a new save, in which only index 0 is set, to 1; the bat array
    /// and both pitcher arrays start like this.
    /// </summary>
    static readonly int[] firstOpen = { 1, 0, 0, 0, 0, 0, 0, 0, 0 };

    [Fact]
    public void Start_opens_the_title_with_a_new_save_the_web_config_and_the_title_web_view()
    {
        Start();
        // The save is new because Play gives each test an empty temporary folder.
        Assert.Equal(firstOpen, App.data.batData);
        Assert.Equal(firstOpen, App.data.pitcherClearDataNormal);
        Assert.Equal(firstOpen, App.data.pitcherClearDataStrong);
        Assert.Equal("3", TextOf("TextTicket"));
        Assert.Equal("0", TextOf("TextCoin"));
        Assert.Equal(new[] { "8", "6" }, App.webConfig.GetAdOrderArray("GAME"));
        // The English page address comes from the server's config, chosen by the en_US LANG that
        // Play sets.
        Assert.Equal("https://myad.example/title_en.html", App.webViewTitle.url);
        Assert.True(App.webViewTitle.visible);
        Assert.Contains("BGM_Title", Playing());
        Text title = Find("TextTitle").GetComponent<Text>();
        Assert.Equal(("HOME RUN\nBATTING", 56, "FontEnglish"), (title.text, title.fontSize, title.font.name));
    }

    [Fact]
    public void A_Japanese_player_gets_the_Japanese_texts_config_and_bat_names()
    {
        // Set before Start, overriding Play's English LANG, so the texts and the config page are
        // Japanese from the first frame.
        Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
        Start();
        Text title = Find("TextTitle").GetComponent<Text>();
        Assert.Equal(("ホームラン\nバッティング", 64, "FontJapanese"), (title.text, title.fontSize, title.font.name));
        Assert.Equal("https://myad.example/title_jp.html", App.webViewTitle.url);
        Click("ButtonFree");
        Assert.Equal("木のバット", TextOf("TextBatName"));
    }

    [Fact]
    public void Locked_pitchers_cannot_be_chosen_and_the_strong_switch_shows_the_strong_locks()
    {
        Start();
        // One normal clear of pitcher index 0 unlocks the second pitcher, which leaves 8
        // remaining, while the third stays locked.
        App.data.SetPitcherDataNormalClear(0);
        Click("ButtonVS");
        Assert.Equal("8", TextOf("TextRemainingPitcher"));
        Assert.Null(Find("ImageLock2"));
        Assert.NotNull(Find("ImageLock3"));
        Assert.False(Host.Click("ButtonEnemy3"));
        Click("ButtonEnemy2");
        // Button names count from one and the selection counts from zero, so ButtonEnemy2 selects
        // 1.
        Assert.Equal(1, AppManager.selectedPitcherNum);
        // The unselected pitcher button is tinted gray and the selected one white.
        Assert.Equal(new[] { Color.gray, Color.white }, new[] { "ButtonEnemy1", "ButtonEnemy2" }.Select(n => Find(n).GetComponent<Image>().color));
        Click("ButtonEnemyMode");
        // Strong mode has no clears, so it shows 9 remaining and locks the second pitcher again,
        // and the selection falls back to 0.
        Assert.Equal(("STRONG", "9"), (TextOf("TextEnemyMode"), TextOf("TextRemainingPitcher")));
        Assert.NotNull(Find("ImageLock2"));
        Assert.False(Host.Click("ButtonEnemy2"));
        Assert.Equal(0, AppManager.selectedPitcherNum);
        Click("ButtonNext", "ButtonStart");
        Host.Run(2f);
        Assert.Equal(AppManager.GamePhase.VSGame, AppManager.currentGamePhase);
        // A strong-mode VS game loads the strong model of the first pitcher.
        Assert.NotNull(Find("Pitcher_1S"));
    }

    [Fact]
    public void Only_owned_bats_can_be_chosen_and_show_their_name_and_level()
    {
        Start();
        // Two adds raise bat index 3 from level 0 to 2, so ButtonBat4 becomes choosable and shows
        // Lv.2.
        App.data.AddBatt(3);
        App.data.AddBatt(3);
        Click("ButtonFree");
        Assert.False(Host.Click("ButtonBat2"));
        Click("ButtonBat4");
        Assert.Equal(3, AppManager.selectedBatNum);
        Assert.Equal(("Long Bat", "Lv.2"), (TextOf("TextBatName"), TextOf("TextBatLevel")));
        Click("ButtonStart");
        Host.Frame();
        // Only the chosen bat's model is in the game scene, not the default first bat.
        Assert.Equal((false, true), (Find("BatModel1") != null, Find("BatModel4") != null));
        Host.Press(375, 600);
        Host.Release(375, 600);
        Assert.Contains("SE_SwingM", Playing());
    }

    [Fact]
    public void Free_start_plays_pitcher_1_in_normal_mode_whatever_VS_chose()
    {
        Start();
        App.data.SetPitcherDataStrongClear(0);
        Click("ButtonVS", "ButtonEnemyMode", "ButtonEnemy2", "ButtonEnemyBack", "ButtonFree", "ButtonStart");
        Host.Run(1.5f);
        // Starting from Free resets the pitcher, the mode and flatRetry, whatever the VS screen
        // chose.
        Assert.Equal((0, 0, false), (AppManager.selectedPitcherNum, TitleController.EnemyMode, GameController.flatRetry));
        Assert.NotNull(Find("Pitcher_1"));
    }

    [Fact]
    public void Gacha_spends_500_coins_and_levels_up_the_bat_the_roulette_stops_on()
    {
        Start();
        App.data.AddCoin(600);
        UnityEngine.Random.InitState(26); // draws 29 of 95: the first number past the first bat's weight of 29, so index 1 wins
        Click("ButtonGacha", "ButtonGachaSpin");
        // 600 coins minus the 500 that one spin costs leaves 100.
        Assert.Equal("100", TextOf("TextCoin"));
        // The result counts as shown once the OK button exists and the end panel takes input,
        // which can take up to 20 seconds.
        Assert.True(Host.RunUntil(() => Find("ButtonGachaOK") != null && Find("PanelGachaEnd").GetComponent<CanvasGroup>().blocksRaycasts, 20f));
        // Single requires exactly one bat level to have changed from the new save.
        int won = Enumerable.Range(0, 9).Single(i => App.data.batData[i] != firstOpen[i]);
        Assert.Equal((1, 1), (won, App.data.batData[won]));
        Assert.Equal((App.GetBatNames(won), "Lv." + App.data.batData[won]), (TextOf("DialogGachaResultMessage"), TextOf("DialogGachaResultLevel")));
        // Owned bats show their display texture on the roulette, while the first still-unowned
        // slot, index 2 after this win, shows none.
        int notOwned = App.data.batData.IndexOf(0);
        Assert.Equal("BatDisplayed1", Find("RouletteItem1(Clone)").GetComponent<Renderer>().material.GetTexture("_MainTex").name);
        Assert.Null(Find("RouletteItem" + (notOwned + 1) + "(Clone)").GetComponent<Renderer>().material.GetTexture("_MainTex"));
        Click("ButtonGachaOK");
        Host.Run(2f);
        Assert.Null(Find("CanvasDialogGacha(Clone)"));
        Assert.Null(Find("Roulette"));
        Assert.NotNull(Find("PanelTitle"));
        Assert.True(App.webViewTitle.visible);
        Click("ButtonGacha");
        Host.Run(0.5f);
        // The 100 coins left are below the spin cost, so the gacha opens without a spin button.
        Assert.Null(Find("ButtonGachaSpin"));
    }

    [Fact]
    public void Ticket_store_sells_tickets_for_coins_and_gives_one_for_a_movie()
    {
        Start();
        App.data.AddCoin(10000);
        Click("ButtonTicketStore");
        // 10000 coins are enough for one ticket but not for three.
        Assert.Equal((true, false), (Find("ButtonOneTicket").GetComponent<Button>().interactable, Find("ButtonThreeTickets").GetComponent<Button>().interactable));
        Click("ButtonOneTicket");
        // One ticket costs 8000, so the coins fall from 10000 to 2000 and the tickets rise from 3
        // to 4.
        Assert.Equal((4, 2000, "4"), (App.data.tickets, App.data.coinData, TextOf("TextTicket")));
        Host.Run(0.5f);
        Assert.Null(Find("DialogTicketStore"));
        Click("ButtonTicketStore");
        // The 2000 coins left are below 8000, so the button is disabled, but a movie still gives a
        // ticket for free.
        Assert.False(Find("ButtonOneTicket").GetComponent<Button>().interactable);
        Click("ButtonTicketMovie");
        Assert.Equal((5, "5"), (App.data.tickets, TextOf("TextTicket")));
    }

    [Fact]
    public void Sound_switch_is_saved_and_applied_after_a_restart()
    {
        Start();
        Click("ButtonSound");
        Assert.Equal("OFF", TextOf("TextSound"));
        Assert.Empty(Playing());
        // The reset keeps the same save folder, so the second Start reads the sound setting
        // written by the first session.
        Host.Reset();
        Start();
        Host.Frame();
        Assert.Equal(1, App.data.bgmOff);
        Assert.Equal("OFF", TextOf("TextSound"));
        Assert.Empty(Playing());
        Click("ButtonSound");
        // Switching sound back on plays the title music and the button sound.
        Assert.Equal(new[] { "BGM_Title", "SE_ButtonOn" }, Playing().OrderBy(n => n));
    }

    [Theory]
    [InlineData(480, 800, -128f)]
    [InlineData(1080, 1920, -120f)]
    public void Ad_panel_is_lowered_on_screens_narrower_than_760(int width, int height, float y)
    {
        // Set before Start so the layout is built for this size: a width of 480 lowers the panel
        // to -128, while 1080 keeps -120.
        Screen.width = width;
        Screen.height = height;
        Start();
        Assert.Equal(y, Find("PanelAd").GetComponent<RectTransform>().anchoredPosition.y, 3);
    }
}
