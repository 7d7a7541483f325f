using Xunit;
using static Sample;

// D02 Cooking, run from the city as its user runs it (stubs/Player/scripts/D02.txt).
public class CookingTests
{
    [Fact]
    public void DishesAreCookedWithTheirProgressAndEatenOrRefused()
    {
        Run((server, log) =>
        {
            string screen = Tap("Cook", "label Name: Rice ball\n  label Gold: x100\n  label Health: x10\n");
            Assert.Contains("label CookNum: Meals 2/", screen);
            // The hunger countdown runs.
            string hungry = HungryTime(screen);
            Assert.True(Program.RunUntil(() => HungryTime(Hands.Screen()) != hungry, 20000), hungry);
            Assert.Contains("label Exp: ", screen);
            Tap("BtnCook", "label Percent: ");
            Assert.Contains("request ReqCookFoodMessage", log.ToString());
            // The 3-star dish: three good steps, its reward raised by half.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button BtnEat\n"), 20000));
            screen = Hands.Screen();
            Assert.Contains("label Good: Good!\n  label Good: Good!\n  label Good: Good!\n  label Name: Rice ball\n  label Health: x15\n  label Gold: x150\n  label Exp: x30\n", screen);
            Tap("BtnEat", "label CookNum: Meals 1/");
            Assert.Contains("request ReqUseFoodMessage", log.ToString());
            // A dish above the cooking level is refused; one short of ingredients is cooked with souls once confirmed.
            Assert.True(Hands.Tap("FoodItem(Clone)", 2));
            Assert.True(Shows("label Name: Hot pot\n  label Gold: x300\n"));
            Tap("BtnCook", "label Tips: Cooking Lv.2 needed.");
            Tap("YesButton", "button BtnCook");
            Assert.True(Hands.Tap("FoodItem(Clone)", 0));
            Assert.True(Shows("label Name: Curry\n  label Gold: x200\n"));
            Tap("BtnCook", "label Tips: Not enough ingredients: cook with 30 souls?");
            Tap("YesButton", "label Text: Cooking...");
            Assert.True(Program.RunUntil(() => log.ToString().Split("request ReqCookFoodMessage").Length == 3, 20000));
            Tap("BtnEatSpecial", "Your power must reach 100 to eat it.");
            // Rin unlocked (C01) raises the power past 100: the special dish is eaten and its gold and energy show.
            Tap("YesButton", "button BtnEatSpecial");
            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Program.RunUntil(() => Program.CityShown, 3000));
            Tap("Character", "label Name: Ichiro Lv.5");
            Tap("Grid/3", "button BtnUnlock\n");
            Tap("BtnUnlock", "label Hp: HP 1040");
            Assert.True(Hands.Tap("BtnClose"));
            Assert.True(Program.RunUntil(() => Program.CityShown, 3000));
            Tap("Cook", "button BtnEatSpecial");
            Tap("BtnEatSpecial", "panel RewardPanel: RewardPanel(Clone)\n  button 2\n  label Count: x500\n  button 7\n  label Count: x30\n");
            Assert.Contains("request ReqEatSpecialFoodMessage", log.ToString());
            Assert.DoesNotContain("label Name: Royal feast", Hands.Screen());
        });
    }

    static string HungryTime(string screen)
    {
        int at = screen.IndexOf("label HungryTime: ");
        Assert.True(at >= 0);
        return screen.Substring(at, screen.IndexOf('\n', at) - at);
    }
}
