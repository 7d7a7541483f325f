using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs B16 (stamina and exchange) and B17 (retrieve): the game booted as the Player boots it, against the server
// stand-in with the sample replies, from the city.
public class StaminaTests
{
    [Fact]
    public void ReadyMealIsClaimedTheDayIsSignedInOnTheSignPageAndSoulsExchangeForGoldWithinTheDaysCount()
    {
        Run((server, log) =>
        {
            // The HUD binds its add buttons in Start, the frame after the city shows.
            Program.RunUntil(() => false, 2);
            Hands.Tap("Gold/Add");
            Assert.True(Shows("label Count:  x1600\n  label SoulCost:  x40\n  label Chance: Exchanges left today: 1\n"));
            Hands.Tap("BtnExchange");
            Assert.True(Shows("label Chance: Exchanges left today: 0\n"));
            Assert.Contains("label Gold: 11600\n  button Add\n  label Soul: 460\n", Hands.Screen());
            Hands.Tap("BtnExchange");
            Assert.True(Shows("label Tips: No exchanges left today. A higher VIP level gives more.\n"));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqSoulExchangeMessage"));

            // The fourth stamina exchange costs more souls than the player has.
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");
            Hands.Tap("Stamina/Add");
            Assert.True(Shows("label SoulCost:  x800\n"));
            Hands.Tap("BtnExchange");
            Assert.True(Shows("label Tips: Not enough souls. Recharge?\n"));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqSoulExchangeMessage"));

            Hands.Tap("NoButton");
            Hands.Tap("OnLineActivity");
            Assert.True(Shows("label Time: 12:00 - 14:00\n  label Cooked: Ready\n  button BtnReceive\n"));
            Assert.Contains("label Time: 21:00 - 23:00\n  label Cooking: Cooking\n", Hands.Screen());
            Assert.Single(Regex.Matches(Hands.Screen(), "button BtnReceive"));
            Hands.Tap("Meal2/BtnReceive");
            Assert.True(Shows("label Time: 12:00 - 14:00\n  label Eaten: Eaten\n"));
            Assert.DoesNotContain("button BtnReceive", Hands.Screen());
            Assert.Contains("request ReqReceiveStaminaMessage", log.ToString());

            // The sign-in page: the month's calendar; today signed, its button turns off; the close goes back to the city.
            Tap("SignTab", "label SignCount: 6/28\n");
            Tap("Sign/BtnSign", "label SignCount: 7/28\n");
            Assert.Contains("button BtnSign (off)\n  label Label: Signed\n", Hands.Screen());
            Assert.Contains("request ReqSigninMessage", log.ToString());
            Hands.Tap("BtnClose");
            Assert.True(Program.RunUntil(Hands.CityShown, 100));
        });
    }

    [Fact]
    public void AtVip2TheSixthStaminaExchangeAndItsRetrieveCostAsTheExchangeTablesLastRow()
    {
        // The test's push: VIP 2 (six stamina exchanges a day), five of them made today and five on 9 February; the
        // exchange table (exchangeConfig) has five rows.
        Run("Bought5 ResPlayerAttrChangeMessage AttrbuteId=12 AttrbuteValue=2\n"
            + "Bought5 ResExchangeInfoMessage ExchangeInfo={\"GoldTimes\":1,\"GoldTotalTimes\":2,\"HealthTimes\":5,\"HealthTotalTimes\":6}\n"
            + "Bought5 ResRetrieveInfoMessage RetrieveInfo=[{\"Time\":\"2-9\",\"HealthTimes\":1,\"Exp\":0,\"BuyTimes\":5}]\n", (server, log) =>
        {
            server.Push("Bought5");
            Program.RunUntil(() => false, 2);
            Hands.Tap("Stamina/Add");
            Assert.True(Shows("label SoulCost:  x1600\n  label Chance: Exchanges left today: 1\n"));
            Hands.Tap("BtnExchange");
            Assert.True(Shows("label Tips: Not enough souls. Recharge?\n"));
            Hands.Tap("NoButton");
            Hands.Tap("Retrieve");
            Assert.True(Shows("label Tips: 2/9: 1 missed stamina exchanges, 60 stamina each.\n  label Price: x1600\n"));
        });
    }

    [Fact]
    public void MissedStaminaIsBoughtBackAndExpBeyondTheSoulsIsRefused()
    {
        Run((server, log) =>
        {
            Hands.Tap("Retrieve");
            Assert.True(Shows("label Date: 2/9\n"));
            Assert.Contains("label Tips: 2/9: 2 missed stamina exchanges, 60 stamina each.\n  label Price: x100\n", Hands.Screen());
            Hands.Tap("Health/BtnBuy");
            Assert.True(Shows("label Tips: Spend 100 souls to retrieve the stamina?\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("label Tips: 2/9: 1 missed stamina exchanges, 60 stamina each.\n  label Price: x200\n"));
            Assert.Contains("request ReqBuyHealthMessage", log.ToString());

            Hands.Tap("ExpTab");
            Assert.True(Shows("label Price2: x600\n"));
            Hands.Tap("BtnBuy2");
            Assert.True(Shows("label Tips: Spend 600 souls to retrieve 1000 exp?\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("label Tips: Not enough souls. Recharge?\n"));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqBuyHealthMessage"));
        });
    }
}
