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
            Hands.Tap("Chat");
            Assert.True(Shows("input Input:"));
            Hands.Type("Input", "&level 10");
            Hands.Tap("SendBtn");
            Assert.True(Shows("panel LevelUpPanel"));
            Hands.Tap("CloseButton");
            Hands.Tap("BtnClose");
            Assert.True(Program.RunUntil(() => Program.CityShown, 300));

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

            // The server ends the fight: the final ranking, whose close leads back to the city.
            server.Push("WorldBossEnd");
            Assert.True(Shows("label Damage: 90000\n"));
            Assert.Contains("label Score: 640\n", Hands.Screen());
            Hands.Tap("SettlementPanel/BtnClose");
            Assert.True(Shows("panel WorldBossPrePanel"));
        });
    }
}
