using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// D01 Girls, run from the city as its user runs it (stubs/Player/scripts/D01.txt).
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
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }
}
