/*
 * Tracks a limited-time recharge activity by building its commodity list from the recharge
 * manager, deciding whether it is open, and counting down its remaining time. Init hooks the
 * recharge manager's events and the server end-time message, and registers Tick with the timer
 * manager on unscaled time. OnStart refreshes the eligibility flag, derives IsOpen from it and
 * reports the result to the system unlock manager. A successful purchase of a listed commodity
 * closes the activity.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChrageActiveMgr : GameSystem
{
    /// <summary>
    /// Holds one entry per recharge-activity commodity; InitGrowthCard rebuilds it from scratch,
    /// and each successful recharge is matched against it by commodity id.
    /// </summary>
    List<ChargeActive> _chrageActiveList = new List<ChargeActive>();
    /**
     * 是否可在现在开启活动
     * */
    private bool _isCanChrageActive = true;
    private bool _isOpen;
    private TimerEvent _timerEvent;
    private float _openLeftTime;
    /// <summary>
    /// Absolute end time on the TimeManager clock, set from a server message as the remaining
    /// seconds plus the current time.
    /// </summary>
    private float _openTime;

    public ChrageActiveMgr()
    {
    }

    public event Callback IsCanChrageActiveChage;
    public event Callback IsCanOpenChage;
    public event Callback TickEvent;
    public event Callback ClosePanelEvent; 

    public List<ChargeActive> ChrageActiveList
    {
        get { return _chrageActiveList; }
    }

    public bool IsCanChrageActive
    {
        get { return _isCanChrageActive; }
        // Unchanged assignments return early; the setter raises no event, so
        // OnRechargeSuccessEvent raises IsCanChrageActiveChage itself.
        private set
        {
            if (this._isCanChrageActive == value)
            {
                return;
            }
            _isCanChrageActive = value;
        }
    }

    public bool IsOpen
    {
        get { return _isOpen; }
        // Unlike IsCanChrageActive, every assignment raises IsCanOpenChage, even when the value
        // does not change.
        private set
        {
            _isOpen = value;
            if (IsCanOpenChage != null)
            {
                IsCanOpenChage();
            }
        }
    }

    public override void Destroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.RechargeMgr.InitEvent -= OnInit;
            gameManager.RechargeMgr.OnInitCommodityInfoEvent -= OnInitCommodityInfo;
            gameManager.RechargeMgr.OnRechargeSuccessEvent -= OnRechargeSuccessEvent;
            
        }
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        Protocol protocol = netWork.Protocol;
        protocol.OnResNewSeverRechEndTimeMessage -= this.OnResNewSeverRechEndTimeMsg;
    }

    public override void Init()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.RechargeMgr.InitEvent += OnInit;
        gameManager.RechargeMgr.OnInitCommodityInfoEvent += OnInitCommodityInfo;
        gameManager.RechargeMgr.OnRechargeSuccessEvent += OnRechargeSuccessEvent;
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        Protocol protocol = netWork.Protocol;
        protocol.OnResNewSeverRechEndTimeMessage += this.OnResNewSeverRechEndTimeMsg;
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
    }

    public float OpenLeftTime
    {
        get { return _openLeftTime; }
    }

    void Tick()
    {
        if (!IsOpen)
        {
            return;
        }
        float nowTime = Singleton<TimeManager>.Instance.SystemTime;
        // Clamped so a passed deadline reads 0: with end time 1000 and now 1003 the left time is
        // 0, not -3.
        _openLeftTime = Mathf.Max(0, _openTime - nowTime);
        if (_openLeftTime <= 0)
        {
            // The panel is told to close before IsOpen turns false, and TickEvent below still
            // fires on that closing tick.
            if (ClosePanelEvent != null)
            {
                ClosePanelEvent.Invoke();
            }
            IsOpen = false;
        }
        if (TickEvent != null)
        {
            TickEvent.Invoke();
        }
    }

    private void OnResNewSeverRechEndTimeMsg(Message message)
    {
        ResNewSeverRechEndTimeMessage msg = message as ResNewSeverRechEndTimeMessage;
        float nowTime = Singleton<TimeManager>.Instance.SystemTime;
        _openLeftTime = msg.RestTiem;
        // Stores an absolute end time so Tick can recompute the remainder: 3600 seconds left at
        // time 500 gives an end time of 4100.
        _openTime = _openLeftTime + nowTime;
    }
    
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Order matters: the eligibility flag must be refreshed before IsCanOpen reads it, and
        // IsOpen must be set before UpdateSystemUnlock reports it.
        OnInitCommodityInfo();
        IsCanOpen();
        UpdateSystemUnlock();
    }

    void OnInit() //GameManager初始化完成后，初始化充值列表
    {
        InitGrowthCard();
    }

    void InitGrowthCard()
    {
        _chrageActiveList.Clear();
        List<RechargeBaseInfo> rechargeList = Singleton<GameManager>.Instance.RechargeMgr.AllCommidityList;
        for (int i = 0; i < rechargeList.Count; i++)
        {
            RechargeBaseInfo baseInfo = rechargeList[i];
            CommodityType type = (CommodityType)baseInfo.CommodityType;
            if (type != CommodityType.RechrageAvtive)
            {
                continue;
            }
            string commodityPrice = string.Empty;
            if (baseInfo.CommodityPrice.PriceType == 1)
            {
                // Price type 1 is stored in hundredths, so 600 becomes 6.00; any other price type
                // leaves the price as an empty string.
                commodityPrice = string.Format("{0:F}",baseInfo.CommodityPrice.PriceCount /100f);
            }
            int countNum = 0;
            // Only the first base reward's item count is kept; with no rewards the count stays 0.
            if (baseInfo.GetBaseReward().Count != 0)
            {
                countNum = baseInfo.GetBaseReward()[0].ItemCount;
            }
            ChargeActive chargeActive = new ChargeActive(baseInfo.CommodityId, commodityPrice, countNum);
            _chrageActiveList.Add(chargeActive);
        }
    }

    void IsCanOpen()
    {
        List<RechargeBaseInfo> rechargeList = Singleton<GameManager>.Instance.RechargeMgr.AllCommidityList;
        for (int i = 0; i < rechargeList.Count; i++)
        {
            RechargeBaseInfo baseInfo = rechargeList[i];
            CommodityType type = (CommodityType)baseInfo.CommodityType;
            // Stops at the first recharge-activity commodity when the flag allows it; other
            // entries set IsOpen false, and an empty list leaves IsOpen unchanged.
            if (type == CommodityType.RechrageAvtive && _isCanChrageActive == true)
            {
                IsOpen = true;
                break;
            }
            else
            {
                IsOpen = false;
            }
        }
    }

    void UpdateSystemUnlock()
    {
        SystemUnlockMgr systemUnlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        systemUnlockMgr.UpdateSystemUnlockState(SystemType.ChrageActivve, _isOpen, 0);
    }

    static int SortRewardItem(RewardItem a, RewardItem b)
    {
        return a.itemId < b.itemId ? -1 : 1;
    }

    void OnInitCommodityInfo() //得到首充商品信息后，更新是否可以充值首充
    {
        RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
        if (rechargeMgr.FirstChargeCommodityInfos.Count != 0)
        {
            // Any first-charge commodity info makes the activity unavailable; an empty list makes
            // it available.
            _isCanChrageActive = false;
        }
        else
        {
            _isCanChrageActive = true;
        }
    }
    
    void OnRechargeSuccessEvent(RechargeResult result)
    {
        if (result.isSuccess)
        {
            for (int i = 0; i < ChrageActiveList.Count; i++)
            {
                ChargeActive activive = ChrageActiveList[i];
                if (activive.CommodityId == result.commodityId)
                {
                    IsCanChrageActive = false;
                    // Writes the field directly, so IsCanOpenChage is not raised here;
                    // UpdateSystemUnlock then reports the closed state.
                    _isOpen = false;
                    UpdateSystemUnlock();
                    if (IsCanChrageActiveChage != null)
                    {
                        IsCanChrageActiveChage.Invoke();
                    }
                }
            }
        }
    }
}
