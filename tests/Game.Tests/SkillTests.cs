using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// C03 Skills and C04 Soul ability, run from the city as their user runs them (stubs/Player/scripts/C03.txt, C04.txt).
public class SkillTests
{
    [Fact]
    public void SkillPreviewPlaysItsSkillAgainUntilClosedSkillPointsAreBoughtToTheCapAndASkillShowsItsTip()
    {
        Run((server, log) =>
        {
            Tap("Character", "label Name: Ichiro Lv.5");
            Tap("Grid/4", "label Name: Whirlwind");
            string screen = Tap("BtnPreview", "panel SkillPreviewPanel");
            Assert.Contains("label Name: Whirlwind (stage 1)\n  label Desc: Spins, striking all around.\n  label Cd: Cooldown 8s\n  label Mp: Energy 20\n", screen);
            // Kaito's actor loads (the loading screen closes) and spawns to play the skill: his control FSM casts it and plays
            // its animator state to its end; a second later the preview plays it again.
            Assert.True(Program.RunUntil(() => Object.FindObjectOfType<ActorAttackState>() != null, 3000));
            ActorAttackState kaito = Object.FindObjectOfType<ActorAttackState>();
            Assert.StartsWith("Kaito(Clone)", kaito.name);
            Assert.DoesNotContain("LoadingResourcePanel", Hands.Screen());
            int played = 0;
            SceneSingleton<CharacterPreviewManager>.Instance.SkillFinishedEvent += () => played++;
            Assert.True(Program.RunUntil(() => kaito.CurSkillId == 30101, 30));
            Assert.True(Program.RunUntil(() => played == 1 && kaito.CurSkillId == 0, 60));
            Assert.True(Program.RunUntil(() => kaito.CurSkillId == 30101, 60));
            // Past its only skill the preview closes, back on the character panel, and the actor leaves.
            Assert.True(Hands.Tap("BtnNext"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel SkillPreviewPanel"), 100));
            Assert.True(Program.RunUntil(() => !kaito.gameObject.activeSelf, 30));

            Tap("Grid/0", "label Name: Ichiro Lv.5");
            Tap("SoulAbilityToggle", "label Count: Skill points 1/10");
            Tap("BtnAddPoint", "label Notice: Skill points: 1. Buy 5 for 50 souls?");
            Tap("BtnOk", "label Count: Skill points 6/10");
            Assert.Contains("request ReqBuySkillPointMessage", log.ToString());
            Tap("BtnOk", "label Tips: Your skill points are full.");
            Tap("YesButton", "label Notice: Skill points: 6.");
            Tap("BtnCancel", "label Count: Skill points 6/10");

            Tap("EquipToggle", "button BtnEquipUpgrade");
            Tap("BtnEquipUpgrade", "label Name: Unlocks Iron Will");
            screen = Tap("Skill", "panel SimpleSkillTipsPanel");
            Assert.Contains("label Name: Iron Will\n  label Desc: Raises the defense.\n", screen);
        });
    }

    [Fact]
    public void SoulAbilityUpgradesPastItsWeaponThenLacksPointsWhichRecover()
    {
        Run((server, log) =>
        {
            Tap("SoulAbility", "label Name: Ichiro Lv.5");
            string screen = Tap("SoulAbilityToggle", "label Name: Keen Eye");
            Assert.Contains("label Level: Lv.1\n  label Desc: Crit +1 %\n  label Weapon: The next level needs the weapon at Lv.2\n", screen);
            Assert.Contains("label Count: Skill points 1/10\n  label Next: Next point in 00:", screen);
            Tap("0/BtnUp", "label Tips: A soul ability can't pass its weapon: upgrade the weapon first.");
            Tap("YesButton", "label Name: Keen Eye");

            // The weapon to Lv.3, then back through the city.
            Tap("EquipToggle", "button BtnEquipUpgrade");
            Tap("BtnEquipUpgrade", "label Level: Lv.1");
            Tap("BtnUpgrade", "label Level: Lv.2");
            Tap("BtnUpgrade", "label Level: Lv.3");
            Tap("BtnMain", "button SoulAbility");
            Tap("SoulAbility", "label Name: Ichiro Lv.5");
            Tap("SoulAbilityToggle", "label Weapon: Weapon Lv.2 reached");

            screen = Tap("0/BtnUp", "label Level: Lv.2");
            Assert.Contains("request ReqSoulAbilityUpgradeMessage", log.ToString());
            Assert.Contains("label Desc: Crit +2 %\n  label Weapon: Weapon Lv.3 reached\n  button BtnUp\n  label Gold: 200\n", screen);
            Assert.Contains("label NextOnZero: No skill points; the next in 00:", screen);
            Tap("0/BtnUp", "label Notice: Skill points: 0. Buy 5 for 50 souls?");
            Tap("BtnCancel", "label NextOnZero: No skill points");

            // The recovery's last second passes: the game asks for the recovered point.
            server.Push("SkillPointRecover");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Count: Skill points 1/10"), 20000));
            Assert.Contains("request ReqPlayerSkillPointRecoverMessage", log.ToString());
        });
    }
}
