/*
 * Drives the multi-day recharge panel, where each wrap-list row is one sub-group of entries taken
 * from the manager's dictionary for the entrance type. Init sizes the wrap list from the
 * dictionary count and fills a price strip from the first sub-group's descriptions. It sets the
 * date range from the first entry and the charged amount from the largest Numerator across all
 * sub-groups. Price labels are reused from the grid's children or cloned from a template, and
 * surplus labels are hidden. Entry changes are forwarded to every pooled row, each of which
 * handles only the entries it holds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RechargeDaysGoldPanel : CampBasePanel
{
    public UILabel beginTimeLab;
    public UILabel overTimeLab;
    public UILabel chargedLab;
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;
    public UIButton homeBtn;
    public UIScrollView priceScrollView;
    public UIGrid pricegridReward;
    public UILabel priceLabTemple;

    private CampTypeExtend nowtype;

    private List<RechargeDaysGoldVoPanel> _campItemList = new List<RechargeDaysGoldVoPanel>();
    private List<UILabel> _priceLabList = new List<UILabel>();
    private List<string> _priceList = new List<string>();

    private void Awake()
    {
        if (beginTimeLab == null || overTimeLab == null || wrapCamp == null || scrollView == null
            || homeBtn == null || chargedLab == null)
        {
            if (Global.DEBUG) Debug.LogError("RechargeDaysGoldPanel component not bind!");
            return;
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;
        CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campSpecialMgr.OnActivityRewardItemsEvent += ReceiveReward;
        campSpecialMgr.SingleCampVoChangedEvent += UpdateInfo;
        campSpecialMgr.OnDeleteActivityEvent += CloseCurPanel;
        // Existing labels under the price grid become the initial pool that GetPriceLab reuses
        // before cloning.
        pricegridReward.GetComponentsInChildren(_priceLabList);
        EventDelegate.Add(homeBtn.onClick, OnOpenMainPanel);
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.CampSpecialMgr.OnActivityRewardItemsEvent -= ReceiveReward;
            gameMgr.CampSpecialMgr.SingleCampVoChangedEvent -= UpdateInfo;
            gameMgr.CampSpecialMgr.OnDeleteActivityEvent -= CloseCurPanel;
        }
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        if (wrapCamp != null)
        {
            wrapCamp.onInitializeItem -= OnUpdateItem;
            wrapCamp.OnInitItemList -= OnInitItemList;
            wrapCamp.OnAddItemEvent -= OnAddItem;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // As in the other panels, only the low 16 bits of the int parameter give the entrance
        // type.
        CampEntranceType entranceType = ((CampEntranceType)((int)param & 0xFFFF));
        Init(entranceType);
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        Dictionary <int,List<CampVoExtend>> dic = Singleton<GameManager>.Instance.CampSpecialMgr.GetInfoDicByEntranceType(_entranceType);
        // The row's data is the list stored under the key equal to realIndex.
        _campItemList[wrapIndex].Init(dic[realIndex]);
    }

    private void OnInitItemList()
    {
        _campItemList.Clear();
        List<Transform> itemList = wrapCamp.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform item = itemList[i];
            // Pooled rows are kept in wrapCamp.ItemList order so wrapIndex addresses the matching
            // entry.
            RechargeDaysGoldVoPanel itemV2 = item.GetComponent<RechargeDaysGoldVoPanel>();
            _campItemList.Add(itemV2);
        }
    }

    private void OnAddItem(Transform item)
    {
        RechargeDaysGoldVoPanel itemV2 = item.GetComponent<RechargeDaysGoldVoPanel>();
        _campItemList.Add(itemV2);
    }

    public override void Init(CampEntranceType entranceType)
    {
        _entranceType = entranceType;
        Dictionary<int, List<CampVoExtend>> campVoDic = Singleton<GameManager>.Instance.CampSpecialMgr.GetInfoDicByEntranceType(_entranceType);
        // The same row count skips resizing and refreshes in place; otherwise MaxIndex becomes
        // count - 1, or -1 for an empty dictionary.
        if (wrapCamp.MaxIndex == campVoDic.Count - 1)
        {
            wrapCamp.ForceUpdateItemList();
        }
        else
        {
            wrapCamp.MaxIndex = campVoDic.Count - 1;
        }
        scrollView.ResetPosition();

        if (campVoDic.Count > 0)
        {
            // The price strip is built from the first sub-group.
            SetPriceGrid(campVoDic,campVoDic.First().Key);
            List<CampVoExtend> infoList = campVoDic.First().Value;
            // The dates and nowtype come from the first entry of the first sub-group.
            CampVoExtend campVo = infoList[0];
            nowtype = campVo.Type;
            beginTimeLab.text = campVo.StartTime.GetTimeFormat1();
            overTimeLab.text = campVo.OverTime.GetTimeFormat1();
            int num = 0;
            // The search spans every sub-group and keeps the first strictly largest Numerator;
            // Numerators 300, 1500 and 900 select 1500, which SetChargeCount shows as 15.
            foreach (List<CampVoExtend> item in campVoDic.Values)
            {
                for (int i = 0; i < item.Count; i++)
                {
                    if (item[i].Numerator > num)
                    {
                        campVo = item[i];
                        num = item[i].Numerator;
                    }
                }
            }
            SetChargeCount(campVo);
        }
    }

    private void SetChargeCount(CampVoExtend campVo)
    {
        // Truncating division by 100: 1599 becomes 15.
        int charged = campVo.Numerator / 100;
        chargedLab.text = string.Format(LanUtil.GetLanStr(101309), charged);
    }

    public override void UpdateInfo(CampVoExtend info)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // The charged label takes the changed entry's amount only when FindCampItem finds a
        // matching item.
        CampBaseItem campBaseItem = FindCampItem(info.Id);
        if (campBaseItem != null)
        {
            SetChargeCount(info);
        }
        // Every row gets the change; RechargeDaysGoldVoPanel.UpdateInfo ignores entries that are
        // not in its own list.
        for (int i = 0; i < _campItemList.Count; i++)
        {
            _campItemList[i].UpdateInfo(info);
        }
    }

    private void SetPriceGrid(Dictionary<int,List<CampVoExtend>> campVoDic,int subGroup)
    {
        int index = 0;
        _priceList.Clear();
        // Each entry in the sub-group adds its Describe text as one price.
        List<CampVoExtend> infoList = campVoDic[subGroup];
        for(int i = 0; i < infoList.Count; i++)
        {
            _priceList.Add(infoList[i].Describe);
        }
        // Labels are reused by position, with clones made only past the end of the pool.
        for (; index < _priceList.Count; index++)
        {
            UILabel label = GetPriceLab(index);
            label.text = _priceList[index];

        }
        // Labels beyond the price count are hidden rather than destroyed: 3 prices and 5 labels
        // hide the last two.
        for (int i = _priceLabList.Count; index < i; index++)
        {
            _priceLabList[index].gameObject.SetActive(false);
        }
        // The grid is repositioned after visibility changes, and the scroll view is reset
        // afterwards.
        pricegridReward.Reposition();
        priceScrollView.ResetPosition();
    }

    private UILabel GetPriceLab(int index)
    {
        UILabel label = null;
        if (index < _priceLabList.Count)
        {
            label = this._priceLabList[index];
        }
        else
        {
            Transform trans = priceLabTemple.transform;
            // Clones take the template's parent, position, rotation and local scale, and are added
            // to the pool for later reuse.
            label = Instantiate(priceLabTemple, trans.position, trans.rotation);
            label.transform.parent = trans.parent;
            label.transform.localScale = trans.localScale;
            _priceLabList.Add(label);
        }
        label.gameObject.SetActive(true);
        return label;
    }

    private void ReceiveReward()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UIManager uiManager = Singleton<UIManager>.Instance;
        if (uiManager.OpenPanel(PanelType.RewardPanel, false, null, null))
        {
            List<ItemInfo> items = Singleton<GameManager>.Instance.CampSpecialMgr.RewardItems;
            RewardPanel rewardPanel = uiManager.GetPanel(PanelType.RewardPanel).GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(items, null);
        }
    }

    private void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIManager != null)
        {
            mainSceneUIManager.ClosePanel(PanelType.RechargeDaysGoldPanel);
        }
    }

    private void CloseCurPanel(CampTypeExtend type)
    {
        if (!_openClosePanel.IsOpened
            || this.nowtype != type)
        {
            return;
        }
        // Only the two days-gold activity types prompt for closing; the match against nowtype is
        // already done above.
        if(type == CampTypeExtend.RechargeDaysGold|| type == CampTypeExtend.newRechargeDaysGold)
        Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101311), ClosePanel);
    }

    private void ClosePanel(bool yesorNo)
    {
        if (yesorNo)
        {
            _openClosePanel.ClosePanel();
        }
    }
}
