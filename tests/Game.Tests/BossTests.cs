using Xunit;
using static Sample;

// Jobs E17 (world boss), E16 (ball trial) and G05 (guild battle): the game booted as the Player boots it, against the
// server stand-in with the sample replies, from the city.
public class BossTests
{
    [Fact]
    public void WorldBossShowsTheRewardsEntersTheFightWithTheLiveRankingAndEndsOnTheFinalRanking()
    {
        Run((server, log) =>
        {
            // The world boss opens at level 10: a GM command in the chat raises the level.
            ToLevel10();

            Hands.Tap("WorldBoss");
            Assert.True(Shows("label OpenDuration: Daily 12:00-12:30\n"));
            Assert.Contains("label Rank: 2-10\n  label Count: x5000\n", Hands.Screen());
            Hands.Tap("BtnJoin");
            Assert.True(Shows("panel SingleBattlePanel"));
            Tap("Fight", "panel BattleMainHudWorldBossPanel");
            Assert.Contains("request ReqEnterWorldBossMapMessage", log.ToString());
            // The live ranking the HUD polls for: Aki first, the player second (also the player's own row).
            Assert.True(Shows("label Name: Aki\n  label Buff: 20%\n  label Damage: 52000\n  label Rank: 2\n  label Name: Hero\n"));
            Assert.Contains("label Price: x20\n", Hands.Screen());
            Hands.Tap("GoldBuff");
            Assert.True(Shows("label Tips: Buy a buff for 20000 gold?\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("label Tips: Not enough gold.\n"));
            Assert.DoesNotContain("request ReqWorldBossBuyBuffMessage", log.ToString());
            Hands.Tap("YesButton");
            // The boss (the event's, monster 9002) comes at the player, who strikes it: the blows are reported to the server
            // (with the player's health), and the boss's HP is the one the server answers.
            Assert.True(Shows("actor Slime001 "));
            Strike(" hp 999000/1000000 ");
            Assert.Contains("request ReqCharatorDamageMessage", log.ToString());

            // The server ends the fight: the final ranking, whose close leads back to the city.
            server.Push("WorldBossEnd");
            Assert.True(Shows("label Damage: 90000\n"));
            Assert.Contains("label Score: 640\n", Hands.Screen());
            Hands.Tap("SettlementPanel/BtnClose");
            Assert.True(Shows("panel WorldBossPrePanel"));
        });
    }

    [Fact]
    public void WorldBossFightTappedAgainWhileItStartsEntersTheMapOnce()
    {
        Run((server, log) =>
        {
            ToLevel10();
            Hands.Tap("WorldBoss");
            Assert.True(Shows("label OpenDuration: Daily 12:00-12:30\n"));
            Hands.Tap("BtnJoin");
            Assert.True(Shows("panel SingleBattlePanel"));
            // Fight tapped again once the enter request's lock lifts, before the fight comes up: the second tap is refused
            // (already in battle), so one request enters the map and the fight comes up with the player's character.
            Assert.True(Hands.Tap("Fight"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel LockMsgPanel"), 300));
            Assert.True(Hands.Tap("Fight"));
            Assert.True(Shows("label Name: Aki\n  label Buff: 20%\n  label Damage: 52000\n  label Rank: 2\n  label Name: Hero\n"));
            Assert.Contains("actor Ichiro001 ", Hands.Screen());
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "request ReqEnterWorldBossMapMessage\n"));
        });
    }

    [Fact]
    public void BallTrialBuysAnAttemptExchangesPointsPlaysWithTheScoreAndEndsWithTheRewards()
    {
        Run((server, log) =>
        {
            // The trial opens at level 10: a GM command in the chat raises the level.
            ToLevel10();

            Hands.Tap("Trial");
            Assert.True(Shows("label No: 3\n  label Name: Hero\n  label Score: 640\n"));
            Assert.Contains("label FightTimes: Attempts left: 0\n", Hands.Screen());
            Tap("BtnStart", "label Tips: No attempts left. Buy one for 20 souls?\n");
            Tap("YesButton", "label FightTimes: Attempts left: 1\n");
            Assert.Contains("request ReqBuyTrialTimesMessage", log.ToString());
            Tap("YesButton", "button BtnShop");

            // The shop: a good for 100 of the 150 points, the dearer one refused.
            Tap("BtnShop", "label Money: Points: 150\n");
            Tap("BtnExchange", "panel RewardPanel");
            Assert.True(Shows("label Money: Points: 50\n"));
            Tap("BtnOk", "label Exchanges: Exchanges left: 2\n");
            Tap("Good1/BtnExchange", "label Tips: Not enough points.\n");
            Hands.Tap("YesButton");
            Hands.Tap("TrialShopPanel(Clone)/BtnClose");

            // The trial: the balls falling on the player score (the server's answer to each hit), and the trial's time running
            // out ends the game (the battle's end, lost, answered with the game's end): its rewards.
            Tap("BtnStart", "label Time: 2:00\n");
            Assert.True(Shows("label Score: 10\n"));
            Assert.Contains("request ReqScoreHpChangedMessage", log.ToString());
            // Each second's balls, a Plus (4) and a Reduction (8) down the middle lane, fall by their rows' drop times (6 in 2 s).
            foreach (int id in new[] { 4, 8 })
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<IchigoTrialBall>(), ball => ball.BallId == id && ball.rb2d.velocity.y == -3f);
            // The time ball rolls in at its height (2 a second) onto the player: its click, and the HUD shows the server's time.
            Assert.True(Program.RunUntil(() => System.Array.Exists(UnityEngine.Object.FindObjectsOfType<IchigoTrialBall>(), ball => ball.BallId == 10 && ball.rb2d.velocity.x == -2f), 60));
            Assert.True(Shows("label Time: 2:10\n"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel TrialSettlemenPanel"), 4000));
            Assert.True(Shows("label Count: x1000\n"));
            Assert.Contains("request ReqEndBattleMessage", log.ToString());
            Tap("BtnBack", "panel TrialPanel");
        });
    }

    [Fact]
    public void GuildBattleRegistrationWantsThreeFightersListsTheMembersAndTheBattleChallengesAnOpponent()
    {
        // The player starts in the guild the sample's creation brings.
        GuildBuildingTests.RunInGuild((server, log) =>
        {
            Hands.Tap("Gang");
            Assert.True(Shows("label Period: Registration\n"));
            Tap("BattleBtn", "label State: Not registered\n");
            Assert.Contains("label GangName: Heroes Lv.1\n  label ApplyNum: Registered members: 2\n", Hands.Screen());
            // One character of the three: the tip, nothing sent.
            Tap("BtnApply", "label Tips: Choose three fighters first.\n");
            Assert.DoesNotContain("request ReqGangBattleApplyMessage", log.ToString());
            Hands.Tap("YesButton");
            // Three fighters chosen in the team selection (C16): registered.
            Tap("Fighters", "panel CharacterSelectPanel");
            foreach (string head in new[] { "Grid/0/Head", "Grid/1/Head", "Grid/2/Head" }) Assert.True(Hands.Tap(head));
            Assert.True(Hands.Tap("BtnConfirm"));
            Tap("BtnApply", "label State: Registered\n");
            Assert.Contains("request ReqGangBattleApplyMessage", log.ToString());
            Hands.Tap("YesButton");
            Tap("BtnCheckApply", "label Score: Score 9 (3 won, 0 lost)\n");
            Assert.Contains("label Name: Aki Lv.15\n", Hands.Screen());

            // The battle period (pushed): from the city, three opponents and the scores; one challenged after its preparation.
            server.Push("GangBattleFight");
            Assert.True(Shows("label Period: Battle\n"));
            Hands.Tap("GangBattleApplyedInfoPanel(Clone)/BtnClose");
            Hands.Tap("GangBattleApplyPanel(Clone)/BtnClose");
            Tap("BattleBtn", "panel GangBattleFightingPanel");
            Assert.True(Shows("label Name: Yui (GameServer 2)\n"));
            Assert.Contains("label Self: 12\n  label Enemy: 9\n", Hands.Screen());
            Tap("Opponents/1", "label Name: Yui's team Lv.11\n");
            Assert.True(Hands.Tap("BtnFight"));
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqStartGangBattleMessage"), 300));
            // The registered team and Yui's (her Ichiro; the server's fight attributes) fight in the guild battle's level, all
            // at once with the characters' AI, and Yui's is beaten: the win's reward (gangBattleSetting), and OK goes back.
            TeamFight("Yui", "Goro Hana Ichiro", "Ichiro", "scene: ChallengeResult");
            Assert.True(Shows("label Count: x500\n"));
            Tap("OK", "panel GangBattleFightingPanel");

            // The battle is over (pushed): the entry shows both guilds, the player's the winner.
            server.Push("GangBattleFinish");
            Hands.Tap("GangBattleFightingPanel(Clone)/BtnClose");
            Hands.Tap("BtnGang");
            Assert.True(Shows("label Period: Finished\n"));
            Tap("BattleBtn", "panel GangBattleInfoPanel");
            Assert.True(Shows("label Score: Score: 15\n  label Text: Won\n"));
            Assert.Contains("label Guild: Night Owls Lv.3\n  label Server: Server: GameServer 2\n  label Leader: Leader: Sho\n  label Score: Score: 9\n  button BtnOpponentMembers", Hands.Screen());
        });
    }
}
