using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs B08 (chat) and A12 (GM commands): the game booted as the Player boots it, against the server stand-in, from the
// city to the chat.
public class ChatTests
{
    [Fact]
    public void WorldLineWithAnEmojiIsSentListedAndPreviewedAndAnEmptyLineIsNot()
    {
        StringWriter log = new ServerLog();
        GameServer server = StartServer(File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt")), log);
        try
        {
            BootToCity(server);
            Assert.True(Hands.Tap("Chat"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("input Input:"), 100));
            // Sending with an empty input is refused with a tip, and the Yes that closes the tip
            // comes before any typing.
            Assert.True(Hands.Tap("SendBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Type something to send."), 100));
            Assert.True(Hands.Tap("YesButton"));

            Assert.True(Hands.Type("Input", "Hello"));
            Assert.True(Hands.Tap("EmojiBtn"));
            Assert.True(Hands.Tap("Emoji/Icon"));
            // The emoji is appended to the typed text as #1$, and that same text is what gets sent
            // and listed.
            Assert.Contains("input Input: Hello#1$", Hands.Screen());
            Assert.True(Hands.Tap("SendBtn"));
            // The wait is on the welcome line; the sent line and the speaker's underlined name are
            // checked once it shows.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Text: Welcome to the city!"), 3000));
            Assert.Contains("label Text: Hello#1$", Hands.Screen());
            Assert.Contains("[u]Mira[/u]", Hands.Screen());
            // There is a single world send in the log, so the empty attempt sent nothing.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqSendWorldMessage"));

            // Back in the city the preview shows each line once, and the whisper that came with them.
            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("to you: See you in the arena."), 100));
            // Single checks that the preview lists the welcome line only once.
            Assert.Single(Regex.Matches(Hands.Screen(), "Welcome to the city!"));

            // The preview opens the chat, where the other speaker's name asks for that player's info.
            Assert.True(Hands.Tap("ChatPreview/Back"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel ChatPanel"), 100));
            // Tapping Table/1 is expected to send the view request, which is what the test waits
            // for.
            Assert.True(Hands.Tap("Table/1"));
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqViewPlayerInfoMessage"), 3000));
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }

    [Fact]
    public void GmCommandIsSentItsDebugReplySavedAndShownAndItsMuteHoldsTheNextLine()
    {
        StringWriter log = new ServerLog();
        // This reply's Debug becomes 0, which the screen check below looks for as debug:0.
        string replies = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"))
            .Replace("ReqPlayerGmMessage ResDebugMessage Debug=1", "ReqPlayerGmMessage ResDebugMessage Debug=0");
        GameServer server = StartServer(replies, log);
        try
        {
            BootToCity(server);
            Assert.True(Hands.Tap("Chat"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("input Input:"), 100));
            Assert.True(Hands.Type("Input", "&debug"));
            Assert.True(Hands.Tap("SendBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("gameVersion:,debug:0"), 3000));
            // The debug reply is saved under the persistent data path; the finally deletes it so
            // it does not carry into later tests.
            Assert.True(File.Exists(ResourceManager.PersistentDataPath + "Cache/DebugMode.txt"));
            // A line starting with & goes out as a GM command and is not sent as a world message.
            Assert.DoesNotContain("request ReqSendWorldMessage", log.ToString());
            Assert.True(Hands.Tap("YesButton"));

            Assert.True(Hands.Type("Input", "Hello"));
            Assert.True(Hands.Tap("SendBtn"));
            // The mute from the GM reply stops the next line in the client. Only the 00:0 prefix
            // of the time left is matched, so the exact seconds do not matter.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: You are muted. Time left: 00:0"), 100));
            Assert.DoesNotContain("request ReqSendWorldMessage", log.ToString());
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
            ResourceManager.DeleteFile("Cache/DebugMode.txt");
        }
    }

    /// <summary>
    /// GameServer is given the replies as a file path, so the text goes to a temporary file that is
    /// deleted right after Start; the accounts come from the stubs folder.
    /// </summary>
    static GameServer StartServer(string replies, TextWriter log)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, replies);
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), file, string.Empty, log);
        server.Start(0, 0);
        File.Delete(file);
        return server;
    }
}
