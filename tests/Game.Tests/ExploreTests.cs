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
            Tap("BtnRandom", "label Power: Power 205\n  label Time: Takes 30 min\n  label Chance: Treasure chance 6 %\n");
            Tap("BtnDiscovery", "label Time: 30:00\n");
            Assert.Contains("request ReqBeginDiscoveryMessage", log.ToString());
            Assert.DoesNotContain("button BtnReward", Hands.Screen());
        });
    }
}
