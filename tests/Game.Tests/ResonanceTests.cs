/*
 * Drives the resonance, reactor, arena preparation and soul press panels from the city through
 * Sample.Run and Sample.Tap, checking the screen dump after each tap and the server log for the
 * requests sent. Sample.Tap waits until its given text shows and returns that screen, so each step
 * both acts and waits.
 */
using Xunit;
using static Sample;

// C07 Resonance and reactor and C08 Soul press, run from the city as their user runs them (stubs/Player/scripts/C07.txt, C08.txt);
// a fight's preparation compares both sides' resonances (C07) and shows the opponent's support (C05).
public class ResonanceTests
{
    [Fact]
    public void AResonanceIsUpgradedThreeAreSelectedAndTheReactorComposesTillTheShardsLack()
    {
        Run((server, log) =>
        {
            string screen = Tap("SoulResonance", "label Name: Guardian resonance");
            Assert.Contains("label Name: Guardian resonance\n  label Level: Lv.2\n  label Effect: Group bonus: Defense +40\n", screen);
            Tap("Group/Skill0", "label Gold: x1000");
            // Lv.2 to Lv.3 raises the group bonus from Defense +40 to +50, and the panel then
            // shows the highest level reached.
            screen = Tap("BtnUp", "label MaxLevel: Highest level");
            Assert.Contains("request ReqSoulResonanceUpLevelMessage", log.ToString());
            Assert.Contains("label Level: Lv.3\n  label Effect: Group bonus: Defense +50\n", screen);
            Tap("BtnClose", "button BtnSelect");
            // Keen Bond's upgrade lacks the stones the first took.
            Tap("Group/Skill1", "label Count: 0/2\n  button BtnUp (off)");
            Tap("BtnClose", "button BtnSelect");

            Tap("BtnSelect", "panel SoulResonanceSelectPanel");
            Tap("Item3", "label Name: Swift Bond\n  button Item");
            // A fourth drops the first chosen: three stay.
            screen = Tap("Item1", "label Name: Iron Bond\n  button 1\n  label Name: Swift Bond\n  button 2\n  label Name: Keen Bond\n");
            Tap("BtnFinish", "label Name: Keen Bond\n  label Name: Iron Bond\n  label Name: Swift Bond\n  button BtnSelect");
            Assert.Contains("request ReqSoulResonanceSelectMessage", log.ToString());

            // The reactor shows 7 shards held against 3 needed for one compose.
            Tap("BtnReactor", "label Count: 7/3");
            // Adding a second compose doubles the need to 6 and sets Num to 2.
            Tap("BtnAdd", "label Count: 7/6\n  label Count: x2\n  label Num: 2\n");
            screen = Tap("BtnCompose", "panel RewardPanel");
            Assert.Contains("request ReqNuclearFusionMessage", log.ToString());
            // Composing 2 leaves 7 − 6 = 1 shard, 1/3, too few for another compose, as the next
            // tap shows.
            Assert.Contains("label Count: x2\n  label Count: 1/3\n", screen);
            Tap("BtnOk", "button BtnCompose");
            Tap("BtnCompose", "label Tips: Not enough materials to compose.");

            // The decompose page: a stone (2 held) breaks down into 3 shards.
            Tap("YesButton", "button BtnCompose");
            screen = Tap("DecomposeToggle", "button BtnDecompose");
            // The page shows the 2 held stones against 1 to break, giving x3 shards.
            Assert.Contains("label Count: x2\n  label Count: 2/1\n  label Count: x3\n", screen);
            Assert.Contains("label Num: 1\n", screen);
            Assert.Contains("label Desc: Each Resonance stone gives 3 Resonance shards.\n", screen);
            // Splitting on the request name gives one more piece than there are matches; the
            // counts before and after differ by one, so decompose sends the same
            // ReqNuclearFusionMessage.
            int sent = log.ToString().Split("request ReqNuclearFusionMessage").Length;
            // Its answer is the decompose's own: 3 shards.
            Tap("BtnDecompose", "label Count: x3\n  button BtnOk\n");
            Assert.Equal(sent + 1, log.ToString().Split("request ReqNuclearFusionMessage").Length);
        });
    }

    [Fact]
    public void TheArenasPreparationShowsTheOpponentsFightersAndComparesBothSidesResonances()
    {
        Run((server, log) =>
        {
            // Sample.ToLevel10 runs first; without it the arena shows the locked-feature tip, as
            // in the achievement test.
            ToLevel10();
            Tap("Arena", "button BtnOk");
            Hands.Tap("BtnOk");
            Tap("Opponent1", "label Tips: No attempts left today.");
            Tap("YesButton", "label Attempts: Attempts: 1/5");
            Tap("Opponent1", "button EnemySupport");
            // The support panel, opened from EnemySupport, shows the opponent fighter's level,
            // power and assist text; tapping Background closes it.
            Tap("EnemySupport", "panel CharacterSupportSkillPanel: CharacterSupportSkillPanel(Clone)\n  button Background\n  label Name: Ichiro\n"
                + "  label Level: Lv.14\n  label Power: Power 420\n  label Assist: When this fighter enters the fight, every enemy burns for a short time.\n");
            Hands.Tap("Background");
            // The player's two selected resonances against the opponent's none; the change opens the selection.
            Tap("SelfResonance", "panel SoulResonanceComparePanel: SoulResonanceComparePanel(Clone)\n  label Name: Stone Bond\n  label Level: Lv.1\n"
                + "  label Desc: Defense +10\n  label Name: Iron Bond\n  label Level: Lv.1\n  label Desc: Defense +10\n  label Desc: \n  label Empty: Empty\n");
            Tap("SoulResonanceComparePanel(Clone)/BtnChange", "panel SoulResonanceSelectPanel");
            // A third resonance chosen (Swift Bond) shows in the third slot.
            Tap("Item3", "label Mark: Chosen\n  button BtnFinish");
            Hands.Tap("BtnFinish");
            // The wait reads SoulResonanceMgr's list directly until it holds 3, and only then
            // reopens the comparison.
            Assert.True(Program.RunUntil(() => GameManager.Instance.SoulResonanceMgr.SelectSoulResonanceList.Count == 3, 300));
            Tap("SelfResonance", "label Name: Swift Bond\n  label Level: Lv.1\n  label Desc: Crit +2 %\n");
        });
    }

    [Fact]
    public void TheSoulPressLightsAStarBreaksThroughThenLacksTheCharactersStages()
    {
        Run((server, log) =>
        {
            string screen = Tap("SoulPress", "label Power: Power 0");
            Assert.Contains("label Next: Next star\n  label Hp: HP 200\n", screen);
            Assert.Contains("label EffectTime: The stage 1 effect lasts ", screen);
            Assert.Contains("label Stage: Unlocks at stage 2\n", screen);
            // Once the preview character (Ichiro's actor) has loaded, the stages browse.
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("Loading the character"), 3000));
            Tap("BtnNext", "label EffectTime: Stage 2's effect (yours: stage 1)");
            Tap("BtnPre", "label EffectTime: The stage 1 effect lasts ");
            // Each upgrade adds Power 10: 0 to 10, then 20, which also reaches Stage 2 and removes
            // the stage 2 lock text.
            Tap("BtnUpgrade", "label Power: Power 10");
            Assert.Contains("request ReqSoulPressUpgradeMessage", log.ToString());
            screen = Tap("BtnUpgrade", "label Stage: Stage 2\n  label Power: Power 20");
            Assert.DoesNotContain("Unlocks at stage 2", screen);
            Assert.Contains("1/3\n  button BtnUpgrade", screen);
            // The third upgrade stops at the tip; YesButton closes it before the help is opened.
            Tap("BtnUpgrade", "label Tips: It can't be raised further for now.");
            Hands.Tap("YesButton");
            Tap("BtnHelp", "button BtnHelp\n  label Text: Raise the soul press with materials");
        });
    }
}
