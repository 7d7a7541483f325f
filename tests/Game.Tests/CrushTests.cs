using System.Text.RegularExpressions;
using Xunit;
using static Sample;

// Jobs H05 (crush) and H07 (recharge events): the game booted as the Player boots it, against the server stand-in with
// the sample replies, from the city to the job's panel.
public class CrushTests
{
    [Fact]
    public void CrushSwapScoresAndTheScoreExchangesForAReward()
    {
        Run((server, log) =>
        {
            Tap("Crush", "label Score: 30");
            Assert.Contains("label Rule: Swap two tiles to match three.", Hands.Screen());

            // 30 points are short of the first good's 50: refused before any request.
            Assert.True(Hands.Tap("BtnScore"));
            Tap("Row0/Exchange", "label Tips: Not enough million points.");
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Hands.Tap("Score/BtnBack"));

            // A tile aslant below the second is no neighbour of it: the second is picked anew, then swapped with the first.
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 9));
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 1));
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 0));
            Assert.True(Shows("label Score: 60"));
            Assert.Contains("label Steps: 4", Hands.Screen());
            Assert.Single(Regex.Matches(log.ToString(), "request ReqSwapMessage"));

            Assert.True(Hands.Tap("BtnScore"));
            Tap("Row0/Exchange", "panel RewardPanel");
            Assert.True(Shows("label Times: 1/1"));
            Assert.Contains("label Score: 10", Hands.Screen());
            Assert.Contains("request ReqPopExchangeMessage", log.ToString());
        });
    }

    [Fact]
    public void RechargeRankShowsTodaysAndTheEventsRanksAndRewards()
    {
        Run((server, log) =>
        {
            string screen = Tap("RechargeRank", "label MyRank: Today you rank 4: 50 more to charge to climb.");
            Assert.Contains("label Label: Recharge ranking", screen);
            Assert.Contains("label Name: Bob\n  label Count: x3", screen);
            Assert.Contains("request ReqRechargeRankListMessage", log.ToString());

            screen = Tap("BtnAll", "label MyRank: Charge 200 more to rank.");
            Assert.Contains("label Name: Dave\n  label Count: x10", screen);
            Tap("BtnRankList", "label Rank: 2\n  label Name: Dave");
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
            Assert.Contains("label Left: 0 left\n  label Max: x2\n  label Current: x1.5", Hands.Screen());
            Tap("RechargeBingoPanel(Clone)/BtnBingo", "label Tips: Draw a recharge multiple now?");
            Tap("YesButton", "label Tips: No draws left. A higher VIP level gives more.");
            Assert.Single(Regex.Matches(log.ToString(), "request ReqRechargeSoulBingoMessage"));
        });
    }
}
