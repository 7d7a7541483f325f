/*
 * Opens the daily missions panel in the city and checks claims against the screen dump and the
 * server's request log. OpenDailyMissions does the shared part: it starts a GameServer with the
 * sample stubs, boots, waits for the city and for the panel's list. It then hands the server and
 * its log to the test body and, whatever happens, resets the engine and stops the server
 * afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MissionTests
{
    // The start with the sample accounts and replies, into the city, then the daily missions' panel from its button.
    static void OpenDailyMissions(Action<GameServer, StringWriter> job)
    {
        string root = Application.dataPath + "/../";
        StringWriter log = new ServerLog();
        GameServer server = new GameServer(root + "stubs/Player/accounts.txt", root + "stubs/GameServer/replies.txt", string.Empty, log);
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
            Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
            Assert.True(Hands.Tap("DailyMission"));
            // Any mission name on screen means the panel's list has been filled.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: "), 100));
            // The tabs take taps from the panel's Start, the frame after it opens.
            Program.RunUntil(() => false, 2);
            job(server, log);
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }

    [Fact]
    public void DailyMissionsClaimAMissionAndAChestAndRenewAtTheDailyReset()
    {
        OpenDailyMissions((server, log) =>
        {
            string screen = Hands.Screen();
            Assert.Contains("label ActiveValue: 40\n", screen);
            // Level runner stands at 5/5, so it offers Claim, while the mission at 1/3 only offers
            // Go.
            Assert.Contains("label Name: Level runner\n  label Desc: Clear 5 levels today.\n  label Progress: 5/5\n  label Active: x20\n  label Count: x2000\n  label Count: x10\n  button Claim\n", screen);
            Assert.Contains("label Progress: 1/3\n  label Active: x20\n  label Count: x1000\n  button Go\n", screen);

            Assert.True(Hands.Tap("Claim"));
            // Claiming adds the mission's x20 activity, 40 + 20 = 60, and its Claim button
            // disappears.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label ActiveValue: 60\n"), 300));
            Assert.DoesNotContain("button Claim", Hands.Screen());
            // Box2 claims an activity chest, sent as ReqDailyMissionActiveRewardMessage; the wait
            // is for the reward result reply.
            Assert.True(Hands.Tap("Box2"));
            Assert.True(Program.RunUntil(() => log.ToString().Contains("reply ResRewardResultMessage"), 300));
            Assert.Contains("request ReqDailyMissionRewardMessage\n", log.ToString());
            Assert.Contains("request ReqDailyMissionActiveRewardMessage\n", log.ToString());

            server.Push("DailyReset");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label ActiveValue: 0\n"), 300));
            screen = Hands.Screen();
            Assert.Contains("label Progress: 0/5\n", screen);
            Assert.DoesNotContain("button Received", screen);
        });
    }

    [Fact]
    public void AchievementsClaimAFinishedOneAndTheNextTierShows()
    {
        OpenDailyMissions((server, log) =>
        {
            Assert.True(Hands.Tap("AchievementTab"));
            // The tab fills its list on a following frame, so two frames run before the screen is
            // read.
            Program.RunUntil(() => false, 2);
            string screen = Hands.Screen();
            Assert.Contains("label Name: Explorer I\n  label Desc: Clear 10 levels.\n  label Progress: 10/10\n  label Count: x50\n  button Claim\n", screen);
            Assert.Contains("label Name: Arena newcomer\n", screen);
            // Only the first tier of the chain is listed before it is claimed.
            Assert.DoesNotContain("Explorer II", screen);

            Assert.True(Hands.Tap("Claim"));
            // The next tier keeps the 10 levels already cleared, so it starts at 10/30, while the
            // claimed tier stays listed as Received.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Explorer II\n  label Desc: Clear 30 levels.\n  label Progress: 10/30\n"), 300));
            Assert.Contains("label Progress: 10/10\n  label Count: x50\n  button Received\n", Hands.Screen());
            Assert.Contains("request ReqAchievementRewardMessage\n", log.ToString());

            // The unfinished one's way there leads to the arena, still locked.
            Assert.True(Hands.Tap("Go"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: This feature is not open yet."), 30));
        });
    }
}
