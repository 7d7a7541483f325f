using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs E01 (story levels) and E02 (battle session): the game booted as the Player boots it, against the server stand-in
// with the sample replies, from the city's battle gate into story level 1-2 and back.
public class BattleTests
{
    [Fact]
    public void StoryLevelFromTheBattleGateIsWonAndItsResultLeadsBackToTheCity()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToLevel(log);
        try
        {
            Fight();
            // The level's monster (its levelConfig row's, a slime) comes at the character; his passive skill wears it down.
            Assert.True(Shows("label Condition: Defeat all enemies\n"));
            Assert.True(Shows("actor Slime001 "));
            Assert.Contains("request ReqEnterLevelMessage", log.ToString());

            // The slime beaten: the end of the battle goes to the server, and its reply (two stars, rewards) shows.
            Assert.True(Program.RunUntil(() => Hands.Screen().StartsWith("panel SettlementPanel"), 900));
            Assert.True(Shows("label Condition: Clear within 60 seconds\n  label Count: x1\n  label Count: x200\n  label Count: x20\n  label Count: x100\n"));
            Assert.DoesNotContain("Lose no more than", Hands.Screen());
            Assert.Contains("request ReqEndBattleMessage", log.ToString());

            // The next level (1-3), a second fight in the run, from the settlement: its slime beaten, its own settlement.
            Hands.Tap("NextLevel");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("actor Slime001 "), 600));
            Assert.True(Program.RunUntil(() => Hands.Screen().StartsWith("panel SettlementPanel"), 900));
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(log.ToString(), "request ReqEnterLevelMessage").Count);

            Hands.Tap("Home");
            Assert.True(Program.RunUntil(() => Program.CityShown, 600));
        }
        finally { Stop(server); }
    }

    [Fact]
    public void PausedBattleGoesOnAndQuittingLosesItBackToTheCity()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToLevel(log);
        try
        {
            Fight();
            // Pause works once the level has started (its win condition shows then).
            Assert.True(Shows("label Condition: Defeat all enemies\n"));
            Hands.Tap("Pause");
            Assert.True(Shows("panel FightPausePanel: FightPausePanel\n  label Condition: Clear the level\n"));
            Assert.Contains("button Pause (off)\n", Hands.Screen());
            Hands.Tap("Continue");
            Assert.True(Shows("button Pause\n"));
            Assert.DoesNotContain("FightPausePanel", Hands.Screen());

            Hands.Tap("Pause");
            Assert.True(Shows("button Exit\n"));
            Hands.Tap("Exit");
            Assert.True(Shows("label Tips: Leave the battle? This counts as a loss.\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("panel SettlementPanel: MissionResult\n  button Again\n  button Home\n  button SelectLevel\n"));
            Assert.Contains("request ReqEndBattleMessage", log.ToString());

            Hands.Tap("Home");
            Assert.True(Program.RunUntil(() => Program.CityShown, 600));
        }
        finally { Stop(server); }
    }

    // Into the city, through the battle gate (chapter 2 is refused until chapter 1 is cleared) to level 1-2's preparation.
    static GameServer ToLevel(TextWriter log)
    {
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, log);
        server.Start(0, 0);
        Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
        Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
        Hands.Tap("LevelChapter");
        Assert.True(Shows("label Num: Chapter 1\n  label Name: The Outskirts\n  label Count: 3/9\n"));
        Hands.Tap("Chapter2");
        Assert.True(Shows("label Tips: Clear chapter 1 first.\n"));
        Hands.Tap("YesButton");
        Hands.Tap("Chapter1");
        Assert.True(Shows("button LevelItem(Clone) (off)\n  label Name: Level 1-3\n"));
        Hands.Tap("Level2/LevelItem(Clone)");
        Assert.True(Shows("label LevelName: Level 1-2\n"));
        return server;
    }
}
