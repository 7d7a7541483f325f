/*
 * Fills an item tooltip from the ItemTipsParam passed when its OpenClosePanel starts opening. It
 * shows the localized name and description from the item config, the owned count, and an optional
 * validity time.
 */
using UnityEngine;

public class SimpleItemTipsPanel : MonoBehaviour
{
    public UILabel labItemName;
    public UILabel labCountDes;
    public UILabel labItemCount;
    public UILabel labItemDesc;
    public UISprite background;
    public UILabel labelTime;    
    private OpenClosePanel _openClosePanel;

    #region MonoBehaviour

    void Awake ()
    {
        if ( labItemName == null || labCountDes == null || labItemCount == null || labItemDesc == null || background == null
            || labelTime == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SimpleItemTipsPanel component not bind!");
            }
        }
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
        // -1 stands for no parameter. In that case only the time label is reset, and the other
        // labels keep their previous text.
        int itemId = -1;
        int validity = 0;
        if(param != null)
        {
            ItemTipsParam typeParam = (ItemTipsParam)param;
            itemId = typeParam.itemId;
            validity = typeParam.validity;
        }
        // The time label is hidden on every open and shown again in UpdatePanel only for a
        // positive validity.
        labelTime.gameObject.SetActive(false);
        if(itemId != -1)
        {
            UpdatePanel(itemId, validity);
        }
    }

    void UpdatePanel(int itemId, int validity)
    {
        ItemConfig item = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        // Unknown item ids leave the labels unchanged, apart from the time label that was already
        // hidden.
        if(item == null)
        {
            return;
        }
        labItemName.text = LanUtil.GetLanStr(item.ItemName);
        labItemDesc.text = ItemManager.GetItemDescription(itemId, item.ItemDescribe);
        int count = ItemUtil.GetItemCount(itemId);
        if(validity > 0)
        {
            labelTime.gameObject.SetActive(true);
            labelTime.text = StringBuilderExtension.GetTimeFormat3(validity);
        }
        labItemCount.text = count.ToString();
    }
    #endregion
}
