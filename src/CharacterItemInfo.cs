using UnityEngine;

/// <summary>
/// One character of another player's team: head and fight power.
/// </summary>
public class CharacterItemInfo : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel fightingLabel;

    public void SetCharacter(CharacterSyncInfo info)
    {
        if (headIcon != null)
        {
            headIcon.UpdateHead(info.CharacterId, info.StageLevel, info.GrowthLevel);
        }
        if (fightingLabel != null)
        {
            fightingLabel.text = info.Fighting.ToString();
        }
    }
}
