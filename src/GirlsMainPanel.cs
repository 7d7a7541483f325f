/*
 * Lists the girls and runs the fast-dating section of the girls screen. Opening refreshes every
 * girl entry, resets the scroll position unless told not to, updates the fast-dating counters and
 * shows the UI. The fast-dating button goes through a fixed chain of checks before sending a
 * request. The FastDatingEvent result refreshes the section and opens the reward panel when there
 * is a reward. Picking a girl opens the detail panel for her and closes this one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GirlsMainPanel : MonoBehaviour
{
    public UIScrollView scrollView;
    public List<GirlController> girls;
    #region 快约
    public UIButton btnFastDating;
    public OpenClosePanel detail;
    public GameObject linkEffectObj;

    public GirlFastDatingAttribute total;
    public GirlFastDatingAttribute cur;
    public UILabel labelCurCanDatingCount;
    #endregion

    public UIEventTrigger backSelect;
    public UIPlayTween uiTween;
    private OpenClosePanel _selfOpenClose;

    private bool _isShowUI = true;
    /// <summary>
    /// The setter plays the show or hide tween only when the value actually changes, so repeated
    /// assignments cause no replay.
    /// </summary>
    private bool IsShowUI
    {
        get { return _isShowUI; }
        set
        {
            if (_isShowUI == value)
            {
                return;
            }

            _isShowUI = value;
            this.uiTween.Play(_isShowUI);
        }
    }

    void Awake()
    {
        if (scrollView == null ||
            btnFastDating == null ||
            detail == null || 
            linkEffectObj == null || 
            total == null ||
            cur == null ||
            labelCurCanDatingCount == null ||
            backSelect == null ||
            uiTween == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GirlsMainPanel component not bind!");
            }
        }
        
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;

        var girlMgr = GameManager.Instance.GirlMgr;
        girlMgr.OnFashionChangeEvent += OnFashionChanged;
        girlMgr.OnCanInteractListChangedEvent += OnCanInteractListChanged;
        girlMgr.FastDatingEvent += OnFastDating;
        
        var girlDetailPanel = detail.GetComponent<GirlDetailedPanel>();
        // The detail panel gets the same girl list shown here.
        girlDetailPanel.SetGirlList(girls);

        // 快约按钮
        EventDelegate.Add(btnFastDating.onClick, FastDating);
        EventDelegate.Add(backSelect.onClick, Select);
    }

    private void OnDestroy()
    {
        var gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            var girlMgr = gameMgr.GirlMgr;
            girlMgr.OnFashionChangeEvent -= OnFashionChanged;
            girlMgr.OnCanInteractListChangedEvent -= OnCanInteractListChanged;
            girlMgr.FastDatingEvent -= OnFastDating;
        }

        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnOpenStart;
        }
    }

    private void Select()
    {
        if (_isShowUI)
        {
            IsShowUI = false;
        }
        else
        {
            IsShowUI = true;
        }
    }

    private void OnOpenStart(object param)
    {
        UpdateGirlsStatus();
        // The open parameter is a bool that decides whether to reset the scroll position. Null
        // means reset, as on a fresh open.
        bool isReset = param != null ? (bool)param : true;
        if (isReset)
        {
            this.scrollView.ResetPosition();
        }

        UpdateFastDatingState();
        // Always ends with the UI shown. If it is already shown, no tween plays.
        IsShowUI = true;
    }

    /// <summary>
    /// 快速约会
    /// </summary>
    private void OnFastDating()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        UpdateFastDatingState();
        if(GameManager.Instance.GirlMgr.HasFastDatingReward)
        {
            UIManager.Instance.OpenPanel(PanelType.MissionCleanRewardPanel, false, SystemType.Girls);
        }
    }

    private void OnCanInteractListChanged(GirlMgr.InteractType type)
    {
        // Only changes to the dating list matter, and only while the panel is open.
        if (!_selfOpenClose.IsOpened || type != GirlMgr.InteractType.Dating)
        {
            return;
        }

        UpdateFastDatingState();
    }

    /// <summary>
    /// 刷新快速约会内容
    /// </summary>
    private void UpdateFastDatingState()
    {
        var mgr = GameManager.Instance.GirlMgr;
        var count = mgr.CanDatingGirlCount;
        // The link effect shows only when at least one girl can be dated and fast dating is
        // available.
        this.linkEffectObj.SetActive(count != 0 && mgr.CanFastDatingGirl);

        if (count > 0)
        {
            this.labelCurCanDatingCount.gameObject.SetActive(true);
            this.labelCurCanDatingCount.text = string.Format(LanUtil.GetLanStr(129379), count);
        }
        else
        {
            this.labelCurCanDatingCount.gameObject.SetActive(false);
        }

        this.total.Init(GirlFastDatingAttribute.Type.Total);
        this.cur.Init(GirlFastDatingAttribute.Type.Current);
    }

    private void FastDating()
    {
        var gameMgr = GameManager.Instance;
        // The checks run in this order: claim the free privilege card first, then offer a recharge
        // if fast dating is inactive, then check whether any girl is free. Only after all of these
        // is the request sent.
        if (!gameMgr.MonthCardMgr.IsUsedFreePrivilegeCard)
        {
            // 领免费大会员卡
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394));
            gameMgr.MonthCardMgr.ReqGetFreePrivilegeCard();
        }
        else if (!gameMgr.GirlMgr.CanFastDatingGirl)
        {
            // 大会员约会未生效
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
        }
        // 当前没女孩可约会
        else if (gameMgr.GirlMgr.CanDatingGirlCount == 0)
        {
            // With no girl available, the tip differs between everyone already dated today and any
            // other reason.
            if (gameMgr.GirlMgr.IsDatingAllToday())
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129395));
            else
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129378));
        }
        else
        {
            GameManager.Instance.GirlMgr.ReqFastDate();
        }
    }

    private void OnOpenRecharge(bool yesOrNo)
    {
        // Declining the prompt does nothing. Accepting opens recharge for the privilege month
        // card's commodity.
        if (!yesOrNo)
        {
            return;
        }

        var productId = GameManager.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege).CommodityId;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(productId);
    }

    /// <summary>
    /// 刷新女孩列表状态
    /// </summary>
    private void UpdateGirlsStatus()
    {
        for (int i = 0; i < this.girls.Count; i++)
        {
            GirlController g = this.girls[i];
            g.UpdateStatus();
        }
    }

    /// <summary>
    /// 女孩切换时装
    /// </summary>
    private void OnFashionChanged(int girlId, int fashionId)
    {
        for (int i = 0; i < this.girls.Count; i++)
        {
            GirlController g = this.girls[i];
            // Only entries whose id matches the changed girl are refreshed.
            if (g.GirlId == girlId)
            {
                g.UpdateStatus();
            }
        }
    }

    /// <summary>
    /// 选择了女孩
    /// </summary>
    public void OnSelectGirl(GirlController girl)
    {
        // The girl's id goes to the detail panel as its open parameter before this panel closes.
        this.detail.Open(false, girl.GirlId);
        this._selfOpenClose.Close(false);
    }
}
