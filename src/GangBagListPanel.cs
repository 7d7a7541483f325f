/*
 * Shows one of two gang bag lists as a pool of BagInfoInstance rows laid out by a grid, with the
 * list chosen by the GangBagTag passed when the panel opens. Opening stores the tag and calls
 * RefreshUI, which takes the others or self list from GangBagMgr, fills the rows and resets the
 * scroll position. A change event from GangBagMgr rebuilds the whole list, but only while the
 * panel is open on the same tag. The close mask shuts the panel through its OpenClosePanel.
 */
using System.Collections.Generic;
using UnityEngine;

public class GangBagListPanel : MonoBehaviour
{
    public BagInfoInstance bagTemplate;
    public UIGrid grid;
    public UIScrollView scrollView;
    public GameObject closeMask;
    public UILabel noGangBagLabel;

    private OpenClosePanel _selfOpenClosePanel;
    private List<BagInfoInstance> _bagInstanceList = new List<BagInfoInstance>();

    /// <summary>
    /// The list kind now shown; UpdateSingleBagInfo compares incoming tags against it, so it has to
    /// be set before each refresh.
    /// </summary>
    private GangBagTag _tag = GangBagTag.SelfGangBag;

    void Awake()
    {
        // On a missing binding setup stops before any subscription, so the panel then reacts
        // neither to opening nor to bag changes.
        if (bagTemplate == null || grid == null || scrollView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        UIEventListener.Get(closeMask).onClick = OnCloseClick;

        GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;
        gangBagMgr.OnSingleGangBagInfoChangedEvent += UpdateSingleBagInfo;
    }

    private void OnPanelStartOpen(object tag)
    {
        // The open parameter must be a boxed GangBagTag, which GangBagPanel passes as its _curTag;
        // any other type throws an InvalidCastException here.
        _tag = (GangBagTag)tag;
        RefreshUI();
    }

    public void RefreshUI()
    {
        UpdateGangBagInfo();
        scrollView.ResetPosition();
    }

    //刷新红包列表类型
    private void UpdateGangBagInfo()
    {
        GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;
        List<GangBagTimeInfo> bagInfoList;

        // Any tag other than OthersGangBag shows the player's own list.
        bagInfoList = _tag == GangBagTag.OthersGangBag ? gangBagMgr.OthersGangBagInfoList : gangBagMgr.SelfGangBagInfoList;
        UpdateBagList(bagInfoList, _tag);
    }

    private void UpdateBagList(List<GangBagTimeInfo> bagInfoList, GangBagTag tag)
    {
        int i = 0;
        // Rows are reused by position: with 5 pooled rows and 3 entries, rows 0 to 2 are refilled
        // and shown and the next loop hides rows 3 and 4; with 7 entries, 2 new rows are cloned
        // from the template.
        for (i = 0; i < bagInfoList.Count; i++)
        {
            BagInfoInstance bag;
            if (i < _bagInstanceList.Count)
            {
                bag = _bagInstanceList[i];
            }
            else
            {
                bag = Instantiate(bagTemplate) as BagInfoInstance;
                bag.transform.parent = grid.transform;
                // Reparenting can change the clone's scale, so it is set back to the template's.
                bag.transform.localScale = bagTemplate.transform.localScale;
                _bagInstanceList.Add(bag);
            }
            bag.SetGangBag(bagInfoList[i], tag);
            bag.gameObject.SetActive(true);
        }

        //隐藏多余的
        for (; i < _bagInstanceList.Count; i++)
        {
            _bagInstanceList[i].gameObject.SetActive(false);
        }

        // Runs after the show and hide steps so the grid lays out only the visible rows.
        grid.Reposition();

        bool activeGangBag = false;
        // The first row is shown only when the list has entries, so the empty label appears for an
        // empty list, including when no row was ever created.
        if (_bagInstanceList.Count > 0)
        {
            activeGangBag = _bagInstanceList[0].gameObject.activeInHierarchy;
        }
        noGangBagLabel.gameObject.SetActive(!activeGangBag);
        if (tag == GangBagTag.OthersGangBag)
        {
            noGangBagLabel.text = LanUtil.GetLanStr((int)Wordid.TXT_NO_RECIVE_BAG_ID);
        }
        else
        {
            noGangBagLabel.text = LanUtil.GetLanStr((int)Wordid.TXT_NO_SEND_BAG_ID);
        }
    }

    private void OnCloseClick(GameObject go)
    {
        _selfOpenClosePanel.Close(false);
    }

    private void UpdateSingleBagInfo(GangBagTag tag, GangBagInfoChangeType type, long bagId)
    {
        //未显示则不更新
        if (!_selfOpenClosePanel.IsOpened || tag != _tag)
        {
            return;
        }

        RefreshUI();
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        // Unsubscribing from GangBagMgr is skipped when GameManager.Instance is null.
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            GangBagMgr gangBagMgr = gameMgr.GangMgr.GangBagMgr;
            gangBagMgr.OnSingleGangBagInfoChangedEvent -= UpdateSingleBagInfo;
        }
    }
}
