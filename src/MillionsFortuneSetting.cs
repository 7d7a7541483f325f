/*
 * Holds one row of settings for the millions fortune feature: a level requirement, a reward count,
 * a cost, jackpot values, message counts and timings, and animation turn and time values. Most
 * fields are plain integers with get/set properties. _money is a CostDetail parsed from text by
 * ParseMoney, and _intoJackpot and _point are kept as raw strings that are not parsed here.
 */
using System;
using UnityEngine;

[Serializable]
public class MillionsFortuneSetting
{
    /// <summary>
    /// This value is the key that MillionsFortuneSettings uses to index this row.
    /// </summary>
    [SerializeField]
	private Int32 _configId;

    [SerializeField]
	private Int32 _needLevel;

    [SerializeField]
	private Int32 _rewardNumber;

    /// <summary>
    /// A structured cost value that only ParseMoney or the Money setter fills.
    /// </summary>
    [SerializeField]
	private CostDetail _money;

    /// <summary>
    /// Stored as unparsed text; any splitting of this value happens in the code that reads it.
    /// </summary>
    [SerializeField]
	private String _intoJackpot;

    /// <summary>
    /// Also unparsed text, just like _intoJackpot.
    /// </summary>
    [SerializeField]
	private String _point;

    /// <summary>
    /// The jackpot-related integer fields below are stored exactly as read, with no range checks.
    /// </summary>
    [SerializeField]
	private Int32 _initialJackpot;

    [SerializeField]
	private Int32 _threshold;

    [SerializeField]
	private Int32 _intoJackpotMoney;

    [SerializeField]
	private Int32 _initialValue;

    /// <summary>
    /// The message counts and times that follow are stored as plain integers, and their units are
    /// not set by this class.
    /// </summary>
    [SerializeField]
	private Int32 _recentMessageNumber;

    [SerializeField]
	private Int32 _selfRecentMessageNumber;

    [SerializeField]
	private Int32 _rollTime;

    [SerializeField]
	private Int32 _messageId;

    /// <summary>
    /// The animation turn and time fields, including the ten-times variants, are independent values
    /// that this class does not relate to one another.
    /// </summary>
    [SerializeField]
	private Int32 _animationTurns;

    [SerializeField]
	private Int32 _animationTime;

    [SerializeField]
	private Int32 _tenTimesAnimationTurns;

    [SerializeField]
	private Int32 _retardanceTurns;

    [SerializeField]
	private Int32 _tenTimesAnimationTime;

    [SerializeField]
	private Int32 _recentMessageTime;

    [SerializeField]
	private Int32 _demandMessageTime;


    public int ConfigId
    { 
        get 
        { 
            return _configId; 
        } 
        set 
        { 
            _configId = value; 
        } 
    }       

    public int NeedLevel
    { 
        get 
        { 
            return _needLevel; 
        } 
        set 
        { 
            _needLevel = value; 
        } 
    }       

    public int RewardNumber
    { 
        get 
        { 
            return _rewardNumber; 
        } 
        set 
        { 
            _rewardNumber = value; 
        } 
    }       

    /// <summary>
    /// Returns the stored CostDetail itself; callers that edit it should keep in mind that
    /// CostDetail's copy semantics are defined elsewhere.
    /// </summary>
    public CostDetail Money
    { 
        get 
        { 
            return _money; 
        } 
        set 
        { 
            _money = value; 
        } 
    }       

    /// <summary>
    /// Setting this property replaces the raw text without any parsing.
    /// </summary>
    public string IntoJackpot
    { 
        get 
        { 
            return _intoJackpot; 
        } 
        set 
        { 
            _intoJackpot = value; 
        } 
    }       

    public string Point
    { 
        get 
        { 
            return _point; 
        } 
        set 
        { 
            _point = value; 
        } 
    }       

    public int InitialJackpot
    { 
        get 
        { 
            return _initialJackpot; 
        } 
        set 
        { 
            _initialJackpot = value; 
        } 
    }       

    public int Threshold
    { 
        get 
        { 
            return _threshold; 
        } 
        set 
        { 
            _threshold = value; 
        } 
    }       

    public int IntoJackpotMoney
    { 
        get 
        { 
            return _intoJackpotMoney; 
        } 
        set 
        { 
            _intoJackpotMoney = value; 
        } 
    }       

    public int InitialValue
    { 
        get 
        { 
            return _initialValue; 
        } 
        set 
        { 
            _initialValue = value; 
        } 
    }       

    public int RecentMessageNumber
    { 
        get 
        { 
            return _recentMessageNumber; 
        } 
        set 
        { 
            _recentMessageNumber = value; 
        } 
    }       

    public int SelfRecentMessageNumber
    { 
        get 
        { 
            return _selfRecentMessageNumber; 
        } 
        set 
        { 
            _selfRecentMessageNumber = value; 
        } 
    }       

    public int RollTime
    { 
        get 
        { 
            return _rollTime; 
        } 
        set 
        { 
            _rollTime = value; 
        } 
    }       

    public int MessageId
    { 
        get 
        { 
            return _messageId; 
        } 
        set 
        { 
            _messageId = value; 
        } 
    }       

    public int AnimationTurns
    { 
        get 
        { 
            return _animationTurns; 
        } 
        set 
        { 
            _animationTurns = value; 
        } 
    }       

    public int AnimationTime
    { 
        get 
        { 
            return _animationTime; 
        } 
        set 
        { 
            _animationTime = value; 
        } 
    }       

    public int TenTimesAnimationTurns
    { 
        get 
        { 
            return _tenTimesAnimationTurns; 
        } 
        set 
        { 
            _tenTimesAnimationTurns = value; 
        } 
    }       

    public int RetardanceTurns
    { 
        get 
        { 
            return _retardanceTurns; 
        } 
        set 
        { 
            _retardanceTurns = value; 
        } 
    }       

    public int TenTimesAnimationTime
    { 
        get 
        { 
            return _tenTimesAnimationTime; 
        } 
        set 
        { 
            _tenTimesAnimationTime = value; 
        } 
    }       

    public int RecentMessageTime
    { 
        get 
        { 
            return _recentMessageTime; 
        } 
        set 
        { 
            _recentMessageTime = value; 
        } 
    }       

    public int DemandMessageTime
    { 
        get 
        { 
            return _demandMessageTime; 
        } 
        set 
        { 
            _demandMessageTime = value; 
        } 
    }       


    public void ParseMoney(string text)
    {
        // ConfigLoader parses the cell text into a single CostDetail, and the result overwrites
        // any earlier value.
        _money = ConfigLoader.ParseStruct<CostDetail>(text);
    }
}
