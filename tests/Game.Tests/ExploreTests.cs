using System.IO;
using Xunit;
using static Sample;

// E09 Discovery, E10 Exploration missions, D03 Hot spring, run from the city as their user runs them
// (stubs/Player/scripts/E09.txt, E10.txt, D03.txt).
public class ExploreTests
{
    // A GM command in the chat: the sample's answer recruits characters 2 and 3 (and raises the level to 10).
    static void Recruit()
    {
        Hands.Tap("Chat");
        Assert.True(Shows("input Input:"));
        Hands.Type("Input", "&recruit");
        Hands.Tap("SendBtn");
        Assert.True(Shows("label Name: New system: Arena\n"));
        Hands.Tap("CloseButton");
        Hands.Tap("BtnClose");
        Assert.True(Program.RunUntil(() => Program.CityShown, 300));
    }

    [Fact]
    public void ARunIsClaimedOnceItsTimeIsUpAndThreeCharactersAreSentOnTheNext()
    {
        Run((server, log) =>
        {
            Recruit();
            // The run sent before the login: seconds left, no claim before they are over.
            Tap("Discovery", "label Name: Bamboo forest    Lv.1\n  label Time: [ff0000]00:");
            Assert.DoesNotContain("button BtnReward", Hands.Screen());
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button BtnReward"), 30000));
            Tap("BtnReward", "label Count: x300");
            Assert.Contains("request ReqReceiveDiscoveryRewardMessage", log.ToString());
            Assert.True(Program.RunUntil(() => { Hands.Tap("BtnOk"); return !Hands.Screen().Contains("panel RewardPanel"); }, 20000));
            // The next run: three characters or none.
            Tap("BtnDiscovery", "label Tips: Choose three characters first.");
            Tap("YesButton", "label Time: Takes 30 min\n");
            Tap("BtnRandom", "label Power: Power 206\n  label Time: Takes 30 min\n  label Chance: Treasure chance 6 %\n");
            Tap("BtnDiscovery", "label Time: 30:00\n");
            Assert.Contains("request ReqBeginDiscoveryMessage", log.ToString());
            Assert.DoesNotContain("button BtnReward", Hands.Screen());
        });
    }

    [Fact]
    public void AMissionIsClaimedAcceptedWithAScoredTeamSpedUpAndTheListRefreshed()
    {
        Run((server, log) =>
        {
            Recruit();
            string screen = Tap("ExplorationMission", "label Title: Herb hunt\n  label Level: 1\n  label Time: 01:00:00\n");
            Assert.Contains("label AcceptCount: 3/5\n  label RefreshCount: 2/3\n", screen);
            Assert.Contains("label CountDown: 00:00:00\n", screen);
            // The three characters are still on the finished mission: no team until it is claimed.
            Tap("Mission1/BtnAccept", "button BtnExploration");
            Tap("BtnRandom", "label Tips: Not enough characters left to explore today.");
            Hands.Tap("YesButton");
            Hands.Tap("Select/BtnClose");
            Tap("Doing1/Icon", "label Count: x45");
            Assert.Contains("request ReqGetExplorationMissionRewardsMessage", log.ToString());
            Assert.True(Program.RunUntil(() => { Hands.Tap("BtnOk"); return !Hands.Screen().Contains("panel RewardPanel"); }, 20000));
            Tap("Mission1/BtnAccept", "button BtnExploration");
            Tap("BtnRandom", "label Quality: Good team\n  label Addition: 150%\n  label Time: Takes 60 min\n");
            Tap("BtnExploration", "label CountDown: 00:59:");
            Assert.Contains("request ReqAcceptExplorationMissionsMessage", log.ToString());
            Assert.Contains("label AcceptCount: 2/5\n", Hands.Screen());
            Tap("Doing1/Icon", "label QualityName: Good team\n  label Addition: 150%\n");
            Assert.Contains("label SpeedUpCost: 60\n", Hands.Screen());
            Tap("BtnSpeedUp", "label Count: x1200");
            Assert.Contains("request ReqExplorationMissionSpeedUpMessage", log.ToString());
            Assert.True(Program.RunUntil(() => { Hands.Tap("BtnOk"); return !Hands.Screen().Contains("panel RewardPanel"); }, 20000));
            Tap("BtnRefresh", "label RefreshCount: 1/3\n");
            Assert.Contains("request ReqRefreshExplorationMissionsMessage", log.ToString());
        });
    }

    [Fact]
    public void ATeamPickedForAMissionAndLeftUnsentLetsThePowerChangeLater()
    {
        // The test's push: a character recruited (the power changes).
        Run("Recruit8 ResUnLockCharacterMessage Result=0 CharId=8\n", (server, log) =>
        {
            Recruit();
            Tap("ExplorationMission", "label Title: Herb hunt\n");
            Tap("Doing1/Icon", "label Count: x45");
            Assert.True(Program.RunUntil(() => { Hands.Tap("BtnOk"); return !Hands.Screen().Contains("panel RewardPanel"); }, 20000));
            // A random team is picked, then the selection is closed without sending it.
            Tap("Mission1/BtnAccept", "button BtnExploration");
            Tap("BtnRandom", "label Quality: Good team\n");
            Hands.Tap("Select/BtnClose");
            Hands.Tap("BtnHome");
            Assert.True(Program.RunUntil(Hands.CityShown, 300));
            server.Push("Recruit8");
            Assert.True(Program.RunUntil(() => GameManager.Instance.MainPlayer.GetCharacterById(8).IsUnlocked, 300));
            Program.RunUntil(() => false, 10);
            Assert.DoesNotContain("request ReqAcceptExplorationMissionsMessage", log.ToString());
        });
    }

    [Fact]
    public void ABathWithATicketMeetsTheLuckyGirlsRenewsTheSpaBuffAndWithoutTicketOrSoulIsRefused()
    {
        // The test's push: the player goes up to VIP 2.
        Run("Vip2 ResPlayerAttrChangeMessage AttrbuteId=12 AttrbuteValue=2\n", (server, log) =>
        {
            Tap("HotSpring", "label NormalNum: 1\n  label SpecialNum: 0\n  button BtnChose\n  label Property: Attack +50\n  button BtnChose\n  label Property: Defense +30\n");
            // VIP 1: the special spring has no ticket and no bath for souls (VIP 2's); ten baths (VIP 1's) lack the
            // tickets.
            Tap("Spa2/BtnChose", "label Name: Special spring\n  label Tickets: x0\n  label TicketCost: x1\n");
            Assert.Contains("label RewardDes: Meet these girls for the reward\n", Hands.Screen());
            Tap("BtnEnterSpa", "label Tips: Not enough tickets.");
            Hands.Tap("YesButton");
            Tap("BtnTenBath", "label Tips: You need 10 more tickets for ten baths.");
            Hands.Tap("YesButton");
            // VIP 2: the bath for souls asks 600 souls, more than the player has.
            server.Push("Vip2");
            Assert.True(Shows("label TicketCost: x600\n"));
            Tap("BtnEnterSpa", "label Tips: No ticket: bathe for 600 souls?");
            Tap("YesButton", "label Tips: Not enough souls. Recharge?");
            Hands.Tap("NoButton");
            Tap("BtnReturn", "button BtnChose");
            // The normal spring with its ticket (VIP 2's lucky plays, as VIP 1's): Mei and Sora met, the lucky
            // combination's reward.
            Tap("Spa1/BtnChose", "label Name: Normal spring\n  label Tickets: x1\n  label TicketCost: x1\n  button BtnAddTicket\n  label LuckyTimes: Lucky plays left: 3/3\n");
            Tap("BtnEnterSpa", "button BtnNext");
            Assert.Contains("request ReqEnterSpringMessage", log.ToString());
            Tap("BtnNext", "button BtnDone");
            Tap("BtnDone", "label Count: x2000\n  button BtnOk");
            Assert.Contains("label Tickets: x0\n", Hands.Screen());
            Assert.Contains("label LuckyTimes: Lucky plays left: 2/3\n", Hands.Screen());
            // The normal spa buff the bath gives runs on (two hours now), with the special one.
            HotSpringMgr spring = Singleton<GameManager>.Instance.HotSpringMgr;
            Assert.True(spring.HasSpringBuff);
            Assert.True(spring.SpringBuffList.Find(b => b.Id == 801).TimeLeft >= 7200);
            Tap("BtnOk", "button BtnPlayAgain");
            Tap("BtnPlayAgain", "label Tips: Play again for 20 souls?");
            Tap("YesButton", "label Count: x50\n");
            Assert.Contains("request ReqRefreshSpringMessage", log.ToString());
        });
    }

    [Fact]
    public void ABathTakenWhenTheFightAsksGivesTheNormalSpaBuffAndTheNextFightNoLongerAsks()
    {
        // The sample's hot spring, but no spa buff runs at the start.
        string replies = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"))
            .Replace("GameStart ResBuffInfoMessage BuffInfo=[{\"Id\":801,\"Level\":1,\"TimeLeft\":1800},{\"Id\":802,\"Level\":1,\"TimeLeft\":3600}]\n", "");
        RunWithReplies(replies, (server, log) =>
        {
            Tap("LevelChapter", "label Name: The Outskirts\n");
            Tap("Chapter1", "label Name: Level 1-2\n");
            Tap("Level2/LevelItem(Clone)", "label LevelName: Level 1-2\n");
            Tap("Fight", "label Tips: Soak in the hot spring first for its buff?\n");
            Tap("YesButton", "panel HotSpringPrePanel");
            Tap("Spa1/BtnChose", "button BtnEnterSpa");
            Tap("BtnEnterSpa", "button BtnNext");
            Tap("BtnNext", "button BtnDone");
            Tap("BtnDone", "button BtnOk");
            Hands.Tap("BtnOk");
            Hands.Tap("BtnHome");
            Assert.True(Program.RunUntil(() => Program.CityShown, 300));
            // Only the normal spa buff runs now: the fight goes on to its assists.
            Tap("LevelChapter", "label Name: The Outskirts\n");
            Tap("Chapter1", "label Name: Level 1-2\n");
            Tap("Level2/LevelItem(Clone)", "label LevelName: Level 1-2\n");
            Tap("Fight", "label Tips: Assist slots are free. Choose assist characters?\n");
        });
    }

    [Fact]
    public void TheHotSpringOpensOnceThePlayerReachesItsLevel()
    {
        // The sample's player, but at level 4, below the hot spring's level 5.
        string replies = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"))
            .Replace("\"PlayerLevel\":5,\"VipLevel\":1,", "\"PlayerLevel\":4,\"VipLevel\":1,");
        RunWithReplies(replies, (server, log) =>
        {
            Assert.DoesNotContain("button HotSpring\n", Hands.Screen());
            ToLevel10();
            Tap("HotSpring", "label NormalNum: 1\n");
        });
    }
}
