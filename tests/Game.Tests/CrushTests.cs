using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs H05 (crush) and H07 (recharge events): the game booted as the Player boots it, against the server stand-in with the sample replies, from
// the city to the job's panel.
public class CrushTests
{
    [Fact]
    public void CrushSwapScoresAndTheScoreExchangesForAReward()
    {
        StringWriter log = new ServerLog();
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, TextWriter.Synchronized(log));
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
            Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
            Assert.True(Hands.Tap("Crush"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Score: 30"), 100));
            Assert.Contains("label Rule: Swap two tiles to match three.", Hands.Screen());

            // 30 points are short of the first good's 50: refused before any request.
            Assert.True(Hands.Tap("BtnScore"));
            Assert.True(Hands.Tap("Row0/Exchange"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Not enough million points."), 100));
            Assert.True(Hands.Tap("YesButton"));
            Assert.True(Hands.Tap("Score/BtnBack"));

            // A tile aslant below the second is no neighbour of it: the second is picked anew, then swapped with the first.
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 9));
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 1));
            Assert.True(Hands.Tap("Tiles/CrushItem(Clone)", 0));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Score: 60"), 3000));
            Assert.Contains("label Steps: 4", Hands.Screen());
            Assert.Single(Regex.Matches(log.ToString(), "request ReqSwapMessage"));

            Assert.True(Hands.Tap("BtnScore"));
            Assert.True(Hands.Tap("Row0/Exchange"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel RewardPanel"), 3000));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Times: 1/1"), 100));
            Assert.Contains("label Score: 10", Hands.Screen());
            Assert.Contains("request ReqPopExchangeMessage", log.ToString());
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }

    [Fact]
    public void RechargeRankShowsTodaysAndTheEventsRanksAndRewards()
    {
        StringWriter log = new ServerLog();
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, TextWriter.Synchronized(log));
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
            Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
            Assert.True(Hands.Tap("RechargeRank"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label MyRank: Today you rank 4: 50 more to charge to climb."), 3000));
            string screen = Hands.Screen();
            Assert.Contains("label Label: Recharge ranking", screen);
            Assert.Contains("label Name: Bob\n  label Count: x3", screen.Replace("\r", ""));
            Assert.Contains("request ReqRechargeRankListMessage", log.ToString());

            Assert.True(Hands.Tap("BtnAll"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label MyRank: Charge 200 more to rank."), 100));
            Assert.Contains("label Name: Dave\n  label Count: x10", Hands.Screen().Replace("\r", ""));
            Assert.True(Hands.Tap("BtnRankList"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Rank: 2\n  label Name: Dave"), 100));
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }

    static string Root([CallerFilePath] string file = null) { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../..")); }
}
