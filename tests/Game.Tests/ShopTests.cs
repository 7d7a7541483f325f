using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs H01 (shops) and H03 (lottery): the game booted as the Player boots it, against the server stand-in with the
// sample replies, from the city to the job's panel.
public class ShopTests
{
    // The test's push: a sale (camps of the shop and lottery discounts, 8000 ten-thousandths) for the dandelion shop and
    // the ten gold draw.
    const string Sale = "Sale ResReceiveCampMessage InfoList=[{\"Id\":901,\"Type\":106,\"MainGroup\":90,\"SubGroup\":1,\"Generalize\":2,"
        + "\"SystenParam\":\"[{\\\"condition\\\":1,\\\"value\\\":8000}]\",\"StartTime\":1739145600,\"OverTime\":1893456000},{\"Id\":902,"
        + "\"Type\":107,\"MainGroup\":91,\"SubGroup\":1,\"Generalize\":2,\"SystenParam\":\"[{\\\"condition\\\":1,\\\"value\\\":8000}]\","
        + "\"StartTime\":1739145600,\"OverTime\":1893456000}]\n";

    [Fact]
    public void ShopRefreshesBuysARefreshCardAndRefusesWhatGoldCannotPay()
    {
        Run(Sale + "Vip2 ResPlayerAttrChangeMessage AttrbuteId=12 AttrbuteValue=2\n", (server, log) =>
        {
            int shopInfos = 0;
            MessageEvent.MessageDelegate counted = msg => shopInfos++;
            Singleton<UnityNetWork>.Instance.Protocol.OnResShopInfoMessage += counted;
            Assert.True(Hands.Tap("AllShop"));
            // Opening asks once, its dandelion tab once more: two replies each (the dandelion and the guild shop).
            Assert.True(Program.RunUntil(() => shopInfos == 4, 3000));
            Assert.Contains("label Name: Golden chest", Hands.Screen());
            Assert.DoesNotContain("ArenaTab", Hands.Screen());

            Assert.True(Hands.Tap("BtnFreeRefresh"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Shop refresh card"), 3000));
            Assert.Contains("label CardNum:  x0", Hands.Screen());
            // Neither a free refresh nor a card, and the soul refresh is VIP 2's: the dandelion shop's refusal.
            Tap("BtnRefresh", "label Tips: You have no shop refresh card.");
            Hands.Tap("YesButton");
            Assert.True(Hands.Tap("Goods/0"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Label: Buy (5 left)"), 100));
            Assert.True(Hands.Tap("BtnBuy"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Label: Buy (4 left)"), 3000));
            Assert.Contains("label Gold: 9800", Hands.Screen());
            Assert.Contains("label CardNum:  x1", Hands.Screen());

            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Hands.Tap("Goods/2"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Cost:  x20000"), 100));
            Assert.True(Hands.Tap("BtnBuy"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Not enough gold. Exchange souls for gold?"), 100));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqShopBuyMessage"));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqShopRefreshMessage"));
            // At VIP 2 the refresh goes (a card or souls).
            Hands.Tap("NoButton");
            server.Push("Vip2");
            Assert.True(Program.RunUntil(() => GameManager.Instance.Shop.GetShopInfo(ShopType.PuyuanShop).IsEnableSoulRefresh, 3000));
            Assert.True(Hands.Tap("BtnRefresh"));
            Assert.True(Program.RunUntil(() => Regex.Matches(log.ToString(), "request ReqShopRefreshMessage").Count == 2, 3000));

            // On sale, the shop asked again shows its discount.
            Hands.Tap("BtnClose");
            server.Push("Sale");
            Assert.True(Program.RunUntil(() => GameManager.Instance.CampMgr.GetOpenedSystemParam(CampType.ShopDiscount, 1) == 8000, 5000));
            Tap("GangTab", "label Name: Guild banner");
            Tap("PuyuanTab", "label Text: 8/10 of the price\n");
        });
    }

    [Fact]
    public void LotteryTenGoldDrawShowsTheRewardsAndIsRefusedWithoutTheGold()
    {
        Run(Sale, (server, log) =>
        {
            Assert.True(Hands.Tap("Lottery"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Cost: x9000"), 100));
            Assert.Contains("label FreeCount: 5/5", Hands.Screen());

            Assert.True(Hands.Tap("BtnGoldTen"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button BtnAgain\n"), 3000));
            string screen = Hands.Screen();
            Assert.Contains("label Title: You drew ten times", screen);
            // The rewards come in a shuffled order.
            Assert.Contains("label Count: x5", screen);
            Assert.Contains("label Count: x2", screen);
            Assert.Contains("label FreeCount: Free in 00:10:00", screen);
            Assert.Contains("request ReqStartLotteryMessage", log.ToString());

            // The reply left 1000 gold: a second ten draw is refused before any request.
            Assert.True(Hands.Tap("BtnBack"));
            Assert.True(Hands.Tap("BtnGoldTen"));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Not enough gold. Exchange souls for gold?"), 100));
            Assert.Single(Regex.Matches(log.ToString(), "request ReqStartLotteryMessage"));

            // On sale, the lottery opened again shows the ten gold draw's discount.
            Hands.Tap("NoButton");
            server.Push("Sale");
            Assert.True(Program.RunUntil(() => GameManager.Instance.Lottery.GoldTenDiscountNum == 8000, 5000));
            Hands.Tap("BtnBack");
            Tap("Lottery", "label Discount: 8/10 of the price\n");
        });
    }
}
