using Xunit;
using static Sample;

// Jobs E11 (memory road), E12 (unlimit) and E13 (advance trial): the game booted as the Player boots it, against the
// server stand-in with the sample replies, from the city's system button to the mode's panel, its preparation
// (SingleBattlePanel) and its start.
public class ChallengeTests
{
    [Fact]
    public void MemoryRoadClaimsItsCycleRewardsBuysAnAttemptAndStartsTheStageInTheLevelScene()
    {
        Sample.Run((server, log) =>
        {
            Hands.Tap("MemoryRoad");
            Assert.True(Shows("label LeftTimes: Attempts left: 0\n"));
            Assert.Contains("label Gold: 300 to claim (400 in all)\n  label Souls: 10 to claim (10 in all)\n  button BtnGetReward\n", Hands.Screen());

            Hands.Tap("BtnGetReward");
            Assert.True(Shows("label Count: x300\n"));
            Assert.Contains("button BtnGetReward (off)\n", Hands.Screen());
            Hands.Tap("BtnOk");

            // The current stage (the boss, 1-4) with no attempt left asks to buy one.
            Hands.Tap("Stage/Item2");
            Assert.True(Shows("label Tips: Buy an attempt for 50 souls? (1 purchases left today)\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("label LeftTimes: Attempts left: 1\n"));
            Assert.Contains("request ReqBuyMemoryRoadTimesMessage", log.ToString());

            Hands.Tap("Stage/Item2");
            Assert.True(Shows("label Count: x600\n  label Count: x1\n  label Gold: 200\n  label Souls: 10\n  button Fight\n"));
            Hands.Tap("Fight");
            Assert.True(Shows("label Condition: Hold out for 10 seconds\n"));
            Assert.Contains("request ReqStartMemoryRoadBattleMessage", log.ToString());
        });
    }
}
