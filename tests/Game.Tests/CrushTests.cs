/*
 * Each test opens one panel from the city through Run and Tap, then checks the panel text and the
 * requests the server logged against the sample replies. Single matches on the log show where a
 * refusal happens in the client without a request. One test adds a ranking reply line and pushes
 * it while the panel is open.
 */
using System.Text.RegularExpressions;
using Xunit;
using static Sample;

// Jobs H05 (crush) and H07 (recharge events): the game booted as the Player boots it, against the server stand-in with
// the sample replies, from the city to the job's panel.
public class CrushTests
{
    [Fact]
    public void CrushSwapScoresAndTheScoreExchangeListsEachGoodAndGivesAReward()
    {
        Run((server, log) =>
        {
            Tap("Crush", "label Score: 30");
            Assert.Contains("label Rule: Swap two tiles to match three.", Hands.Screen());

            // 30 points are short of the first good's 50: refused before any request.
            // The exchange lists the three goods (the third a row the list adds).
            Tap("BtnScore", "label Times: 0/2\n  label Price: 100\n");
            Tap("Row0/Exchange", "label Tips: Not enough points.");
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Hands.Tap("Score/BtnBack"));

            // A tile aslant below the second is no neighbour of it: the second is picked anew, then swapped with the first.
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 9));
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 1));
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 0));
            // The swap takes the score from 30 to 60, and the Steps label then reads 4.
            Assert.True(Shows("label Score: 60"));
            Assert.Contains("label Steps: 4", Hands.Screen());
            // Only one swap request went out, because the first two taps only pick tiles.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqSwapMessage"));

            Assert.True(Hands.Tap("BtnScore"));
            // With 60 points the first good, at 50, can now be exchanged; the score falls to 10
            // and its times read 1/1.
            Tap("Row0/Exchange", "panel RewardPanel");
            Assert.True(Shows("label Times: 1/1"));
            Assert.Contains("label Score: 10", Hands.Screen());
            Assert.Contains("request ReqPopExchangeMessage", log.ToString());
        });
    }

    [Fact]
    public void RechargeRankShowsTodaysAndTheEventsRanksAndRewardsAndTheWholeRankList()
    {
        Run((server, log) =>
        {
            // Today's rank 4 and the 50 left to climb are shown once the opening rank request is
            // answered.
            string screen = Tap("RechargeRank", "label MyRank: Today you rank 4: 50 more to charge to climb.");
            Assert.Contains("label Label: Recharge ranking", screen);
            Assert.Contains("label Name: Bob\n  label Count: x3", screen);
            Assert.Contains("request ReqRechargeRankListMessage", log.ToString());

            // BtnAll switches to the whole event's ranks, where the player has no rank yet and is
            // told what remains to charge.
            screen = Tap("BtnAll", "label MyRank: Charge 200 more to rank.");
            Assert.Contains("label Name: Dave\n  label Count: x10", screen);
            // The whole list shows ranks 2 to 6, each followed by its name.
            Tap("BtnRankList", "label Rank: 2\n  label Name: Dave\n  label Rank: 3\n  label Name: Eve\n  label Rank: 4\n  label Name: Finn\n  label Rank: 5\n  label Name: Gina\n  label Rank: 6\n  label Name: Hal\n");
        });
    }

    [Fact]
    public void TheRankListOpensAfterTheRankingsResync()
    {
        // The server syncs the ranking again while the panel shows: the ranks it held are dropped until the panel asks again,
        // and the rank list opens with no names.
        Run("RankSync ResSyncRechargeRankMessage Recharge={\"Type\":1,\"StartTime\":\"2/10\",\"EndTime\":\"2/17\"} Consume={\"Type\":0}\n", (server, log) =>
        {
            Tap("RechargeRank", "label MyRank: Today you rank 4: 50 more to charge to climb.");
            server.Push("RankSync");
            // Waiting for DayRank to turn null shows the resync was handled before the list opens.
            Assert.True(Program.RunUntil(() => GameManager.Instance.RechargeRankMgr.GetRankInfoByType(RechargeRankMgr.RankType.Recharge).DayRank == null, 300));
            // The Rank and Name labels are there but empty.
            Tap("BtnRankList", "button BtnRankList\n  label Rank: \n  label Name: \n");
        });
    }

    [Fact]
    public void SoulBingoDrawsTheVipsDrawsThenRefusesWithTheVipTip()
    {
        Run((server, log) =>
        {
            Tap("Recharge", "panel ReChargeSoulPanel");
            Tap("BtnBingo", "label Left: 1 left");
            Tap("RechargeBingoPanel(Clone)/BtnBingo", "label Tips: Draw a recharge multiple now?");
            Tap("YesButton", "label Max: x2");
            // After the draw there are none left, the top multiple is x2 and the drawn one x1.5.
            Assert.Contains("label Left: 0 left\n  label Max: x2\n  label Current: x1.5", Hands.Screen());
            Tap("RechargeBingoPanel(Clone)/BtnBingo", "label Tips: Draw a recharge multiple now?");
            Tap("YesButton", "label Tips: No draws left. A higher VIP level gives more.");
            // Both draws were confirmed but only the first sent a request; the second was refused
            // in the client.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqRechargeSoulBingoMessage"));
            Assert.True(Hands.Tap("YesButton"));
            // Closing the bingo panel returns to the soul recharge panel with the bingo panel
            // gone.
            Assert.DoesNotContain("panel RechargeBingoPanel", Tap("RechargeBingoPanel(Clone)/BtnClose", "panel ReChargeSoulPanel"));
        });
    }

    [Fact]
    public void LimitedOfferIsBoughtForItsCostAndTheOneTooDearIsOff()
    {
        Run((server, log) =>
        {
            string screen = Tap("LimitCharge", "label Left: Ends in 01:");
            // The first offer is 60 against a price of 100, that is 6/10, with the server count at
            // 37/100.
            Assert.Contains("label Was: 100\n  label Now: 60\n  label Discount: 6/10 of the price\n  label Server: Server: 37/100", screen);
            // The 800 offer has its own 1/1 used up, so its buy button is off.
            Assert.Contains("label Now: 800\n  label Discount: 8/10 of the price\n  label Server: Server: 5/20\n  label Times: Yours: 1/1\n  label Count: x1\n  button BtnBuy (off)", screen);
            // The buy asked about is the 60-soul offer's.
            Tap("BtnBuy", "label Tips: Buy it for 60 souls?");
            Tap("YesButton", "panel RewardPanel");
            Assert.Contains("request ReqCampRewardExtendMessage", log.ToString());
        });
    }

    [Fact]
    public void DailyChargeClaimsTheReachedTierAndLeavesTheOtherOff()
    {
        Run((server, log) =>
        {
            string screen = Tap("RechargeDaysGold", "label Charged: Charged: 300");
            Assert.Contains("label Price: 60 souls\n  label Price(Clone): 300 souls", screen);
            // Two boxes track the 5 days at 2/5 and 1/5, and one claim button is off.
            Assert.Contains("label Days: Charge on 5 days\n  button Box\n  label Progress: 2/5\n  button Box(Clone)\n  label Progress: 1/5\n  button BtnClaim (off)", screen);
            // The claim that goes through is the reached tier's; afterwards the remaining claim
            // button stays off.
            Tap("BtnClaim", "panel RewardPanel");
            Assert.Contains("label Progress: 1/2\n  button BtnClaim (off)", Hands.Screen());
            Assert.Contains("request ReqMultiCampRewardExtendMessage", log.ToString());
        });
    }

    [Fact]
    public void NewServerGiftShowsItsChargeAndItsBuyPaysNothingWithoutThePlatform()
    {
        Run((server, log) =>
        {
            Tap("ChrageActivve", "label Desc: 充值6.00元返120魂玉");
            // The time label shows what is left of the gift's period.
            Assert.True(Shows("label Time: 1 days00:00:00"));
            Assert.True(Hands.Tap("BtnBuy"));
            Program.RunUntil(() => false, 30);
            // The pattern matches any request whose name starts with ReqRecharge, so it holds only
            // because nothing else in this run sends one.
            Assert.DoesNotMatch("request ReqRecharge", log.ToString());
        });
    }
}
