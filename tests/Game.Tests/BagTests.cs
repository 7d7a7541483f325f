using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// C15 Bag and C14 Death power, run from the city as their user runs them (stubs/Player/scripts/C15.txt, C14.txt).
public class BagTests
{
    [Fact]
    public void BagListsItemsByTabUsesAndSellsThemAndDropsTheExpiredOne()
    {
        Run((server, log) =>
        {
            string screen = Tap("Bag", "label Name: Rin's soul piece");
            // The first rows of the default tab are the soul piece in a stack of 10 and the next
            // item with 3, whose row button is named 1.
            Assert.Contains("label Count: x10\n  button 1\n  label Count: x3\n", screen);

            Assert.True(Hands.Tap("OtherTab"));
            // The tab switch is confirmed by the soul piece row disappearing, not by a fixed wait;
            // if the tab never changes, RunUntil gives false and the assert fails.
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("label Name: Rin's soul piece"), 300));
            // The gold pouch's place in the tab depends on what else the bag holds.
            for (int i = 0; i < 20 && !Hands.Screen().Contains("label Name: Gold pouch"); i++)
                if (Hands.Tap("Row1/" + i)) Program.RunUntil(() => false, 5);
            // The loop taps Row1/0 up to Row1/19 until the pouch's details show, letting five
            // steps pass after each tap through a condition that never holds; this assert fails if
            // none of the twenty rows was the pouch.
            Assert.Contains("label Name: Gold pouch", Hands.Screen());
            screen = Hands.Screen();
            // Three pouches are held, the 3 that the Amount labels below count against.
            Assert.Contains("label Have: 3\n  label Desc: Open it for 1000 gold.\n  label Price: 10\n", screen);
            // Use opens an amount dialog at 1/3. Add makes it 2/3, and confirming 2 is refused
            // with the one-at-a-time tip. After Yes the dialog is still at 2/3.
            Tap("BtnUse", "label Title: Use");
            Tap("BtnAdd", "label Amount: 2/3");
            Tap("BtnConfirm", "label Tips: This item can be used only one at a time.");
            Tap("YesButton", "label Amount: 2/3");
            Tap("BtnMinus", "label Amount: 1/3");
            // Back at 1/3 the confirm goes through: the reward shows 1000 gold and Have drops from
            // 3 to 2.
            screen = Tap("BtnConfirm", "panel RewardPanel");
            Assert.Contains("label Count: x1000", screen);
            Assert.Contains("label Have: 2", screen);
            // Two confirms were tapped but only the accepted one sent a use request, so the
            // refusal happens in the client.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqUseItemMessage"));

            // Closing the reward shows the SellItemPanel, and cancelling it returns to the details
            // with their Use button.
            Tap("BtnOk", "panel SellItemPanel");
            Tap("BtnCancel", "button BtnUse");
            Tap("BreachTab", "label Name: Iron ore");
            // Iron ore, 5 held, opens the sell dialog at 1/5.
            Tap("BtnSell", "label Amount: 1/5");
            // Five Adds from 1 would reach 6, so the amount stops at the 5 held; at 5/5 the price
            // reads 100, which is 20 a piece.
            for (int i = 0; i < 5; i++)
            {
                Hands.Tap("BtnAdd");
            }
            Assert.Contains("label Amount: 5/5\n  button BtnAdd\n  label Price: 100\n", Hands.Screen());
            Tap("BtnMinus", "label Amount: 4/5");
            Tap("BtnMinus", "label Amount: 3/5");
            // Three Minus taps go from 5 to 4, 3 and 2; at 2 the price is 2 × 20 = 40, the label
            // this tap waits on.
            Tap("BtnMinus", "label Price: 40");
            // Selling 2 of the 5 leaves Have at 3.
            Tap("BtnConfirm", "label Have: 3");
            Assert.Contains("request ReqSellMessage", log.ToString());
            // The dialog closed at once; the sale's gold shows in its tip.
            Assert.True(Shows("label Tips: Sold for 40 gold.\n"));
            // Yes dismisses the sale tip before the bag is used again.
            Assert.True(Hands.Tap("YesButton"));

            // The trial outfit's time ran out before the start: the client gives it back (within a second) and it leaves the bag.
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqItemValidityOverMessage"), 3000));
            // With the outfit gone the fashion tab lists no rows, so its buttons are followed
            // directly by BtnClose and no Name label appears.
            screen = Tap("FashionTab", "button OtherTab\n  button BtnClose\n");
            Assert.DoesNotContain("label Name:", screen);
            // Closing the bag returns to the city, whose gold label must read 11040 once the use
            // and the sale are done.
            Tap("BtnClose", "label Gold: 11040");
        });
    }

    [Fact]
    public void AnItemGainedWhileItsTabIsShownJoinsTheList()
    {
        // The server sends a trial outfit (the player has none once the pushed one's run-out time is given back) while the
        // bag shows the fashion tab: it shows at once.
        Run("OutfitGift ResUpdateItemInfoMessage ItemList=[{\"ItemId\":15103,\"ItemCount\":1,\"Validity\":2000000000}]\n", (server, log) =>
        {
            // Waiting for the give-back before opening the bag keeps that removal from racing the
            // empty-tab check below.
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqItemValidityOverMessage"), 3000));
            Tap("Bag", "label Name: Rin's soul piece");
            string screen = Tap("FashionTab", "button OtherTab\n  button BtnClose\n");
            // No Count label means the fashion tab has no row.
            Assert.DoesNotContain("label Count:", screen);
            // This pushes the added reply line while the tab is open; the new row must appear
            // without the tab being reopened.
            server.Push("OutfitGift");
            Assert.True(Shows("button OtherTab\n  button 0\n  label Count: x1\n"));
        });
    }

    [Fact]
    public void AnItemsTipInTheBagListsWhereItDrops()
    {
        Run((server, log) =>
        {
            Tap("Bag", "label Name: Rin's soul piece");
            Assert.True(Hands.Tap("OtherTab"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("label Name: Rin's soul piece"), 300));
            // Row2/i is tapped only when tapping Row1/i fails, as || stops at the first success;
            // the loop ends once the ticket's details show or after twenty tries.
            for (int i = 0; i < 20 && !Hands.Screen().Contains("label Name: Spring ticket"); i++)
                if (Hands.Tap("Row1/" + i) || Hands.Tap("Row2/" + i)) Program.RunUntil(() => false, 5);
            // The ticket's tip names where it drops: a Link button, the chapter and the level.
            Assert.Contains("button Link\n  label System: Chapter 1\n  label Drop: Drops in Level 1-2\n", Hands.Screen());
        });
    }

    [Fact]
    public void DeathPowerStrengthensNormallyAndFastAndRefusesWithoutTheStars()
    {
        Run((server, log) =>
        {
            // The panel opens on the next tier, II, priced at 2 stars with an increase of 20; HP
            // +100 and Attack +0 are the current totals.
            string screen = Tap("DeathPower", "label Next: Death power II");
            Assert.Contains("label Cost: Costs 2 stars\n  label Increase: 20\n  label Hp: HP +100\n  label Atk: Attack +0\n", screen);

            // A plain strengthening raises attack from +0 by the 20 the panel listed.
            screen = Tap("BtnUpgrade", "label Text: Strengthened: Attack +20");
            Assert.Contains("label Atk: Attack +20", screen);
            Assert.Contains("request ReqStrengthenDeathpowerMessage", log.ToString());
            // Closing the result moves the panel on to tier III.
            Tap("Result/BtnClose", "label Next: Death power III");

            // The fast one first claims the free privilege card; the privilege card itself the player holds (the push).
            Tap("BtnFastUpgrade", "label Tips: Your free privilege card is being claimed.");
            // The card arrives by push, and the test waits for the manager to hold it before
            // answering Yes.
            server.Push("PrivilegeCard");
            Assert.True(Program.RunUntil(() => Singleton<GameManager>.Instance.MonthCardMgr.HasPrivilegeCard, 3000));
            Tap("YesButton", "label Next: Death power III");
            // With the card held, the fast strengthening goes through: tier III costs 3 stars and
            // adds Defense +15.
            screen = Tap("BtnFastUpgrade", "label Text: Fast strengthening done");
            Assert.Contains("label StarCost: Stars spent: 3\n  label DefUp: Defense +15\n", screen);
            Assert.Contains("label Def: Defense +15", screen);

            Tap("Result/BtnClose", "label Next: Death power IV");
            // At tier IV the stars left do not cover the cost, so the client refuses.
            Tap("BtnUpgrade", "label Tips: Not enough stars.");
            // Single proves the refused tap sent nothing. The pattern needs "request " directly
            // before ReqStrengthen, so only plain strengthenings are counted.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqStrengthenDeathpowerMessage"));
        });
    }

    [Fact]
    public void DeathPowerFastStrengthenedToTheTopTierCountsTheTopTier()
    {
        // Only the reply line this Replace matches changes: the fast strengthening now reports
        // tier 5 instead of 4.
        string replies = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"))
            .Replace("ResFastStrengthenDeathpowerMessage Result=0 CurPowerId=4", "ResFastStrengthenDeathpowerMessage Result=0 CurPowerId=5");
        RunWithReplies(replies, (server, log) =>
        {
            Tap("DeathPower", "label Next: Death power II");
            Tap("BtnFastUpgrade", "label Tips: Your free privilege card is being claimed.");
            server.Push("PrivilegeCard");
            Assert.True(Program.RunUntil(() => Singleton<GameManager>.Instance.MonthCardMgr.HasPrivilegeCard, 3000));
            // Nothing has been strengthened yet, so after Yes the panel still shows tier II.
            Tap("YesButton", "label Next: Death power II");
            // The server's 5 is the top tier, 4: tiers II, III and IV are strengthened, 2 + 3 + 8 stars.
            string screen = Tap("BtnFastUpgrade", "label Text: Fast strengthening done");
            Assert.Contains("label StarCost: Stars spent: 13\n", screen);
        });
    }
}
