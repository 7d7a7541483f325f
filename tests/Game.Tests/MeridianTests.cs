/*
 * Opens the meridian and role schema panels from the city through Sample.Run and Sample.Tap, where
 * each Tap waits for a text and returns the screen it found it on. The meridian tests open one
 * point and check its attribute both in the panel and on a character unlocked afterwards. The role
 * schema test activates a plan, trains a role until the day's contacts are used up, then has the
 * server push a reset and switches a portrait.
 */
using Xunit;
using static Sample;

// C11 Meridians and C12 Role schema, run from the city as their user runs them (stubs/Player/scripts/C11.txt, C12.txt).
public class MeridianTests
{
    [Fact]
    public void MeridiansOpenTheNextPointAndItsAttributesGrowThenTheBreakthroughLacksPillsAndTheCloseGoesBackToTheCity()
    {
        Run((server, log) =>
        {
            string screen = Tap("Meridians", "panel MeridiansPanel");
            Assert.Contains("label Name: Cloud point\n  label Attr: Attack +20\n", screen);
            Assert.Contains("label Name: Attack\n  label Value: 0\n", screen);

            // Opening the Cloud point raises the Attack total from 0 by its +20.
            screen = Tap("BtnLevelUp", "label Value: 20");
            Assert.Contains("request ReqMeridiansActiveMessage", log.ToString());
            Assert.Contains("label Name: Cloud point\n  label Active: Opened\n", screen);
            // With the point opened, the same button becomes the breakthrough, whose count reads
            // 0/3.
            Assert.Contains("label Count: 0/3\n  button BtnLevelUp\n  label Label: Break through\n", screen);

            Tap("BtnLevelUp", "label Tips: The conditions are not met.");
            // YesButton closes the tip so that BtnClose reaches the panel and leads back to the
            // city.
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");
            Assert.True(Program.RunUntil(Hands.CityShown, 100));
        });
    }

    [Fact]
    public void ACharacterUnlockedAfterAPointOpensHasItsAttributesToo()
    {
        Run((server, log) =>
        {
            Tap("Meridians", "panel MeridiansPanel");
            Tap("BtnLevelUp", "label Value: 20");
            Hands.Tap("BtnClose");
            Assert.True(Program.RunUntil(Hands.CityShown, 100));
            // Rin, unlocked now, adds the open point's HP 100, attack 20 and defense 10 to her own 1040, 146 and 52.
            Tap("Character", "label Name: Ichiro Lv.5");
            Tap("Grid/3", "button BtnUnlock\n");
            // Waiting only for the "HP 1" prefix leaves the exact values to the asserts below.
            string screen = Tap("BtnUnlock", "label Hp: HP 1");
            Assert.Contains("label Hp: HP 1140\n", screen);
            Assert.Contains("label Atk: Attack 166\n", screen);
            Assert.Contains("label Def: Defense 62\n", screen);
        });
    }

    [Fact]
    public void RoleSchemaActivatesTrainsUntilTheDayIsOverSwitchesThePortraitAndTheResetRenewsTheContacts()
    {
        Run((server, log) =>
        {
            Tap("RoleSchema", "label Name: Ichiro\n  button BtnSure");
            string screen = Tap("BtnSure", "label Tips: The plan is activated.");
            // Ichiro's grade is SSR (the grade's total 1): its bonus of 1.2 raises the plan's attack.
            Assert.Contains("label SSR: 1\n  label Atk: 24\n", screen);
            // YesButton closes the activation tip; the hint Can train shows the plan ready.
            Tap("YesButton", "label Hint: Can train");
            // Each read gives the same totals: the SSR and All tabs, the panel closed and opened again.
            Assert.Contains("label SSR: 1\n  label Atk: 24\n", Tap("BtnSSR", "label Hint: Can train"));
            Assert.Contains("label SSR: 1\n  label Atk: 24\n", Tap("BtnAll", "label Hint: Can train"));
            Tap("BtnClose", "panel MainPanel");
            Assert.Contains("label SSR: 1\n  label Atk: 24\n", Tap("RoleSchema", "label Hint: Can train"));

            screen = Tap("Role0", "label Contacts: 2/2");
            Assert.Contains("label Atk: Attack +20\n  button BtnTrain\n", screen);
            screen = Tap("BtnTrain", "label Tips: A new portrait is unlocked.");
            Assert.Contains("label Contacts: 1/2\n", screen);
            // Training raises the role's attack from +20 to +24 and adds HP +120; with the SSR
            // bonus of 1.2 the plan's totals become 24 × 1.2 = 28.8, shown as 29, and 120 × 1.2 =
            // 144.
            Assert.Contains("label SSR: 1\n  label Atk: 29\n  label Def: 0\n  label Hp: 144\n", screen);
            Assert.Contains("label Atk: Attack +24\n  label Hp: HP +120\n", screen);
            Assert.Contains("panel RewardPanel", screen);
            Tap("YesButton", "button BtnOk");
            Tap("BtnOk", "label Hint: Can train");
            // Each training uses one contact, 2/2 to 1/2 to 0/2, so the third gets only the tip
            // that none are left.
            Tap("BtnTrain", "label Contacts: 0/2");
            Tap("BtnTrain", "label Tips: No contacts left today.");
            Tap("YesButton", "button BtnTrain");

            // The pushed reset brings the contacts back to 2/2 while the panel stays open.
            server.Push("RoleSchemaReset");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Contacts: 2/2"), 20000));

            Tap("TabCollect", "label Count: 2/2");
            Assert.True(Hands.Tap("Port1"));
            // The portrait switch is confirmed by waiting for its reply in the log, then checking
            // that the request went out.
            Assert.True(Program.RunUntil(() => log.ToString().Contains("reply ResRoleSchemaPortraitSwitchMessage"), 20000));
            Assert.Contains("request ReqRoleSchemaPortraitSwitchMessage", log.ToString());
        });
    }
}
