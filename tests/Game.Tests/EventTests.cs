using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs B18 (events hub) and B19 (quiz): the game booted as the Player boots it, against the server stand-in with the
// sample replies, from the city.
public class EventTests
{
    [Fact]
    public void EventTabsClaimATaskExchangeShowTheRankingSendAGiftCodeAndClaimASpecialEventsGoal()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToCity(TextWriter.Synchronized(log));
        try
        {
            Hands.Tap("Camp");
            Assert.True(Shows("label Name: Log in 3 days\n  label Desc: Log in on 3 days of the festival.\n  label Progress: 3/3\n  label Times: Claimed 0/1\n  label Count: x5\n  button BtnClaim\n"));
            Assert.Contains("label Progress: 3/7\n  label Times: Claimed 0/1\n  label Count: x5\n  button BtnClaim (off)\n", Hands.Screen());
            Hands.Tap("Row1/BtnClaim");
            Hands.Tap("Row/BtnClaim");
            Assert.True(Shows("label Times: Claimed 1/1\n  label Count: x5\n  button BtnClaim (off)\n  label State: Claimed\n"));
            Assert.Contains("panel RewardPanel", Hands.Screen());
            Assert.Single(Regex.Matches(log.ToString(), "request ReqCampRewardMessage"));

            Hands.Tap("BtnOk");
            Hands.Tap("Sub2");
            Assert.True(Shows("label Left: Purchases left: unlimited\n  button BtnExchange\n"));
            Assert.Contains("label Count: 3/5\n  label Count: x1\n  label Left: Exchanges left: 1\n  button BtnExchange (off)\n", Hands.Screen());
            Hands.Tap("Row/BtnExchange");
            Assert.True(Shows("label Tips: Spend 50 souls on this exchange?\n"));
            Hands.Tap("YesButton");
            Assert.True(Program.RunUntil(() => Regex.Matches(log.ToString(), "request ReqCampRewardMessage").Count == 2, 300));
            Assert.True(Shows("panel RewardPanel"));

            Hands.Tap("BtnOk");
            Hands.Tap("Tab2");
            Assert.True(Shows("label Rank: 3\n  label Player: Hero\n  label Value: 1200\n  label SelfRank: My rank: 3\n"));
            Assert.Contains("label Condition: Power 1000 or more\n", Hands.Screen());

            Hands.Tap("BtnCDKey");
            Hands.Tap("BtnSend");
            Hands.Type("Input", "SPRING2025");
            Hands.Tap("BtnSend");
            Assert.True(Shows("label Tips: Gift code redeemed: the rewards are in your mail.\n"));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqExchangeCodeRewardMessage"));

            // The special events' hub likewise.
            Hands.Tap("YesButton");
            Hands.Tap("BtnCancel");
            Hands.Tap("BtnClose");
            Assert.True(Shows("button CampSpecil"));
            Hands.Tap("CampSpecil");
            Assert.True(Shows("label Name: Power 1000\n  label Desc: Raise the team's power to 1000.\n  label Progress: 1000/1000\n"));
            Hands.Tap("Row/BtnClaim");
            Assert.True(Shows("label Times: Claimed 1/1\n  label Count: x2000\n  button BtnClaim (off)\n  label State: Claimed\n"));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqCampRewardExtendMessage"));
        }
        finally { Stop(server); }
    }

    [Fact]
    public void QuizTakesOneAnswerARoundShowsItsResultAndEnds()
    {
        StringWriter log = new ServerLog();
        GameServer server = ToCity(TextWriter.Synchronized(log));
        try
        {
            Hands.Tap("FunAsk");
            Assert.True(Shows("label Online: 128\n  label Score: 0\n  label Text: Which flower blooms first in spring?\n  label TimeTips: Pick an answer:"));
            Hands.Tap("AnswerB");
            Assert.True(Shows("label Score: 1\n"));
            Assert.Contains("label Text: Plum blossom\n  label Percent: 60%\n", Hands.Screen());
            // The round's answer is given: another is not sent.
            Hands.Tap("AnswerC");
            Program.RunUntil(() => false, 10);
            Assert.Single(Regex.Matches(log.ToString(), "request ReqSeletcSujectMessage"));

            server.Push("FunAskOver");
            Assert.True(Shows("label Online: Over\n  label Score: 1\n  label Correct: Correct answers: 1\n  label Rank: You did better than 75% of the players\n"));
            Assert.DoesNotContain("button AnswerB", Hands.Screen());
        }
        finally { Stop(server); }
    }

    static GameServer ToCity(TextWriter log)
    {
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, log);
        server.Start(0, 0);
        Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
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
    }

    static string Root([CallerFilePath] string file = null) { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../..")); }
}
