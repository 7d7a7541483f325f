using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

// Jobs B06 (tutorials), B07 (story dialogue) and A11's voices: a new player (an account the account file lacks, whose
// server push after the creation lists no finished guide step) enters the city as the Player boots it, then level 1-1;
// `test` has done the guides.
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

    [Fact]
    public void NewPlayersFirstLevelHasItsDialogueBeforeItsRunGuideWhoseSkipClosesItAndItsDialogueAtTheEnd()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToCity(log);
        try
        {
            ThroughTheCityGuide();
            // The guide's arrow points at the battle gate until it opens.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel GuideArrowPanel: GuideArrowPanel(Clone)\n  label Text: Your first fight is waiting\n"), 100));
            Sample.Tap("LevelChapter", "label Num: Chapter 1");
            Sample.Tap("Chapter1", "label Name: Level 1-3");
            Sample.Tap("Level1/LevelItem(Clone)", "label LevelName: Level 1-1");
            Sample.Fight();
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("scene: Conversation\n  label Name: Ichiro\n  label Text: Slimes are blocking the road ahead.\n"), 3000));
            // Each tap shows the next line; the last one over, the hint opens.
            Assert.True(Program.RunUntil(() => { Hands.Tap("Conversation"); return UIManager._instance.IsPanelOpend(PanelType.FightGuidePanel); }, 600));
            Assert.Contains("voice_level101_start", PlaylistController.InstanceByName("VoicePlaylistController").Played);
            Assert.True(Shows("label Text: Tap here to run\n  button BtnSkip\n"));
            string screen = Hands.Screen();
            Assert.Contains("panel FightGuidePanel: FightGuidePanel(Clone)\n  label RunRight: \n", screen);
            Assert.Contains("label Prompt: Tap the right side of the screen to run.\n", screen);

            Sample.Tap("BtnSkip", "label Tips: Skip this guide?");
            Sample.Tap("YesButton", "label Tips: Skip it for good? It won't be shown again.");
            Hands.Tap("YesButton");
            Assert.True(Program.RunUntil(() => !UIManager._instance.IsPanelOpend(PanelType.FightGuidePanel), 100));
            Assert.False(UIManager._instance.IsPanelOpend(PanelType.GuidePromptPanel));

            // The level ends (its fight over, or else left through the pause) with its last dialogue; back in the city
            // its step is saved.
            const string end = "label Text: The fight is over. Back to the city, young master.\n";
            if (!Program.RunUntil(() => Hands.Screen().Contains(end), 30) && Program.RunUntil(() => Hands.Tap("Pause"), 100))
            {
                Sample.Tap("Exit", "button YesButton");
                Hands.Tap("YesButton");
            }
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains(end), 600));
            Hands.Tap("Conversation");
            Hands.Tap("Conversation");
            Sample.Tap("Home", "panel MainPanel");
            Assert.True(Program.RunUntil(() => Regex.Matches(log.ToString(), "request ReqSaveFreshGuideMessage\n").Count == 4, 300));
        }
        finally { Stop(server); }
    }

    [Fact]
    public void A11_TheWelcomeDialoguesVoiceTheGuidesVoiceAndACityButtonsSoundPlay()
    {
        GameServer server = ToCity(TextWriter.Null);
        try
        {
            Assert.True(Program.RunUntil(() => Hands.Tap("Conversation") && UIManager._instance.IsPanelOpend(PanelType.ForceGuidePanel), 600));
            PlaylistController voices = PlaylistController.InstanceByName("VoicePlaylistController");
            Assert.Equal("Voice playlist", voices.PlaylistName);
            Assert.Equal(new[] { "voice_welcome" }, voices.Played);
            PlaylistController guide = PlaylistController.InstanceByName("GuideVoicePlaylistController");
            Assert.Equal("Guide voice playlist", guide.PlaylistName);
            Assert.Equal(new[] { "voice_guide_mail" }, guide.Played);
            // The guided Mail button's click sounds in the UI's group (after the login button's).
            Hands.Tap("HitArea");
            Assert.Equal(2, MasterAudio.GrabGroup("UIFx").Played.Count);
        }
        finally { Stop(server); }
    }

    // Through the new player's welcome dialogue and mailbox guide, back in the city.
    static void ThroughTheCityGuide()
    {
        Assert.True(Program.RunUntil(() => Hands.Tap("Conversation") && UIManager._instance.IsPanelOpend(PanelType.ForceGuidePanel), 600));
        Hands.Tap("BubblePanel(Clone)");
        Hands.Tap("HitArea");
        Assert.True(Program.RunUntil(() => UIManager._instance.IsPanelOpend(PanelType.MailPanel), 100));
        Sample.Tap("BtnClose", "panel MainPanel");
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
