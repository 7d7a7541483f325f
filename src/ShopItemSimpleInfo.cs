/*
 * Displays one item's localized name and icon from its item config; the preview panel uses it as
 * its pooled view.
 */
using UnityEngine;

public class ShopItemSimpleInfo : MonoBehaviour
{
    public UILabel itemNameLabel;
    public ItemIconInfo itemIcon;

    private void Awake()
    {
        //检测组件绑定
        if (itemNameLabel == null || itemIcon == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ShopItemSimpleInfo bind error");
            }

            return;
        }
    }

    public void UpdateShopItemInfo(int itemId)
    {
        ItemConfig itemCfg = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        // An unknown id leaves the previous name and icon in place, which is what shows when a
        // pooled view is reused.
        if (itemCfg == null)
            return;

        this.itemNameLabel.text = LanUtil.GetLanStr(itemCfg.ItemName);
        this.itemIcon.SetItemEx(itemId);
    }
}
