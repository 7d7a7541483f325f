/*
 * Shows one item needed for a resonance upgrade. Its icon is resolved through IconConfig under the
 * SoulResonance system, and an owned-versus-needed count is coloured by whether the player has
 * enough. The item id is kept for OnShowTips.
 */
using UnityEngine;

public class SoulResonanceUpNeedItem : MonoBehaviour
{
    public UISprite itemIco;
    public UILabel itemCountLab;

    private int _itemId;

    void Awake()
    {
        if(itemIco == null || itemCountLab == null)
        {
            if (Global.DEBUG) Debug.LogWarning("SoulResonanceUpItem bind error");
            return;
        }
    }

    public void UpdateItem(ItemNeed needItem)
    {
        _itemId = needItem.id;
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        int iconId = configMgr.IconConfig.GetIconId(IconSystemId.SoulResonance, needItem.id);
        ResourceConfig atlasConfig = null;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out atlasConfig);
        // When no resource is found, the sprite and atlas stay as they were.
        if(res!= null)
        {
            itemIco.spriteName = res.iconSprite;
            itemIco.atlas = atlasConfig.IconAtlas;
        }

        int count = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(needItem.id);
        itemCountLab.text = string.Format(LanUtil.GetLanStr(1004), count, needItem.count);
        // Example: owning 3 of the 5 needed gives LOCKED_COLOR, while 5 of 5 counts as enough.
        itemCountLab.color = count >= needItem.count ? Global.UNLOCKED_COLOR : Global.LOCKED_COLOR;
    }

    public void OnShowTips()
    {
        ItemIconInfo.ShowTipsPanel(ItemTipsType.SimpleTips, _itemId);
    }
}
