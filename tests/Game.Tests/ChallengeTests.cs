using Xunit;
using static Sample;

// Jobs E11 (memory road), E12 (unlimit) and E13 (advance trial): the game booted as the Player boots it, against the
// server stand-in with the sample replies, from the city's system button to the mode's panel, its preparation
// (SingleBattlePanel) and its fight in the story levels' scene against the stage's enemy, won, and back; a lost one's lose
// page (E11's, shared).
public class ChallengeTests
{
    [Fact]
    public void MemoryRoadClaimsItsCycleRewardsBuysAnAttemptAndStartsTheStageInTheLevelScene()
    {
        Sample.Run((server, log) =>
        {
            Hands.Tap("MemoryRoad");
            Assert.True(Shows("label LeftTimes: 0 left\n"));
            Assert.Contains("label Gold: 300 to claim (400 in all)\n  label Souls: 10 to claim (10 in all)\n  button BtnGetReward\n", Hands.Screen());

            Hands.Tap("BtnGetReward");
            Assert.True(Shows("label Count: x300\n"));
            Assert.Contains("button BtnGetReward (off)\n", Hands.Screen());
            Hands.Tap("BtnOk");

            // The current stage (the boss, 1-4) with no attempt left asks to buy one.
            Hands.Tap("Stage/Item2");
            Assert.True(Shows("label Tips: Buy an attempt for 50 souls? (1 purchases left today)\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("label LeftTimes: 1 left\n"));
            Assert.Contains("request ReqBuyMemoryRoadTimesMessage", log.ToString());

            Hands.Tap("Stage/Item2");
            Assert.True(Shows("label Count: x600\n  label Count: x1\n  label Gold: 200\n  label Souls: 10\n  button Fight\n"));
            Hands.Tap("Fight");
            // The stage's enemy (Rin, with the attributes the server sent) comes at the character, who strikes her down.
            Assert.True(Shows("label Condition: Defeat all enemies\n"));
            Assert.True(Shows("actor Rin001 "));
            Assert.Contains("request ReqStartMemoryRoadBattleMessage", log.ToString());
            Strike("scene: ChallengeResult");

            // Won: the stage's rewards; the fight's damage statistics (the character's damage, the enemy fallen); OK goes
            // back to the road (the next pass's stage).
            Assert.True(Shows("label Count: x600\n  label Count: x1\n  button OK\n  button Damage\n"));
            Hands.Tap("Damage");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Ichiro Lv.5\n  label Damage: 300\n  label Percent: 100 %\n"), 100));
            Assert.Contains("label Name: Rin Lv.0\n  label Damage: 0\n  label Percent: 0 %\n  label Injured: Fell after ", Hands.Screen());
            Hands.Tap("BtnClose");
            Hands.Tap("OK");
            Assert.True(Shows("label Gold: 200 to claim (600 in all)\n"));
        });
    }

    [Fact]
    public void UnlimitSweepsABeatenBossRefusesToSweepTheSpecialOneAndStartsItsFight()
    {
        Sample.Run((server, log) =>
        {
            Hands.Tap("Unlimit");
            Assert.True(Shows("label News: Aki (Server 1) won Rin's soul pieces 5 min ago\n"));
            Assert.Contains("label Free: Free 2/3\n  dot Boss(Clone)\n  label Free: Free 1/3\n", Hands.Screen());

            // Kaito, beaten: a sweep, then the fast sweep of the free attempts left.
            Hands.Tap("Boss");
            Assert.True(Shows("label Boss: Kaito\n  label LuckDescription: Each fight raises the luck; at full luck the special boss comes.\n  label Free: Free attempts today: 2/3\n"));
            Hands.Tap("Sweep");
            Assert.True(Shows("label Count: x500\n"));
            Assert.Contains("label Free: Free attempts today: 1/3\n", Hands.Screen());
            Hands.Tap("BtnOk");
            Hands.Tap("FastSweep");
            Assert.True(Program.RunUntil(() => Hands.Tap("YesButton"), 100));
            Assert.True(Shows("label Count: x1000\n"));
            Assert.Contains("request ReqFastMopUnlimitFightBattleMessage", log.ToString());
            Hands.Tap("BtnOk");

            // Rin, the special boss, never beaten: no sweep; her fight starts in the level scene.
            Hands.Tap("Back");
            Assert.True(Program.RunUntil(() => Hands.Tap("Boss(Clone)"), 100));
            Assert.True(Shows("label LuckDescription: Defeat Rin to win her soul pieces.\n"));
            Hands.Tap("FastSweep");
            Assert.True(Shows("label Tips: Beat the boss once before sweeping it.\n"));
            Hands.Tap("YesButton");
            Assert.True(Program.RunUntil(() => Hands.Tap("Challenge"), 20000));
            Assert.True(Shows("panel BattleMainHudPanel"));
            Assert.Contains("request ReqStartUnlimitFightBattleMessage", log.ToString());

            // Rin comes at the character, who strikes her down: won, its rewards; OK goes back to Rin's preparation, beaten now.
            Assert.True(Shows("actor Rin001 "));
            Strike("scene: ChallengeResult");
            Assert.True(Shows("label Count: x800\n  button OK\n"));
            Hands.Tap("OK");
            Assert.True(Shows("label Boss: Rin\n  label LuckDescription: Each fight raises the luck; at full luck the special boss comes.\n"));
        });
    }

    [Fact]
    public void UnlimitWithNoBossPushedAtTheStartShowsEmptyCardsThenTheBossesPushedLater()
    {
        string replies = System.IO.File.ReadAllText(System.IO.Path.Combine(Root(), "stubs/GameServer/replies.txt"));
        string bosses = System.Text.RegularExpressions.Regex.Match(replies, "GameStart (ResUnlimitFightInfosMessage .*)\n").Groups[1].Value;
        replies = replies.Replace("GameStart " + bosses, "GameStart ResUnlimitFightInfosMessage UnlimitFightBaseInfos=[]") + "Bosses " + bosses + "\n";
        RunWithReplies(replies, (server, log) =>
        {
            Hands.Tap("Unlimit");
            Assert.True(Shows("panel UnlimitPanel"));
            Assert.DoesNotContain("label Free: Free", Hands.Screen());
            server.Push("Bosses");
            Assert.True(Shows("label Free: Free 2/3\n  dot Boss(Clone)\n  label Free: Free 1/3\n"));
        });
    }

    [Fact]
    public void AdvanceTrialShowsTheTrialsAndTheirRankingBuysAnAttemptWinsAStageAndLosesTheNext()
    {
        Sample.Run((server, log) =>
        {
            Hands.Tap("AdvanceTrial");
            Assert.True(Shows("label Name: Kaito's trial\n  label Stage: Stage 2\n  label Recommend: Recommended power: 39\n  label Stars: Stars: 1/6\n  label Player: Top rank: Aki, stage 3\n"));
            Assert.Contains("label Condition: Clear Kaito's trial Stage 3 to unlock.\n", Hands.Screen());

            Hands.Tap("Trial1");
            Assert.True(Shows("label Tips: This trial is still locked.\n"));
            Hands.Tap("YesButton");
            Hands.Tap("Trial");
            Assert.True(Shows("label Tips: No attempts left today.\n"));
            Hands.Tap("YesButton");

            Hands.Tap("BtnBuyTimes");
            Assert.True(Shows("label Tips: Buy an attempt for 50 souls? (2 purchases left today)\n"));
            Hands.Tap("YesButton");
            Assert.True(Shows("label LeftTimes: 1 left\n"));
            Assert.Contains("request ReqBuyAdvanceTrialTimesMessage", log.ToString());

            Hands.Tap("Trial");
            Assert.True(Shows("label Count: x300\n  label LeftTimes: Attempts: 1/3\n"));
            Hands.Tap("Fight");
            Assert.True(Shows("label Condition: Defeat all enemies\n"));
            Assert.Contains("request ReqStartAdvanceTrialBattleMessage", log.ToString());

            // The trial's boss, Kaito, struck down: won, the stage's rewards; OK goes back to the trials, Kaito's at stage 3
            // with 3 stars.
            Assert.True(Shows("actor Kaito001 "));
            Strike("scene: ChallengeResult");
            Assert.True(Shows("label Count: x300\n  button OK\n"));
            Hands.Tap("OK");
            Assert.True(Shows("label Stage: Stage 3\n  label Recommend: Recommended power: 42\n  label Stars: Stars: 3/6\n"));

            // Another attempt, lost: Ichiro, worn down to 10 HP, falls to Kaito. The lose page offers no Again (nothing restarts
            // this mode's stage), and the tap on a way to grow stronger leaves the fight for its system's panel in the city.
            Tap("BtnBuyTimes", "label Tips: Buy an attempt for 100 souls? (1 purchases left today)\n");
            Hands.Tap("YesButton");
            Assert.True(Shows("label LeftTimes: 1 left\n"));
            Tap("Trial", "button Fight\n");
            Tap("Fight", "actor Kaito001 ");
            LevelManager.Instance.MainPlayer.ModifyHealth(-990f);
            Assert.True(Shows("scene: ChallengeResult\n  button OK\n  button Damage\n  button Home\n  button SelectLevel\n"));
            Assert.DoesNotContain("Again", Hands.Screen());
            SystemType system = System.Array.Find(UnityEngine.Object.FindObjectsOfType<IncreaseItem>(), item => item.name == "Item1").systemType;
            Hands.Tap("Item1");
            Assert.True(Shows("panel " + (system == SystemType.SpecialTraining ? "SpecialTrainingPanel" : system == SystemType.DeathPower ? "DeathPowerPanel" : "CharacterPanel")));
        });
    }
}
