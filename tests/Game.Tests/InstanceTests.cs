using System.Text.RegularExpressions;
using Xunit;
using static Sample;

// Jobs E14 (limited-time challenges), E15 (activity instances) and G04 (guild boss): the game booted as the Player boots
// it, against the server stand-in with the sample replies.
public class InstanceTests
{
    [Fact]
    public void PushedChallengeNoticesTheCityAFinishedOneIsClaimedAndAnExpiredOneConfirmed()
    {
        Run((server, log) =>
        {
            Assert.DoesNotContain("effect NewLimitTimeChallenge", Hands.Screen());
            server.Push("LimitTimeChallenge");
            Assert.True(Shows("effect NewLimitTimeChallenge\n"));

            Tap("LimitTimeChallenge", "label Name: Night watch\n");
            // Swift hands' 5 seconds run out: its popup, confirmed, takes it away.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Swift hands ran out of time.\n"), 20000));
            Assert.True(Hands.Tap("ConfirmBtn"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("Swift hands"), 3000));
            Assert.Contains("request ReqLimitTimeChallengeSeeMessage\n", log.ToString());

            string screen = Tap("ReceiveBtn", "panel RewardPanel");
            Assert.Contains("label Count: x500\n", screen);
            Assert.DoesNotContain("Gold rush", screen);
        });
    }

    [Fact]
    public void PushedChallengeIsListedAfterTheOneWithLessTimeLeft()
    {
        Run((server, log) =>
        {
            // Night watch (two hours) goes after Swift hands (5 seconds): the list is ordered by the time left.
            server.Push("LimitTimeChallenge");
            string screen = Tap("LimitTimeChallenge", "label Name: Night watch\n");
            Assert.Matches("label Name: Gold rush\n(.*\n)*  label Name: Swift hands\n(.*\n)*  label Name: Night watch\n", screen);
        });
    }

    [Fact]
    public void ActivityStageIsFoughtAndWonWithItsRewardsThenRefusedPastTheDaysCount()
    {
        Run((server, log) =>
        {
            Tap("ActivityInstance", "label Name: Demon hunt\n  label Count: 1/2\n");
            Tap("1/Buttons/FightBtn", "label Recommend: Recommended power: 60\n");
            Hands.Tap("Fight");
            // The stage's boss (character 1, with the attributes the server sent) comes at the character and is struck down.
            Assert.True(Shows("actor Ichiro002 "));
            Strike("label Win: Victory\n  label Count: x300\n  label Count: x2\n");
            Assert.Contains("request ReqActivityInstanceChallengeMessage\n", log.ToString());

            Tap("OK", "label Count: 0/2\n");
            Tap("1/Portrait", "label Tips: Not enough attempts left.\n");
        });
    }

    [Fact]
    public void LeaderOpensTheGuildBossWithActivityPointsFightsItAndSeesTheDamageRanking()
    {
        GuildBuildingTests.RunInGuild((server, log) =>
        {
            Assert.True(Hands.Tap("Gang"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button FunctionsBtn"), 3000));
            Assert.True(Hands.Tap("FunctionsBtn"));
            Tap("ActivityBtn", "label Name: Ogre King\n  button RewardBox\n  label Open: Opens for 100 activity points\n");
            Tap("OpenBtn", "label Times: Fights left today: 1/1\n");
            Assert.Contains("request ReqGangInstanceActiveMessage\n", log.ToString());

            // The Ogre King (monster 9001, the slime's shape, 100000 HP) fought until the fight's time runs out: the result shows
            // the damage, the rank, the boss's damage bar and the reward.
            Hands.Tap("EnterBtn");
            Assert.True(Shows("actor Slime001 "));
            Strike("label Damage: Damage 20000\n  label Rank: Rank 1\n  label Progress: 20%\n  label Count: x1000\n");
            Tap("OK", "label Times: Fights left today: 0/1\n");
            Tap("DamageBtn", "label Rank: No.1\n  label Name: Hero Lv.1\n  label Power: Power 1200\n  label Damage: Damage 20%\n");
            Hands.Tap("DamageRanking/CloseBtn");
            Tap("EnterBtn", "label Tips: No fights left today.\n");
            Assert.Single(Regex.Matches(log.ToString(), "request ReqGangInstanceEnterMessage"));
        });
    }
}
