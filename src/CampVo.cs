/*
 * Builds view objects for camp entries from a CampInfo record, one subclass per kind of reward
 * behaviour. The CampVo base copies the shared fields and parses the target-system JSON. Its
 * virtual members return null, -1, NotReach or do nothing, so callers can query any subclass the
 * same way. RankingCampVo keeps rank-sorted entries. RewardCampVo compares the player's item
 * counts, read through ItemUtil, against the cost of an exchange. SystemCampVo looks up integer
 * parameters parsed from JSON. MainCamp groups CampVo objects under an integer group.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Holds the fields common to every camp entry; subclasses override the virtual reward, rank and
/// parameter members they support.
/// </summary>
public class CampVo
{
    protected int _id;
    protected CampType _type;
    protected int _mainGroup;
    protected int _subGroup;
    protected string _name;
    protected string _mainTab;
    protected CampGeneralize _generalize;
    protected string _subTab;
    protected string _describe;
    protected string _tabImg;
    protected CampSubPanelType _campSubPanelType;
    protected int _mainPanelType;
    protected int _numerator;
    protected int _denominator;
    protected int _rewardedTimes;
    protected int _leftRewardTimes;
    protected int _totalRewardTimes;
    protected CampRewardState _rewardState;
    protected int _startTime;
    protected int _overTime;
    protected int _rankType;
    protected int _selfRank;
    protected int _age;
    protected string _condition;
    /// <summary>
    /// Starts as an empty list and is replaced only when the constructor receives a non-empty
    /// TargetSystem JSON string, so this is never null unless the JSON itself maps to null.
    /// </summary>
    protected List<TextTargetSystem> _targetSystem = new List<TextTargetSystem>();

    public CampVo(CampInfo data)
    {
        _id = data.Id;
        // Enum casts from int are unchecked, so a value the enum does not define is stored as is.
        _type = (CampType) data.Type;
        _name = data.Name;
        _tabImg = data.TabImg;
        _mainTab = data.MainTab;
        _subTab = data.SubTab;
        _subGroup = data.SubGroup;
        _mainGroup = data.MainGroup;
        _campSubPanelType = (CampSubPanelType) data.SubPanelType;
        _generalize = (CampGeneralize)data.Generalize;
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

        string target = data.TargetSystem;
        // An empty or null string leaves the default empty list; otherwise the JSON array is
        // mapped into TextTargetSystem objects.
        if (!string.IsNullOrEmpty(target))
        {
            _targetSystem = JsonMapper.ToObject<List<TextTargetSystem>>(target);
        }
    }

    public string Condition
    {
        get { return _condition; }
    }

    public int Age
    {
        get { return _age; }
    }

    public int TotalRewardTimes
    {
        get { return _totalRewardTimes; }
    }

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

    public int Id
    {
        get { return _id; }
    }

    public CampType Type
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
        get { return _tabImg; }
    }

    public CampSubPanelType CampSubPanelType
    {
        get { return _campSubPanelType; }
    }

    public int MainPanelType
    {
        get { return _mainPanelType; }
    }

    public CampGeneralize Generalize
    {
        get { return _generalize; }
    }

    public int MainGroup
    {
        get { return _mainGroup; }
    }

    public int SubGroup
    {
        get { return _subGroup; }
    }

    public string MainTab
    {
        get { return _mainTab; }
    }

    public string SubTab
    {
        get { return _subTab; }
    }

    public int Numerator
    {
        get { return _numerator; }
        set { _numerator = value; }
    }

    public int Denominator
    {
        get { return _denominator; }
    }

    /// <summary>
    /// Base defaults: no reward or cost lists (null), no rank info, no-op updates, and -1 for any
    /// system parameter.
    /// </summary>
    public virtual List<CampBaseReward> GetRewardItemList()
    {
        return null;
    }

    public virtual List<CampBaseReward> GetNeedItemList()
    {
        return null;
    }

    public virtual List<CampRankInfo> GetRankInfo()
    {
        return null;
    }

    public virtual void SetRankInfo(List<CampRankInfo> list)
    {
        
    }
    
    public virtual void UpdateRewardState()
    {
    }

    public virtual void ResetRewardState()
    {
        
    }

    public virtual int GetSystemParam(int condition)
    {
        return -1;
    }
    
    /// <summary>
    /// The base getter returns NotReach whatever _rewardState holds; only overrides such as
    /// RewardCampVo's read the stored state.
    /// </summary>
    public virtual CampRewardState RewardState
    {
        get { return global::CampRewardState.NotReach; }
    }

    public virtual bool IsHasCostItemChanged
    {
        get { return false; }
    }

    /// <summary>
    /// Write-only setter that updates the stored _rewardState which the overridden RewardState
    /// getters use.
    /// </summary>
    public CampRewardState CampRewardState
    {
        set { _rewardState = value; }
    }

}

/// <summary>
/// Base reward entry whose members all return null; each subclass overrides only the members it
/// fills.
/// </summary>
public class CampBaseReward
{
    public CampBaseReward()
    {
    }

    public virtual ItemInfo ItemInfo
    {
        get { return null; }
    }

    public virtual List<ItemInfo> RewardItemList
    {
        get { return null; }
    }

    public virtual string RewardDescription
    {
        get { return null; }
    }
}

/// <summary>
/// Reward made of a single item, returned through ItemInfo.
/// </summary>
public class NormalCampReward : CampBaseReward
{
    private ItemInfo _info;

    public NormalCampReward(ItemInfo info)
    {
        _info = info;
    }

    public override ItemInfo ItemInfo
    {
        get
        {
            return _info;
        }
    }
}

/// <summary>
/// Ranking reward: a text description paired with the list of items given for it.
/// </summary>
public class RankingCampReward : CampBaseReward
{
    private string _rewardDes = string.Empty;
    private List<ItemInfo> _rewardItemList = new List<ItemInfo>();

    public RankingCampReward(string des, List<ItemInfo> rewardList)
    {
        _rewardDes = des;
        _rewardItemList = rewardList;
    }

    public override List<ItemInfo> RewardItemList
    {
        get { return _rewardItemList; }
    }

    public override string RewardDescription
    {
        get
        {
            return _rewardDes;
        }
    }

}

public class RankingCampVo : CampVo
{
    private List<CampBaseReward> _rewardList = new List<CampBaseReward>();
    private List<CampRankInfo> _rankInfo = new List<CampRankInfo>();
    
    public RankingCampVo(CampInfo data) : base(data)
    {
        // Builds one RankingCampReward per reward info, keeping the source order.
        List<CampRewardInfo> ciris = data.GetRewardInfo();
        for (int i = 0; i < ciris.Count; i++)
        {
            CampRewardInfo cri = ciris[i];
            RankingCampReward rewardData = new RankingCampReward(cri.Describe, cri.GetRewardItem());
            _rewardList.Add(rewardData);
        }

        _rankInfo = data.GetRankInfo();
        // Sorts the rank list in place by ascending Rank.
        _rankInfo.Sort(SortRank);
    }

    /// <summary>
    /// Returns -1 when a has the smaller Rank, otherwise 1, ties included.
    /// </summary>
    private int SortRank(CampRankInfo a, CampRankInfo b)
    {
        return a.Rank < b.Rank ? -1 : 1;
    }

    public override List<CampBaseReward> GetRewardItemList()
    {
        return _rewardList;
    }

    public override List<CampRankInfo> GetRankInfo()
    {
        return _rankInfo;
    }

    /// <summary>
    /// Keeps a reference to the given list and sorts it in place, so the caller's list is reordered
    /// too.
    /// </summary>
    public override void SetRankInfo(List<CampRankInfo> list)
    {
        _rankInfo = list;
        _rankInfo.Sort(SortRank);
    }
}

/// <summary>
/// Reward entry that is either a plain grant (Normal) or an exchange that costs items (Exchange).
/// </summary>
public class RewardCampVo: CampVo
{
    private RewardType _rewardType;
    private List<CampBaseReward> _rewardItemList = new List<CampBaseReward>();
    private List<CampBaseReward> _needItemList = new List<CampBaseReward>();
    /// <summary>
    /// Snapshot of the player's held count for each cost item, at the same index as _needItemList;
    /// UpdateRewardState compares against it to detect changes.
    /// </summary>
    private List<RewardItem> _hasCostItemList = new List<RewardItem>();
    /// <summary>
    /// Both flags stay false until UpdateRewardState runs.
    /// </summary>
    private bool _hasEnoughNeedItem;
    private bool _hasCostItemChanged;

    public enum RewardType
    {
        Normal = 0,
        Exchange = 1
    }

    public RewardCampVo(CampInfo data)
        : base(data)
    {
        List<CampRewardInfo> ciris = data.GetRewardInfo();
        // With no reward info the lists stay empty and _rewardType keeps its default value 0,
        // which is Normal.
        if (ciris.Count == 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("CampInfo id:{0} type:{1} reward is empty", _id, _type));
            }
            return;
        }
        // Only the first reward info is used; any further entries are ignored.
        CampRewardInfo cri = ciris[0];
        InitReward(cri); 
    }

    private void InitReward(CampRewardInfo reward)
    {
        List<ItemInfo> rewardItems = reward.GetRewardItem();
        for (int i = 0; i < rewardItems.Count; i++)
        {
            ItemInfo item = rewardItems[i];
            NormalCampReward rewardData = new NormalCampReward(item);
            _rewardItemList.Add(rewardData);
        }
        List<ItemInfo> needItems = reward.GetNeedItem();
        for (int i = 0; i < needItems.Count; i++)
        {
            ItemInfo item = needItems[i];
            NormalCampReward rewardData = new NormalCampReward(item);
            _needItemList.Add(rewardData);
            // Records how many of this cost item the player holds when the object is built.
            int itemCount = ItemUtil.GetItemCount(item.ItemId);
            _hasCostItemList.Add(new RewardItem(){itemId = item.ItemId, itemCount = itemCount});
        }
        // Any cost item makes this an exchange; otherwise the server-supplied state is used
        // unchanged.
        _rewardType = needItems.Count > 0 ? RewardType.Exchange : RewardType.Normal;
    }

    public override List<CampBaseReward> GetRewardItemList()
    {
        return _rewardItemList;
    }

    public override List<CampBaseReward> GetNeedItemList()
    {
        return _needItemList;
    }
    
    public override bool IsHasCostItemChanged
    {
        get { return _hasCostItemChanged; }
    }
    
    /// <summary>
    /// Normal rewards, and exchanges already Rewarded, report the stored state. Other exchanges are
    /// computed from the last UpdateRewardState result.
    /// </summary>
    public override CampRewardState RewardState
    {
        get
        {
            if (_rewardState == global::CampRewardState.Rewarded || _rewardType == RewardType.Normal)
            {
                return _rewardState;
            }
            // Example: enough items but LeftRewardTimes 0 gives NotReach; enough items and 2 left
            // gives NotGotten. Any nonzero count, negative included, counts as remaining.
            bool enough = _hasEnoughNeedItem && LeftRewardTimes != 0;
            return enough ? global::CampRewardState.NotGotten : global::CampRewardState.NotReach;
        }
    }

    /// <summary>
    /// Re-reads the held count of every cost item, sets _hasCostItemChanged when any count differs
    /// from the snapshot, and sets _hasEnoughNeedItem only if every requirement is met. Call it
    /// before reading RewardState for an exchange.
    /// </summary>
    public override void UpdateRewardState()
    {
        // Without cost items there is nothing to afford, so both flags are cleared.
        if (_needItemList.Count == 0)
        {
            _hasEnoughNeedItem = false;
            _hasCostItemChanged = false;
            return;
        }
        _hasEnoughNeedItem = true;
        _hasCostItemChanged = false;
        for (int i = 0; i < _needItemList.Count; i++)
        {
            ItemInfo item = _needItemList[i].ItemInfo;
            int itemCount = ItemUtil.GetItemCount(item.ItemId);
            // Relies on _hasCostItemList having one entry per cost item in the same order, as
            // InitReward builds it.
            RewardItem ri = _hasCostItemList[i];
            if (ri.itemCount != itemCount)
            {
                _hasCostItemChanged = true;
                ri.itemCount = itemCount;
                // Stores the updated entry back into the list so the next call compares against
                // this count.
                _hasCostItemList[i] = ri;
            }
            int needCount = item.ItemCount;
            // Example: need 5 and hold 3 marks the reward unaffordable; one short item is enough
            // to fail, even if the others are met.
            if (itemCount < needCount)
            {
                _hasEnoughNeedItem = false;
            }
        }
    }
}

/// <summary>
/// Entry whose parameters come from the SystenParam JSON as condition/value pairs.
/// </summary>
public class SystemCampVo : CampVo
{
    private List<SystemCampParam> _rewardParam = new List<SystemCampParam>();

    public SystemCampVo(CampInfo data)
        : base(data)
    {
        if (!string.IsNullOrEmpty(data.SystenParam))
        {
            _rewardParam = JsonMapper.ToObject<List<SystemCampParam>>(data.SystenParam);
        }
    }

    /// <summary>
    /// Returns -1 when no parameters were parsed or no condition matches.
    /// </summary>
    public override int GetSystemParam(int condition)
    {
        if (_rewardParam.Count == 0)
        {
            return -1;
        }
        // A condition of -1 returns the first entry's value; otherwise the first entry with an
        // equal condition wins.
        if (condition == -1)
        {
            return _rewardParam[0].value;
        }
        for (int i = 0; i < _rewardParam.Count; i++)
        {
            SystemCampParam campParam = _rewardParam[i];
            if (campParam.condition == condition)
            {
                return campParam.value;
            }
        }
        return -1;
    }
}

/// <summary>
/// Entry with no overrides, so it reports the base defaults: no rewards, NotReach, parameter -1.
/// </summary>
public class NoRewardVo : CampVo
{
    public NoRewardVo(CampInfo data) : base(data)
    {
    }
}

/// <summary>
/// Groups camp entries under one group number, holding a flat list of sub-tab entries and lists of
/// entries keyed by integer.
/// </summary>
public class MainCamp
{
    public int group;
    public List<CampVo> subTabInfoList = new List<CampVo>();
    public Dictionary<int, List<CampVo>> campDic = new Dictionary<int, List<CampVo>>();
}
