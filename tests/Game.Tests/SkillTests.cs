using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// C03 Skills and C04 Soul ability, run from the city as their user runs them (stubs/Player/scripts/C03.txt, C04.txt).
public class SkillTests
{
    [Fact]
    public void SkillPreviewPlaysEachSkillAgainUntilNextSkillPointsAreBoughtToTheCapASkillShowsItsTipAndSkill2CastsInAFight()
    {
        Run((server, log) =>
        {
            Tap("Character", "label Name: Ichiro Lv.5");
            // Kaito's skills, a row each (slots 1 to 3).
            string screen = Tap("Grid/4", "label Name: Whirlwind");
            Assert.Contains("label Name: Whirlwind\n  label Info: Spins, striking all around.\n  button BtnPreview\n  label Name: Piercing Thrust\n", screen);
            Assert.Contains("button BtnPreview\n  label Name: Spear Rain\n", screen);
            screen = Tap("BtnPreview", "panel SkillPreviewPanel");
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
            // Past the row's one skill the preview closes, back on the character panel, and the actor leaves.
            Assert.True(Hands.Tap("BtnNext"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel SkillPreviewPanel"), 100));
            Assert.True(Program.RunUntil(() => !kaito.gameObject.activeSelf, 30));

            // Ichiro's stage-up brings his skills of slots 2 and 3: its preview plays the first in its animator state
            // (Skill 2), BtnNext the second (Skill 3), and past the last it closes.
            Tap("Grid/0", "label Name: Ichiro Lv.5");
            Tap("BtnRankUp", "panel StageUpAttributePanel");
            Tap("Attributes", "label Name: Rising Slash (stage 2)\n  label Desc: Cuts upward through the enemies in front.\n  label Cd: Cooldown 10s\n  label Mp: Energy 30\n");
            Assert.True(Program.RunUntil(() => Object.FindObjectOfType<ActorAttackState>() != null, 3000));
            ActorAttackState ichiro = Object.FindObjectOfType<ActorAttackState>();
            Assert.StartsWith("Ichiro(Clone)", ichiro.name);
            Animator animator = ichiro.GetComponent<Animator>();
            Assert.True(Program.RunUntil(() => ichiro.CurSkillId == 10202 && animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Skill Attack.Skill 2"), 60));
            Tap("BtnNext", "label Name: Blade Storm (stage 2)");
            Assert.True(Program.RunUntil(() => ichiro.CurSkillId == 10302 && animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Skill Attack.Skill 3"), 120));
            Assert.True(Hands.Tap("BtnNext"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel SkillPreviewPanel"), 100));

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

            // In level 1-1's fight the HUD's Skill2 casts his slot-2 skill: its 30 energy spent, it strikes the slime.
            Tap("BtnMain", "button LevelChapter");
            ActorBasicState enemy = CombatTests.ToEnemy();
            List<string> hits = new List<string>();
            enemy.Attack.OnHurtEvent += () => hits.Add(enemy.Attack.AttackBlock.name);
            Assert.True(Shows("button Skill3\n"));
            Assert.True(Program.RunUntil(() => enemy.transform.position.x < 2f, 60));
            Assert.True(Hands.Tap("Skill2"));
            Assert.True(Program.RunUntil(() => hits.Contains("skill2"), 90));
            Assert.Contains("label Value: 70/100\n", Hands.Screen());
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

            // The upgrade of all with the privilege card held (the free card claimed first): the soul abilities that are
            // global buffs go up to their weapons' levels, for the gold and the point asked.
            Tap("BtnAllUp", "button BtnAllUp");
            server.Push("PrivilegeCard");
            Assert.True(Program.RunUntil(() => GameManager.Instance.MonthCardMgr.HasPrivilegeCard, 20000));
            Tap("BtnAllUp", "button YesButton");
            Tap("YesButton", "label Level: Lv.3");
            Assert.Contains("request ReqAllSoulAbilityUpgradeMessage", log.ToString());
        });
    }
}
