using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using TorneVik.Common;
using Xunit;

[Collection("Game")]
public class StoreTests
{
    private readonly Game _game;

    public StoreTests(Game game) => _game = game;

    [Fact]
    public void TheHeadersPlusOpensTheStoreWhereAPackForMoneyIsUnpaidAnItemForCoinsIsBoughtAndOneTooDearIsRefused()
    {
        var start = _game.Run(Store);
        // The pack for money: the purchase stand-in answers unpaid, the game says so, nothing is credited and the server
        // is asked nothing.
        Assert.Equal(new object[] { "Purchase Failed.", 0 }, new[] { start.GetData("unpaid"), start.GetData("unpaidCredit") });
        Assert.DoesNotContain("POST store/purchase", _game.Server.Log);
        // The item for coins: the server charges 1000 coins and credits 10 diamonds.
        Assert.Equal(new object[] { -1000, 10 }, new[] { start.GetData("coins"), start.GetData("diamonds") });
        // The item dearer than the coins held: refused with the game's own message.
        Assert.Equal("Insufficient funds.", start.GetData("refused"));
    }

    [Fact]
    public void OutOfTicketsTheRefillTheGameOffersIsPaidInDiamondsAndFillsTheTickets()
    {
        var start = _game.Run(Refill);
        Assert.Equal(new object[] { 10, -20 }, new[] { start.GetData("tickets"), start.GetData("diamonds") });
    }

    [Fact]
    public void TheMapsFreeButtonShowsARewardedAdWhoseRewardTheServerCredits()
    {
        var start = _game.Run(RewardedAd);
        Assert.Equal(2, start.GetData("reward"));
    }

    [Fact]
    public void TheMapOffersASubscriptionAStarterPackAndAOneTimeOfferWhoseUnpaidBuysCreditNothing()
    {
        // The experiment service's variables, which turn the offers on, come from the server for this start (the other
        // jobs' starts run without them, their defaults leaving every offer off).
        Environment.SetEnvironmentVariable("LEANPLUM_URL", _game.Server.BaseUrl + "/leanplum");
        AppDomain start;
        try
        {
            start = _game.Run(Offers);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LEANPLUM_URL", null);
        }
        // Each offer's popup, shown on the map in the prompts' order, then the starter pack on the store's marquee.
        Assert.Equal(new[] { "SubscriptionOfferPopupView", "StarterPackPopupView", "OTOPopupView", "Starter Pack" }, (string[])start.GetData("offers"));
        // Each buy is answered unpaid, with the game's own failure, and nothing is credited.
        Assert.Equal(Enumerable.Repeat("Purchase Failed.", 4), (string[])start.GetData("unpaid"));
        Assert.Equal(new object[] { 0, 0 }, new[] { start.GetData("diamonds"), start.GetData("coins") });
        Assert.DoesNotContain("POST store/subscription/purchase", _game.Server.Log);
    }

    private static void Offers() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var inventory = InventoryService.Instance;
        var diamonds = inventory.DiamondQuantity;
        var coins = inventory.DollarQuantity;
        var offers = new List<string>();
        var unpaid = new List<string>();
        // Each popup: its buy touched, the failure dismissed, then the offer declined (the one-time offer asks twice).
        foreach (var (view, buy) in new[] { ("SubscriptionOfferPopupView", "_subscribeButton"), ("StarterPackPopupView", "_buyButton"), ("OTOPopupView", "_actionButton") })
        {
            Click(view, buy, null);
            offers.Add(view);
            unpaid.Add(Alert());
            Player.Touches.Execute("click _dismissButton");
            var declined = Click(view, "_cancelButton", null);
            if (view == "OTOPopupView") Click(view, "_cancelButton", declined);
        }
        // The starter pack, once shown, is on the store's marquee too, for the days it lasts.
        Plus("InventoryCounterView");
        Click("StoreMarqueeView", "_buyButton", null);
        offers.Add(Player.Touches.OnScreen().First(t => t.View == "StoreMarqueeView" && t.Object.name == "_titleLabel").Text);
        unpaid.Add(Alert());
        Starts.Set("offers", offers.ToArray());
        Starts.Set("unpaid", unpaid.ToArray());
        Starts.Set("diamonds", inventory.DiamondQuantity - diamonds);
        Starts.Set("coins", inventory.DollarQuantity - coins);
        Player.Touches.Execute("quit");
    });

    /// <summary>Touches a button of a view (other than the one given) once it is on screen, as a person would.</summary>
    private static UnityEngine.GameObject Click(string view, string button, UnityEngine.GameObject other)
    {
        bool Found(Player.Touches.Thing t) => t.View == view && t.Object.name == button && t.Object != other;
        // The week's league popup and the special destination's intro, prompts of the map too, show among the offers where
        // the account has not seen them (the intro after the subscription offer, which comes first: OpenMap finds no intro).
        bool League(Player.Touches.Thing t) => (t.View == "WorldTourLeaderboardsPopupView" || t.View == "SpecialDestinationIntroPopupView") && t.Object.name == "_cancelButton";
        while (true)
        {
            Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => Found(t) || League(t)));
            if (Player.Touches.OnScreen().Any(Found)) break;
            Player.Touches.Click(Player.Touches.OnScreen().First(League).Object);
            Starts.RunUntil(() => !Player.Touches.OnScreen().Any(League));
        }
        var shown = System.Diagnostics.Stopwatch.StartNew();
        Starts.RunUntil(() => shown.Elapsed.TotalSeconds > 1);
        var target = Player.Touches.OnScreen().First(Found).Object;
        Player.Touches.Click(target);
        return target;
    }

    private static void Store() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var inventory = InventoryService.Instance;
        var diamonds = inventory.DiamondQuantity;
        var coins = inventory.DollarQuantity;
        Plus("InventoryCounterView");
        Starts.Touch("$5");
        Starts.Set("unpaid", Alert());
        Starts.Set("unpaidCredit", inventory.DiamondQuantity - diamonds);
        Player.Touches.Execute("click _dismissButton");
        Starts.Touch("$1,000");
        Starts.RunUntil(() => inventory.DiamondQuantity != diamonds);
        Starts.Set("coins", inventory.DollarQuantity - coins);
        Starts.Set("diamonds", inventory.DiamondQuantity - diamonds);
        Starts.Touch("$100,000");
        Starts.Set("refused", Alert());
        Player.Touches.Execute("quit");
    });

    private static void Refill() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var inventory = InventoryService.Instance;
        // The tickets are spent first, as shows would spend them.
        var spent = false;
        inventory.AdjustInventory("Energy", -inventory.TicketQuantity, LedgerEntryType.InGameUse, ReferenceType.Game, "Tickets spent", null, error => spent = error == null);
        Starts.RunUntil(() => spent);
        var diamonds = inventory.DiamondQuantity;
        Plus("TicketCounterView");
        // The refill's price, 20 diamonds, on its button (a number names a listed button in a touch, so its name is used).
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.Object.name == "_refillButton" && t.Text == "20"));
        Player.Touches.Execute("click _refillButton");
        Starts.RunUntil(() => inventory.TicketQuantity > 0);
        Starts.Set("tickets", inventory.TicketQuantity);
        Starts.Set("diamonds", inventory.DiamondQuantity - diamonds);
        Player.Touches.Execute("quit");
    });

    private static void RewardedAd() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var diamonds = InventoryService.Instance.DiamondQuantity;
        Starts.Touch("\nFree");
        Starts.RunUntil(() => InventoryService.Instance.DiamondQuantity != diamonds);
        Starts.Set("reward", InventoryService.Instance.DiamondQuantity - diamonds);
        Player.Touches.Execute("quit");
    });

    /// <summary>Touches the plus button of the header's counter shown by this view, once it is on screen.</summary>
    private static void Plus(string counter)
    {
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == counter && t.Object.name == "_plusButton"));
        Player.Touches.Click(Player.Touches.OnScreen().First(t => t.View == counter && t.Object.name == "_plusButton").Object);
    }

    /// <summary>The message of the alert once one is on screen.</summary>
    private static string Alert()
    {
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "AlertView" && t.Object.name == "_bodyLabel"));
        return Player.Touches.OnScreen().First(t => t.View == "AlertView" && t.Object.name == "_bodyLabel").Text;
    }
}
