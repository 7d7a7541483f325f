/*
 * Fills one slide of the recharge activity carousel from its RechargeActivityConfig entry: a
 * portrait image, an optional reward item icon and an optional reward name label.
 * RechargeActivityPanel calls UpdateActivityLink for each activity ID it shows.
 */
using UnityEngine;

public class RechargeActivityLinkItem : MonoBehaviour
{
    public PortraitController activityImg;
    public ItemIconInfo itemIcon;
    public UILabel rewardItemName;

    void Awake()
    {
        if (activityImg == null
            || itemIcon == null
            || rewardItemName == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeActivityLinkItem component not bind!");
            }
        }
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Reads the config for id. The reward icon and the reward name are each hidden when their own
    /// config ID is zero, so a slide can show either one, both or neither.
    /// </summary>
    public void UpdateActivityLink(int id)
    {
        RechargeActivityConfig config = Singleton<ConfigManager>.Instance.RechargeActivityConfig.GetConfigById(id);
        activityImg.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None,
            config.IconInfo.imgID, 0, 0, false);

        int itemId = config.IconInfo.itemId;
        if (itemId != 0)//ItemID是0表示不显示
        {
            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItemEx(config.IconInfo.itemId);
        }
        else
        {
            itemIcon.gameObject.SetActive(false);
        }

        int rewardNameId = config.IconInfo.rewardNameId;
        if (rewardNameId != 0)
        {
            rewardItemName.gameObject.SetActive(true);
            rewardItemName.text = LanUtil.GetLanStr(config.IconInfo.rewardNameId);
        }
        else
        {
            rewardItemName.gameObject.SetActive(false);
        }
    }
}
