/*
 * Drives the friend and ranking screens the way a player would, with Hands taps and typing, then
 * checks the text Hands.Screen renders and the request lines in the server log. Each test body
 * runs inside Run, which hands it the server, used to push messages, and the log. Within a test
 * the steps depend on their order: the friend list is filled before an add is refused, and a
 * removal lets the later add through. The reconnect test gives EngineHost.PersistentDataPath a
 * fresh temporary folder and deletes it afterwards.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs B11 (friends) and B12 (rankings and view player): the game booted as the Player boots it, against the server
// stand-in with the sample replies, from the city.
public class FriendTests
{
    [Fact]
    public void FriendsTradeGiftsAcceptARequestAndAFullListRefusesAnAddUntilAFriendIsRemoved()
    {
        Run((server, log) =>
        {
            Hands.Tap("Friendship");
            Assert.True(Shows("button Home\n"));
            Hands.Tap("Friends");
            Assert.True(Shows("label Count: 2/3\n  label Received: 2/10\n  label Level: Lv.12\n  label Name: Alice\n"));
            Hands.Tap("Row/Gift/Give");
            Assert.True(Shows("label Name: Alice\n  label Vip: VIP 1\n  button Receive\n  button Chat\n"));
            // Receiving the gift raises the received count by one, from 2/10 to 3/10.
            Hands.Tap("Row/Gift/Receive");
            Assert.True(Shows("label Received: 3/10\n"));

            Hands.Tap("Requests");
            Hands.Tap("Row/Apply/Agree");
            // Agreeing to Carol's request takes her off the request list and makes her a friend,
            // so the list holds three of three; that is why the add at Frank's row is refused
            // below.
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("Carol"), 300));
            Hands.Tap("Search");
            Hands.Type("Input", "Frank");
            Hands.Tap("SearchPanel/Search");
            Assert.True(Shows("label Name: Frank\n"));
            Hands.Tap("Row/Add");
            Assert.True(Shows("label Tips: Your friend list is full.\n"));
            // The full list refuses the add before anything is sent, so no add request reaches the
            // server log.
            Assert.DoesNotContain("request ReqApplyAddRelationshipPlayerMessage", log.ToString());

            Hands.Tap("YesButton");
            Hands.Tap("Friends");
            // Delete mode: the second row is checked and the deletion confirmed, which takes Bob
            // off and brings the count back to 2/3.
            Hands.Tap("Del");
            Hands.Tap("Row2/Check");
            Hands.Tap("SureDel");
            Assert.True(Shows("label Count: 2/3\n"));
            Assert.DoesNotContain("Bob", Hands.Screen());
            // The search is reopened without typing again, and with a free place the same Add now
            // sends the request.
            Hands.Tap("Search");
            Hands.Tap("Row/Add");
            Assert.True(Shows("label Tips: Request sent. Waiting for the answer.\n"));
            Assert.Contains("request ReqApplyAddRelationshipPlayerMessage", log.ToString());
        });
    }

    // The recent contacts live in the device's cache: a chat with Alice keeps her there through a reconnect, whose
    // login brings the friend lists again.
    [Fact]
    public void ARecentContactOutlastsAReconnect()
    {
        // A folder unique to this run, so the device cache starts empty and no other test's
        // contacts leak in.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "FriendTests-" + System.Guid.NewGuid().ToString("N"));
        try
        {
            Run((server, log) =>
            {
                Hands.Tap("Friendship");
                Assert.True(Shows("button Home\n"));
                Hands.Tap("Friends");
                Assert.True(Shows("label Name: Alice\n"));
                Hands.Tap("Row/Gift/Chat");
                Assert.True(Shows("label Name: Alice\n"));
                Hands.Tap("Home");
                // The Drop push cuts the connection, so the client has to reconnect and log in
                // again.
                server.Push("Drop");
                Assert.True(Shows("scene: ReconnectPanel\n"));
                Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("ReconnectPanel") && Program.CityShown, 3000));
                Hands.Tap("Friendship");
                Assert.True(Shows("button Home\n"));
                // Alice is still among the recent contacts after the new login.
                Assert.Contains("label Name: Alice\n", Hands.Screen());
            });
        }
        finally
        {
            // Runs even when an assertion fails, so the temporary cache folder never outlives the
            // test.
            if (Directory.Exists(EngineHost.PersistentDataPath)) Directory.Delete(EngineHost.PersistentDataPath, true);
            EngineHost.PersistentDataPath = null;
        }
    }

    [Fact]
    public void RankingsListTheRanksTheGuildsAndTheOwnRowShowAPlayerAndClaimThePointsOnce()
    {
        // The extra reply line, named RinRanked, ranks Rin at 2900 power for the player Hero; it
        // is only sent when pushed.
        Run("RinRanked ResCharacterFightingRankDataMessage CharacterFightingRankBean=[{\"CharacterId\":2,\"StageLevel\":1,\"GrowthLevel\":1,\"Fighting\":2900,\"PlayerId\":20001,\"PlayerName\":\"Hero\",\"VipLevel\":0}]\n", (server, log) =>
        {
            Hands.Tap("Ranking");
            Assert.True(Shows("label Points: x150\n"));
            Assert.Contains("label Rank: 4\n  label Name: Hero\n  label Vip: VIP 0\n  label Guild: -\n  label Power: 1000\n  label Reward: x60\n", Hands.Screen());
            // The characters' power ranks: the ranked characters first, then the unranked, each in the configured order.
            Hands.Tap("CharacterPowerTab");
            // The push comes after the tab opens, so the ranked row arrives while the power ranks
            // are on screen.
            server.Push("RinRanked");
            Assert.True(Shows("label Character: Rin\n  label Name: Hero\n  label Vip: VIP 0\n  label Guild: -\n  label Power: 2900\n  label Reward: x10\n"
                + "  label Character: Ichiro\n  label Name: -\n"));
            Hands.Tap("WinTab");
            Assert.True(Shows("label Rank: No. 1\n  label Character: Rin\n  label Fights: 120 fights\n"));
            // The guild battle's ranks (pushed): a row a guild with its rank's rewards; the player's guild unranked.
            Hands.Tap("GuildTab");
            Assert.True(Shows("label Rank: No. 3\n  label Name: Ember\n  label Leader: Leader: Bob\n  label Score: Score: 12\n  label Contribution: x100\n  label Points: x50\n"
                + "  label NoMine: Your guild has no rank yet.\n"));

            Hands.Tap("LevelTab");
            Hands.Tap("LevelPanel/Scroll/Wrap/Row");
            Assert.True(Shows("label Name: Zed\n  label Vip: 3\n  label Level: 30\n"));
            Assert.Contains("label CharacterName: Kaito\n  label ArenaRank: 1\n", Hands.Screen());

            Hands.Tap("CloseBtn");
            Hands.Tap("GetReward");
            Assert.True(Shows("label Tips: Rank points claimed.\n"));
            Assert.Contains("label Points: x0\n", Hands.Screen());
            Hands.Tap("YesButton");
            // Once the points are claimed the GetReward button can no longer be tapped, and the
            // log holds a single reward request.
            Assert.False(Hands.Tap("GetReward"));
            Assert.Contains("request ReqRankingDataMessage", log.ToString());
            Assert.Single(Regex.Matches(log.ToString(), "request ReqRankRewardMessage"));
        });
    }
}
