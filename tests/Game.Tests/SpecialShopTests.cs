/*
 * Boots the game through Run, then steps the special shop and million luck panels with Hands.Tap,
 * which reports whether the tap landed, and Program.RunUntil, which polls a condition on the
 * screen text until it holds or the given bound runs out. Purchases are checked two ways: by the
 * labels that follow each reply and by counting request lines in the log, so a refused purchase is
 * shown to have sent nothing. Server-side events are injected with server.Push.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs H02 (special shop) and H04 (million luck): the game booted as the Player boots it, against the server stand-in
// with the sample replies, from the city to the job's panel.
public class SpecialShopTests
{
    [Fact]
    public void SpecialShopBuysRefreshesRefusesWhatSoulsCannotPayAndItsCloseReturnsToTheCity()
    {
        Run((server, log) =>
        {
            Assert.True(Hands.Tap("SpecialShop"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Legendary chest"), 100));
            // The countdown may already have ticked by the time the screen is read, so both
            // 01:00:00 and any second of 00:59 are accepted.
            Assert.Matches(@"label CloseTime: Closes in (01:00:00|00:59:\d\d)", Hands.Screen());

            Assert.True(Hands.Tap("0/BtnBuy"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Label: Buy (2 left)"), 100));
            Assert.True(Hands.Tap("BtnBuy"));
            // The larger bound here covers the wait for the purchase result; souls end at 200 and
            // the owned count at 10.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Soul: 200"), 3000));
            Assert.Contains("label Have: Owned: 10", Hands.Screen());

            // The legendary chest costs 1000 souls: refused before any request.
            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Hands.Tap("2/BtnBuy"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Cost:  x1000"), 100));
            Assert.True(Hands.Tap("BtnBuy"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Not enough souls. Recharge?"), 100));
            // With 200 souls against a cost of 1000, exactly one buy request may be in the log,
            // the one from the first purchase.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqBuySpecialShopItemMessage"));

            Assert.True(Hands.Tap("NoButton"));
            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Hands.Tap("BtnRefresh"));
            // The refresh takes souls from 200 to 100, and the legendary chest must then leave the
            // list.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Soul: 100"), 3000));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("Legendary chest"), 100));
            Assert.Contains("request ReqRefreshSpecialShopMessage", log.ToString());

            // The server closes the shop: its notice, then the city (the shop's button hides).
            server.Push("SpecialShopClosed");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: The special shop has closed."), 300));
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Program.RunUntil(Hands.CityShown, 100));
            // The trailing newline limits the check to a button named exactly SpecialShop.
            Assert.DoesNotContain("button SpecialShop\n", Hands.Screen());
        });
    }

    [Fact]
    public void MillionSpinGrowsThePoolAndPointsExchangeInTheStore()
    {
        Run((server, log) =>
        {
            Assert.True(Hands.Tap("Million"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Pool: 100000"), 100));
            Assert.Contains("label Cost: x100", Hands.Screen());

            // The pointer runs to prize 1 (5 stamina potions) and the reward shows.
            Assert.True(Hands.Tap("BtnOne"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel RewardPanel"), 3000));
            string screen = Hands.Screen();
            Assert.Contains("label Count: x5", screen);
            // One spin costing 100 grows the pool from 100000 to 100050 and brings the score to
            // 60.
            Assert.Contains("label Pool: 100050", screen);
            Assert.Contains("label Score: 60", screen);

            Assert.True(Hands.Tap("BtnOk"));
            Assert.True(Hands.Tap("BtnStore"));
            Assert.True(Hands.Tap("Row/Item"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Lucky charm x1"), 100));
            Assert.True(Hands.Tap("BtnBuy"));
            // The lucky charm takes the score from 60 to 10, so the golden statue at 500 must be
            // refused next.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Score: 10"), 3000));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel RewardPanel"), 100));

            // The golden statue costs 500 points: refused before any request.
            Assert.True(Hands.Tap("BtnOk"));
            Assert.True(Hands.Tap("Item(Clone)"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Golden statue x1"), 100));
            Assert.True(Hands.Tap("BtnBuy"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Not enough points."), 100));
            // Only the lucky charm's exchange may have reached the server.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqExchangeMillionItemMessage"));

            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Hands.Tap("BtnReward"));
            // BtnReward opens the history, whose lines include a pool win and the player's own
            // Souls x2000, and ReqMillionLotteryMessage is in the log by then.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Total: x2000"), 100));
            screen = Hands.Screen();
            Assert.Contains("Aki (S1) won Souls x50000 from the pool 10 min ago", screen);
            Assert.Contains("label Text: You won Souls x2000 1 d ago", screen);
            Assert.Contains("request ReqMillionLotteryMessage", log.ToString());
        });
    }
}
