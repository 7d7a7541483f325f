/*
 * These tests cover the guild buildings and wishes for a player who starts already inside a guild.
 * RunInGuild builds that state: InGuildReplies copies the sample replies into a temporary file,
 * adds the guild replies as game-start pushes, and then the server is started on that file and the
 * game booted to the city. The job runs between boot and cleanup, and cleanup stops the server and
 * deletes the temporary file even when an assert fails. StartServer is the one place these tests
 * start a GameServer with the sample accounts.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Sample;

// Jobs G03 (buildings) and G07 (wishes): the game booted as the Player boots it, against the server stand-in with the
// sample replies, the player starting in the guild the sample's creation brings (its detail, build points, buildings).
public class GuildBuildingTests
{
    [Fact]
    public void LeaderUpgradesABuildingTillThePointsRunOutAndClaimsTheTimedReward()
    {
        RunInGuild((server, log) =>
        {
            Assert.True(Hands.Tap("Gang"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button FunctionsBtn"), 3000));
            Assert.True(Hands.Tap("FunctionsBtn"));
            Assert.True(Hands.Tap("BuildBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Desc: Treasury: 100 gold every 8 hours"), 3000));
            // The guild starts with 500 build points.
            Assert.Contains("label BuildPoint: x500", Hands.Screen());

            // The upgrade to Lv.2 costs 300, which leaves 500 − 300 = 200 points, as the checks
            // below show.
            Assert.True(Hands.Tap("0/UpBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Title: Upgrade to Lv.2 for 300 build points?"), 100));
            Assert.True(Hands.Tap("OkBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Desc: Treasury: 200 gold every 8 hours"), 3000));
            Assert.Contains("label BuildPoint: x200", Hands.Screen());
            // Lv.3 costs 600 points: the tip, and nothing is sent.
            Assert.True(Hands.Tap("0/UpBtn"));
            Assert.True(Hands.Tap("OkBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Not enough build points."), 100));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqGangBuildUpMessage"));

            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Hands.Tap("RewardBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel RewardPanel"), 3000));
            // The Lv.2 treasury pays its 200, then its button turns off for the next period.
            Assert.Contains("label Count: x200", Hands.Screen());
            Assert.Contains("button RewardBtn (off)", Hands.Screen());
            // The countdown's hours may read 07 or 08, depending on how much of the 8-hour period
            // has passed before the screen is read.
            Assert.Matches("label Countdown: 0[78]:", Hands.Screen());
        });
    }

    [Fact]
    public void MemberGivesToAWishCollectsHisOwnAndPublishesANewOne()
    {
        RunInGuild((server, log) =>
        {
            Assert.True(Hands.Tap("Gang"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button FunctionsBtn"), 3000));
            Assert.True(Hands.Tap("FunctionsBtn"));
            Assert.True(Hands.Tap("WishBtn"));
            // Aki's wish takes a gift; Ren's asks for an item the player lacks.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label NotEnough: You have none"), 3000));
            Assert.True(Hands.Tap("Wish/GiveBtn"));
            // Giving moves that wish to 4/10, and the player may give only once, so no give button
            // remains.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Progress: 4/10"), 3000));
            Assert.DoesNotContain("button GiveBtn", Hands.Screen());

            Assert.True(Hands.Tap("RewardBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Collect 3 Iron ore?"), 100));
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Rewarded: Collected"), 3000));

            Assert.True(Hands.Tap("IssueBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button PublishBtn"), 3000));
            Assert.True(Hands.Tap("PublishBtn"));
            // Publishing before choosing an item shows a tip, and the item is chosen next.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Please choose the item to wish for."), 100));
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Hands.Tap("Items/1"));
            Assert.True(Hands.Tap("PublishBtn"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Ask the guild for 10 Kaito's soul piece?"), 100));
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Progress: 0/10"), 3000));
            Assert.Contains("label Time: Time left 2", Hands.Screen());
            // The new wish starts at 0/10 with its time running, and only one publish request was
            // sent.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqPublishGangPrayMessage"));
        });
    }

    /// <summary>The sample replies with what the guild's creation brings pushed at the start instead.</summary>
    /// <summary>Boots into the city in the guild the sample's creation brings, runs the job, then stops both.</summary>
    internal static void RunInGuild(System.Action<GameServer, StringWriter> job)
    {
        ServerLog log = new ServerLog();
        string replies = InGuildReplies();
        GameServer server = StartServer(replies, log);
        try
        {
            BootToCity(server);
            job(server, log);
        }
        finally
        {
            Stop(server);
            File.Delete(replies);
        }
    }

    /// <summary>
    /// Each sample line of the form "ReqGangCreateMessage ResGangDetailMessage …" (and likewise for
    /// Attribute and BuildInfo) becomes an extra "GameStart ResGangDetailMessage …" line. Multiline
    /// makes ^ and $ match per line. The returned temporary path belongs to the caller, which has
    /// to delete it.
    /// </summary>
    internal static string InGuildReplies()
    {
        string sample = File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt"));
        string replies = Path.GetTempFileName();
        File.WriteAllText(replies, sample + string.Concat(Regex.Matches(sample, @"^ReqGangCreateMessage (ResGang(Detail|Attribute|BuildInfo)Message .*)$", RegexOptions.Multiline)
            .Select(m => "GameStart " + m.Groups[1].Value + "\n")));
        return replies;
    }

    internal static GameServer StartServer(string replies, TextWriter log)
    {
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), replies, string.Empty, log);
        // Start is called before the server is handed back, so callers get a server that is
        // already running.
        server.Start(0, 0);
        return server;
    }
}
