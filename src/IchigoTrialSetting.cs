/*
 * Holds one row of Ichigo trial settings as serializable fields behind get/set properties, keyed
 * by ConfigID when IchigoTrialSettings loads them. It declares no Parse helpers, and
 * IntegralEqualCurrency is kept as the raw string rather than being converted to a number.
 */
using System;
using UnityEngine;

[Serializable]
public class IchigoTrialSetting
{
	/// <summary>
	/// Must be unique across rows, because IchigoTrialSettings.OnAfterDeserialize adds each row to
	/// a dictionary under this value.
	/// </summary>
	[SerializeField] int _configID;
	/// <summary> : Id </summary>
	public int ConfigID {
        get { return _configID; }
        set { _configID = value; }
    }

    [SerializeField]
    private int _needPlayerLevel;
    /// <summary> : 需求玩家等级 </summary>
    public int NeedPlayerLevel {
        get { return _needPlayerLevel; }
        set { _needPlayerLevel = value; }
    }

    [SerializeField]
    private string _integralEqualCurrency;
    /// <summary> : 积分与货币兑换比值 </summary>
    public string IntegralEqualCurrency {
        get { return _integralEqualCurrency; }
        set { _integralEqualCurrency = value; }
    }

    [SerializeField]
    private int _freeChallengeTimes;
    /// <summary> : 免费每日挑战次数 </summary>
    public int FreeChallengeTimes {
        get { return _freeChallengeTimes; }
        set { _freeChallengeTimes = value; }
    }

    /// <summary>
    /// One int array holds both the paid challenge counts and their prices; this class does not
    /// split it, so readers must know how the two are laid out.
    /// </summary>
    [SerializeField]
    private int[] _payChallengeTimesAndPrice;
    /// <summary> : 付费每日挑战次数及价格 </summary>
    public int[] PayChallengeTimesAndPrice {
        get { return _payChallengeTimesAndPrice; }
        set { _payChallengeTimesAndPrice = value; }
    }

    [SerializeField]
    private int _exchangeTimes;
    /// <summary> : 每周兑换次数 </summary>
    public int ExchangeTimes {
        get { return _exchangeTimes; }
        set { _exchangeTimes = value; }
    }

    [SerializeField]
    private RewardItem[] _extraReward;
    /// <summary> : 额外奖励（是否有领取需求） </summary>
    public RewardItem[] ExtraReward {
        get { return _extraReward; }
        set { _extraReward = value; }
    }

    [SerializeField]
    private int _currencyId;
    /// <summary> : 计数用货币 </summary>
    public int CurrencyId {
        get { return _currencyId; }
        set { _currencyId = value; }
    }
    [SerializeField]
    private int _levelId;
    /// <summary> : 关卡Id </summary>
    public int LevelId
    {
        get { return _levelId; }
        set { _levelId = value; }
    }
}
