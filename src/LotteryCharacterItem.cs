/*
 * Shows one character's head icon and localised name for a character id, using the default growth
 * level for that id. An id with no character config returns early and leaves the icon and label as
 * they were.
 */
using UnityEngine;

public class LotteryCharacterItem : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel nameLabel;

    void Awake()
    {
        if (headIcon == null ||
            nameLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LotteryCharacterItem bind error");
            }
            return;
        }
    }

    public void UpdateHeadInfo(int charId)
    {
        var charConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
        if (charConfig == null)
        {
            return;
        }
        var level = ExceedGrowthMgr.GetDefaultGrowthLevel(charId);
        headIcon.UpdateHead(charId, 0, level, true);
        nameLabel.text = LanUtil.GetLanStr(charConfig.Name);
    }
}
