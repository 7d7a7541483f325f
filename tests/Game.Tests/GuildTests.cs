/*
 * These tests cover browsing, joining and creating a guild, and a guild leader approving an
 * applicant who then shows in the members and the guild log. Each test starts its own server with
 * StartServer and boots to the city. It cleans up in finally by resetting EngineHost and stopping
 * the server. The second test also makes a temporary replies file so the player begins inside a
 * guild, and deletes that file when it ends.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs G01 (browse, create, join) and G02 (home and members): the game booted as the Player boots it, against the
// server stand-in with the sample replies, from the city's guild button.
public class GuildTests
{
    [Fact]
    public void JoinPanelListsGuildsAppliesAndCreatesAGuildAfterTheEmptyNameTip()
    {
        StringWriter log = new ServerLog();
        GameServer server = StartServer(Path.Combine(Root(), "stubs/GameServer/replies.txt"), log);
        try
        {
            BootToCity(server);
            Assert.True(Hands.Tap("Gang"));
            // The joinable guilds, most members first.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Red Lotus"), 3000));
            // (.|\n)* lets the pattern span lines, so this checks the order the guilds appear in,
            // with the most members first.
            Assert.Matches("Night Owls(.|\n)*Iron Wolves(.|\n)*Red Lotus", Hands.Screen());
            Assert.True(Hands.Tap("Guild1/JoinBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Application sent. Please wait for the leader's approval."), 3000));
            Assert.Contains("label Applied: Applied", Hands.Screen());

            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Hands.Tap("CreateBtn"));
            Assert.True(Hands.Tap("CreateGangBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Cost: Cost: 300 souls"), 3000));
            Assert.True(Hands.Tap("CreateBtn"));
            // An empty name is caught on the device: the tip shows and no name-check request
            // reaches the log.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Please enter a guild name."), 100));
            Assert.DoesNotContain("request ReqGangNameCheckMessage", log.ToString());

            Assert.True(Hands.Type("GangName", "Heroes"));
            Assert.True(Hands.Tap("CreateBtn"));
            // With a name entered, the cost of 300 souls has to be confirmed.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Create the guild for 300 souls?"), 3000));
            Assert.True(Hands.Tap("YesButton"));
            // Created, the guild's detail comes and the main panel shows it instead of the join panel.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Heroes (Lv.1)"), 3000));
            Assert.Contains("label MemberCount: Members 3/30", Hands.Screen());
            Assert.Contains("request ReqGangApplyMessage", log.ToString());
            Assert.Contains("request ReqGangCreateMessage", log.ToString());
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }

    [Fact]
    public void LeaderApprovesTheApplicantWhoShowsInTheMembersAndTheLog()
    {
        // The player starts in the guild the sample's creation brings.
        string sample = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"));
        string replies = Path.GetTempFileName();
        // Only the ResGangDetailMessage reply from the creation line is added as a game-start
        // push, not the attribute and build replies that InGuildReplies also adds.
        File.WriteAllText(replies, sample + "GameStart " + Regex.Match(sample, @"^ReqGangCreateMessage (ResGangDetailMessage .*)$", RegexOptions.Multiline).Groups[1].Value + "\n");
        StringWriter log = new ServerLog();
        GameServer server = StartServer(replies, log);
        try
        {
            BootToCity(server);
            Assert.True(Hands.Tap("Gang"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label MemberCount: Members 3/30"), 3000));
            Assert.True(Hands.Tap("SettingBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button DealApplyBtn"), 3000));
            Assert.True(Hands.Tap("DealApplyBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Mio Lv.12"), 3000));
            // One application is waiting, out of a limit of 20.
            Assert.Contains("label Count: 1/20", Hands.Screen());

            Assert.True(Hands.Tap("AcceptBtn"));
            // Accepting raises the members from 3 to 4 out of 30 and empties the application list
            // to 0/20.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label MemberCount: Members 4/30"), 3000));
            Assert.Contains("label Count: 0/20", Hands.Screen());
            Assert.Contains("request ReqGangApplyDealMessage", log.ToString());
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Hands.Tap("GangApplyListPanel(Clone)/CloseBtn"));
            Assert.True(Hands.Tap("LogBtn"));
            // Log entries begin with a bracketed prefix, so only the text after "]" is matched.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("] Mio joined the guild."), 3000));
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
            File.Delete(replies);
        }
    }

    /// <summary>
    /// A separate copy of GuildBuildingTests.StartServer, with the same accounts file, arguments
    /// and immediate Start.
    /// </summary>
    static GameServer StartServer(string replies, TextWriter log)
    {
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), replies, string.Empty, log);
        server.Start(0, 0);
        return server;
    }
}
