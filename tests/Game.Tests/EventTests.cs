using System.Text.RegularExpressions;
using Xunit;

// Jobs B18 (events hub) and B19 (quiz): the game booted as the Player boots it, against the server stand-in with the
// sample replies, from the city.
public class EventTests
{
    [Fact]
    public void EventTabsClaimATaskExchangeShowTheRankingSendAGiftCodeAndClaimASpecialEventsGoal()
    {
        Sample.Run((server, log) =>
        {
            Hands.Tap("Camp");
            // The first task is complete (3/3) and claimable, while the task at 3/7 shows its
            // claim button off.
            Assert.True(Sample.Shows("label Name: Log in 3 days\n  label Desc: Log in on 3 days of the festival.\n  label Progress: 3/3\n  label Times: Claimed 0/1\n  label Count: x5\n  button BtnClaim\n"));
            Assert.Contains("label Progress: 3/7\n  label Times: Claimed 0/1\n  label Count: x5\n  button BtnClaim (off)\n", Hands.Screen());
            // Row1's claim is tapped before Row's, yet the single-request check below shows only
            // one ReqCampRewardMessage is sent.
            Hands.Tap("Row1/BtnClaim");
            Hands.Tap("Row/BtnClaim");
            Assert.True(Sample.Shows("label Times: Claimed 1/1\n  label Count: x5\n  button BtnClaim (off)\n  label State: Claimed\n"));
            Assert.Contains("panel RewardPanel", Hands.Screen());
            Assert.Single(Regex.Matches(log.ToString(), "request ReqCampRewardMessage"));

            Hands.Tap("BtnOk");
            Hands.Tap("Sub2");
            Assert.True(Sample.Shows("label Left: Purchases left: unlimited\n  button BtnExchange\n"));
            // The exchange needing 3/5 items, with 1 exchange left, keeps its button off.
            Assert.Contains("label Count: 3/5\n  label Count: x1\n  label Left: Exchanges left: 1\n  button BtnExchange (off)\n", Hands.Screen());
            Hands.Tap("Row/BtnExchange");
            // An exchange that costs souls asks to confirm the cost of 50 first.
            Assert.True(Sample.Shows("label Tips: Spend 50 souls on this exchange?\n"));
            Hands.Tap("YesButton");
            // Exchanges send the same ReqCampRewardMessage as task claims, so the count goes from
            // 1 to 2.
            Assert.True(Program.RunUntil(() => Regex.Matches(log.ToString(), "request ReqCampRewardMessage").Count == 2, 300));
            Assert.True(Sample.Shows("panel RewardPanel: RewardPanel(Clone)\n  button 2\n  label Count: x8000\n"));

            Hands.Tap("BtnOk");
            Hands.Tap("Tab2");
            Assert.True(Sample.Shows("label Rank: 3\n  label Player: Hero\n  label Value: 1200\n  label SelfRank: My rank: 3\n"));
            Assert.Contains("label Condition: Power 1000 or more\n", Hands.Screen());

            Hands.Tap("BtnCDKey");
            // The first send happens with the input still empty, and since only one
            // ReqExchangeCodeRewardMessage is logged afterwards, an empty code sends nothing.
            Hands.Tap("BtnSend");
            Hands.Type("Input", "SPRING2025");
            Hands.Tap("BtnSend");
            Assert.True(Sample.Shows("label Tips: Gift code redeemed: the rewards are in your mail.\n"));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqExchangeCodeRewardMessage"));

            // The special events' hub likewise.
            Hands.Tap("YesButton");
            Hands.Tap("BtnCancel");
            Hands.Tap("BtnClose");
            // The hub closes back to the city, where the special events' button shows.
            Assert.True(Sample.Shows("button CampSpecil"));
            Hands.Tap("CampSpecil");
            Assert.True(Sample.Shows("label Name: Power 1000\n  label Desc: Raise the team's power to 1000.\n  label Progress: 1000/1000\n"));
            Hands.Tap("Row/BtnClaim");
            Assert.True(Sample.Shows("label Times: Claimed 1/1\n  label Count: x2000\n  button BtnClaim (off)\n  label State: Claimed\n"));
            // Special events claim through ReqCampRewardExtendMessage and not the hub's request.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqCampRewardExtendMessage"));
        });
    }

    [Fact]
    public void AnEventsEndTakesItsClaimableRewardsDotOffTheCity()
    {
        // The server ends the festival (its tasks and exchanges, "Log in 3 days" not yet claimed) while the city shows.
        Sample.Run("CampEnd ResDeleteCampMessage List=[101,102,201,202]\n", (server, log) =>
        {
            // Before the push, a dot line sits directly under the Camp button.
            Assert.Contains("button Camp\n  dot Camp\n", Hands.Screen());
            server.Push("CampEnd");
            // After the push, CampSpecil directly follows Camp, so the dot line is gone.
            Assert.True(Sample.Shows("button Camp\n  button CampSpecil\n"));
        });
    }

    [Fact]
    public void QuizTakesOneAnswerARoundShowsItsResultAndEndsAndItsBackOpensTheSpecialPlayMenu()
    {
        Sample.Run((server, log) =>
        {
            Hands.Tap("FunAsk");
            Assert.True(Sample.Shows("label Online: 128\n  label Score: 0\n  label Text: Which flower blooms first in spring?\n  label TimeTips: Pick an answer:"));
            // Answer B is the correct one here: the score goes from 0 to 1, and the answer's share
            // of 60% shows.
            Hands.Tap("AnswerB");
            Assert.True(Sample.Shows("label Score: 1\n"));
            Assert.Contains("label Text: Plum blossom\n  label Percent: 60%\n", Hands.Screen());
            // The round's answer is given: another is not sent.
            Hands.Tap("AnswerC");
            Program.RunUntil(() => false, 10);
            // Exactly one answer request in the log proves the tap on C after B was dropped.
            Assert.Single(Regex.Matches(log.ToString(), "request ReqSeletcSujectMessage"));

            // The "FunAskOver" reply ends the quiz, and afterwards the answer buttons disappear.
            server.Push("FunAskOver");
            Assert.True(Sample.Shows("label Online: Over\n  label Score: 1\n  label Correct: Correct answers: 1\n  label Rank: You did better than 75% of the players\n"));
            Assert.DoesNotContain("button AnswerB", Hands.Screen());

            // Back: the special play menu; a locked mode tells what unlocks it, the quiz's go opens it again.
            Sample.Tap("BtnBack", "panel EventMenuPanel");
            // A locked mode shows its unlock level as a tip and offers no BtnGo.
            Sample.Tap("Arena", "label Tips: The arena opens at level 10.\n");
            Assert.DoesNotContain("button BtnGo", Hands.Screen());
            Hands.Tap("FunAsk");
            Sample.Tap("BtnGo", "panel FunAskPanel");
        });
    }
}
