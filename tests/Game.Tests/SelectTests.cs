using Xunit;
using static Sample;

// Jobs C16 (team selection), E07 (soul trial) and E08 (destiny): the game booted as the Player boots it, against the
// server stand-in with the sample replies.
public class SelectTests
{
    [Fact]
    public void C16_TheFighterIsSwappedInTheSelectionAndALockedOneCantBePicked()
    {
        Run((server, log) =>
        {
            Tap("LevelChapter", "label Num: Chapter 1");
            Tap("Chapter1", "label Name: Level 1-3");
            Tap("Level2/LevelItem(Clone)", "label LevelName: Level 1-2");
            // The three owned characters' heads (Ichiro picked, his power), the two locked ones empty.
            string screen = Tap("BtnChange", "panel CharacterSelectPanel");
            Assert.Contains("panel CharacterSelectPanel: SelectCharacterPanel(Clone)\n  button Head\n  label Selected: Selected\n  button Head\n  button Head\n"
                + "  button BtnClose\n  label Name: Ichiro\n  label Power: Power: 70\n", screen);
            Assert.False(Hands.Tap("Grid/3/Head"));
            Tap("Grid/1/Head", "label Name: Hana\n  label Power: Power: 14\n");
            screen = Tap("BtnConfirm", "label Name: Hana Lv.5\n  label Power: Power: 14\n");
            Assert.DoesNotContain("CharacterSelectPanel", screen);
            Assert.Equal(4, GameManager.Instance.Mission.FightingCharacter);
            // She fights, with her own attributes.
            Tap("Fight", "label Tips: Assist slots are free. Choose assist characters?");
            Tap("NoButton", "label Tips: Your power is far below the recommended power. Fight anyway?");
            Hands.Tap("YesButton");
            Assert.True(Shows("actor Hana001 "));
        });
    }

    [Fact]
    public void E07_TheTrialRoadKeepsTheFightersHpRestartsOnceAndItsChoiceOpensAfterALostFight()
    {
        Run((server, log) =>
        {
            string screen = Tap("Soultrial", "label ResetTimes: 1 left");
            Assert.Contains("label Name: Yuna Lv.6\n  label Power: Power 300\n  label Name: Trial 1\n  label Count: x10\n  label Cleared: Cleared\n"
                + "  label Name: Trial 2\n  label Count: x15\n  label Current: Current\n", screen);
            // The last fight's HP: Ichiro low, Goro fallen (his head picks nothing); Hana is picked.
            Tap("BtnSetting", "button Head\n  label Warn: Low HP\n  label Selected: Selected\n  button Head\n  button Head\n");
            Tap("Grid/2/Head", "label Name: Ichiro");
            Tap("Grid/1/Head", "label Name: Hana");
            Hands.Tap("BtnConfirm");
            Tap("BtnReset", "label Tips: Restart the trial road? Every character's HP comes back.");
            screen = Tap("YesButton", "label ResetTimes: 0 left");
            Assert.Contains("label Name: Aki Lv.5\n", screen);
            Assert.Contains("request ReqRestartSoulTrialMessage", log.ToString());
            Tap("BtnReset", "label Tips: No resets left today.");
            Hands.Tap("YesButton");
            Hands.Tap("BtnFight");
            Assert.True(Program.RunUntil(() => Hands.Screen().StartsWith("panel BattleMainHudPanel"), 3000));
            Assert.Contains("request ReqStartSoulTrialMessage", log.ToString());
            // The reset put the choice back on Ichiro: Aki's fighter, Kaito, comes at him and is struck down: the trial's win,
            // and OK goes back to the road.
            Assert.True(Shows("actor Ichiro001 "));
            Assert.True(Shows("actor Kaito001 "));
            Strike("scene: ChallengeResult");
            Assert.True(Shows("label Win: Victory\n"));
            Tap("OK", "label ResetTimes: 0 left");
            // Hana picked and lost: worn down to 10 HP, she falls to Kaito; the server's answer has her fallen, so the choice
            // opens again on the strongest fighter left, Ichiro.
            Tap("BtnSetting", "label Selected: Selected");
            Tap("Grid/1/Head", "label Name: Hana");
            Hands.Tap("BtnConfirm");
            Hands.Tap("BtnFight");
            Assert.True(Shows("actor Kaito001 "));
            LevelManager.Instance.MainPlayer.ModifyHealth(-990f);
            Assert.True(Shows("scene: ChallengeResult\n  button OK\n"));
            Assert.DoesNotContain("Victory", Hands.Screen());
            Tap("OK", "label ResetTimes: 0 left");
            Tap("BtnSetting", "label Name: Ichiro\n");
        });
    }

    [Fact]
    public void E08_ADestinyIsSweptRefreshedAndFoughtAndItsLockedDifficultyRefused()
    {
        Run((server, log) =>
        {
            string screen = Tap("Destiny", "label Name: Goro");
            Assert.Contains("label RefreshLeft: Refreshes left: 2/2\n  label SoulCost: Cost: 20\n", screen);
            Assert.Contains("label Name: Ichiro\n  label Win: Cleared\n  label Name: Hana\n", screen);
            Tap("Hero2/Portrait", "label Tips: This destiny is done: refresh to fight it again.");
            Hands.Tap("YesButton");
            screen = Tap("Hero1/Portrait", "label MonsterName: Destiny Shade\n  label Recommend: Recommended power: 60\n  label Cost: Cost: 6\n  label Count: x600\n");
            Tap("Levels/3", "label Tips: Unlocks at player level 10.");
            Hands.Tap("YesButton");
            // Difficulty 1, cleared, is swept.
            Tap("Levels/1", "label Count: x300\n");
            Tap("BtnSweep", "panel RewardPanel");
            Assert.Contains("request ReqMopDestinyMessage", log.ToString());
            Hands.Tap("BtnOk");
            Hands.Tap("BtnReturn");
            Tap("BtnRefresh", "label Tips: Refresh all destinies for 20 souls?");
            screen = Tap("YesButton", "label RefreshLeft: Refreshes left: 1/2\n  label SoulCost: Cost: 50\n");
            Assert.DoesNotContain("Cleared", screen);
            Tap("Hero1/Portrait", "label MonsterName: Destiny Shade");
            Tap("Levels/2", "label Count: x600\n");
            Hands.Tap("BtnFight");
            Assert.True(Program.RunUntil(() => Hands.Screen().StartsWith("panel BattleMainHudPanel"), 3000));
            Assert.Contains("request ReqDestinyFightMessage", log.ToString());
            // The destiny's monster (the shade) comes at Ichiro, who does not fight back: he falls, the destiny is lost; the
            // lose panel's Again fights it again, struck down this time: the win's rewards, and the way back to the destiny.
            Assert.True(Shows("actor Slime001 "));
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button Again\n  button Home\n  button SelectLevel\n"), 3000));
            Hands.Tap("Again");
            // The lost fight's shade still shows until the level loads again: wait for the second fight's request as the server logs it.
            Assert.True(Program.RunUntil(() => System.Text.RegularExpressions.Regex.Matches(log.ToString(), "request ReqDestinyFightMessage").Count == 2
                && Hands.Screen().Contains("actor Slime001 "), 3000));
            Strike("label Win: Victory\n");
            Tap("OK", "label Name: Goro");
        });
    }

    [Fact]
    public void E08_AnotherDifficultyShowsItsOwnRecommendedPower()
    {
        Run((server, log) =>
        {
            Tap("Destiny", "label Name: Goro");
            Tap("Hero1/Portrait", "label Recommend: Recommended power: 60\n");
            // Difficulty 1 (recommended 30, config 101) replaces difficulty 2's opponent info, not only its rewards.
            Tap("Levels/1", "label Count: x300\n");
            Assert.Contains("label MonsterName: Destiny Shade\n  label Recommend: Recommended power: 30\n", Hands.Screen());
        });
    }
}
