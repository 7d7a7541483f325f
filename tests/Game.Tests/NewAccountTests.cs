using System.IO;
using UnityEngine;
using Xunit;

public class NewAccountTests
{
    [Fact]
    public void NewAccountCreatesItsCharacterAndEntersTheCity()
    {
        // No account file: every account is new; the start's sample replies push the player at GameStart.
        StringWriter log = new ServerLog();
        GameServer server = new GameServer(null, Application.dataPath + "/../stubs/GameServer/replies.txt", string.Empty, log);
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "newbie", "pw");
            // The create-character screen opens with no name: confirming it shows the code's tip; the user rolls a name.
            Assert.True(Program.RunUntil(() => UIManager._instance != null && UIManager._instance.IsPanelOpend(PanelType.AlertMessage), 20000));
            Assert.Contains("label Tips: Please enter a name.\n", Hands.Screen());
            Assert.True(Program.RunUntil(() => LoginManager._instance.State == LoginState.CreatingPlayer, 100));
            string name = Object.FindObjectOfType<CreateCharacterPanel>().nameInput.value;

            Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
            Program.RunUntil(() => false, 2);
            lock (log) Assert.Contains("request ReqCreatePlayerMessage\n", log.ToString().Replace("\r", ""));
            Assert.Contains("label Name: " + name + "\n", Hands.Screen());
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }
}
