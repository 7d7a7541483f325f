using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Sample;

// Job F01 (arena): the game booted as the Player boots it, against the server stand-in with the sample replies, from the
// city; the level 10 the arena needs comes from a GM command in the chat.
public class ArenaTests
{
    [Fact]
    public void ArenaShowsRankAndOpponentsRefreshesBuysAnAttemptShowsRecordsAndRankingAndFightsWithATeamOfThree()
    {
        Sample.Run((server, log) =>
        {
            Assert.DoesNotContain("button Arena\n", Hands.Screen());
            ToLevel10();

            // The arena: the player's standing, the 5-win chest claimed at once, the first three opponents.
            Hands.Tap("Arena");
            Assert.True(Shows("label Name: Rin\n  label Level: Lv.14\n  label Rank: Rank 95\n  label Ability: Power 420\n  label Guild: Guild: Dawn\n"));
            Assert.True(Shows("panel RewardPanel"));
            Assert.Contains("label Rank: Rank: 120\n  label BestRank: Best rank: 98\n", Hands.Screen());
            Assert.Contains("label Attempts: Attempts: 0/5\n", Hands.Screen());
            Assert.Contains("label Count: x2000\n", Hands.Screen());
            Assert.Contains("request ReqTotalWinRewardMessage", log.ToString());
            Hands.Tap("BtnOk");
            Assert.True(Shows("label Wins: 0/5\n"));

            // Refresh: the next three; a challenge with no attempt left asks to buy one, which is bought.
            Hands.Tap("BtnRefresh");
            Assert.True(Shows("label Name: Sho\n"));
            Hands.Tap("Opponent1");
            Assert.True(Shows("label Tips: No attempts left today. Buy one for 50 souls?\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("label Attempts: Attempts: 1/5\n"));
            Assert.Contains("request ReqAddArenaCountMessage", log.ToString());

            // The challenge prepares the fight: the player's team against Sho's; the arena's team of one (the server's) is refused.
            Hands.Tap("Opponent1");
            Assert.True(Shows("panel MulitipleBattlePanel"));
            Assert.Contains("label Fighter1: Ichiro\n", Hands.Screen());
            Assert.Contains("label Power: Power: 500\n", Hands.Screen());
            Hands.Tap("BtnFight");
            Assert.True(Shows("label Tips: Choose your fighters first.\n"));
            Assert.DoesNotContain("request ReqStartArenaMessage", log.ToString());
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");

            // The pushed defences and ranking.
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnRecord"), 100));
            Assert.True(Shows("label Result: Lost\n  label Time: 1 h ago\n  label Name: Challenged by Aki\n  label Power: Power 450\n  label Rank: Rank now 120\n"));
            Hands.Tap("BtnClose");
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnRanking"), 100));
            Assert.True(Shows("label Rank: No. 1\n  label Name: Zed VIP3\n  label Guild: Guild: Dawn\n  label Power: Power 2750\n  label RewardSoul: 60\n"));

            // The team of three chosen in the character selection (Ichiro picked, Hana and Goro added) fights the opponent's
            // team (Sho's one, Kaito) in level 1-2's scene, all at once with the characters' AI: the server's win shows the
            // ranks and the victory reward, and the way back is the arena.
            Hands.Tap("BtnClose");
            Assert.True(Program.RunUntil(() => Hands.Tap("Opponent1"), 100));
            Assert.True(Shows("panel MulitipleBattlePanel"));
            ChooseTeamOfThree();
            Hands.Tap("BtnFight");
            TeamFight("Sho", "Goro Hana Ichiro", "Kaito", "scene: ArenaResult");
            Assert.Contains("request ReqStartArenaMessage", log.ToString());
            Assert.True(Shows("label LastRank: Rank 120\n  label Rank: Rank 80\n  label RankUp: \n  label Count: x500\n"));
            Assert.Contains("request ReqEndBattleMessage", log.ToString());
            Tap("BtnReturn", "panel ArenaPanel");
        });
    }

    [Fact]
    public void ATeamFightGoesOnWhenTheMainFighterFallsAndIsLostOnceTheWholeTeamHas()
    {
        // The sample's arena, but Ichiro, the team's first (the main player), comes in with 1 HP, Hana and Goro with 6000,
        // and the opponents are strong.
        string replies = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"));
        int fighter = 0;
        replies = Regex.Replace(replies, @"(?<=ReqStartArenaMessage ResPlayerFightAttributeMessage .*)""Hp"":1000,""MaxHp"":1000",
            m => fighter++ == 0 ? "\"Hp\":1,\"MaxHp\":1000" : "\"Hp\":6000,\"MaxHp\":6000");
        replies = Regex.Replace(replies, @"(ReqStartArenaMessage ResEnemyFightAttributeMessage .*)", m => m.Value.Replace("\"Atk\":60", "\"Atk\":600").Replace("\"Hp\":300,\"MaxHp\":300", "\"Hp\":20000,\"MaxHp\":20000"));
        RunWithReplies(replies, (server, log) =>
        {
            BootToCity(server);
            ToLevel10();
            Hands.Tap("Arena");
            Assert.True(Shows("panel RewardPanel"));
            Hands.Tap("BtnOk");
            Tap("Opponent1", "label Tips: No attempts left today. Buy one for 50 souls?\n");
            Hands.Tap("YesButton");
            Assert.True(Shows("label Attempts: Attempts: 1/5\n"));
            Tap("Opponent1", "panel MulitipleBattlePanel");
            ChooseTeamOfThree();
            Hands.Tap("BtnFight");

            // Ichiro falls first: the fight goes on with the two left (past the time a lost fight takes to end); it is lost once
            // they have fallen too.
            Assert.True(Program.RunUntil(() => LevelManager.Instance.PlayerList.Count == 3, 3000));
            Assert.True(Program.RunUntil(() => Fallen("Ichiro"), 3000));
            Program.RunUntil(() => false, 150);
            Assert.False(Fallen("Hana") && Fallen("Goro"));
            Assert.DoesNotContain("scene: ArenaResult", Hands.Screen());
            Assert.Contains("scene: SelfTeam", Hands.Screen());
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("scene: ArenaResult"), 3000));
            Assert.True(Fallen("Hana") && Fallen("Goro"));
            Assert.DoesNotContain("label Rank: Rank 80", Hands.Screen());
            Assert.Contains("request ReqEndBattleMessage", log.ToString());
            Tap("BtnReturn", "panel ArenaPanel");
        });
    }

    [Fact]
    public void AnEmptyOpponentListIsAskedForOnceAndAnotherPlayersRowAtTheOwnRankKeepsItsPower()
    {
        // The sample's arena, but the server has no opponents to offer, and the player's rank (2) is newer than the pushed
        // ranking, where Rin still holds it.
        string replies = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"));
        replies = Regex.Replace(replies, @"(?<=ReqChangeArenaOpponentMessage ResArenaOpponentInfoMessage ArenaOpponetInfo=).*", "[]");
        replies = replies.Replace("ArenaInfo={\"Rank\":120,", "ArenaInfo={\"Rank\":2,");
        RunWithReplies(replies, (server, log) =>
        {
            ToLevel10();
            Hands.Tap("Arena");
            Assert.True(Shows("panel RewardPanel"));
            Hands.Tap("BtnOk");
            Program.RunUntil(() => false, 100);
            Assert.Single(Regex.Matches(log.ToString(), "request ReqChangeArenaOpponentMessage\n"));
            Assert.True(Program.RunUntil(() => Hands.Tap("BtnRanking"), 100));
            Assert.True(Shows("label Rank: No. 2\n  label Name: Rin VIP2\n  label Guild: Guild: Dawn\n  label Power: Power 800\n"));
        });
    }

    /// <summary>The player's fighter of that character is down (dead, or gone from the field).</summary>
    static bool Fallen(string character)
    {
        ActorBasicState actor = LevelManager.Instance.PlayerList.Find(a => a.name.StartsWith(character + "("));
        return actor == null || !actor.IsAlive;
    }
}
