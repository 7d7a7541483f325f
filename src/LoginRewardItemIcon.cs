/*
 * Shows one reward icon with its count, plus the localized item name looked up by id in the item
 * config.
 */
using UnityEngine;

public class LoginRewardItemIcon : MonoBehaviour
{
    public ItemIconInfo item;
    public UILabel itemName;

    private void Awake()
    {
        if (null == item ||
            null == itemName)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LoginRewardItemIcon bind error");
            }
            return;
        }
    }

    public void UpdateItem(int itemId, int count)
    {
        item.SetItem(itemId, count, null, 0);

        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        itemName.text = LanUtil.GetLanStr(config.ItemName); 
    }
}
