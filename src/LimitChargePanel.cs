/*
 * Drives the limit-charge panel, which lists activity entries in a pooled wrap list and shows
 * either a countdown or a charged amount, depending on which entrance opened it. Opening the panel
 * passes the entrance type to Init, which sizes the wrap list, takes the date range from the entry
 * with the largest Numerator, and records the first entry's type in nowtype. The wrap list owns
 * the row objects: OnInitItemList and OnAddItem keep _campItemList aligned with them, and
 * OnUpdateItem binds rows to data by index. Manager events for ticks, single-entry changes,
 * activity changes, rewards, failures and deletions are handled only while the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LimitChargePanel : CampBasePanel
{
    public UILabel beginTimeLab;
    public UILabel overTimeLab;
    public UILabel leftTimeLab;
    public UILabel chargedLab;
    public UILabel titleLab;
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;
    public UIButton homeBtn;
    public UISprite imgSprite;

    public string imgLimitCharge;
    public string imgRechargeLimit;

    private CampTypeExtend nowtype;

    private List<CampBaseItem> _campItemList = new List<CampBaseItem>();

    private List<ItemInfo> _itemList = new List<ItemInfo>();

    private void Awake()
    {
        // If any binding is missing the method returns before subscribing to anything, so the
        // panel never reacts to opening or manager events.
        if (beginTimeLab == null || overTimeLab == null || leftTimeLab == null || wrapCamp == null || scrollView == null
            || homeBtn == null||chargedLab==null || titleLab == null ||imgSprite==null)
        {
            if (Global.DEBUG) Debug.LogError("LimitChargePanel component not bind!");
            return;
        }

        // _openClosePanel is inherited; every handler below reads its IsOpened flag.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;
        CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campSpecialMgr.TickEvent += SetLeftTime;
        campSpecialMgr.OnActivityRewardItemsEvent += OnReceiveReward;
        campSpecialMgr.SingleCampVoChangedEvent += UpdateInfo;
        campSpecialMgr.OnDeleteActivityEvent += CloseCurPanel;
        campSpecialMgr.OnActivitiesChangeEvent += RefreshInfo;
        campSpecialMgr.OnRewardFailEvent += OpenFailTips;
        EventDelegate.Add(homeBtn.onClick, OnOpenMainPanel);
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Unsubscribing is skipped when the GameManager instance is null, so no manager lookup is
        // made through it.
        if (gameMgr != null)
        {
            gameMgr.CampSpecialMgr.TickEvent -= SetLeftTime;
            gameMgr.CampSpecialMgr.OnActivityRewardItemsEvent -= OnReceiveReward;
            gameMgr.CampSpecialMgr.SingleCampVoChangedEvent -= UpdateInfo;
            gameMgr.CampSpecialMgr.OnDeleteActivityEvent -= CloseCurPanel;
            gameMgr.CampSpecialMgr.OnActivitiesChangeEvent -= RefreshInfo;
            gameMgr.CampSpecialMgr.OnRewardFailEvent -= OpenFailTips;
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
        // Only the low 16 bits of the boxed int parameter are read as the entrance type; any
        // higher bits are dropped here.
        CampEntranceType entranceType = ((CampEntranceType)((int)param & 0xFFFF));
        // Both the old and new limit-charge entrances count as the countdown layout; every other
        // entrance gets the charged-amount layout.
        bool state = entranceType == CampEntranceType.LimitCharge||entranceType==CampEntranceType.newLimitCharge;
        SetStateInfo(state);
        Init(entranceType);
    }

    private void SetStateInfo(bool state)
    {
        // The countdown label and the charged label are mutually exclusive; the banner sprite and
        // title text switch along with them.
        leftTimeLab.gameObject.SetActive(state);
        chargedLab.gameObject.SetActive(!state);
        string imgStr = imgRechargeLimit;
        string titleStr = LanUtil.GetLanStr(101306);
        if (state)
        {
            imgStr = imgLimitCharge;
            titleStr = LanUtil.GetLanStr(101307);
        }
        imgSprite.spriteName = imgStr;
        titleLab.text = titleStr;
    }

    public override void Init(CampEntranceType entranceType)
    {
        _entranceType = entranceType;
        List<CampVoExtend> infoList = GetInfoList();
        // An unchanged row count refreshes the existing rows in place; otherwise MaxIndex is set
        // to the new last index, e.g. 5 entries give 4 and an empty list gives -1.
        if (wrapCamp.MaxIndex == infoList.Count - 1)
        {
            wrapCamp.ForceUpdateItemList();
        }
        else
        {
            wrapCamp.MaxIndex = infoList.Count - 1;
        }
        scrollView.ResetPosition();
        if (infoList.Count > 0)
        {
            // Starting from 0 with a strict greater-than keeps the first entry with the largest
            // Numerator, and the first entry when none is above 0. For Numerators 200, 900, 900,
            // the second entry is chosen.
            int num = 0;
            CampVoExtend campVo = infoList[0];
            // nowtype comes from the first entry, not the chosen one; CloseCurPanel compares
            // deletions against it.
            nowtype = campVo.Type;
            for (int i = 0; i < infoList.Count; i++)
            {
                if (infoList[i].Numerator > num)
                {
                    campVo = infoList[i];
                    num = infoList[i].Numerator;
                }
            }
            beginTimeLab.text = campVo.StartTime.GetTimeFormat1();
            overTimeLab.text = campVo.OverTime.GetTimeFormat1();
            // Only the recharge-limit entrances show the charged amount; for limit-charge
            // entrances that label is hidden by SetStateInfo.
            if (_entranceType == CampEntranceType.RechargeLimit || _entranceType == CampEntranceType.newRechargeLimit)
            {
                 SetPriceLabel(campVo);
            }
        }
    }

    private void SetPriceLabel(CampVoExtend campVo)
    {
        // Integer division by 100 truncates, so a Numerator of 12345 is shown as 123.
        int charged = campVo.Numerator / 100;
        chargedLab.text = string.Format(LanUtil.GetLanStr(129511), charged);
    }

    private List<CampVoExtend> GetInfoList()
    {
        Dictionary<int, List<CampVoExtend>> dic = Singleton<GameManager>.Instance.CampSpecialMgr.GetInfoDicByEntranceType(_entranceType);
        // The entries shown are the list under the dictionary's first key; other keys are not read
        // by this panel.
        return dic.First().Value;
    }

    public override void UpdateInfo(CampVoExtend info)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Changes for entries that are not bound to a pooled row are ignored, including the
        // charged label.
        CampBaseItem campBaseItem = FindCampItem(info.Id);
        if (campBaseItem != null)
        {
            if (_entranceType == CampEntranceType.RechargeLimit || _entranceType == CampEntranceType.newRechargeLimit)
            {
                // The label is set from the changed entry itself, not from the largest-Numerator
                // entry that Init picked.
                SetPriceLabel(info);
            }
            if (Global.LOG) Debug.Log(string.Format("update item, itemId = {0}", info.Id));
            campBaseItem.UpdateInfo(info);
        }
    }

    private void RefreshInfo()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        Init(_entranceType);
    }

    private void OnReceiveReward()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UIManager uiManager = Singleton<UIManager>.Instance;
        // The reward list is read from the manager only after the reward panel has opened
        // successfully.
        if (uiManager.OpenPanel(PanelType.RewardPanel, false, null, null))
        {
            List<ItemInfo> items = Singleton<GameManager>.Instance.CampSpecialMgr.RewardItems;
            RewardPanel rewardPanel = uiManager.GetPanel(PanelType.RewardPanel).GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(items, null);
        }
    }

    private void OpenFailTips()
    {
        Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101303));
    }

    public override CampBaseItem FindCampItem(int id)
    {
        // A linear search over the pooled rows; the first row whose Id matches is returned, or
        // null.
        for (int i = 0; i < _campItemList.Count; i++)
        {
            CampBaseItem item = this._campItemList[i];
            if (item.Id == id)
            {
                return item;
            }
        }
        return null;
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // The list is fetched again on every callback; realIndex indexes the data and wrapIndex
        // indexes the pooled row.
        List<CampVoExtend> infoList = GetInfoList();
        _campItemList[wrapIndex].Init(infoList[realIndex]);
    }

    private void OnInitItemList()
    {
        // _campItemList is rebuilt in the same order as wrapCamp.ItemList, so wrapIndex in
        // OnUpdateItem selects the matching row.
        _campItemList.Clear();
        List<Transform> itemList = wrapCamp.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform item = itemList[i];
            LimitChargeVoItem itemV2 = item.GetComponent<LimitChargeVoItem>();
            _campItemList.Add(itemV2);
        }
    }

    private void OnAddItem(Transform item)
    {
        LimitChargeVoItem itemV2 = item.GetComponent<LimitChargeVoItem>();
        _campItemList.Add(itemV2);
    }

    private void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIManager != null)
        {
            mainSceneUIManager.ClosePanel(PanelType.LimitChargePanel);
        }
    }

    private void SetLeftTime()
    {
        // Ticks are ignored unless the panel is open and came from a limit-charge entrance, the
        // only layout with the countdown label visible.
        if (!_openClosePanel.IsOpened
            || (_entranceType != CampEntranceType.LimitCharge && _entranceType != CampEntranceType.newLimitCharge))
        {
            return;
        }
        MainCampExtend campVo = Singleton<GameManager>.Instance.CampSpecialMgr.FindMainCampByEntranceType(_entranceType);
        if (campVo == null)
        {
            return;
        }
        string leftTime = LanUtil.GetLanStr(101308);
        // An OverTimeLeft of exactly 0 shows the fixed text instead of a formatted remaining time.
        if (campVo.OverTimeLeft != 0)
        {
            string time = campVo.OverTimeLeft.TimeToString2();
            leftTime = string.Format(LanUtil.GetLanStr(101310), time);
        }
        leftTimeLab.text = leftTime;
    }

    private void CloseCurPanel(CampTypeExtend type)
    {
        // Only deletions of the activity type recorded in nowtype by Init are handled.
        if (!_openClosePanel.IsOpened
            || this.nowtype != type)
        {
            return;
        }
        // On a match the user is shown a notice, and the panel closes only when ClosePanel
        // receives true.
        if(type==CampTypeExtend.RechargeLimit || type == CampTypeExtend.LimitCharge
            || _entranceType == CampEntranceType.newRechargeLimit || _entranceType == CampEntranceType.newLimitCharge)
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
