using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

/// <summary>
/// The jobs of the launch and the login screen, played as the Player plays them (its hands on the
/// login screen) against the GameServer stand-in.
/// </summary>
public class LoginScreenTests
{
    [Fact]
    public void ServerListIsRetrievedAgainWhenEmptyAndThePickedServerIsCurrent()
    {
        string accounts = Path.GetTempFileName();
        File.WriteAllText(accounts, "test test Hero\n");
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        GameServer server = null;
        try
        {
            // No server yet and none cached by an earlier run: the list is empty.
            File.Delete(ResourceManager.PersistentDataPath + "Cache/ServerListCache.txt");
            Program.Boot("127.0.0.1:" + port, "test", "test", false);
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label FailMessage: Could not get the server list."), 300));

            server = new GameServer(accounts, null, string.Empty, TextWriter.Null);
            server.Start(port, 0);
            Hands.Tap("ConfirmButton");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label CurrentServer: GameServer\n"), 300));

            Hands.Tap("BrowseServerButton");
            Program.RunUntil(() => false, 5);
            Hands.Tap("2");
            Program.RunUntil(() => false, 5);
            Assert.Contains("label Name: Recommend\n  label Name: Common\n  button ServerRow(Clone)\n  label Name: GameServer 2\n  button ServerRow(Clone)\n  label Name: GameServer\n", Hands.Screen());
            Hands.Tap("ServerRow(Clone)");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label CurrentServer: GameServer 2\n"), 60));

            // The account's character is on the first server only.
            Hands.Type("UserName", "test");
            Hands.Type("PassWord", "test");
            Hands.Tap("LoginButton");
            Assert.True(Program.RunUntil(() => LoginManager._instance.State == LoginState.LoginSuccessNoPlayer, 300));
        }
        finally
        {
            if (server != null) server.Stop();
            File.Delete(accounts);
        }
    }

    [Fact]
    public void LoginAnnouncementFromTheServerShowsOnTheLoginScreen()
    {
        GameServer server = new GameServer(null, null, "Maintenance at 10:00\nDouble gold this weekend", TextWriter.Null);
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test", false);
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Text: Maintenance at 10:00\\nDouble gold this weekend\n"), 300));
            Hands.Tap("LoginAnnouncementPanel/CloseButton");
            Program.RunUntil(() => false, 5);
            Assert.DoesNotContain("Maintenance", Hands.Screen());
        }
        finally
        {
            server.Stop();
        }
    }
}
