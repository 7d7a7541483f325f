using System.IO;
using UnityEngine;
using Xunit;

public class NewAccountTests
{
    [Fact]
    public void NewAccountCreatesItsCharacterAndEntersTheCity()
    {
        string stubs = Application.dataPath + "/../stubs/";
        StringWriter log = new StringWriter();
        GameServer server = new GameServer(stubs + "Player/accounts.txt", stubs + "GameServer/replies.txt", string.Empty, log);
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "newbie", "pw");
            // The create-character screen opens with no name: confirming it shows the code's tip; the user rolls a name.
            Assert.True(Program.RunUntil(() => UIManager._instance != null && UIManager._instance.IsPanelOpend(PanelType.AlertMessage), 20000));
            Assert.Contains("label Tips: Please enter a name.", Hands.Screen());
            Assert.True(Program.RunUntil(() => LoginManager._instance.State == LoginState.CreatingPlayer, 1000));
            string name = Object.FindObjectOfType<CreateCharacterPanel>().nameInput.value;

            Assert.True(Program.RunUntil(() => Program.CityShown, 30000));
            lock (log) Assert.Contains("request ReqCreatePlayerMessage", log.ToString());
            Assert.Contains("label Name: " + name, Hands.Screen());
        }
        finally
        {
            server.Stop();
        }
    }
}
