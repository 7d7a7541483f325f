using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

// Jobs B06 (tutorials), B07 (story dialogue) and A11's voices and hit sounds: a new player (an account the account file lacks, whose
// server push after the creation lists no finished guide step) logs in and rolls his name by the test's hands; the game
// starts him in level 1-1 (its story and its run guide), then the city (its welcome and mailbox guide); `test` has done
// the guides.
public class GuideTests
{
    [Fact]
    public void NewPlayersFirstLevelHasItsDialogueBeforeAndAfterTheFightAndTheCityItsWelcomeDialogue()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToFirstLevel(log);
        try
        {
            // The speaker and the line; a tap shows the next line, the last tap ends the dialogue.
            Assert.True(Shows("scene: Conversation\n  label Name: Ichiro\n  label Text: Slimes are blocking the road ahead.\n"));
            // While it shows, the level's actors hold: the slime come at the level's start neither runs nor strikes.
            Program.RunUntil(() => false, 150);
            Assert.Contains("actor Ichiro001 x=0.00 y=0.00 hp 1000/1000 Idle\nactor Slime001 x=3.00 y=0.00 hp 300/300 Idle\n", Hands.Screen());
            Hands.Tap("Conversation");
            Assert.True(Shows("label Name: Elder\n  label Text: Clear them out and the road is yours.\n"));
            Hands.Tap("Conversation");
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("scene: Conversation"), 100));
            // B06: the run hint and its prompt open; the pad held right runs the character right, which closes them.
            Assert.True(Program.RunUntil(() => UIManager._instance.IsPanelOpend(PanelType.FightGuidePanel), 30));
            Assert.True(Hands.Press("Move", new Vector3(30f, 0f, 0f)));
            Assert.True(Program.RunUntil(() => !UIManager._instance.IsPanelOpend(PanelType.FightGuidePanel), 30));
            Assert.False(UIManager._instance.IsPanelOpend(PanelType.GuidePromptPanel));
            Hands.Release("Move");
            LeaveTheFirstLevel();
            // In the city the level's step is saved, then the welcome dialogue plays line by line, and its step is saved.
            Assert.True(Shows("scene: Conversation\n  label Name: Elder\n  label Text: Welcome to the city, young master!\n"));
            Assert.True(Program.RunUntil(() => Saves(log) == 1, 100));
            Hands.Tap("Conversation");
            Assert.True(Shows("label Text: Letters are waiting for you in the mailbox.\n"));
            Hands.Tap("Conversation");
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("scene: Conversation"), 300));
            Assert.True(Program.RunUntil(() => Saves(log) == 2, 300));
        }
        finally { Stop(server); }
    }

    [Fact]
    public void NewPlayersFirstLevelGuidesItsRunWithASkipAndTheCityGuidesToTheMailboxAndTheBattleGate()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToFirstLevel(log);
        try
        {
            // The level's first dialogue over, the hint to run right and its prompt open; the mask's arrow points at the hint,
            // with the skip, which asks twice and closes the guide.
            ThroughTheFirstDialogue();
            Assert.True(Shows("label Text: Tap here to run\n  button BtnSkip\n"));
            string screen = Hands.Screen();
            Assert.Contains("panel FightGuidePanel: FightGuidePanel(Clone)\n  label RunRight: \n", screen);
            Assert.Contains("label Prompt: Tap the right side of the screen to run.\n", screen);
            Sample.Tap("BtnSkip", "label Tips: Skip this guide?");
            Sample.Tap("YesButton", "label Tips: Skip it for good? It won't be shown again.");
            Hands.Tap("YesButton");
            Assert.True(Program.RunUntil(() => !UIManager._instance.IsPanelOpend(PanelType.FightGuidePanel), 100));
            Assert.False(UIManager._instance.IsPanelOpend(PanelType.GuidePromptPanel));
            LeaveTheFirstLevel();

            // In the city, the welcome dialogue over, the mailbox guide: its bubble, the mask's hole over Mail and its arrow;
            // the tap in the hole opens the mailbox.
            Assert.True(Program.RunUntil(() => Hands.Tap("Conversation") && UIManager._instance.IsPanelOpend(PanelType.ForceGuidePanel), 600));
            Assert.True(Shows("panel BubblePanel: BubblePanel(Clone)\n  label Text: New mail has arrived!\n"));
            Assert.True(Shows("panel ForceGuidePanel: ForceGuidePanel(Clone)\n  button HitArea\n  label Text: Tap the mailbox\n"));
            Hands.Tap("BubblePanel(Clone)");
            Hands.Tap("HitArea");
            Assert.True(Program.RunUntil(() => UIManager._instance.IsPanelOpend(PanelType.MailPanel), 300));
            Assert.False(UIManager._instance.IsPanelOpend(PanelType.ForceGuidePanel));
            // Back in the city an arrow points at the battle gate until it opens; each of the four steps is saved.
            Sample.Tap("BtnClose", "panel GuideArrowPanel: GuideArrowPanel(Clone)\n  label Text: Your next fight is waiting\n");
            Sample.Tap("LevelChapter", "panel LevelChapterPanel");
            Assert.True(Program.RunUntil(() => Saves(log) == 4, 300));
        }
        finally { Stop(server); }
    }

    [Fact]
    public void A11_TheDialoguesVoicesTheGuidesVoicesAndACityButtonsSoundPlay()
    {
        GameServer server = ToFirstLevel(TextWriter.Null);
        try
        {
            // In level 1-1 the dialogue's voice plays on the voice playlist, the run hint's on the guide's (the level loads it).
            ThroughTheFirstDialogue();
            PlaylistController voices = PlaylistController.InstanceByName("VoicePlaylistController");
            Assert.Equal(new[] { "voice_level101_start" }, voices.Played);
            PlaylistController guide = PlaylistController.InstanceByName("GuideVoicePlaylistController");
            Assert.Equal("Guide voice playlist", guide.PlaylistName);
            Assert.Equal(new[] { "voice_guide_run" }, guide.Played);
            // A hit sounds in the battle's group as the hit sound rows name it by the attack's weapon and strength and the
            // sufferer's armour, a variation of the group: the slime's bare strike on the character, his sword on the slime.
            MasterAudioGroup battleFx = MasterAudio.GrabGroup("BattleFx");
            Assert.True(Program.RunUntil(() => battleFx.Played.Contains("hit_unarmed_tap_flesh"), 600));
            Assert.True(Hands.Press("Attack"));
            Assert.True(Program.RunUntil(() => battleFx.Played.Contains("hit_sword_tap_flesh"), 300));
            Assert.True(Hands.Release("Attack"));
            Assert.All(battleFx.Played, sound => Assert.NotNull(battleFx.transform.Find(sound)));
            LeaveTheFirstLevel();
            // In the city the welcome dialogue's voice, then the mailbox guide's.
            Assert.True(Program.RunUntil(() => Hands.Tap("Conversation") && UIManager._instance.IsPanelOpend(PanelType.ForceGuidePanel), 600));
            Assert.Equal("Voice playlist", voices.PlaylistName);
            Assert.Equal(new[] { "voice_level101_start", "voice_welcome" }, voices.Played);
            Assert.Equal(new[] { "voice_guide_run", "voice_guide_mail" }, guide.Played);
            // The guided Mail button's click sounds in the UI's group.
            int sounds = MasterAudio.GrabGroup("UIFx").Played.Count;
            Hands.Tap("HitArea");
            Assert.Equal(sounds + 1, MasterAudio.GrabGroup("UIFx").Played.Count);
        }
        finally { Stop(server); }
    }

    // The new player's first dialogue tapped through, until the run hint opens.
    static void ThroughTheFirstDialogue()
    {
        Assert.True(Program.RunUntil(() => { Hands.Tap("Conversation"); return UIManager._instance.IsPanelOpend(PanelType.FightGuidePanel); }, 600));
    }

    // Level 1-1 left through the pause: its end plays its last dialogue over the result; tapped through, Home goes to the city.
    static void LeaveTheFirstLevel()
    {
        Assert.True(Program.RunUntil(() => Hands.Tap("Pause"), 100));
        Sample.Tap("Exit", "button YesButton");
        Hands.Tap("YesButton");
        Assert.True(Shows("scene: Conversation\n  label Name: Elder\n  label Text: The fight is over. Back to the city, young master.\n"));
        Assert.Contains("panel SettlementPanel", Hands.Screen());
        Assert.True(Program.RunUntil(() => !Hands.Tap("Conversation"), 100));
        Sample.Tap("Home", "panel MainPanel");
    }

    // A new account against the sample server: the user logs in, rolls a name and confirms it; the game starts level 1-1.
    static GameServer ToFirstLevel(TextWriter log)
    {
        // The guide's finished steps are also kept on the device: a fresh one for each test's new player.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "GuideTests-" + Guid.NewGuid().ToString("N"));
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, log);
        server.Start(0, 0);
        Program.Boot("127.0.0.1:" + server.HttpPort, "newbie", "pw", false);
        Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label CurrentServer: GameServer\n"), 3000));
        Hands.Type("UserName", "newbie");
        Hands.Type("PassWord", "pw");
        Hands.Tap("LoginButton");
        Assert.True(Program.RunUntil(() => Hands.Tap("RandomNameButton"), 3000));
        Hands.Tap("CreateCharacterButton");
        Assert.True(Program.RunUntil(() => UIManager._instance.IsPanelOpend(PanelType.BattleMainHudPanel), 3000));
        return server;
    }

    static int Saves(StringWriter log)
    {
        return Regex.Matches(log.ToString(), "request ReqSaveFreshGuideMessage\n").Count;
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
