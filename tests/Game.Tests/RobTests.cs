using System.Text.RegularExpressions;
using Xunit;
using static Sample;

// Jobs F05 (butterfly hunt) and E18 (escort): the game booted as the Player boots it, against the server stand-in with the
// sample replies, from the city; the level 10 both need comes from a GM command in the chat (as F01's).
public class RobTests
{
    [Fact]
    public void ButterflyHuntListsRefreshesRefusesTheTeamOfOneShowsRecordsAndRobsWithATeamOfThree()
    {
        Sample.Run((server, log) =>
        {
            Assert.DoesNotContain("button Butterfly\n", Hands.Screen());
            ToLevel10();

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

            // The team of three chosen in the character selection (Hana and Goro join Ichiro) robs Sho: the fight in level 1-2's
            // scene against his team (Kaito), all at once with the characters' AI, is won, and the result shows the butterflies
            // robbed; OK goes back to the hunt.
            Hands.Tap("Opponent1");
            ChooseTeamOfThree();
            Tap("BtnFight", "label Tips: Robbing ends your own protection. Rob anyway?\n");
            Hands.Tap("YesButton");
            TeamFight("Sho", "Goro Hana Ichiro", "Kaito", "scene: ChallengeResult");
            Assert.Contains("request ReqStartButterflyMessage", log.ToString());
            Assert.True(Shows("button OK\n  label Count: x10\n"));
            Tap("OK", "panel ButterflyPanel");
        });
    }

    [Fact]
    public void EscortChecksAndRobsACargoWithATeamOfThreeRefreshesRaisesStarsRefusesTheTeamAndShowsRecords()
    {
        Sample.Run((server, log) =>
        {
            Assert.DoesNotContain("button Escort\n", Hands.Screen());
            ToLevel10();

            // The escort: rob stamina, escorts and refreshes left; Aki's cargo on the road checked, robbed: the fight's preparation.
            Hands.Tap("Escort");
            Assert.True(Shows("label Stamina: Rob stamina: 5/5\n  label Escorts: Escorts left today: 2\n  label Refreshes: Refreshes left today: 3\n"));
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnCargo"), 100));
            Assert.True(Shows("label Name: Aki\n  label Cargo: 3-star Iron ore\n  label Loot: Reward: 10 Iron ore\n  label Robbed: Robbed 1/3 times\n"));
            Hands.Tap("BtnRob");
            Assert.True(Shows("panel MulitipleBattlePanel"));
            Assert.Contains("label Name: Aki's team Lv.10\n  label Power: Power: 1130\n", Hands.Screen());
            Hands.Tap("BtnFight");
            Assert.True(Shows("label Tips: Choose your fighters first.\n"));
            Assert.DoesNotContain("request ReqStartEscortFightMessage", log.ToString());
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");

            // Robbed again with the team of three chosen in the character selection (Ichiro, Rin, recruited by the GM command
            // with her support ability, and Hana): the fight in level 1-2's scene against Aki's team, all six at once with the
            // characters' AI, is won, and the result shows the loot; OK goes back to the escort.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnCargo"), 100));
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnRob"), 100));
            Tap("BtnChange", "panel CharacterSelectPanel");
            foreach (string head in new[] { "Grid/0/Head", "Grid/2/Head", "Grid/3/Head" }) Assert.True(Hands.Tap(head));
            Tap("BtnConfirm", "label Fighter1: Ichiro\n  label Fighter2: Rin\n  label Fighter3: Hana\n");
            Hands.Tap("BtnFight");
            TeamFight("Aki", "Hana Ichiro Rin", "Ichiro Kaito Rin", "scene: ChallengeResult");
            Assert.Contains("request ReqStartEscortFightMessage", log.ToString());
            Assert.True(Shows("label Description: Loot\n  label Count: x10\n"));
            Tap("OK", "panel EscortPanel");

            // The cargo list refreshed; the next refresh waits for its cooldown, cleared for souls.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnRefresh"), 100));
            Assert.True(Shows("label Refreshes: Refreshes left today: 2\n"));
            Hands.Tap("BtnRefresh");
            Assert.True(Shows("label Tips: Clear the refresh cooldown for 20 souls?\n"));
            Hands.Tap("YesButton");
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqClearChageTimeMessage"), 3000));

            // The escort's start: the stars raised, a random team and the start refused with one character.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnEscort"), 100));
            Assert.True(Shows("label Name: 1-star Iron ore\n  label Time: Escort time: 30 minutes 0 seconds\n  label Reward: Reward: 20 Iron ore\n"));
            Hands.Tap("BtnOnceStar");
            Hands.Tap("YesButton");
            Assert.True(Shows("label Name: 3-star Iron ore\n  label Time: Escort time: 30 minutes 0 seconds\n  label Reward: Reward: 30 Iron ore\n"));
            Hands.Tap("BtnRandom");
            Assert.True(Program.RunUntil(() => Regex.IsMatch(Hands.Screen(), "label Power: Power [1-9]"), 300));
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnGo"), 100));
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqStartTransportMessage"), 300));
            // The team selection the cargo opened closes with it.
            Assert.Contains("panel CharacterSelectPanel", Hands.Screen());
            Hands.Tap("Cargo/BtnClose");
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel CharacterSelectPanel"), 100));

            // The records.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnRecord"), 100));
            Assert.True(Shows("label Row: Aki robbed 5 iron ore from your cargo.\n"));
        });
    }
}
