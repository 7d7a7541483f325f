/*
 * Lists joinable gangs from GangJoinMgr in a recycled scroll list, with the first gang's details
 * shown in guildJoinInfoPanel. Each row's JoinableGangInfoItem is cached in guildItemIconList in
 * the wrap content's item order. OnInitializeItem then fills the row at a wrap index with the gang
 * at the real index. Opening the panel clears the search box and redraws the list. Manager events
 * redraw the whole list or the rows of one changed gang, and the buttons search by id or request a
 * fresh list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class GuildListPanel : MonoBehaviour
{
    public UIWrapContent wapContent;
    public UIScrollView uIScrollView;
    public GameObject contentObj;
    public GameObject nothingObj;
    public GuildJoinInfoPanel guildJoinInfoPanel;
    public UIInput gangIdInput;
    public UIButton searchBtn;
    public UIButton refreshListBtn;


    private List<JoinableGangInfoItem> guildItemIconList = new List<JoinableGangInfoItem>();
    private OpenClosePanel openClose;

    private void Awake()
    {
        // Any missing binding returns before openClose is cached or any event is bound;
        // UnBindEvent null-checks for that case.
        if (wapContent == null ||
            uIScrollView == null ||
            contentObj == null ||
            nothingObj == null ||
            guildJoinInfoPanel == null ||
            gangIdInput == null ||
            searchBtn == null ||
            refreshListBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GuildListPanel panel bind error");
            }
            return;
        }

        openClose = GetComponent<OpenClosePanel>();

        wapContent.onInitializeItem += OnInitializeItem;
        wapContent.OnInitItemList += OnInitItemList;
        wapContent.OnAddItemEvent += OnAddItem;

        BindEvent();
    }

    private void OnPanelStartOpen(object param)
    {
        gangIdInput.value = string.Empty;
        UpdateGuildLists();
        uIScrollView.ResetPosition();
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }

    private void UpdateGuildLists()
    {
        UpdateGangInfoList();
    }


    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // While the panel is closed, rows are not filled.
        if (!openClose.IsOpened) return;

        // wrapIndex selects the cached row component and realIndex selects the gang in
        // JoinableGangList.
        guildItemIconList[wrapIndex].UpdateGangInfo(Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.JoinableGangList[realIndex]);
    }

    private void OnInitItemList()
    {
        // Rebuilt from wapContent.ItemList, so cache position i holds the component of
        // ItemList[i].
        guildItemIconList.Clear();
        List<Transform> list = wapContent.ItemList;
        for (int i = 0; i < list.Count; i++)
        {
            Transform trans = list[i];
            JoinableGangInfoItem icon = trans.GetComponent<JoinableGangInfoItem>();
            guildItemIconList.Add(icon);
        }
    }

    private void OnAddItem(Transform item)
    {
        JoinableGangInfoItem icon = item.GetComponent<JoinableGangInfoItem>();
        // New rows are appended, keeping the cache in step with the item list.
        guildItemIconList.Add(icon);
    }

    private void UpdateGangInfoList()
    {
        if (!openClose.IsOpened) return;

        GangJoinMgr joinData = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
        List<GangInfo> joinableList = joinData.JoinableGangList;

        // An empty list shows the placeholder, hides the rows, and hides the detail panel through
        // RefreshUI(null).
        if (joinableList.Count == 0)
        {
            nothingObj.SetActive(true);
            contentObj.SetActive(false);
            guildJoinInfoPanel.RefreshUI(null);
            return;
        }

        nothingObj.SetActive(false);
        contentObj.SetActive(true);

        // The detail panel defaults to the first gang in the list.
        guildJoinInfoPanel.RefreshUI(joinableList[0]);

        // MaxIndex is the last data index; for example, 8 gangs give 7. When it already matches,
        // the rows are force-refreshed; otherwise the new last index is assigned.
        if (wapContent.MaxIndex == joinableList.Count - 1)
        {
            wapContent.ForceUpdateItemList();
        }
        else
        {
            wapContent.MaxIndex = joinableList.Count - 1;
        }
    }

    private void OnJoinableGangInfoChanged(GangInfo gangInfo)
    {
        if (!openClose.IsOpened) return;

        // Does nothing when no rows are cached or the gang is null.
        if (guildItemIconList.Count == 0 || gangInfo == null)
        {
            return;
        }

        for (int i = 0; i < guildItemIconList.Count; i++)
        {
            JoinableGangInfoItem icon = guildItemIconList[i];
            // Every cached row whose QueryId equals the gang's GangId is updated; rows for other
            // gangs are left alone.
            if (icon.QueryId == gangInfo.GangId)
            {
                icon.UpdateGangInfo(gangInfo);
            }
        }
    }


    private void BindEvent()
    {
        openClose.OnOpenStartEvent += OnPanelStartOpen;

        EventDelegate.Add(searchBtn.onClick, OnSearch);
        EventDelegate.Add(refreshListBtn.onClick, OnRefreshList);

        GangJoinMgr joinData = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
        // Whole-list changes go to UpdateGangInfoList and single-gang changes go to
        // OnJoinableGangInfoChanged; both are removed in UnBindEvent.
        joinData.OnJoinableGangInfoListChangeEvent += UpdateGangInfoList;
        joinData.OnJoinableGangInfoChangedEvent += OnJoinableGangInfoChanged;
    }

    /// <summary>
    /// ID搜索
    /// </summary>
    private void OnSearch()
    {
        string query = gangIdInput.value.Trim();
        // After trimming, only a positive decimal integer without a leading zero is accepted. "
        // 123 " becomes 123, while "0", "012", "-5" and an empty box show the invalid-input tip.
        if (Regex.IsMatch(query, @"^[1-9][0-9]*$"))
        {
            long queryID = System.Convert.ToInt64(query);
            Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.ReqJoinableGangInfoById(queryID);
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4864));
        }
    }

    private void OnRefreshList()
    {
        //清空搜索框
        gangIdInput.value = string.Empty;

        // A positive result is formatted into a tip; 0 or less shows nothing.
        int remainTime = (int)Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.RequestJoinableGangList(true);
        //remainTime：剩余冷却时间
        if (remainTime > 0)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(200017), (remainTime).ToString()));
        }
    }

    private void UnBindEvent()
    {
        // Each target is checked first, because Awake may have returned before assigning openClose
        // or binding anything.
        if (openClose != null)
        {
            openClose.OnOpenStartEvent -= OnPanelStartOpen;
        }

        if (wapContent != null)
        {
            wapContent.onInitializeItem -= OnInitializeItem;
            wapContent.OnInitItemList -= OnInitItemList;
            wapContent.OnAddItemEvent -= OnAddItem;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.GangJoinMgr.OnJoinableGangInfoListChangeEvent -= UpdateGangInfoList;
            gameMgr.GangMgr.GangJoinMgr.OnJoinableGangInfoChangedEvent -= OnJoinableGangInfoChanged;
        }
    }
}
