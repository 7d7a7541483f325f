/*
 * Holds one campaign entry's settings and progress, copied field by field from a CampInfoExtend in
 * the constructor, and is the base that the reward, ranking, system and no-reward entry types
 * extend. Most values are fixed after construction. The Ext strings, the reward counters,
 * SelfRank, Numerator and the stored reward state have setters, so callers can overwrite them in
 * place. The virtual members return neutral defaults here: null item and rank lists, -1 for a
 * system parameter, NotReach and false for the state queries, and no-ops for the updates. Each
 * subclass overrides just what its kind of entry needs.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 活动Vo父类扩展（随项目需求的修改添加,根据gameEntry表中campInfo个性化设置）
/// </summary>
public class CampVoExtend
{
    protected int _id;
    protected CampTypeExtend _type;
    
    protected int _mainGroup;                                           /** 大类中即LocalCampEntity集合中CampId相同,不会重复 */
    protected int _subGroup;                                            /** 小标签中即 自然数递增 */
    protected string _name;
    protected string _mainTab;                                          /** 特殊 一级TabTitle,用来细化MainGroup */
    protected CampGeneralizeExtend _generalize;
    protected string _subTab;                                           /** 特殊 二级TabTitle,用来细化SubGroup */     
         
    protected string _describe;
    protected string _tabImg;
    protected CampSubPanelType _campSubPanelType;                       /** 签到: 5天签到 标签 资源需要汉化 */
    protected int _mainPanelType;                                       /** 吃饭: 红尘主界面大类型 -1:其他地方入口 0:日常 1:活动 2:精彩 3:特惠 */
    
    protected int _numerator;
    protected int _denominator;
    protected int _rewardedTimes;                                       /** 已领次数 */
    protected int _leftRewardTimes;
    protected int _totalRewardTimes;
    protected CampRewardState _rewardState;
    
    protected int _startTime;
    protected int _overTime;
    
    protected int _rankType;                                            /** 排行Type */
    protected int _selfRank;                                            /** 自己的排名 */
    protected int _age;
    protected string _condition;
    protected int _leftTime;                                            /** 主线任务追加专用 剩余时间*/
    
    protected string _ext1;
    protected string _ext2;
    protected string _ext3;
    protected string _ext4;

    protected List<TextTargetSystem> _targetSystem = new List<TextTargetSystem>();   /** 跳转 */

    /// <summary>
    /// Copies the data straight across. The int codes for Type, SubPanelType, Generalize and
    /// RewardState are cast to their enums without range checks, so an unknown code becomes an
    /// unnamed enum value rather than an error.
    /// </summary>
    public CampVoExtend(CampInfoExtend data)
    {
        _id = data.Id;
        _type = (CampTypeExtend)data.Type;
        _name = data.Name;
        _tabImg = data.TabImg;
        
        _mainTab = data.MainTab;
        _subTab = data.SubTab;
        _subGroup = data.SubGroup;
        _mainGroup = data.MainGroup;
        _campSubPanelType = (CampSubPanelType)data.SubPanelType;
        _generalize = (CampGeneralizeExtend)data.Generalize;
        
        _describe = data.Describe;
        _numerator = data.Numerator;
        _denominator = data.Denominator;

        _rewardState = (CampRewardState)data.RewardState;
        _leftRewardTimes = data.LeftRewardTimes;
        _rewardedTimes = data.RewardedTimes;

        _startTime = data.StartTime;
        _overTime = data.OverTime;

        _rankType = data.RankType;
        _selfRank = data.SelfRank;
        _totalRewardTimes = data.TotalRewardTimes;

        _age = data.Age;
        _condition = data.Condition;
        _leftTime = data.LeftTime;
        
        _ext1 = data.Ext1;
        _ext2 = data.Ext2;
        _ext3 = data.Ext3;
        _ext4 = data.Ext4;

        string targetSystem = data.TargetSystem;
        // Only a non-empty string is parsed, as a JSON array of TextTargetSystem. A null or empty
        // string leaves the field with the empty list it was initialised with.
        if(!string.IsNullOrEmpty(targetSystem))
        {
            _targetSystem = JsonMapper.ToObject<List<TextTargetSystem>>(targetSystem);
        }
    }

    /// <summary>
    /// The four Ext strings are free-form extra values. They can be set directly here, or through
    /// UpdateExt1, which does nothing in the base class.
    /// </summary>
    public string Ext1
    {
        get { return _ext1; }
        set { _ext1 = value; }
    }
    
    public string Ext2
    {
        get { return _ext2; }
        set { _ext2 = value; }
    }
    
    public string Ext3
    {
        get { return _ext3; }
        set { _ext3 = value; }
    }
    
    public string Ext4
    {
        get { return _ext4; }
        set { _ext4 = value; }
    }
    
    public int LeftTime { get { return _leftTime; } }

    public string Condition { get { return _condition; } }
    
    public int Age { get { return _age; } }
    
    public int TotalRewardTimes
    {
        get { return _totalRewardTimes; }
    }

    /// <summary>
    /// RewardCampVoExtend.RewardState reads this value. Any nonzero value, including a negative
    /// one, counts there as claims still left.
    /// </summary>
    public int LeftRewardTimes
    {
        get { return _leftRewardTimes; }
        set { _leftRewardTimes = value; }
    }

    public int RewardedTimes
    {
        get { return _rewardedTimes; }
        set { _rewardedTimes = value; }
    }
    
    public int SelfRank
    {
        get { return _selfRank; }
        set { _selfRank = value; }
    }
    
    public int RankType
    {
        get { return _rankType; }
    }
    
    public int StartTime
    {
        get { return _startTime; }
    }

    public int OverTime
    {
        get { return _overTime; }
    }

    public List<TextTargetSystem> TargetSystem
    {
        get { return _targetSystem; }
    }
    //-------------- 以上是限时活动组
    public int Id
    {
        get { return _id; }
    }

    public CampTypeExtend Type
    {
        get { return _type; }
    }
    
    public string Name
    {
        get { return _name; }
    }

    public string Describe
    {
        get { return _describe; }
    }

    public string TabImg
    {
        get
        {
            return _tabImg;
        }
    }

    /// <summary>
    /// 5天签到
    /// </summary>
    public CampSubPanelType CampSubPanelType
    {
        get { return _campSubPanelType; }
    }

    public int MainPanelType
    {
        get { return _mainPanelType; }
    }
    
    public CampGeneralizeExtend Generalize
    {
        get { return _generalize; }
    }
    
    /// <summary>
    /// 大标签组
    /// </summary>
    public int MainGroup
    {
        get { return _mainGroup; }
    }
    
    /// <summary>
    /// 小标签组
    /// </summary>
    public int SubGroup
    {
        get { return _subGroup; }
    }
    
    /// <summary>
    /// 大标签 东大陆 西大陆
    /// </summary>
    public string MainTab
    {
        get { return _mainTab; }
    }
    
    /// <summary>
    /// 小标签
    /// </summary>
    public string SubTab
    {
        get { return _subTab; }
    }
    
    /// <summary>
    /// 进度
    /// </summary>
    public int Numerator { get { return _numerator; } set { _numerator = value; } }
    
    /// <summary>
    /// Progress target paired with Numerator, for example 3 of 5. Unlike the numerator it has no
    /// setter, so it stays as the data gave it.
    /// </summary>
    public int Denominator { get { return _denominator; } }

    /// <summary>
    /// 奖励信息
    /// </summary>
    public virtual List<CampBaseReward> GetRewardItemList()
    {
        return null;
    }

    public virtual List<CampBaseReward> GetNeedItemList()
    {
        return null;
    }

    /// <summary>
    /// Null in the base. RankingCampVoExtend returns its list sorted by ascending Rank.
    /// </summary>
    public virtual List<CampRankInfo> GetRankInfo()
    {
        return null;
    }

    public virtual void SetRankInfo(List<CampRankInfo> list)
    {
        
    }

    /// <summary>
    /// No-op here. RewardCampVoExtend recounts held cost items, and its RewardState depends on this
    /// having been called.
    /// </summary>
    public virtual void UpdateRewardState()
    {
        
    }

    public virtual void ResetRewardState()
    {
        
    }

    /// <summary>
    /// -1 means no parameter. SystemCampVoExtend looks the condition up in its parsed SystenParam
    /// list.
    /// </summary>
    public virtual int GetSystemParam(int condition)
    {
        return -1;
    }
    
    /// <summary>
    /// Computed claim state, separate from CampRewardState below, which returns the value stored
    /// from the data. The base ignores the stored value and always reports NotReach.
    /// </summary>
    public virtual CampRewardState RewardState
    {
        get { return CampRewardState.NotReach; }
    }
    
    public virtual bool IsHasCostItemChanged
    {
        get { return false; }
    }
    
    /// <summary>
    /// Raw state copied from the data and settable by callers. RewardCampVoExtend uses it as the
    /// starting point for its computed RewardState.
    /// </summary>
    public CampRewardState CampRewardState {get { return _rewardState; } set { _rewardState = value; }}

    /// <summary>
    /// Does nothing here, unlike the Ext1 setter. RewardCampVoExtend overrides it to store the
    /// string.
    /// </summary>
    public virtual void UpdateExt1(string ext1)
    {
    }

    /// <summary>
    /// Does nothing in the base, so assign Ext2 directly to change the value.
    /// </summary>
    public virtual void UpdateExt2(string ext2)
    {
    }
}
