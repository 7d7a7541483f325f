using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs B06 (tutorials) and B07 (story dialogue): a new player (an account the account file lacks, whose server push
// after the creation lists no finished guide step) enters the city as the Player boots it; `test` has done the guides.
public class GuideTests
{
    [Fact]
    public void NewPlayersWelcomeDialoguePlaysLineByLineOnTapsAndEnds()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToCity(log);
        try
        {
            Assert.True(Shows("scene: Conversation\n  label Name: Elder\n  label Text: Welcome to the city, young master!\n"));
            Hands.Tap("Conversation");
            Assert.True(Shows("label Text: Letters are waiting for you in the mailbox.\n"));
            Hands.Tap("Conversation");
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("scene: Conversation"), 300));
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqSaveFreshGuideMessage"), 300));
        }
        finally { Stop(server); }
    }

    [Fact]
    public void NewPlayersMailboxGuideShowsBubbleMaskAndArrowAndTheTapOpensTheMailboxAndSavesTheStep()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToCity(log);
        try
        {
            Assert.True(Program.RunUntil(() => Hands.Tap("Conversation") && UIManager._instance.IsPanelOpend(PanelType.ForceGuidePanel), 600));
            Assert.True(Shows("panel BubblePanel: BubblePanel(Clone)\n  label Text: New mail has arrived!\n"));
            Assert.True(Shows("panel ForceGuidePanel: ForceGuidePanel(Clone)\n  button HitArea\n  label Text: Tap the mailbox\n"));

            Hands.Tap("BubblePanel(Clone)");
            Hands.Tap("HitArea");
            Assert.True(Program.RunUntil(() => UIManager._instance.IsPanelOpend(PanelType.MailPanel), 300));
            Assert.False(UIManager._instance.IsPanelOpend(PanelType.ForceGuidePanel));
            Assert.True(Program.RunUntil(() => Regex.Matches(log.ToString(), "request ReqSaveFreshGuideMessage\n").Count == 2, 300));
        }
        finally { Stop(server); }
    }

    static GameServer ToCity(TextWriter log)
    {
        // The guide's finished steps are also kept on the device: a fresh one for each test's new player.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "GuideTests-" + Guid.NewGuid().ToString("N"));
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, log);
        server.Start(0, 0);
        Program.Boot("127.0.0.1:" + server.HttpPort, "newbie", "pw");
        Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
        return server;
    }

    static bool Shows(string text)
    {
        return Program.RunUntil(() => Hands.Screen().Contains(text), 300);
    }

    static void Stop(GameServer server)
    {
        EngineHost.Reset();
        server.Stop();
        if (Directory.Exists(EngineHost.PersistentDataPath)) Directory.Delete(EngineHost.PersistentDataPath, true);
        EngineHost.PersistentDataPath = null;
    }

    static string Root([CallerFilePath] string file = null) { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../..")); }
}
