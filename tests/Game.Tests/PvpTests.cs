using Xunit;
using static Sample;

// Jobs F02-F04 (limit arena, top arena, warriors): the game booted as the Player boots it, against the server stand-in with
// the sample replies, from the city; the level 10 they need comes from a GM command in the chat (as F01's).
public class PvpTests
{
    [Fact]
    public void LimitArenaClaimsItsWinRewardsFindsAnOpponentWinsTheFightAndClosesOutsideItsWindow()
    {
        Sample.Run((server, log) =>
        {
            ToLevel10();
            Tap("LimitArena", "label Wins: Wins: 0\n  label Losses: Losses: 1\n");
            Assert.Contains("label Left: 2 left\n", Hands.Screen());

            // The win-count rewards of 2 and 3 wins, not yet claimed, claimed together.
            Tap("BtnBox", "label MaxWins: Best today: 3 wins\n");
            Tap("BtnGetAll", "label Count: x800\n");
            Assert.Contains("request ReqLimitArenaRewardMessage", log.ToString());
            Hands.Tap("BtnOk");
            Hands.Tap("BtnClose");

            // The search finds Kenji (after the wall's animation); the fight's preparation has the team of the round's types
            // (Ichiro and Goro attack, Hana defence; Rin and Kaito are neither), whose fight against his team (both teams at once,
            // with the characters' AI) is won: the win's reward.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnSearch"), 100));
            Assert.True(Shows("label Name: Kenji (GameServer 2)\n  label Power: Power 1140\n"));
            Tap("BtnFight", "label Fighter1: Ichiro\n  label Fighter2: Hana\n  label Fighter3: Goro\n");
            Hands.Tap("BtnFight");
            TeamFight("Kenji", "Goro Hana Ichiro", "Ichiro Kaito Rin", "scene: ChallengeResult");
            Assert.Contains("request ReqStartLimitArenaBattleMessage", log.ToString());
            Assert.True(Shows("label Count: x100\n  button OK\n"));
            Tap("OK", "label Wins: Wins: 1\n");

            // Outside its window the arena is closed: the countdown to the next shows, the opponent and the search hide.
            server.Push("LimitArenaClosed");
            Assert.True(Shows("label Time: "));
            Assert.DoesNotContain("label Name: Kenji", Hands.Screen());
            Assert.DoesNotContain("BtnSearch", Hands.Screen());
        });
    }

    [Fact]
    public void LimitArenaRestartedDuringTheSearchsWallAnimationShowsNoOpponent()
    {
        Sample.Run((server, log) =>
        {
            ToLevel10();
            Tap("LimitArena", "label Wins: Wins: 0\n");
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnSearch"), 100));
            Assert.True(Shows("button BtnFight\n"));
            // The restart clears the round and its opponent before the wall's animation (6 s) ends.
            Tap("BtnRestart", "button YesButton");
            Hands.Tap("YesButton");
            Assert.True(Shows("button BtnFight (off)"));
            Program.RunUntil(() => false, 240);
            Assert.DoesNotContain("label Name: Kenji", Hands.Screen());
        });
    }

    [Fact]
    public void TopArenaShowsTheOpponentsTeamsWinsATeamsFightGivesUpAndSearches()
    {
        Sample.Run((server, log) =>
        {
            ToLevel10();
            // The opponent found earlier: both players' grades and scores, the three teams; the day's chest claimed at once.
            Hands.Tap("TopArena");
            Assert.True(Shows("label Name: Sora\n  label Level: Lv.18\n  label Grading: Grade: Silver\n  label Score: Score 1250\n"));
            Assert.True(Shows("label Count: x3000\n"));
            Assert.Contains("label Type: Team 3\n  label Power: Power 1500\n", Hands.Screen());
            Assert.Contains("request ReqTopArenaWinRewardMessage", log.ToString());
            Hands.Tap("BtnOk");

            // A team prepares the fight, which the server's team of one can't make.
            Tap("Team3", "panel MulitipleBattlePanel");
            Tap("BtnFight", "label Tips: Choose your fighters first.\n");
            Assert.DoesNotContain("request ReqStartTopArenaBattleMessage", log.ToString());
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");

            // The team of three chosen in the character selection (Ichiro, Hana, Goro) fights team 3 in level 1-2's scene,
            // all six at once with the characters' AI, and wins: the result shows the match's tally, and OK goes back.
            Assert.True(Program.RunUntil(() => Hands.Tap("Team3"), 100));
            ChooseTeamOfThree();
            Hands.Tap("BtnFight");
            TeamFight("Sora", "Goro Hana Ichiro", "Ichiro Kaito Rin", "scene: ChallengeResult");
            Assert.Contains("request ReqStartTopArenaBattleMessage", log.ToString());
            Assert.True(Shows("label Result: This match: Won 1, lost 0\n"));
            Tap("OK", "label Won: 1\n  label Lost: 0\n");

            // The give-up loses the two teams not fought (1200 to 1170); then the search view, whose search (the player has the
            // nine characters it needs, recruited by the GM command) finds Mio.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnGiveUp"), 100));
            Assert.True(Shows("label Tips: Give up? The 2 teams not fought count as lost.\n"));
            Tap("YesButton", "label Result: Won 1, lost 2\n  label Score: -30\n");
            Assert.Contains("request ReqTopArenaGiveUpMessage", log.ToString());
            Tap("GiveUp/BtnOk", "label Score: 1170\n");
            Tap("BtnSearch", "label Name: Mio\n");
            Assert.Contains("request ReqTopArenaOpponentMessage", log.ToString());
        });
    }

    [Fact]
    public void WarriorsWinsATeamsFightClaimsThePostRewardWorshipsTheSuperStarGivesUpAndSearches()
    {
        Sample.Run((server, log) =>
        {
            ToLevel10();
            // The finals, on the opponent found earlier: the player's rank (asked as the panel opens), both scores, the teams.
            Hands.Tap("Warriors");
            Assert.True(Shows("label Name: Hero\n  label Level: Lv.10\n  label Score: Score 1500\n  label Rank: Rank 5\n"));
            Assert.Contains("label Name: Kaede\n", Hands.Screen());
            Assert.Contains("label Type: Team 3\n  label Power: Power 1620\n", Hands.Screen());

            // A team prepares the fight, which the server's team of one can't make.
            Tap("Team3", "panel MulitipleBattlePanel");
            Tap("BtnFight", "label Tips: Choose your fighters first.\n");
            Assert.DoesNotContain("request ReqStartPeerlessBattleMessage", log.ToString());
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");

            // The team of three chosen in the character selection (Ichiro, Hana, Goro) fights team 3 in level 1-2's scene,
            // all six at once with the characters' AI, and wins: the result shows the match's tally, and OK goes back.
            Assert.True(Program.RunUntil(() => Hands.Tap("Team3"), 100));
            ChooseTeamOfThree();
            Hands.Tap("BtnFight");
            TeamFight("Kaede", "Goro Hana Ichiro", "Ichiro Kaito Rin", "scene: ChallengeResult");
            Assert.Contains("request ReqStartPeerlessBattleMessage", log.ToString());
            Assert.True(Shows("label Result: Won 1, lost 0\n"));
            Tap("OK", "label Won: 1\n  label Lost: 0\n");

            // The post reward (4 fights of the 3 it needs) claimed; the super star worshipped.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnTreasure"), 100));
            Assert.True(Shows("label Tips: Post reward claimed.\n  label Count: x1500\n"));
            Hands.Tap("BtnClose");
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnSuperStar"), 100));
            Assert.True(Shows("label Name: Zed\n  label Worships: 1/1\n"));
            Tap("BtnWorship", "label Tips: Worship reward\n  label Count: x200\n");
            Assert.Contains("label Worships: 0/1\n", Hands.Screen());
            Assert.Contains("request ReqPeerlessWorshipMessage", log.ToString());
            Hands.Tap("Background");
            Hands.Tap("BtnBack");

            // The give-up loses the two teams not fought (1500 to 1470); then the search view, whose search (the nine
            // characters) finds Mio. The finals end (the server's push): the views close for the next season's preparation and
            // the tips tell the finals are over.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnGiveUp"), 100));
            Assert.True(Shows("label Tips: Give up?"));
            Tap("YesButton", "label Result: Won 1, lost 2\n  label Score: -30\n");
            Tap("GiveUp/BtnOk", "label Fights: Fights left today: 2/5\n");
            Tap("BtnSearch", "label Name: Mio\n");
            Assert.Contains("request ReqPeerlessOpponentMessage", log.ToString());
            server.Push("WarriorsFinalsOver");
            Assert.True(Shows("panel WarriorsTipsPanel"));
            Assert.Contains("label Label: The next season is being prepared.\n", Hands.Screen());
            Assert.DoesNotContain("label Name: Mio\n", Hands.Screen());
        });
    }
}
