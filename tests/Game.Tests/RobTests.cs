using Xunit;
using static Sample;

// Jobs F05 (butterfly hunt) and E18 (escort): the game booted as the Player boots it, against the server stand-in with the
// sample replies, from the city; the level 10 both need comes from a GM command in the chat (as F01's).
public class RobTests
{
    static void ReachLevel10()
    {
        Hands.Tap("Chat");
        Assert.True(Shows("input Input:"));
        Hands.Type("Input", "&level 10");
        Hands.Tap("SendBtn");
        Assert.True(Shows("label Name: New system: "));
        Hands.Tap("CloseButton");
        Hands.Tap("BtnClose");
        Assert.True(Program.RunUntil(() => Program.CityShown, 300));
    }

    [Fact]
    public void ButterflyHuntListsRefreshesRefusesPreparesTheRobAndShowsProtectionAndRecords()
    {
        Sample.Run((server, log) =>
        {
            Assert.DoesNotContain("button Butterfly\n", Hands.Screen());
            ReachLevel10();

            // The hunt: the player's butterflies and what they are worth, the protection, the first three opponents.
            Hands.Tap("Butterfly");
            Assert.True(Shows("label Name: Kaito\n  label Income: Too few to rob\n"));
            Assert.Contains("label Count: Butterflies: 12\n  label Points: 70\n  label Money: 1200\n", Hands.Screen());
            Assert.Contains("label Time: Protected for ", Hands.Screen());
            Assert.Contains("label Name: Yuna\n  label Income: Full\n", Hands.Screen());
            Hands.Tap("Opponent2");
            Assert.True(Shows("label Tips: This player has too few butterflies to rob.\n"));
            Hands.Tap("YesButton");

            // Refresh: the next three; a rob prepares the fight, the player's own protection is asked about, the team of one is refused.
            Hands.Tap("BtnRefresh");
            Assert.True(Shows("label Name: Sho\n  label Income: Can rob 10\n"));
            Hands.Tap("Opponent1");
            Assert.True(Shows("panel MulitipleBattlePanel"));
            Assert.Contains("label Self: 12\n  label Enemy: 20\n", Hands.Screen());
            Hands.Tap("BtnFight");
            Assert.True(Shows("label Tips: Robbing ends your own protection. Rob anyway?\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("label Tips: Choose three fighters first.\n"));
            Assert.DoesNotContain("request ReqStartButterflyMessage", log.ToString());
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");

            // The pushed rob records.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnRecord"), 100));
            Assert.True(Shows("label Result: Lost\n  label Time: 1 h ago\n  label Name: Opponent: Aki\n  label Power: Power 450\n  label Change: Lost 6 butterflies\n"));
        });
    }
}
