using System.Text.RegularExpressions;
using Xunit;
using static Sample;

// Job G06 (red packets): the game booted as the Player boots it, in the guild the sample's creation brings (with Aki's
// bag to grab and a send left of each bag type).
public class RedPacketTests
{
    [Fact]
    public void MemberGivesAGoldBagAndGrabsAnothers()
    {
        GuildBuildingTests.RunInGuild((server, log) =>
        {
            Assert.True(Hands.Tap("Gang"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button FunctionsBtn"), 3000));
            Assert.True(Hands.Tap("FunctionsBtn"));
            Tap("BagBtn", "label Receive: 10 shares to grab, open for 24 hours");
            Assert.Contains("label Cost: Cost: 100", Hands.Screen());
            Assert.Contains("label Vip: Needs VIP 3", Hands.Screen());
            // The energy bag needs VIP 3: the tip, and nothing is sent.
            Tap("Give/1/SendBtn", "label Tips: Your VIP level is not high enough.");
            Assert.True(Hands.Tap("YesButton"));
            Tap("Give/0/SendBtn", "label Tips: Give this bag for 100 souls?");
            Tap("YesButton", "label Top: You gave a bag and received:");
            Assert.Single(Regex.Matches(log.ToString(), "request ReqGiveGangBagMessage"));
            // Closing the reward shows the others' bags: Aki's, then the player's new one.
            Tap("CloseBtn", "label Name: Aki's bag");
            Assert.Contains("label Progress: Grabbed 3/10", Hands.Screen());
            Assert.Contains("label Times: Sends left: 1", Hands.Screen());
            Assert.Single(Regex.Matches(Hands.Screen(), "button SendBtn"));
            Assert.True(Hands.Tap("GetBtn"));
            Assert.True(Shows("label Num: x120"));
            Assert.True(Shows("label Progress: Grabbed 4/10"));
            Assert.Contains("label Label: Details", Hands.Screen());
            Assert.True(Hands.Tap("CloseBtn"));
            // Aki's grabbed bag sorts after the player's own: its details.
            Assert.True(Hands.Tap("GetBtn", 1));
            Assert.True(Shows("label Player: Player: Hero"));
            Assert.Contains("label Gold: 120", Hands.Screen());
        });
    }

    // The event red packets (HongBao, the sample's event 531 of type 20004): Aki's opened, the records, a late grab's tip.
    [Fact]
    public void EventPacketOpensToItsDetailAndTheRecordsList()
    {
        Run((server, log) =>
        {
            // Grabs are left and Aki's packet is open: the city's entrance shows its red dot.
            Assert.True(Shows("button HongBao\n  dot HongBao\n"));
            string screen = Tap("HongBao", "label Times: 3/5");
            Assert.Contains("label Sender: Aki\n  label Open: Open", screen);
            Assert.Contains("label Sender: Ren\n  label AllTaken: All taken", screen);
            screen = Tap("OpenBtn", "label Got: x150");
            Assert.Contains("label GoldLeft: 450/1000\n  label SharesLeft: 5/10", screen);
            Assert.Contains("label Name: Ren\n  label Gold: 200\n  label Best: Best luck", screen);
            Assert.Contains("label Name: Hero\n  label Gold: 150", screen);
            Assert.Contains("label Times: 2/5", screen);
            Assert.True(Hands.Tap("DetailClose"));
            Tap("RecordBtn", "label Count: Red packets sent: 1");
            screen = Tap("ReceivedTab", "label Count: Red packets received: 2");
            Assert.Contains("label Gold: 450", screen);
            Assert.Contains("label Sender: Mei\n  label Gold: 800", screen);
            Assert.Contains("label Name: New Year packets", screen);
            Assert.Contains("request ReqOpenRedPacketRecordMessage", log.ToString());
            // Another took Ren's last share first: the server's answer is its tip.
            server.Push("RedPacketEmpty");
            Assert.True(Shows("label Tips: Too late: this red packet is empty."));
        });
    }
}
