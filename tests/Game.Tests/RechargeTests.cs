using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs H06 (recharge) and H08 (VIP): the game booted as the Player boots it, against the server stand-in with the sample
// replies, from the city to the job's panel.
public class RechargeTests
{
    [Fact]
    public void RechargeListsTheCommoditiesAndAPurchaseGrantsNothingWithoutPayment()
    {
        Run((server, log) =>
        {
            Assert.True(Hands.Tap("Recharge"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: 60 souls\n"), 100));
            Assert.Contains("label Level: 1\n  label Next: Next: VIP 2\n  label Need: 200\n  label Progress: 200/400\n", Hands.Screen());
            Assert.Contains("label Text: First purchase: double souls\n  label Souls: 120\n  label Price: 6\n", Hands.Screen());

            // The purchase goes to the platform, which has no SDK connector here: nothing is paid or sent.
            Assert.True(Hands.Tap("Item(Clone)"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Desc: You get Souls x120.\n  label Count: x120\n  label Price: Pay: 6\n"), 100));
            Assert.True(Hands.Tap("BtnPurchase"));
            Program.RunUntil(() => false, 30);
            Assert.Contains("panel RechargeConfirmPanel", Hands.Screen());
            Assert.Contains("label Soul: 500\n", Hands.Screen());

            // The stamina pack costs 1000 souls: the code's prompt, whose recharge turns back to the soul packages.
            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Hands.Tap("Tabs/3"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Stamina pack\n  label Text: 1 left\n  label Price: 1000\n"), 100));
            Assert.True(Hands.Tap("Item(Clone)"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel RechargeConfirmPanel"), 100));
            Assert.True(Hands.Tap("BtnPurchase"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Not enough souls. Recharge?"), 100));
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Desc: Souls\n"), 100));
            Assert.DoesNotContain("panel RechargeConfirmPanel", Hands.Screen());
            Assert.DoesNotMatch("request Req(Recharge|BuySoulItem)", log.ToString());
        });
    }

    [Fact]
    public void VipGiftIsClaimedAtItsLevelTheWelfareOnceAndAHeldCardAndTheHighestLevelShow()
    {
        Run((server, log) =>
        {
            Assert.True(Hands.Tap("Recharge"));
            // The tabs take taps once they have started, when the first group shows.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: 60 souls\n"), 100));
            Assert.True(Hands.Tap("Tabs/2"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Month card\n"), 100));
            Assert.True(Hands.Tap("Item(Clone)"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Month card\n  label Desc: 30 days of Souls x100 a day.\n"), 100));

            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Hands.Tap("BtnVip"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel VipPanel"), 100));
            Assert.Contains("label Title: VIP 2\n  label Cost: Recharge 500 souls\n", Hands.Screen());
            Assert.Contains("button BtnGift (off)\n  label Label: Reach the level to claim\n", Hands.Screen());
            Assert.False(Hands.Tap("2/Gift/BtnGift"));
            Assert.True(Hands.Tap("1/Gift/BtnGift"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel RewardPanel"), 300));
            Assert.Contains("label Count: x50\n  label Count: x5\n  button BtnGift (off)\n  label Label: Claimed\n", Hands.Screen());
            Assert.Single(Regex.Matches(log.ToString(), "request ReqVipRewardMessage"));

            Assert.True(Hands.Tap("BtnOk"));
            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Hands.Tap("VipWelfare"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Title: Today's welfare\n  label Count: x1000\n  label Count: x1\n  button BtnClaim\n"), 100));
            Assert.True(Hands.Tap("BtnClaim"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel RewardPanel"), 300));
            Assert.True(Hands.Tap("BtnOk"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button BtnClaim (off)"), 100));
            Assert.False(Hands.Tap("BtnClaim"));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqGetVipWelfareRewardMessage"));

            // Holding the month and privilege cards and at the highest VIP level (the server's pushes): a card's tip, the max labels.
            Assert.True(Hands.Tap("BtnClose"));
            server.Push("MonthCards");
            server.Push("VipMax");
            Assert.True(Program.RunUntil(() => Singleton<GameManager>.Instance.VipMgr.CurVipLv == 5, 3000));
            // The next level's labels hide, its need with them.
            Assert.DoesNotContain("label Need:", Tap("Recharge", "label Level: 5\n  label Max: Highest VIP level\n"));
            Assert.Contains("button 1\n  label Name: Month card\n  button 3\n  label Name: Privilege card\n", Hands.Screen());
            Tap("Cards/Grid/3", "panel MonthCardTipsPanel: MonthCardTipsPanel(Clone)\n  button Background\n  label Name: Privilege card\n"
                + "  label Desc: One-key upgrades and a daily reward while the card lasts.\n  label Time: Time left 29");
            Assert.True(Hands.Tap("Background"));
            Tap("BtnVip", "label Max: Highest VIP level\n");
        });
    }

    [Fact]
    public void TheWelfareGivesTheLevelsAboveTheLastClaimed()
    {
        // At VIP 5, last claimed at VIP 3 (the server's info): levels 4 and 5's welfare.
        Run("ClaimedAtVip3 ResVipWelfareInfoMessage Received=0 ReceivedVip=3\n", (server, log) =>
        {
            server.Push("VipMax");
            Assert.True(Program.RunUntil(() => Singleton<GameManager>.Instance.VipMgr.CurVipLv == 5, 3000));
            server.Push("ClaimedAtVip3");
            Assert.True(Program.RunUntil(() => GameManager.Instance.VipWelfareMgr.LastGotRewardVip == 3, 3000));
            Tap("VipWelfare", "label Title: Today's welfare\n  label Count: x9000\n  label Count: x9\n  button BtnClaim\n");
        });
    }

    [Fact]
    public void TheRechargeActivitysLinkOpensTheEvents()
    {
        Run((server, log) =>
        {
            Tap("Recharge", "button Link\n  label Reward: Recharge rewards\n");
            Tap("Link", "panel CampPanel");
        });
    }

    [Fact]
    public void AMonthCardsDailyRewardIsADailyMissionOfItsOwner()
    {
        Run((server, log) =>
        {
            // A card's daily reward is a daily mission (monthCardConfig's mission), done for the card's owner at the day's
            // change: the month card pushed as held (bought elsewhere), its mission is claimable; the privilege card's is not.
            server.Push("MonthCard");
            Assert.True(Program.RunUntil(() => GameManager.Instance.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Normal), 20000));
            server.Push("DailyReset");
            string screen = Tap("DailyMission", "label Name: Privilege card\n");
            Assert.Contains("label Name: Month card\n  label Desc: Collect the month card's souls of the day.\n  label Progress: 0/1\n  label Active: x0\n  label Count: x100\n  button Claim\n", screen);
            Assert.DoesNotMatch("label Name: Privilege card\n(  label (?!Name:).*\n)*  button Claim", screen);
            Hands.Tap("Claim");
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqDailyMissionRewardMessage"), 300));
        });
    }

    [Fact]
    public void APackageForThoseWhoBoughtAnotherShowsToItsBuyer()
    {
        // The server's catalogue anew (the player bought the 60 souls before): the 300 souls are for those who bought them.
        Run("Catalogue ResCommodityInfosMessage NormalInfos=[{\"CommodityId\":101,\"BuyTime\":1}]\n"
            + "Catalogue ResCommodityOnSellMessage OnsellList=[{\"CommodityId\":101,\"CommodityType\":4,\"CommodityDisplayType\":1,\"InfoType\":1,\"ItemID\":6101,\"Sort\":1,\"CommodityPrice\":{\"PriceType\":0,\"PriceCount\":600},\"BaseReward\":[{\"ItemId\":4,\"ItemCount\":60}],\"LabelDescription\":[330411]},"
            + "{\"CommodityId\":102,\"CommodityType\":4,\"CommodityDisplayType\":1,\"InfoType\":1,\"ItemID\":6102,\"Sort\":2,\"Precondition\":{\"Type\":1,\"Condition\":101},\"CommodityPrice\":{\"PriceType\":0,\"PriceCount\":3000},\"BaseReward\":[{\"ItemId\":4,\"ItemCount\":300}],\"LabelDescription\":[330411]}]\n", (server, log) =>
        {
            server.Push("Catalogue");
            Assert.True(Program.RunUntil(() => GameManager.Instance.RechargeMgr.AllCommidityList.Count == 2, 3000));
            Tap("Recharge", "label Name: 60 souls\n  label Price: 6\n  button Item(Clone)\n  label Name: 300 souls\n");
        });
    }
}
