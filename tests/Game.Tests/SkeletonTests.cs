/*
 * Drives the soul skeleton and static blood panels through Run and the Tap helper imported from
 * Sample. Each Tap returns the screen text, which the test then searches for exact runs of label
 * lines, and the request log is checked for the message each action sends. Both tests follow the
 * same path: open the panel from the city, read the starting costs, level once, then confirm that
 * the cost lines moved and that the next step is blocked.
 */
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// C09 Soul skeleton and C10 Static blood, run from the city as their user runs them (stubs/Player/scripts/C09.txt, C10.txt).
public class SkeletonTests
{
    [Fact]
    public void SoulSkeletonChoosesASkillLevelsAStarThenLacksShardsAndAMonthCardSkillStaysLocked()
    {
        Run((server, log) =>
        {
            string screen = Tap("SoulSkeleton", "panel SoulSkeletonPanel");
            Assert.Contains("label Power: 11\n  label Hp: HP 200\n", screen);
            // The two Count lines read held/needed, 10000 against 1000 and 3 against 2, so the
            // first level-up is affordable.
            Assert.Contains("label Condition: The next star unlocks a skill.\n  label Count: 10000/1000\n  label Count: 3/2\n", screen);

            Tap("Skill0", "label Name: Bone Guard");
            Tap("BtnUse", "label Used: Chosen");
            Assert.Contains("request ReqSelectSkillIdMessage", log.ToString());

            screen = Tap("BtnLevelUp", "label Power: 16");
            Assert.Contains("request ReqSoulSkeletonLevelUpMessage", log.ToString());
            // One level spends 1000 and 2, and both needs double, which leaves 9000/2000 and 1/4;
            // with only 1 of 4 held, the next BtnLevelUp must bring the materials tip.
            Assert.Contains("label Count: 9000/2000\n  label Count: 1/4\n", screen);
            Assert.Contains("button Skill2\n", screen);
            // Skill2 must appear with no Lock label directly below it, so the new star has
            // unlocked it.
            Assert.DoesNotContain("button Skill2\n  label Lock: Locked", screen);
            Tap("BtnLevelUp", "label Tips: Not enough materials.");
            Tap("YesButton", "button Skill1");

            // The month card's skill is locked: no use button, what it needs instead.
            screen = Tap("Skill1", "panel SkeletonSkillPanel");
            // The expected text runs straight on to BtnClose, so no use button sits between the
            // condition and the close button.
            Assert.Contains("label Condition: Stage 1, star 0 reached: needs the month card.\n  button BtnClose\n", screen);
            Assert.DoesNotContain("BtnUse", screen);
        });
    }

    [Fact]
    public void StaticBloodLevelsWithItsCostThenItsButtonIsOffWithoutIt()
    {
        Run((server, log) =>
        {
            Tap("StaticBlood", "label Name: Ichiro Lv.5");
            string screen = Tap("StaticBloodToggle", "label Base: Base energy 0");
            Assert.Contains("label Stage: Stage 0\n", screen);
            Assert.Contains("label Energy: Total stars: 1 (energy +0%)\n  label Energy: Next: 5 stars (energy +25%)\n", screen);
            Assert.Contains("label Total: Total energy 400\n", screen);
            Assert.Contains("label Count: 10000/1000\n  label Count: 1/1\n  button BtnLevelUp\n", screen);

            // The same arithmetic as the skeleton applies here: 1/1 is spent down to 0/2 and 1000
            // gold leaves 9000/2000, so the button is then drawn with (off), and the next-stage
            // preview doubles total energy from 400 to 800.
            screen = Tap("BtnLevelUp", "label Stage: Stage 1");
            Assert.Contains("request ReqStaticBloodLevelUpMessage", log.ToString());
            Assert.Contains("label Total: Total energy 400\n  label Base: Base energy 400\n  label Title: Next\n  label Total: Total energy 800\n", screen);
            Assert.Contains("label Count: 9000/2000\n  label Count: 0/2\n  button BtnLevelUp (off)\n", screen);
        });
    }
}
