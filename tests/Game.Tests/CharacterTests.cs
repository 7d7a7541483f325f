using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// C01 Characters and C02 Equipment, run from the city as their user runs them (stubs/Player/scripts/C01.txt, C02.txt).
public class CharacterTests
{
    [Fact]
    public void CharacterStageUpShowsNewAttributesAndLockedOneNeedsItsPieces()
    {
        Run((server, log) =>
        {
            string screen = Tap("Character", "label Name: Ichiro Lv.5");
            // HP 1050 and the soul skeleton's 200 (C09)
            Assert.Contains("label Hp: HP 1250", screen);
            // Each stage's skills: stage 1 has his slot 1's, stage 2 (the next) those of slots 1 to 3; an icon previews its skill.
            Assert.Contains("label Stage: Stage 1\n  label Growth: Growth x0.01\n  button SkillIcon0\n  label Stage: Stage 2\n  label Growth: Growth x0.02\n  button SkillIcon0\n  button SkillIcon1\n  button SkillIcon2\n", screen);
            Tap("SkillIcon1", "label Name: Rising Slash (stage 2)\n");
            Assert.True(Hands.Tap("BtnNext"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel SkillPreviewPanel"), 100));

            screen = Tap("BtnRankUp", "panel StageUpAttributePanel");
            Assert.Contains("request ReqCharacterStageUpMessage", log.ToString());
            Assert.Contains("label CurStage: Stage 2", screen);
            Assert.Contains("label CurHp: HP 1300", screen);

            // The stage-up's skills previewed (SkillTests steps through them), then the panel again.
            Tap("Attributes", "panel SkillPreviewPanel");
            Assert.True(Hands.Tap("BtnNext") && Hands.Tap("BtnNext"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel SkillPreviewPanel"), 100));

            // Stage 2 needs 5 of item 3001; the player has 2.
            Tap("BtnRankUp", "label Tips: Not enough materials to raise the stage.");
            Tap("YesButton", "label Name: Ichiro Lv.5");

            // Hana's own stages, from her stage 0 (the stage rows of characters 3 to 5).
            screen = Tap("Grid/1", "label Name: Hana Lv.5");
            Assert.Contains("label Stage: Stage 0\n  label Growth: Growth x0\n  label Stage: Stage 1\n", screen);
            // Her stage-up raises her own stage.
            Tap("BtnRankUp", "label PreStage: Stage 0\n  label CurStage: Stage 1\n");
            Hands.Tap("Attributes");

            screen = Tap("Grid/4", "label Name: Kaito Lv.5");
            Assert.Contains("label Count: 3/10", screen);
            Assert.Contains("button BtnUnlock (off)", screen);

            Tap("Grid/3", "button BtnUnlock\n");
            Tap("BtnUnlock", "label Hp: HP 1040");
            Assert.Contains("request ReqUnLockCharacterMessage", log.ToString());
        });
    }

    [Fact]
    public void EquipmentUpgradesBreaksThroughAndThenLacksGold()
    {
        Run((server, log) =>
        {
            Tap("Character", "label Name: Ichiro Lv.5");
            Tap("EquipToggle", "button BtnEquipUpgrade");
            string screen = Tap("BtnEquipUpgrade", "panel EquipEnhancePanel");
            Assert.Contains("label Level: Lv.1", screen);
            Assert.Contains("label Attr0: Attack 23 (+3)", screen);

            Tap("BtnUpgrade", "label Level: Lv.2");
            Tap("BtnUpgrade", "label Text: Break through");
            screen = Tap("BtnUpgrade", "label Name: Steel Sword");
            Assert.Contains("label Level: Lv.4", screen);
            Assert.Contains("label Attr0: Attack 45 (+4)", screen);
            Assert.Equal(3, log.ToString().Split("request ReqEquipLevelUpMessage").Length - 1);

            Tap("BtnUpgrade", "label Tips: Not enough gold. Exchange souls for gold?");

            // Hana's equipment tab opens her own weapon.
            Tap("NoButton", "button BtnMain");
            Tap("BtnMain", "button Character");
            Tap("Character", "label Name: Ichiro Lv.5");
            Tap("Grid/1", "label Name: Hana Lv.5");
            Tap("EquipToggle", "button BtnEquipUpgrade");
            screen = Tap("BtnEquipUpgrade", "panel EquipEnhancePanel");
            Assert.Contains("label Name: Oak Staff\n  label Level: Lv.1\n", screen);
        });
    }
}
