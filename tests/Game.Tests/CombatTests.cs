using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs E06 (level objects), E03 (actors, skills, buffs), E05 (HUD) and E04 (enemy FSMs): the game booted as the Player
// boots it, against the server stand-in with the sample replies, into story level 1-1, whose two areas' spawner groups send
// one enemy wave (monster 9101) after the other, which the character's attacks and skill and his passive skill (301: every
// 3 s a damage-over-time buff 501 on all enemies) wear down; the enemy comes at the character and strikes him.
public class CombatTests
{
    [Fact]
    public void LevelOnesFirstWaveClearedOpensItsZoneAndWalkingIntoTheNextAreaBringsTheSecondWhoseClearingWins()
    {
        Run((server, log) =>
        {
            ActorBasicState enemy = ToEnemy();
            Assert.Equal(300f, enemy.MaxHealth);
            Transform first = GameObject.Find("BattleZone1").transform, second = GameObject.Find("BattleZone2").transform;
            Assert.True(first.GetChild(0).gameObject.activeSelf);
            Assert.False(second.GetChild(0).gameObject.activeSelf);

            // The character's attacks clear the first wave: its zone's walls open.
            LevelManager level = Singleton<LevelManager>.Instance;
            Assert.True(Hands.Press("Attack"));
            Assert.True(Program.RunUntil(() => level.EnemyList.Count == 0, 600));
            Assert.True(Hands.Release("Attack"));
            Assert.True(Program.RunUntil(() => !first.GetChild(0).gameObject.activeSelf, 10));

            // Walking right, he comes into the next area: its zone closes around him and its wave comes (x 12).
            Assert.True(Hands.Press("Move", new Vector3(30f, 0f, 0f)));
            Assert.True(Program.RunUntil(() => level.EnemyList.Count == 1, 300));
            Assert.True(Hands.Release("Move"));
            Assert.InRange(level.MainPlayer.transform.position.x, 6f, 8f);
            Assert.Equal(12f, level.EnemyList[0].transform.position.x);
            Assert.True(second.GetChild(0).gameObject.activeSelf);

            // The second wave cleared wins the level.
            Assert.True(Hands.Press("Attack"));
            Assert.True(Program.RunUntil(() => Hands.Screen().StartsWith("panel SettlementPanel"), 900));
            Assert.Contains("button NextLevel\n", Hands.Screen());
            Assert.Contains("request ReqEndBattleMessage", log.ToString());
        });
    }

    [Fact]
    public void TheCharactersAttackAndSkillHitTheSlimeByTheDamageRuleTheSkillSpendsEnergyAndCoolsDown()
    {
        Run((server, log) =>
        {
            ActorBasicState enemy = ToEnemy();
            // Each hit as its attack block names it, with the HP it took (attack 100 on defence 20; a crit, one in a thousand, doubles it).
            List<string> hits = new List<string>();
            float taken = 0f;
            enemy.OnHealthChangedEvent += (delta, type) => taken = delta;
            enemy.Attack.OnHurtEvent += () => hits.Add(enemy.Attack.AttackBlock.name + " " + taken);
            // The HUD binds his skill to its button; his energy is full.
            Assert.True(Shows("button Skill1\n"));
            Assert.Contains("label Value: 100/100\n", Hands.Screen());

            // The attack button, as the slime comes near: the combo's first strike, 80.
            Assert.True(Program.RunUntil(() => enemy.transform.position.x < 2f, 60));
            Assert.True(Hands.Press("Attack"));
            Assert.True(Program.RunUntil(() => hits.Count == 1, 90));
            Assert.True(Hands.Release("Attack"));
            Assert.Contains(hits[0], new[] { "attack1 -80", "attack1 -160" });
            Assert.True(Shows("label Combo: 1\n"));

            // The skill button: Cross Slash (power 2) strikes at the combo's end; its 20 energy spent, its 6 s cooldown on the button.
            Assert.True(Hands.Tap("Skill1"));
            Assert.True(Program.RunUntil(() => hits.Exists(h => h.StartsWith("skill1 ")), 90));
            string screen = Hands.Screen();
            Assert.Contains("label Value: 80/100\n", screen);
            Assert.Matches(@"label CD: [4-6]\.\d\n", screen);
            // Pressed again, once the skill has ended, while it cools down: its tip.
            Assert.True(Program.RunUntil(() => Regex.IsMatch(Hands.Screen(), @"actor Ichiro001 .* Idle\n"), 60));
            Assert.True(Hands.Tap("Skill1"));
            Assert.True(Shows(": The skill is cooling down.\n"));
        });
    }

    [Fact]
    public void ThePassiveSkillsBuffWearsTheEnemyDownByTheDamageRuleAndExpires()
    {
        Run((server, log) =>
        {
            ActorBasicState enemy = ToEnemy();
            List<string> events = new List<string>();
            enemy.OnHealthChangedEvent += (delta, type) => events.Add("hp " + delta);
            enemy.Attack.OnBuffChangedEvent += (buff, type) => events.Add(type + " " + buff.Id);

            Assert.True(Program.RunUntil(() => !enemy.IsAlive, 3000));
            // A tick: 20 + 0.5 of the character's attack (100), two ticks a buff of 2.5 s; 300 HP last five ticks; dying clears the buffs.
            Assert.Equal("Add 501,hp -70,hp -70,Remove 501,Add 501,hp -70,hp -70,Remove 501,Add 501,hp -20,Remove 501", string.Join(",", events));
        });
    }

    [Fact]
    public void TheHudShowsTheEnemysHpBarAndDamageNumbersAsTheFightGoes()
    {
        Run((server, log) =>
        {
            ActorBasicState enemy = ToEnemy();
            Assert.True(Program.RunUntil(() => Object.FindObjectOfType<HpBar>() != null && enemy.Health < 300f, 600));
            HpBar bar = Object.FindObjectOfType<HpBar>();
            Assert.Same(enemy, bar.Actor);
            // 70 of 300 HP gone: the bar over the enemy's head, and its damage number (shown within 10% of the hit).
            Assert.True(Program.RunUntil(() => bar.hpBar.value == 230f / 300f, 10));
            Assert.Matches(@"label 0: -(6[3-9]|7[0-7])\n", Hands.Screen());
        });
    }

    [Fact]
    public void TheAttackButtonsHitCountsAsTheComboAndTheHeldJoystickWalksTheCharacter()
    {
        Run((server, log) =>
        {
            ToEnemy();
            Assert.Contains("actor Ichiro001 x=0.00 y=0.00 hp 1000/1000 Idle\n", Hands.Screen());
            // The attack button held as the slime comes near: the character attacks where he stands, and his hit counts as the combo.
            Assert.True(Program.RunUntil(() => Regex.IsMatch(Hands.Screen(), @"actor Slime001 x=1\.[0-4]"), 120));
            Assert.True(Hands.Press("Attack"));
            Assert.True(Shows("label Combo: 1\n"));
            Assert.Matches(@"actor Ichiro001 x=0\.00 y=0\.00 hp \d+/1000 Attack\nactor Slime001 ", Hands.Screen());
            Assert.True(Hands.Release("Attack"));
            // Held left of the pad's centre, the character runs left; released, he stops.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains(" Idle\nactor Slime001 "), 120));
            Assert.True(Hands.Press("Move", new Vector3(-30f, 0f, 0f)));
            Assert.True(Program.RunUntil(() => Regex.IsMatch(Hands.Screen(), @"actor Ichiro001 x=-1\.\d\d y=0\.00 hp \d+/1000 Run\n"), 60));
            Assert.True(Hands.Release("Move"));
            Assert.True(Program.RunUntil(() => Regex.IsMatch(Hands.Screen(), @"actor Ichiro001 x=-\d\.\d\d y=0\.00 hp \d+/1000 Idle\n"), 30));
        });
    }

    [Fact]
    public void TheEnemySeesTheCharacterRunsAtHimAndStrikesTheHudsHpFalls()
    {
        Run((server, log) =>
        {
            ActorBasicState enemy = ToEnemy();
            PlayMakerFSM baseFsm = ActionUtils.GetGameObjectFsm(enemy.gameObject, "CharacterBaseFSM");
            PlayMakerFSM ai = ActionUtils.GetGameObjectFsm(enemy.gameObject, "AutoAttackFSM");
            Assert.Contains("label Value: 1000/1000\n", Hands.Screen());
            // Its casts find the character 3 to its left (x 0): it runs at him until within 1, then strikes.
            Assert.True(Program.RunUntil(() => ai.ActiveStateName == "Attack", 120));
            Assert.InRange(enemy.transform.position.x, 0f, 1f);
            // The strike's clip event adds its attack, its hit box meets his hurt collider: attack 60 on defence 50, 10 HP.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Value: 990/1000\n"), 60));
            // Walked past it (him at 1.15, it at 0.88), behind it: it turns to him (TurnAction by the signed distance) and strikes.
            ActorBasicState him = Singleton<LevelManager>.Instance.MainPlayer;
            Assert.True(Hands.Press("Move", new Vector3(30f, 0f, 0f)));
            Assert.True(Program.RunUntil(() => him.transform.position.x > enemy.transform.position.x, 60));
            Assert.True(Hands.Release("Move"));
            float hp = him.Health;
            Assert.True(Program.RunUntil(() => him.Health < hp, 120));

            Assert.True(Program.RunUntil(() => !enemy.IsAlive, 3000));
            Assert.True(Program.RunUntil(() => baseFsm.ActiveStateName == "Dead", 10));
            Assert.True(enemy.IsDead);
        });
    }

    [Fact]
    public void ACharacterWhoseHpRunsOutLosesTheLevel()
    {
        Run((server, log) =>
        {
            ActorBasicState enemy = ToEnemy();
            LevelManager level = Singleton<LevelManager>.Instance;
            // The character worn down to 5 HP: the enemy's strike (10) ends him, and the level is lost.
            level.MainPlayer.ModifyHealth(-995f);
            Assert.True(Program.RunUntil(() => Hands.Screen().StartsWith("panel SettlementPanel"), 600));
            Assert.True(enemy.IsAlive);
            string screen = Hands.Screen();
            Assert.Contains("button Again\n  button Home\n  button SelectLevel\n", screen);
            Assert.DoesNotContain("NextLevel", screen);
            Assert.Contains("request ReqEndBattleMessage", log.ToString());
        });
    }

    // From the city through the battle gate to level 1-1, started (its goal is its enemies), to its enemy's spawn.
    internal static ActorBasicState ToEnemy()
    {
        Hands.Tap("LevelChapter");
        Assert.True(Shows("label Num: Chapter 1\n"));
        Hands.Tap("Chapter1");
        Assert.True(Shows("label Name: Level 1-3\n"));
        Hands.Tap("Level1/LevelItem(Clone)");
        Assert.True(Shows("label LevelName: Level 1-1\n"));
        Fight();
        Assert.True(Shows("label Condition: Defeat all enemies\n"));
        LevelManager level = Singleton<LevelManager>.Instance;
        Assert.True(Program.RunUntil(() => level.EnemyList.Count == 1, 600));
        return level.EnemyList[0];
    }
}
