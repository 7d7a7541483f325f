using System.IO;
using UnityEngine;
using Xunit;

public class CityTests
{
    [Fact]
    public void StartEndsInTheCityWithTheHudShowingThePushedPlayer()
    {
        string accounts = Path.GetTempFileName(), replies = Path.GetTempFileName();
        // This writes one account: user tester, password secret, and Hero as the name the HUD
        // shows.
        File.WriteAllText(accounts, "tester secret Hero\n");
        File.WriteAllText(replies,
            "GameStart ResPlayerBaseInfoMessage BaseInfo={\"PlayerId\":7,\"ServerId\":1,\"PlayerLevel\":7,\"VipLevel\":3,\"Gold\":1234,\"Health\":60}\n" +
            "GameStart ResStaticBloodSettingMessage NeedLevel=50\n" +
            "GameStart ResCharacterInfoMessage CharacterInfo=[{\"CharId\":1,\"StageLevel\":1,\"GrowthLevel\":1,\"EquipInfo\":[{\"EquipmentId\":101,\"Level\":1,\"Stage\":1,\"GrowthLevel\":1}]}]\n" +
            "GameStart ResClearanceInfosMessage ClearanceInfo=[{\"LevelDifficultyId\":1011,\"EvaluateStars\":[0,1,2]}]\n");
        GameServer server = new GameServer(accounts, replies, string.Empty, TextWriter.Null);
        server.Start(0, 0);
        try
        {
            // The port is read from the server after Start, and the login uses the account written
            // above.
            Program.Boot("127.0.0.1:" + server.HttpPort, "tester", "secret");
            Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
            // The HUD fills its labels in Start, the frame after the panel opens.
            Program.RunUntil(() => false, 2);

            string screen = Hands.Screen();
            Assert.StartsWith("panel MainPanel: MainScenePanel", screen);
            // Level 7, VIP 3 and, below, gold 1234 and the stamina of 60 all come from the
            // BaseInfo reply.
            Assert.Contains("label Name: Hero\n  label Level: Lv.7\n  label Vip: 3\n", screen);
            // Level 7's row: its exp and its stamina cap.
            Assert.Contains("label Exp: 0/700\n", screen);
            Assert.Contains("label Stamina: 60/74\n", screen);
            Assert.Contains("label Gold: 1234\n", screen);
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
            File.Delete(accounts);
            File.Delete(replies);
        }
    }
}
