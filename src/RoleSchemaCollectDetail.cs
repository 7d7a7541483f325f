/*
 * Lists the portraits one character can collect, and lets the player switch to any portrait that
 * has been unlocked. When the panel starts opening, it receives a character id. It then resizes
 * the wrap list to that character's portrait list and shows an unlocked/total count. The wrap
 * content reports its pooled item objects through OnInitItemList and OnAddItem. OnInitializeItem
 * fills a pooled item by its wrap index, using the data entry at its real index.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleSchemaCollectDetail : MonoBehaviour
{
    public UIWrapContent _wrapContent;
    public UIScrollView _portaitScrollView;
    public UILabel _collectCountLbl;
    public GameObject _switchButtonGo;
    private OpenClosePanel _selfOpenClosePanel;
    private int _charId;
    private List<RoleSchemaPortraitSpcialItem> _cachePortraitList = new List<RoleSchemaPortraitSpcialItem>();

    private void Awake()
    {
        if(_wrapContent == null || _portaitScrollView == null || _collectCountLbl == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("RoleSchemaDetailPanel bind error");
            // If a binding is missing, no handler is subscribed, so the panel never fills.
            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _wrapContent.onInitializeItem += OnInitializeItem;
        _wrapContent.OnInitItemList += OnInitItemList;
        _wrapContent.OnAddItemEvent += OnAddItem;
    }

    private void OnPanelStartOpen(object param)
    {
        // The open parameter must be a boxed int character id; any other type makes the cast
        // throw.
        _charId = (int)param;
        RefreshUI();
    }

    public void RefreshUI()
    {
        RoleSchemaData data = GameManager.Instance.RoleSchemaMgr.GetRoleSchemaDataById(_charId);
        _switchButtonGo.SetActive(true);
        UpdateConent();
        int totalCount = data.CollectPort.Count;
        int activeCount = 0;
        // This counts the entries flagged true. For example, 3 unlocked out of 8 passes (3, 8) to
        // the localized format string.
        for(int i = 0; i < totalCount; i++)
        {
            IdBool idBool = data.CollectPort[i];
            if(idBool.Value)
            {
                activeCount += 1;
            }
        }
        _collectCountLbl.text = string.Format(LanUtil.GetLanStr(3427), activeCount, totalCount);
    }

    private void UpdateConent()
    {
        RoleSchemaData data = GameManager.Instance.RoleSchemaMgr.GetRoleSchemaDataById(_charId);
        List<IdBool> portList = data.CollectPort;
        // The entry count minus one gives the last index; 5 portraits give 4, and an empty list
        // gives -1. When that index is unchanged, the visible items are refreshed explicitly,
        // because their data may still have changed.
        if(_wrapContent.MaxIndex == portList.Count - 1)
        {
            _wrapContent.ForceUpdateItemList();
        }
        else
        {
            _wrapContent.MaxIndex = portList.Count - 1;
        }
        _portaitScrollView.ResetPosition();
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Callbacks that arrive while the panel is not open are ignored.
        if(!_selfOpenClosePanel.IsOpened)
            return;
        RoleSchemaData roleInfo = GameManager.Instance.RoleSchemaMgr.GetRoleSchemaDataById(_charId);
        // wrapIndex picks the pooled item from the cache; realIndex picks the data entry.
        _cachePortraitList[wrapIndex].UpdateData(roleInfo.CharId, roleInfo.CollectPort[realIndex].Id,  roleInfo.CollectPort[realIndex].Value);
    }

    private void OnInitItemList()
    {
        // The cache is rebuilt in the same order as the wrap content's item list, so a wrap index
        // matches a cache position.
        _cachePortraitList.Clear();
        List<Transform> itemLists = _wrapContent.ItemList;
        for(int i = 0; i < itemLists.Count; i++)
        {
            Transform trans = itemLists[i];
            RoleSchemaPortraitSpcialItem roleSchemaPortraitItem = trans.GetComponent<RoleSchemaPortraitSpcialItem>();
            _cachePortraitList.Add(roleSchemaPortraitItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        RoleSchemaPortraitSpcialItem roleSchemaPortraitItem = item.GetComponent<RoleSchemaPortraitSpcialItem>();
        _cachePortraitList.Add(roleSchemaPortraitItem);
    }
    
    private void OnDestroy()
    {
        if(_selfOpenClosePanel)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
}
