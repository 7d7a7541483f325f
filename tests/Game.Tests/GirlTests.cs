using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// D01 Girls and C05 Assists, run from the city as their user runs them (stubs/Player/scripts/D01.txt, C05.txt).
public class GirlTests
{
    [Fact]
    public void ALockedGirlIsMetAndAMetGirlIsDatedAndDressed()
    {
        StringWriter log = new ServerLog();
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"),
            string.Empty, log);
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
            Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
            Tap("Girls", "button Rin");
            Tap("Rin", "label Name: Rin\n  label MeetFactor: Recruit Ichiro: 1/1\n  button BtnMeet\n");
            Tap("BtnMeet", "label Today: Dates today: 0/3");
            Assert.Contains("request ReqGirlGetGirlMessage", log.ToString());
            Tap("BtnReturn", "button Mei");
            Tap("Mei", "label Gold: 100 gold\n  label Today: Dates today: 0/3\n");
            Tap("BtnDate", "label Count: x5");
            Assert.Contains("label Today: Dates today: 1/3", Hands.Screen());
            // The reward panel is made and opened at once, its button bound as it starts: tapped until it closes.
            Assert.True(Program.RunUntil(() => { Hands.Tap("BtnOk"); return !Hands.Screen().Contains("panel RewardPanel"); }, 20000));
            Tap("FashionTog", "label Count: Fashions: 2/2\n  label Effect: Fashion bonus 5 % + set 10 %, assist bonus 0 %\n");
            Assert.True(Hands.Tap("Grid/1"));
            Tap("LinkTog", "label Today: Dates today: 1/3");
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqGirlDressMessage"), 20000));
            Tap("BtnReturn", "button BtnFastDating");
            // The fast dating first claims the free privilege card; the privilege card itself the player holds (the push).
            Tap("BtnFastDating", "label Tips: Your free privilege card is being claimed.");
            server.Push("PrivilegeCard");
            Assert.True(Program.RunUntil(() => Singleton<GameManager>.Instance.MonthCardMgr.HasPrivilegeCard, 3000));
            Tap("YesButton", "label CanDatingCount: Girls to date: 3");
            Assert.True(Hands.Tap("BtnFastDating"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button BtnFastDating\n  button AssistSkill"), 20000));
            Assert.Contains("request ReqFastDateGirlMessage", log.ToString());
            // Mei's dates are used up: her date button shows off.
            Assert.Contains("button BtnDate (off)\n", Tap("Mei", "label Today: Dates today: 3/3\n"));
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }

    [Fact]
    public void AnOwnAndAGuildAssistChosenInTheBattlePreparationGoOutWithTheFight()
    {
        // The player starts in the guild the sample's creation brings, Aki lending Kaito.
        string sample = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"));
        string replies = Path.GetTempFileName();
        File.WriteAllText(replies, sample + string.Concat(Regex.Matches(sample, @"^ReqGangCreateMessage (ResGang(Detail|SupportCharacterInfoUpdate)Message .*)$", RegexOptions.Multiline)
            .Select(m => "GameStart " + m.Groups[1].Value + "\n")));
        StringWriter log = new ServerLog();
        GameServer server = GuildBuildingTests.StartServer(replies, log);
        try
        {
            BootToCity(server);
            // Rin, unlocked, is a second own assist; the fighter Ichiro is the character viewed last.
            Tap("Character", "label Name: Ichiro Lv.5");
            Tap("Grid/3", "button BtnUnlock\n");
            Tap("BtnUnlock", "label Name: Rin Lv.5");
            Tap("Grid/0", "label Name: Ichiro Lv.5");
            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Program.RunUntil(() => Program.CityShown, 3000));
            Tap("LevelChapter", "label Num: Chapter 1\n");
            Tap("Chapter1", "button LevelItem(Clone) (off)");
            Tap("Level2/LevelItem(Clone)", "button Assist\n  label Empty: Empty\n  label Empty: Empty\n");
            Tap("Assist", "label Name: Ichiro\n  label Level: Lv.5\n  label Power: Power 35\n  label Ability: Crit +1 %\n  label Label: Fighting\n");
            // The fighter is refused (it stays as it was); Rin is chosen free, Kaito for his 450 gold.
            Assert.True(Hands.Tap("Row1"));
            Tap("Row", "label Name: Rin\n  label Level: Lv.5\n  label Power: Power 31\n  label Ability: Crit +1 %\n  label Label: Chosen\n");
            Assert.Contains("label Ability: Crit +1 %\n  label Label: Fighting\n", Hands.Screen());
            Tap("GangTab", "label Name: Kaito\n  label Level: Lv.15\n  label Power: Power 450\n  label Ability: Crit +1 %\n  label Price: 450 gold\n");
            Tap("Row", "label Name: Kaito\n  label Level: Lv.15\n  label Power: Power 450\n  label Ability: Crit +1 %\n  label Label: Chosen\n");
            string screen = Tap("BtnClose", "button Assist\n  label LevelName");
            Assert.DoesNotContain("panel AssistCharacterPanel", screen);
            Assert.True(Hands.Tap("Fight"));
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqEnterLevelMessage"), 3000));
            // What ReqEnterLevelMessage carried as its support fields.
            AssistCharacterMgr assistMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
            Assert.Equal(new[] { 2 }, assistMgr.GetSelfAssistFightCharacter(BattleSystemType.Mission));
            Assert.Equal(new[] { 20002L }, assistMgr.GetGangAssistFightCharacter(BattleSystemType.Mission));
        }
        finally
        {
            Stop(server);
        }
    }
}
