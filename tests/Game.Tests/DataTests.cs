/*
 * Checks saved player data through the Data component. Load builds a game object named App with
 * Data inside Host.Build and then calls LoadData. Restart calls Host.Reset and loads again, so any
 * value asserted after it has to come back from PlayerPrefs.json in dir. The cases are a full
 * round trip of saved values, moving an older plain save into the encrypted one, and the limits on
 * coins, tickets and bat level.
 */
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

public class DataTests : Play
{
    static Data Load()
    {
        Data data = null;
        Host.Build(() => data = new GameObject("App").AddComponent<Data>());
        data.LoadData();
        return data;
    }

    static Data Restart()
    {
        Host.Reset();
        return Load();
    }

    [Fact]
    public void A_save_is_kept_encrypted_and_read_back_after_a_restart()
    {
        Data data = Load();
        // The defaults of a fresh save: 3 tickets, no coins, and 1 in the first entry of the bat
        // array and of both pitcher arrays.
        Assert.Equal((3, 0, 1, 1, 1), (data.tickets, data.coinData, data.batData[0], data.pitcherClearDataNormal[0], data.pitcherClearDataStrong[0]));
        data.AddCoin(1234);
        data.UseTickets();
        data.AddBatt(2);
        data.SetPitcherDataNormalClear(0);
        data.SendFreeScoreData(7);
        data.SetHelpOn();
        data.SetSE(false);
        data.CountUpPlayCount();
        data.AddInterstitialCount();
        data.SetAdsFree();
        data.AddReceiptData("tran1", "ticket3", "receipt", 3);

        data = Restart();
        // Traced from the calls above: 3 tickets minus one used gives 2, and AddBatt(2) leaves bat
        // slot 2 at 1.
        Assert.Equal((1234, 2, 1, 7), (data.coinData, data.tickets, data.batData[2], data.freeBestScore));
        // Clearing pitcher 0 raises its entry to 2 and sets the next pitcher's entry to 1.
        Assert.Equal(new[] { 2, 1, 0, 0, 0, 0, 0, 0, 0 }, data.pitcherClearDataNormal);
        Assert.Equal((1, 1, 0, 1, 1), (data.helpOn, data.seOff, data.bgmOff, data.playCount, data.showInterstitialCount));
        Assert.True(data.CheckAdsFreeFlag());
        Assert.Equal(3, data.NumberOfItemsInProductByTranID("tran1"));
        string saved = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json"));
        // Neither a save key name nor a transaction id may appear as plain text in the file.
        Assert.DoesNotContain("weRfan2mm", saved);
        Assert.DoesNotContain("tran1", saved);

        data.RemoveReceiptData("tran1");
        Assert.False(Restart().hasReceiptDataNotVerified());
    }

    [Fact]
    public void An_old_unencrypted_save_is_migrated_to_the_encrypted_one()
    {
        ZDatabase.Write("BBxWLrBY", 1);
        ZDatabase.Write("weRfan2mm", 900);
        ZDatabase.Write("Afjkj3h2q", 5);
        PlayerPrefs.SetString("In10ak5P", "3/1/0/0/0/0/0/0/0");
        PlayerPrefs.SetString("Ub6aqjDK7K", "2/2/1/0/0/0/0/0/0");
        PlayerPrefs.SetString("K9an32qq", "1/0/0/0/0/0/0/0/0");
        PlayerPrefs.SetString("a8oG7akFia", "0/0/0/0/0/0/0/0/0");
        Data data = Load();
        Assert.Equal((900, 5, 3), (data.coinData, data.tickets, data.batData[0]));
        Assert.True(CryptoPlayerPrefs.HasKey("weRfan2mm"));
        data = Restart();
        Assert.Equal((900, 5, 3, 7), (data.coinData, data.tickets, data.batData[0], data.GetRemainigPitcherNormal()));
    }

    [Fact]
    public void Coins_and_tickets_never_go_below_zero_and_bats_stop_at_level_99()
    {
        Data data = Load();
        // Starting from 0 coins and 3 tickets, overspending and four uses both stop at 0, and
        // adding to a maxed bat keeps it at 99.
        data.UseCoin(500);
        for (int i = 0; i < 4; i++) data.UseTickets();
        data.SetBatDataAllLevelMax();
        data.AddBatt(0);
        Assert.Equal((0, 0, 99), (data.coinData, data.tickets, data.batData[0]));
    }
}
