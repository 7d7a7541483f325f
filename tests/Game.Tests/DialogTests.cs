/*
 * Both tests drive the booted game as a player would and check each result in a text dump of the
 * screen. In that dump each control is an indented line such as "label Name: text", and a disabled
 * button shows as "button Name (off)". Hands.Tap, Type and Slide give the input, and Hands.Screen
 * returns the dump. Program.RunUntil keeps the game running until its condition holds or its
 * limit, the second argument, runs out, and its result tells which happened. The first test starts
 * and stops its own server through ToCity and Stop, and the second gives its job to Run, which
 * passes in the server and its log.
 */
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Sample;

// Jobs B03 (dialogs and tips) and B05 (settings, feedback, strategy guide): the game booted as the Player boots it,
// against the server stand-in with the sample replies, from the city.
public class DialogTests
{
    [Fact]
    public void B03_AClaimShowsItsRewardsWithTipsAHelpButtonItsHelpAnItemWhereItDropsAndTheAlertsNoAndYesEachDoTheirPart()
    {
        // The server writes "request X" and "reply X" lines into this log, and the asserts later
        // count them or check their order.
        StringWriter log = new ServerLog();
        // The try/finally below stops the server even when an assert fails, so a failed test does
        // not leave it running for the next one.
        GameServer server = ToCity(log);
        try
        {
            Hands.Tap("Mail");
            Assert.True(Shows("label Content: Welcome to the city, Hero!\n"));
            Hands.Tap("MailContent/Back/BtnPick");
            // The reward panel names each item's button by its id, followed by that item's count:
            // id 2 with x500, then id 1001 with x1, then the OK button.
            Assert.True(Shows("panel RewardPanel: RewardPanel(Clone)\n  button 2\n  label Count: x500\n  button 1001\n  label Count: x1\n  button BtnOk\n"));
            // Tapping a reward's icon opens its tip, which shows the item's name, its owned count
            // and its description.
            Hands.Tap("Items/2");
            Assert.True(Shows("label Name: Gold\n  label CountDes: Owned:\n  label Count: 10000\n  label Desc: Spent on upgrades, draws and the shops.\n"));
            // The tip is dismissed through its background before BtnOk on the reward panel is
            // tapped.
            Hands.Tap("Background");
            Hands.Tap("BtnOk");
            // With a limit of 10 the check only passes if the panel closes shortly after OK.
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel RewardPanel"), 10));
            Hands.Tap("BtnClose");

            Assert.True(Program.RunUntil(() => Program.CityShown, 100));
            Hands.Tap("Sign");
            Assert.True(Shows("button BtnHelp\n"));
            Hands.Tap("BtnHelp");
            Assert.True(Shows("panel HelpPanel: HelpPanel(Clone)\n  label Text: Sign in once a day to claim the day's reward.\\nA missed day can be made up for souls.\n"));
            Hands.Tap("BtnClose");
            // The first close shuts the help panel and the second shuts the sign-in panel, which
            // returns to the city.
            Hands.Tap("BtnClose");

            // The spring ticket's detailed tip lists where it drops; a locked level's link only tips, an open one pans to its chapter.
            Assert.True(Program.RunUntil(() => Program.CityShown, 100));
            Tap("HotSpring", "panel HotSpringPrePanel");
            Tap("Spa1/BtnChose", "button BtnAddTicket");
            string screen = Tap("BtnAddTicket", "panel ItemTipPanel");
            // The first drop row's button is the template "Link" (level 1-2, open), and the second
            // is "Link(Clone)" (level 2-1, marked locked), so the two are told apart by name.
            Assert.Contains("label Name: Spring ticket\n  label Count: 1\n  label Desc: A ticket for a bath in the spring.\n  button Link\n  label System: Chapter 1\n"
                + "  label Drop: Drops in Level 1-2\n  button Link(Clone)\n  label System: Chapter 2\n  label Drop: Drops in Level 2-1 (locked)\n", screen);
            // The condition is always false, so this simply runs the game for the full limit of 5,
            // the same fixed wait as Wait.
            Program.RunUntil(() => false, 5);
            Tap("Link(Clone)", "label Tips: This level is not open yet.");
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");
            Program.RunUntil(() => false, 5);
            // Once the alert and the tip are both closed, no tip panel may stay on screen, so the
            // reopening below starts from a fresh one.
            Assert.DoesNotContain("panel ItemTipPanel", Hands.Screen());
            // The tip is opened again to follow the open level's link this time.
            Hands.Tap("BtnAddTicket");
            // The open level's link goes straight to the battle gate: its chapter with its levels, the city's main panel closed.
            screen = Tap("Link", "panel LevelPanel: LevelPanel(Clone)\n  label ChapterName: Chapter 1   The Outskirts\n  button LevelItem(Clone)\n  label Name: Level 1-1\n");
            Assert.Contains("label Name: Level 1-2\n", screen);
            Assert.DoesNotContain("panel MainPanel", screen);
            // The input mask holds the taps while the city pans home, and goes once it is there.
            Hands.Tap("Home");
            // The mask has to appear within 5 while the camera pans, which proves taps are held
            // during the move.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("panel InputMaskPanel: InputMaskPanel(Clone)\n"), 5));
            Assert.True(Program.RunUntil(() => Hands.CityShown() && !Hands.Screen().Contains("panel InputMaskPanel"), 100));
            // A million wheel's prize shows its own tip.
            Tap("Million", "panel MillionPanel");
            // Slot 2's icon opens the special tip panel rather than the ordinary item tip.
            Tap("Wheel/Slots/2/Icon", "panel SpecialItemTipsPanel: SpecialItemTipsPanel(Clone)\n  button Background\n  label Name: Souls\n  label Desc: Spent on draws");
            Hands.Tap("Background");
            Hands.Tap("BtnBack");

            Assert.True(Program.RunUntil(() => Program.CityShown, 100));
            Hands.Tap("GameSetting");
            Assert.True(Shows("button LogoutButton\n"));
            Hands.Tap("LogoutButton");
            Assert.True(Shows("label Tips: Log out and return to the login screen?\n  button YesButton\n  label Label: OK\n  button NoButton\n  label Label: No\n"));
            Hands.Tap("NoButton");
            // A fixed wait of 10 gives a lingering alert or a scene change time to show before the
            // two checks below.
            Program.RunUntil(() => false, 10);
            Assert.DoesNotContain("panel AlertMessage", Hands.Screen());
            // After No the game must still be in the "Main" scene, and only Yes below leads to
            // "Login".
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Hands.Tap("LogoutButton");
            Assert.True(Shows("button NoButton\n"));
            Hands.Tap("YesButton");
            Assert.True(Program.RunUntil(() => SceneManager.GetActiveScene().name == "Login", 100));
        }
        finally { Stop(server); }
    }

    [Fact]
    public void B05_SettingsAreSentAndKeptFeedbackGoesOnceAndTheGuideShowsItsRowsAndALockedLinksTip()
    {
        // Run boots to the city, passes the server and its log to the job, and stops them when the
        // job ends.
        Run((server, log) =>
        {
            Hands.Tap("GameSetting");
            // Both volume sliders begin at 100%, and the first one is moved to half below.
            Assert.True(Shows("label Value: 100%\n  label Value: 100%\n"));
            Wait();
            // A value of 0.5 on the background slider is what later reads "50%" when the panel
            // opens again.
            Assert.True(Hands.Slide("BackgroundVolume", 0.5f));
            // Whether this toggle was sent is checked later through
            // ReqSyncPlayerControlModeMessage in the log.
            Hands.Tap("Gesture");
            Hands.Tap("SuggestButton");
            Wait();
            Hands.Type("SuggestInput", "The boss is too hard.");
            Hands.Tap("BtnSend");
            // Once the suggestion is sent, the send button turns off and shows a countdown.
            Assert.True(Shows("button BtnSend (off)\n  label CountDown: You can send again in "));
            // Tap returns false on the disabled button, which is how the test shows a second
            // suggestion cannot be sent.
            Assert.False(Hands.Tap("BtnSend"));
            // The GM's answer shows when the panel opens again.
            Assert.True(Program.RunUntil(() => log.ToString().Contains("reply ResGmSuggestToPlayerMessage"), 300));
            Wait();
            Hands.Tap("SuggestPanel/CloseButton");
            Hands.Tap("SuggestButton");
            Assert.True(Shows("label Notice: Thank you, we will look into it.\n"));
            Hands.Tap("SuggestPanel/CloseButton");
            Hands.Tap("CloseButton");
            Assert.True(Program.RunUntil(() => Program.CityShown, 100));
            Assert.Contains("request ReqSyncPlayerControlModeMessage", log.ToString());
            // The settings go at the start and, changed, as the panel closes.
            Assert.True(Program.RunUntil(() => log.ToString().LastIndexOf("request ReqPlayerSettingMessage") > log.ToString().IndexOf("request ReqPlayerSuggestToGMMessage"), 300));
            Hands.Tap("GameSetting");
            // Reopened, the background volume still reads 50% while the other slider stays at
            // 100%.
            Assert.True(Shows("label Value: 50%\n  label Value: 100%\n"));
            Hands.Tap("CloseButton");

            Assert.True(Program.RunUntil(() => Program.CityShown, 100));
            Hands.Tap("Strategy");
            Assert.True(Shows("label Title: Getting started\n"));
            Assert.Contains("label Question: How do I get more gold?\n", Hands.Screen());
            Assert.Contains("button 1\n  label Label: Go to the arena\n", Hands.Screen());
            // Links/1 is the guide's "Go to the arena" row, and that feature is locked, so only a
            // tip shows.
            Hands.Tap("Links/1");
            Assert.True(Shows("label Tips: This feature is not open yet."));
            Hands.Tap("YesButton");
            Hands.Tap("BtnFAQ");
            Hands.Tap("BtnSelect");
            // Choosing type 1 filters the FAQ to "Rewards", so the arena question from another
            // type must disappear.
            Hands.Tap("FAQSelect/Scroll/Grid/1");
            Assert.True(Shows("label TypeName: Rewards\n  button BtnSelect\n  label Question: How do I get more gold?\n"));
            Assert.DoesNotContain("When does the arena open?", Hands.Screen());
        });
    }

    // What the user takes to see the panel before tapping in it.
    static void Wait()
    {
        // The condition never holds, so every call waits the full limit of 5.
        Program.RunUntil(() => false, 5);
    }
}
