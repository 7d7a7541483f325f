using System.IO;
using UnityEngine;
using Xunit;

public class NewAccountTests
{
    [Fact]
    public void NewAccountCreatesItsCharacterPlaysTheFirstLevelAndEntersTheCity()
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

            // The game's own start: the new player (no level cleared) plays level 1-1 first, its story's dialogue showing.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Text: Slimes are blocking the road ahead.\n"), 3000));
            Assert.False(Program.CityShown);
            // The dialogue tapped through, the level left through the pause: the user taps Home at its result, and the city shows.
            Assert.True(Program.RunUntil(() => { Hands.Tap("Conversation"); return Hands.Tap("Pause"); }, 600));
            Sample.Tap("Exit", "button YesButton");
            Hands.Tap("YesButton");
            Assert.True(Program.RunUntil(() => Program.CityShown, 3000));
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
