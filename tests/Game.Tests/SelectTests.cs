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
            Tap("Grid/1/Head", "label Name: Hana\n  label Power: Power: 13\n");
            screen = Tap("BtnConfirm", "label Name: Hana Lv.5\n  label Power: Power: 13\n");
            Assert.DoesNotContain("CharacterSelectPanel", screen);
            Assert.Equal(4, GameManager.Instance.Mission.FightingCharacter);
        });
    }
}
