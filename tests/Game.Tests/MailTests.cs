/*
 * Runs the mail and sign-in panels from the city inside Sample.Run, which supplies the running
 * server and its request log, then taps their buttons. After each tap it checks both the screen
 * dump and which requests reached the server, counting them in the log by matching or splitting on
 * their message names.
 */
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs B10 (mail) and B13 (sign-in and login rewards): the game booted as the Player boots it, against the server
// stand-in with the sample replies, from the city.
public class MailTests
{
    [Fact]
    public void MailboxReadsTheNewestMailClaimsItsAttachmentAndThenAllOthersOnce()
    {
        Run((server, log) =>
        {
            Hands.Tap("Mail");
            // Opening the mailbox shows the newest mail at once, and the open itself sends
            // ReqReadMailMessage.
            Assert.True(Shows("label Content: Welcome to the city, Hero!\n"));
            string screen = Hands.Screen();
            Assert.Contains("label Title: Arena reward\n", screen);
            Assert.Contains("label Num: x500\n  label Count: x1\n  button BtnPick\n", screen);
            Assert.Contains("request ReqReadMailMessage", log.ToString());

            Hands.Tap("MailContent/Back/BtnPick");
            Assert.True(Shows("button BtnDel\n"));
            // Once the attachment is taken its amount line is gone and a delete button shows in
            // its place.
            Assert.DoesNotContain("label Num:", Hands.Screen());

            Hands.Tap("BtnGetAll");
            Assert.True(Shows("button BtnGetAll (off)\n"));
            // A button shown as off cannot be tapped, so Tap returns false and no second request
            // goes out; the regex below finds the get-all request exactly once.
            Assert.False(Hands.Tap("BtnGetAll"));
            Assert.Contains("request ReqGetMailAttachMessage\n", log.ToString());
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "request ReqGetAllMailAttachMessage\n"));
        });
    }

    [Fact]
    public void SigningTodayMarksItOnceAndALoginRewardClaimsOnce()
    {
        Run((server, log) =>
        {
            Hands.Tap("Sign");
            Assert.True(Shows("label SignCount: 6/28\n"));
            Assert.Contains("label Label: Day 6\n  label Count: x600\n  label Signed: \n  label Label: Day 7\n  label Count: x1\n  label Today: \n", Hands.Screen());
            // The month's character, and the make-up: 3 days missed, 50 souls each, not before today is signed.
            Assert.Contains("label CharName: Kaito\n", Hands.Screen());
            Assert.Contains("label Count: 3\n  label Cost: 50\n  label Own: 500\n  button BtnReplenish (off)\n", Hands.Screen());

            Hands.Tap("BtnSign");
            // Signing moves the count from 6/28 to 7/28 and turns the Day 7 entry from today's
            // into a signed one.
            Assert.True(Shows("label SignCount: 7/28\n"));
            Assert.Contains("label Label: Day 7\n  label Count: x1\n  label Signed: \n", Hands.Screen());
            Assert.Contains("button BtnSign (off)\n  label Label: Signed\n", Hands.Screen());
            Assert.False(Hands.Tap("BtnSign"));

            // Today signed, a missed day is made up for its souls (VIP 1's privilege), after the question.
            Tap("BtnReplenish", "button YesButton");
            // The make-up adds one more signed day, 8/28, and lowers the missed count from 3 to 2.
            Tap("YesButton", "label SignCount: 8/28\n");
            Assert.Contains("label Count: 2\n  label Cost: 50\n", Hands.Screen());
            // Split returns one more piece than there are matches: 3 pieces mean exactly 2
            // ReqSigninMessage requests, one for today and one for the make-up.
            Assert.Equal(3, log.ToString().Split("request ReqSigninMessage").Length);

            Hands.Tap("BtnClose");
            Program.RunUntil(() => Program.CityShown, 100);
            Hands.Tap("LoginReward");
            Assert.True(Shows("label Title: Second day's gift\n  label Count: x2000\n  label Count: x1\n  button Reward\n  label Label: Claim\n"));
            // The path 2/Reward taps the second day's claim; afterwards that row shows Rewarded
            // instead of the button, and the third day's 3/Reward cannot be tapped.
            Hands.Tap("2/Reward");
            Assert.True(Shows("label Title: Second day's gift\n  label Count: x2000\n  label Count: x1\n  label Rewarded: \n"));
            Assert.False(Hands.Tap("3/Reward"));
            Assert.Contains("request ReqSigninMessage", log.ToString());
            Assert.Contains("request ReqReceiveLoginRewardMessage", log.ToString());
        });
    }
}
