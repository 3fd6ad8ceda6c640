/*
 * Tests three things: the operation replay engine, the news texts for business purchases and
 * upgrades, and the offline steal simulator. Replay drives InternalPlaybackEngine one operation at
 * a time and checks the success flag, the failing id and the info text. The news tests read
 * business and area names from the game tables loaded by StartGameProgress. The simulator tests
 * run Runner and Stealing on hand-made SimPlayer lists and check their counters, the summary log
 * line and the players' customers.
 */
using System.Collections.Generic;
using BT.GameShared;
using Simulator;
using SYRIVO.GameShared;
using UnityEngine;
using Xunit;

public class ReplayNewsSimulatorTests : SceneTest
{
    /// <summary>
    /// Plays a single operation with the given id and type. The response is still null when Play
    /// returns and is filled one frame later, so the callback is asynchronous.
    /// </summary>
    PostOperationResponse Replay(InternalPlaybackEngine engine, long id, string type)
    {
        PostOperationResponse response = null;
        engine.Play(new List<Operation> { new Operation { id = id, type = type } }, r => response = r);
        Assert.Null(response);
        Frames(1);
        return response;
    }

    [Fact]
    public void PlaybackReplaysOnACopyAndReportsTheFailedOperation()
    {
        StartGameProgress();
        GameProgress.Current.Cash = 5000;
        GameObject go = Root("Playback");
        var engine = go.AddComponent<InternalPlaybackEngine>();
        go.SetActive(true);
        // The engine works on its own copy of the player. The purchase lowers the copy's cash from
        // 5000 to 4000, while GameProgress.Current keeps 5000.
        engine.Reset();

        PostOperationResponse ok = Replay(engine, 1, "PurchaseDoublerWithCash");
        Assert.True(ok.success);
        Assert.Equal("4000", ok.playerData.Cash.ToString());
        Assert.Equal("5000", GameProgress.Current.Cash.ToString());

        // The engine's copy keeps the first purchase, so buying again is refused. The response
        // carries the failing operation's id and type.
        PostOperationResponse refused = Replay(engine, 2, "PurchaseDoublerWithCash");
        Assert.False(refused.success);
        Assert.Equal(2, refused.lastId);
        Assert.Contains("PurchaseDoublerWithCash", refused.info);

        // An unknown operation type fails the same way, with its id and name in the response.
        PostOperationResponse unknown = Replay(engine, 3, "Dance");
        Assert.False(unknown.success);
        Assert.Equal(3, unknown.lastId);
        Assert.Contains("Dance", unknown.info);
    }

    [Fact]
    public void PurchaseNewsNamesBusinessAndArea()
    {
        StartGameProgress();
        // details is a JSON string. Area code 1 with business 1 gives Barber Shop in Old Town from
        // the loaded tables.
        var item = new NewsItemData { from = "Alice", details = "{\"areaCode\":1,\"business\":1}" };
        Assert.Equal("Alice purchased <b>Barber Shop</b> in <b>Old Town</b>", new BusinessPurchaseNews(item).Description);
        var bd = new BusinessData { MarketCode = 2, BusinessId = 3 };
        // Built from BusinessData there is no sender, so the text starts with the space before
        // "purchased".
        Assert.Equal(" purchased <b>Fish Market</b> in <b>Harbour</b>", new BusinessPurchaseNews(bd).Description);
    }

    [Fact]
    public void UpgradeNewsKeepsTheLevel()
    {
        StartGameProgress();
        var item = new NewsItemData { from = "Alice", details = "{\"areaCode\":2,\"business\":0,\"level\":4}" };
        Assert.Equal("Alice upgraded <b>Fish Market</b> in <b>Harbour</b> to level 4", new BusinessUpgradeNews(item).Description);
        var bd = new BusinessData { MarketCode = 1, BusinessId = 2, Level = 3 };
        var news = new BusinessUpgradeNews(bd);
        // The level is captured when the news is built, so changing bd.Level to 5 afterwards still
        // yields level 3.
        bd.Level = 5;
        Assert.Equal(" upgraded <b>Barber Shop</b> in <b>Old Town</b> to level 3", news.Description);
    }

    [Fact]
    public void RunnerSkipsThePlayerItselfAndStealsFromPlaceholders()
    {
        string log = null;
        Application.LogCallback capture = (text, stack, type) => log = text;
        Application.logMessageReceived += capture;
        var players = new List<SimPlayer> { new SimPlayer { Player = new PlayerData { UID = "me", Customers = 150000 } } };
        // Three runs with only the player itself. Every steal goes to a placeholder, and the total
        // of 37500 over 3 steals is 12500 each, the placeholder amount also seen in the next test.
        new Runner(players).Run(3);
        Application.logMessageReceived -= capture;

        Assert.Equal("Count 3, Placeholders 9, RealSteals 0, PlaceholderSteals 3, ShieldHit 0, CustomersHit 0, "
            + "RealCustomersStolen 0, PlaceholderCustomersStolen 37500", log);
        // The player's own customers stay at 150000, so it never stole from itself.
        Assert.Equal(150000, players[0].Player.Customers);
    }

    [Fact]
    public void StealingTakesAShareOrAShield()
    {
        var me = new SimPlayer { Player = new PlayerData { UID = "me" } };
        var rich = new SimPlayer { Player = new PlayerData { UID = "rich", Customers = 150000, Shields = 1 } };
        var even = new SimPlayer { Player = new PlayerData { UID = "even", Customers = 100000 } };
        var poor = new SimPlayer { Player = new PlayerData { UID = "poor", Customers = 4999 } };
        var players = new List<SimPlayer> { me, rich, even, poor };
        // The current player is me. In the expected targets, poor with 4999 customers is absent
        // and one placeholder is present.
        var stealing = new Stealing(new Runner(players) { CurrentPlayer = me }, players);

        List<StealTarget> targets = stealing.FindStealTargets();
        targets.Sort((a, b) => a.Uid.CompareTo(b.Uid));
        Assert.Equal(new[] { "even", "placeholder", "rich" }, targets.ConvertAll(t => t.Uid));
        // After sorting by Uid, even offers 50000 of its 100000, the placeholder 12500 and rich
        // 45000 of its 150000.
        Assert.Equal(new long[] { 50000, 12500, 45000 }, targets.ConvertAll(t => t.Customers));

        // targets[2] is rich: its shield takes the hit and its customers stay at 150000.
        // targets[0] is even, which loses the offered 50000.
        stealing.StealFromTarget(targets[2]);
        stealing.StealFromTarget(targets[0]);
        Assert.Equal(0, rich.Player.Shields);
        Assert.Equal(150000, rich.Player.Customers);
        Assert.Equal(50000, even.Player.Customers);
        Assert.Equal(new long[] { 2, 1, 1, 50000 }, new long[] { stealing.RealSteals, stealing.ShieldHit, stealing.CustomersHit, stealing.RealCustomersStolen });
    }
}
