/*
 * Item tooltip limited to the localized name and description, filled from the ItemTipsParam passed
 * when its OpenClosePanel starts opening.
 */
using UnityEngine;

public class SpecialItemTipsPanel : MonoBehaviour
{
    public UILabel labItemName;
    public UILabel labItemDesc;
    private OpenClosePanel _openClosePanel;

    #region MonoBehaviour

    void Awake ()
    {        
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
    #endregion

    #region Panel Event

    void OnPanelStartOpen(object param)
    {
        // Without a parameter, or for an item id missing from the config, the labels keep their
        // previous text.
        int itemId = -1;
        if (param != null)
        {
            itemId = ((ItemTipsParam)param).itemId;
        }
        if (itemId != -1)
        {
            UpdatePanel(itemId);
        }
    }

    void UpdatePanel(int itemId)
    {
        ItemConfig item = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        if (item != null)
        {
            labItemName.text = LanUtil.GetLanStr(item.ItemName);
            labItemDesc.text = ItemManager.GetItemDescription(itemId, item.ItemDescribe);
        }
    }
    #endregion
}
