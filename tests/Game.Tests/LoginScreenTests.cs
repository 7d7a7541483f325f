/*
 * Boots the game against a local GameServer and drives it through Hands the way a player would,
 * checking the text dump of the screen that Hands.Screen returns. Each test first builds its own
 * inputs: a temporary accounts file, a temporary update folder or the sample stubs. It then starts
 * the server, calls Program.Boot and polls with Program.RunUntil, asserting its bool result
 * wherever a step must happen. The finally blocks stop the server, delete the temporary files and
 * restore the AppConst values that booting with the update changed, so later tests in the same
 * process start alike.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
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
        // The accounts file holds one line of name, password and character name; the login below
        // types the same name and password.
        string accounts = Path.GetTempFileName();
        File.WriteAllText(accounts, "test test Hero\n");
        // Binding to port 0 lets the system pick a free port, and stopping the listener at once
        // leaves that port known but unanswered when the game boots, which is what makes the first
        // server list request fail.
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
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label FailMessage: Could not get the server list."), 3000));

            // The server starts only now, on the port the game already tried, so the tap on
            // ConfirmButton retries the list request against a server that answers.
            server = new GameServer(accounts, null, string.Empty, TextWriter.Null);
            server.Start(port, 0);
            Hands.Tap("ConfirmButton");
            // The trailing newline makes the match exact, so a current server of GameServer 2
            // would not pass here.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label CurrentServer: GameServer\n"), 3000));

            Hands.Tap("BrowseServerButton");
            // A condition that is never true makes RunUntil simply run to its limit of 5, giving
            // the browse panel time to open before the next tap.
            Program.RunUntil(() => false, 5);
            Hands.Tap("2");
            Program.RunUntil(() => false, 5);
            // The listing has the Recommend and Common headings and two rows, with GameServer 2's
            // row first.
            Assert.Contains("label Name: Recommend\n  label Name: Common\n  button ServerRow(Clone)\n  label Name: GameServer 2\n  button ServerRow(Clone)\n  label Name: GameServer\n", Hands.Screen());
            Hands.Tap("ServerRow(Clone)");
            // The tapped row is a ServerRow(Clone), and the expected current server is GameServer
            // 2, the row listed first above.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label CurrentServer: GameServer 2\n"), 60));

            // The account's character is on the first server only.
            Hands.Type("UserName", "test");
            Hands.Type("PassWord", "test");
            Hands.Tap("LoginButton");
            Assert.True(Program.RunUntil(() => LoginManager._instance.State == LoginState.LoginSuccessNoPlayer, 3000));
        }
        finally
        {
            // server is still null when the failure came before it was built, hence the check.
            if (server != null) server.Stop();
            File.Delete(accounts);
        }
    }

    [Fact]
    public void LaunchUpdateDownloadsTheChangedFilesReportsAFailedCheckAndStartsTheGame()
    {
        // A fresh random folder under the temp path is the server's update root; its
        // zenravan_lhsl_fb1 subfolder holds the two files to download.
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string notes = Path.Combine(folder, "zenravan_lhsl_fb1", "notes.txt"), tips = Path.Combine(folder, "zenravan_lhsl_fb1", "tips.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(notes));
        string text = "update " + Path.GetRandomFileName();
        File.WriteAllText(notes, text);
        File.WriteAllText(tips, text);
        StringWriter log = new ServerLog();
        GameServer server = new GameServer(null, null, string.Empty, log, folder);
        server.Start(0, 0);
        try
        {
            // Listed as it was, served as it is now: its check fails.
            File.WriteAllText(tips, text.ToUpperInvariant());
            // Unlike the login-only tests, Boot gets a fifth argument, true; the finally block
            // sets AppConst.IsDisableUpdate back afterwards.
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test", false, true);
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains(" Error: crc verify failed"), 1000000));
            string screen = Hands.Screen();
            // Both sizes read 0.00 MB because each file is a few dozen bytes, far below two
            // decimals of a megabyte.
            Assert.Contains("label State: Downloading the resources...\n  label Size: 0.00 MB / 0.00 MB\n", screen);
            Assert.Contains("label Files: zenravan_lhsl_fb1/tips.txt_", screen);
            // notes.txt is absent from the failure screen, since only tips.txt failed its check.
            Assert.DoesNotContain("notes.txt", screen);

            // Restoring the listed contents lets the retry behind ReUpdateButton pass the check.
            File.WriteAllText(tips, text);
            Hands.Tap("ReUpdateButton");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button ConfirmButton"), 1000000));
            Hands.Tap("ConfirmButton");
            Assert.True(Program.RunUntil(() => Program.LoginShown, 1000));
            lock (log)
            {
                // notes.txt is fetched once, in the first round only, while tips.txt is fetched
                // twice: in the failed round and again in the retry.
                Assert.Single(Regex.Matches(log.ToString(), "GET /update/zenravan_lhsl_fb1/notes.txt_"));
                Assert.Equal(2, Regex.Matches(log.ToString(), "GET /update/zenravan_lhsl_fb1/tips.txt_").Count);
            }
        }
        finally
        {
            server.Stop();
            Directory.Delete(folder, true);
            // A new process would start with the update off and no server version.
            AppConst.IsDisableUpdate = true;
            AppConst.ServerGameVersionCache = null;
        }
    }

    [Fact]
    public void CityDownloadsTheSecondSubPackageAndItsRewardIsTakenFromTheResourceUpdatePanel()
    {
        // Two sub-package folders, zenravan_lhsl_fb1 and zenravan_lhsl_fb2, each get one file with
        // random contents.
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string first = Path.Combine(folder, "zenravan_lhsl_fb1", "a.txt"), second = Path.Combine(folder, "zenravan_lhsl_fb2", "b.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(first));
        Directory.CreateDirectory(Path.GetDirectoryName(second));
        File.WriteAllText(first, "first " + Path.GetRandomFileName());
        File.WriteAllText(second, "second " + Path.GetRandomFileName());
        StringWriter log = new ServerLog();
        // Sample.Root locates the sample stubs, whose accounts and replies let the login reach the
        // city.
        GameServer server = new GameServer(Path.Combine(Sample.Root(), "stubs/Player/accounts.txt"), Path.Combine(Sample.Root(), "stubs/GameServer/replies.txt"), string.Empty, log, folder);
        server.Start(0, 0);
        try
        {
            // The launch downloads the first sub-package only; the city's background update the second.
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test", true, true);
            Assert.True(Program.RunUntil(() => Program.CityShown, 1000000));
            // Tap returns false when no such button can be tapped, so this assert also checks that
            // the icon is present once the city shows.
            Assert.True(Hands.Tap("ResourceUpdateIcon"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label State: The resources are up to date.\n"), 1000000));
            Assert.Contains("  label Count: x500\n  label Count: x1\n  button BtnReward\n", Hands.Screen());
            // Sample.Tap taps and then waits until the screen contains the given text, here the
            // reward panel.
            Sample.Tap("BtnReward", "panel RewardPanel");
            Assert.DoesNotContain("BtnReward", Hands.Screen());
            lock (log)
            {
                // Each sub-package file is fetched exactly once: fb1's by the launch and fb2's by
                // the city's update.
                Assert.Single(Regex.Matches(log.ToString(), "GET /update/zenravan_lhsl_fb1/a.txt_"));
                Assert.Single(Regex.Matches(log.ToString(), "GET /update/zenravan_lhsl_fb2/b.txt_"));
                Assert.Contains("request ReqGetResourceUpdateRewardMessage", log.ToString());
            }
        }
        finally
        {
            Sample.Stop(server);
            Directory.Delete(folder, true);
            AppConst.IsDisableUpdate = true;
            AppConst.ServerGameVersionCache = null;
        }
    }

    [Fact]
    public void LoginAnnouncementShowsOnTheLoginScreenTheServersInTheCityAndAPushedRollingOneScrollsOverAnyPanel()
    {
        string root = Application.dataPath + "/../";
        // The third argument holds the login announcement, two lines joined by a newline.
        GameServer server = new GameServer(root + "stubs/Player/accounts.txt", root + "stubs/GameServer/replies.txt", "Maintenance at 10:00\nDouble gold this weekend", TextWriter.Null);
        server.Start(0, 0);
        try
        {
            // An earlier run's announcement, downloaded at the same version, would stand.
            File.Delete(ResourceManager.PersistentDataPath + "announcement.txt");
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test", false);
            // The dump writes a newline inside a label as the two characters backslash and n,
            // keeping each widget on one line, hence the doubled backslash in the C# literal.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Text: Maintenance at 10:00\\nDouble gold this weekend\n"), 3000));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label CurrentServer: GameServer\n"), 3000));
            Hands.Type("UserName", "test");
            Hands.Type("PassWord", "test");
            Hands.Tap("LoginButton");
            Assert.True(Program.RunUntil(() => Hands.CityShown(), 20000));
            // The server's announcements (sent with the login) show over the city; the close goes back to it.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel ServerAnnouncePanel: ServerAnnouncementPanel(Clone)\n"
                + "  label Label: Welcome to the server!\\nMaintenance on Monday at 10:00.\n"), 100));
            Assert.True(Hands.Tap("BtnClose"));
            // Both must hold together: the announcement panel gone and the city back under it.
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel ServerAnnouncePanel") && Hands.CityShown(), 100));
            // A rolling one that comes while another system's panel is open rolls over it.
            Assert.True(Hands.Tap("Mail"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel MailPanel"), 100));
            // Push makes the server send the named message on its own, not as the answer to a
            // request from the game.
            server.Push("RollingAnnouncement");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Text: [Announcement] Double gold tonight\n"), 20000));
            // Once it has scrolled past the banner, the banner closes (the city's chat preview keeps the line).
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("label Text: [Announcement] Double gold tonight"), 2000));
            // A system announcement by its id: announcementConfig's text with the pushed names, rolling as well.
            server.Push("Announcement");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Text: Aki has reached VIP 3!\n"), 20000));
        }
        finally
        {
            server.Stop();
        }
    }
}
