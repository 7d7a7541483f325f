/*
 * Two tests cover the girls' assist skills and the growth features: the growth card's purchase and
 * tiered claims, and exceeding a character's growth level. Both run inside Run from the city. They
 * use Sample's Tap(name, expected), which taps a control and returns the screen that the asserts
 * then search. The growth test also registers a reply keyed "GrowthCardTier10" and pushes it
 * later, standing for the server answering a claim while the panel stays open.
 */
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// C05 Assists and C06 Growth, run from the city as their user runs them (stubs/Player/scripts/C05.txt, C06.txt).
public class GrowthTests
{
    [Fact]
    public void AGirlsAssistSkillPutInUseTakesTheOtherOut()
    {
        Run((server, log) =>
        {
            Tap("Girls", "button AssistSkill");
            string screen = Tap("AssistSkill", "label Name: Healing Song");
            // In use means the skill's button is off. The second skill shows as unlocked with its
            // button on, and a third stays locked.
            Assert.Contains("label Next: Lv.2 heals 20 % of the HP.\n  button BtnNextPreview\n  label Condition: Meet these girls for Lv.2\n"
                + "  label Label: In use\n  button BtnUse (off)\n  label Name: Guard Chant\n  label State: Unlocked\n"
                + "  label Desc: Raises the defense for 10 s.\n  button BtnUse\n", screen);
            Assert.Contains("label Name: Battle Cry\n  label State: Locked\n", screen);
            // Using the second skill moves "In use" onto it and turns its button off.
            screen = Tap("Skill(Clone)/BtnUse", "label Desc: Raises the defense for 10 s.\n  label Label: In use\n  button BtnUse (off)\n");
            Assert.Contains("request ReqGirlEnableAssistSkillMessage", log.ToString());
            // The first skill is no longer in use, so its button comes back on.
            Assert.Contains("label Condition: Meet these girls for Lv.2\n  button BtnUse\n", screen);
            Tap("BtnBack", "button AssistSkill");
        });
    }

    [Fact]
    public void TheGrowthCardIsBoughtAndClaimsItsTierAndTheGrowthLevelIsExceededOnceWithItsStone()
    {
        Run("GrowthCardTier10 ResUseGrowthCardMessage CardId=301 UsedValue=10\n", (server, log) =>
        {
            string screen = Tap("GrowthCardMgr", "label Name: Growth card");
            // The card is worth 600 souls in total, paid out in tiers as the player levels.
            Assert.Contains("label Description: Buy it and claim 600 souls as you level up.\n", screen);
            Tap("BtnPurchase", "label Tips: Buy the growth card with 1 Growth card voucher?");
            Tap("YesButton", "label Tips: Growth card bought.");
            Assert.Contains("request ReqBuySoulItemMessage", log.ToString());
            Tap("YesButton", "label Label: Claim");
            // The first claim takes the level-5 tier of 100, which leaves 600 − 100 = 500 to
            // claim.
            screen = Tap("BtnPurchase", "label Got: Claimed: 100 souls");
            Assert.Contains("request ReqUseGrowthCardMessage", log.ToString());
            Assert.Contains("label Description: 500 souls still to claim.\n", screen);
            Assert.Contains("label Description: Level 5: claimed\n", screen);
            // No tier past level 5 is reached yet, so claiming only shows a tip.
            Tap("BtnPurchase", "label Tips: The next reward needs a higher level.");
            Tap("YesButton", "label Label: Claim");
            // The next claim's answer (level 10's tier of 200) while the panel stays open adds that tier only.
            server.Push("GrowthCardTier10");
            // A fixed run of 120 lets the pushed answer arrive. Its level-10 tier of 200 raises
            // the claimed total from 100 to 300.
            Program.RunUntil(() => false, 120);
            Assert.Contains("label Got: Claimed: 300 souls\n", Hands.Screen());
            Tap("BtnClose", "button ExceedGrowth");

            Tap("ExceedGrowth", "label Name: Ichiro Lv.5");
            screen = Tap("GrowthLevelToggle", "label CurBase: Growth 0.01");
            // The next stage raises base growth from 0.01 to 0.012, and its one required stone is
            // owned (1/1).
            Assert.Contains("label NextBase: Growth 0.012\n  label NextEquip: Growth 0.132\n  label Condition: Needs stage 1 and the weapon at Lv.1.\n"
                + "  label Count: 1/1\n  button BtnExceed\n", screen);
            Tap("BtnExceed", "label Tips: Exceed the growth level with these items?");
            screen = Tap("YesButton", "label CurStage: Growth II");
            Assert.Contains("request ReqUpCharacterGrowthLevelMessage", log.ToString());
            Assert.Contains("label PreGrowth: 0.01\n  label CurGrowth: 0.012\n", screen);
            // The next stage needs 2 stones and none are left. The wait allows up to 20000 for the
            // panel to show 0/2.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Count: 0/2"), 20000));
            // With no stones, a second exceed is refused with a tip.
            Tap("BtnExceed", "label Tips: Not enough growth stones.");
        });
    }
}
