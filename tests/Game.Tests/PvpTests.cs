using Xunit;
using static Sample;

// Jobs F02-F04 (limit arena, top arena, warriors): the game booted as the Player boots it, against the server stand-in with
// the sample replies, from the city; the level 10 they need comes from a GM command in the chat (as F01's).
public class PvpTests
{
    static void ToLevel10()
    {
        Hands.Tap("Chat");
        Assert.True(Shows("input Input:"));
        Hands.Type("Input", "&level 10");
        Hands.Tap("SendBtn");
        Assert.True(Shows("panel LevelUpPanel"));
        Hands.Tap("CloseButton");
        Hands.Tap("BtnClose");
        Assert.True(Program.RunUntil(() => Program.CityShown, 300));
    }

    [Fact]
    public void LimitArenaClaimsItsWinRewardsFindsAnOpponentPreparesTheFightAndClosesOutsideItsWindow()
    {
        Sample.Run((server, log) =>
        {
            ToLevel10();
            Tap("LimitArena", "label Wins: Wins: 0\n  label Losses: Losses: 1\n");
            Assert.Contains("label Left: 2 left today\n", Hands.Screen());

            // The win-count rewards of 2 and 3 wins, not yet claimed, claimed together.
            Tap("BtnBox", "label MaxWins: Best today: 3 wins\n");
            Tap("BtnGetAll", "label Count: x800\n");
            Assert.Contains("request ReqLimitArenaRewardMessage", log.ToString());
            Hands.Tap("BtnOk");
            Hands.Tap("BtnClose");

            // The search finds Kenji (after the wall's animation); the fight's preparation refuses a team of fewer than three.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnSearch"), 100));
            Assert.True(Shows("label Name: Kenji (GameServer 2)\n  label Power: Power 1140\n"));
            Tap("BtnFight", "panel MulitipleBattlePanel");
            Tap("BtnFight", "label Tips: Choose three fighters of the round's types first.\n");
            Assert.DoesNotContain("request ReqStartLimitArenaBattleMessage", log.ToString());
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");

            // Outside its window the arena is closed: the countdown to the next shows, the opponent and the search hide.
            server.Push("LimitArenaClosed");
            Assert.True(Shows("label Time: "));
            Assert.DoesNotContain("label Name: Kenji", Hands.Screen());
            Assert.DoesNotContain("BtnSearch", Hands.Screen());
        });
    }
}
