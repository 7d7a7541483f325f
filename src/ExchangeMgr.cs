/*
 * Handles exchanging soul for gold or for energy. The server's ExchangeInfo holds times used and
 * total times per kind; OnVipPrivilegeChange keeps the totals in step with the VIP BuyGold and
 * BuyHealth values. ReqExchangeMsg runs CanExchange and sends the request only on Success. The
 * server's result comes back through OnExchangeResNoticeEvent. Cost per exchange comes from a
 * config row chosen by how many exchanges of that kind are already used.
 */
using System;
using UnityEngine;
public sealed class ExchangeMgr : GameSystem
{
    /// <summary>
    /// Set only by ResExchangeInfoMsg; the time and cost queries read it without a null check, so
    /// they need that message to have arrived first.
    /// </summary>
    private ExchangeInfo _exchangeInfo;
    public event Callback OnExchangeInfoChange;
    public event Callback<ExchangeType, int, int> OnExchangeResNoticeEvent;

    #region Basic

    public ExchangeMgr()
    {
        SubscribeEvent();
    }

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    private void SubscribeEvent()
    {
        var protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResExchangeInfoMessage += ResExchangeInfoMsg;
        protocol.OnResSoulExchangeMessage += ResSoulExchangeMsg;

        Singleton<GameManager>.Instance.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }

    private void UnsubscribeEvent()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            var protocol = net.Protocol;
            protocol.OnResExchangeInfoMessage -= ResExchangeInfoMsg;
            protocol.OnResSoulExchangeMessage -= ResSoulExchangeMsg;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;

        // The exchange system is marked unlocked at start with no condition of its own; the
        // mission requirement is checked per exchange in CanExchange.
        gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Exchange, true, 0);
    }

    #endregion

    #region IO

    private void ResSoulExchangeMsg(Message message)
    {
        ResSoulExchangeMessage msg = message as ResSoulExchangeMessage;
        if (OnExchangeResNoticeEvent != null)
        {
            // Forwards the server's type, count and ratio to listeners; _exchangeInfo is left as
            // it is.
            OnExchangeResNoticeEvent((ExchangeType)msg.Type, msg.Count, msg.Ratio);
        }
 
    }
    private void ResExchangeInfoMsg(Message message)
    {

        ResExchangeInfoMessage msg = message as ResExchangeInfoMessage;
        _exchangeInfo = msg.ExchangeInfo;
        if (OnExchangeInfoChange != null)
        {
            OnExchangeInfoChange();
        }
    }

    public ExchangeStatus ReqExchangeMsg(ExchangeType type)
    {
        ExchangeStatus result = CanExchange(type);
        if (result == ExchangeStatus.Success)
        {
            ReqSoulExchangeMessage message = new ReqSoulExchangeMessage();
            message.Type = (int)type;
            Singleton<UnityNetWork>.Instance.SendMessage(message, false);
        }

        return result;
    }
    #endregion

    #region 属性

    public ExchangeInfo ExchangeInfo
    {
        get { return _exchangeInfo; }
    }

    private void OnVipPrivilegeChange()
    {
        // VIP changes arriving before the first info message are ignored, because there is nothing
        // yet to update.
        if (_exchangeInfo == null)
        {
            return;
        }
        bool isUpdate = false;
        var vipMgr = Singleton<GameManager>.Instance.VipMgr;
        var goldInfo = vipMgr.GetVipInfo(PrivilegeID.BuyGold);
        if (_exchangeInfo.GoldTotalTimes != goldInfo.Value) 
        {
            _exchangeInfo.GoldTotalTimes = goldInfo.Value;
            isUpdate = true;
        }
        var healthInfo = vipMgr.GetVipInfo(PrivilegeID.BuyHealth);
        if (_exchangeInfo.HealthTotalTimes != healthInfo.Value) 
        {
            _exchangeInfo.HealthTotalTimes = healthInfo.Value;
            isUpdate = true;
        }
        // Fired only when a total actually changed, so an unrelated privilege change does not make
        // listeners refresh.
        if (isUpdate && OnExchangeInfoChange != null)
        {
            OnExchangeInfoChange();
        }
    }

    #endregion

    #region 逻辑

    public static bool IsExceedMaxExchangeCount(ExchangeType type)
    {
        // ExchangePower maps to the BuyHealth privilege and every other type to BuyGold.
        return Singleton<GameManager>.Instance.VipMgr.GetVipInfo(type == ExchangeType.ExchangePower ? PrivilegeID.BuyHealth : PrivilegeID.BuyGold).IsMaxValue();
    }


    public int GetExchangeNeedSoul(ExchangeType type)
    {
        ExchangeConfig config = GetExchangeConfig(type);
        // ExchangeGold takes the money cost; every other type takes the energy cost.
        return type == ExchangeType.ExchangeGold ? config.AddMoneyNeedSoul : config.AddEnergyNeedSoul;
    }

    public int GetLeftExchangeTimes(ExchangeType type)
    {
        // Remaining times are total minus used, e.g. a gold total of 5 with 2 used leaves 3.
        return type == ExchangeType.ExchangeGold ? (_exchangeInfo.GoldTotalTimes - _exchangeInfo.GoldTimes) : (_exchangeInfo.HealthTotalTimes - _exchangeInfo.HealthTimes);
    }

    public int GetExchangeNum(ExchangeType type)
    {
        int num = 0;

        ExchangeSetting setting = Singleton<ConfigManager>.Instance.ExchangeSetting.GetConfigById(1);
        ExchangeConfig config = GetExchangeConfig(type);
        if (type == ExchangeType.ExchangeGold)
        {
            int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
            // Gold grows with player level: MoneyBase plus the row's AddMoneyRatio, scaled to a
            // float by Global.INT_TO_FLOAT_FACTOR, times player level times PlayerLevelRatio,
            // rounded to the nearest int. Energy is the flat AddEnergy from settings.
            num = Mathf.RoundToInt(setting.MoneyBase + config.AddMoneyRatio * Global.INT_TO_FLOAT_FACTOR * playerLevel * setting.PlayerLevelRatio);
        }
        else
        {
            num = setting.AddEnergy;
        }

        return num;
    }

    public ExchangeStatus CanExchange(ExchangeType type)
    {
        // Checks run in order and the first failure is returned: remaining times, then soul
        // against the cost of the next exchange, then the mission requirement.
        int times = GetLeftExchangeTimes(type);
        if (times <= 0)
        {
            return ExchangeStatus.TimesNotEnough;
        }
        int needSoul = GetExchangeNeedSoul(type);
        if (needSoul > Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul)
        {
            return ExchangeStatus.SoulNotEnough;
        }

        if(IsMeetRequiredLevel() == false)
        {
            return ExchangeStatus.LevelNotRequire;
        }

        return ExchangeStatus.Success;
    }

    private ExchangeConfig GetExchangeConfig(ExchangeType type)
    {
        int exchangeTimes = type == ExchangeType.ExchangeGold ? _exchangeInfo.GoldTimes : _exchangeInfo.HealthTimes;
        ExchangeConfigs configs = Singleton<ConfigManager>.Instance.ExchangeConfig;
        // Config ids start at 1 and are keyed by the next exchange, so cost rises with count; with
        // 0 used, row 1 applies, and an exchange past the last row costs as that row.
        ExchangeConfig config = configs.GetConfigById(Mathf.Min(exchangeTimes + 1, configs.Configs.Count));
        return config;

    }

    public static bool IsMeetRequiredLevel()
    {
        // The id of the last Normal-difficulty mission is compared against ExchangeNeedLevel from
        // settings row 1.
        int missionId = Singleton<GameManager>.Instance.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        ExchangeSetting setting = Singleton<ConfigManager>.Instance.ExchangeSetting.GetConfigById(1);
        return missionId >= setting.ExchangeNeedLevel;
    }
    #endregion
}
