/*
 * Holds one extended camp activity for the wire and moves it through Serialize and Deserialize,
 * which must handle the same fields in the same order. The layout matches CampInfo up to
 * _condition, then inserts the int _leftTime and four strings _ext1 to _ext4 before _targetSystem
 * and _systenParam. Because of this, a CampInfo message cannot be read with this class, or the
 * reverse. After the scalars come the reward list and the rank list, each a short count followed
 * by beans that serialize themselves. Lists are given out by reference and only replaced by
 * Deserialize.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One extended camp activity as the server sends it; CampVoExtend builds the client view from it.
/// Type, SubPanelType, Generalize and RewardState are the values of the CampTypeExtend,
/// CampSubPanelType, CampGeneralizeExtend and CampRewardState enums; TargetSystem and SystenParam
/// are JSON text.
/// </summary>
public class CampInfoExtend : IMessageSerialize
{
    private int _id;

    private int _type;

    private string _name;

    private string _tabImg;

    private string _mainTab;

    private string _subTab;

    private int _mainGroup;

    private int _subGroup;

    private int _subPanelType;

    private int _generalize;

    private string _describe;

    private int _numerator;

    private int _denominator;

    private int _rewardState;

    private int _leftRewardTimes;

    private int _rewardedTimes;

    private int _totalRewardTimes;

    private int _startTime;

    private int _overTime;

    private int _rankType;

    private int _selfRank;

    private int _age;

    private string _condition;

    /// <summary>
    /// Sits between _condition and _ext1 on the wire; the reader relies on its position, not its
    /// name.
    /// </summary>
    private int _leftTime;

    /// <summary>
    /// The four ext strings carry no meaning in this class itself; they are written and read as
    /// plain text in the order ext1 to ext4.
    /// </summary>
    private string _ext1;

    private string _ext2;

    private string _ext3;

    private string _ext4;

    private string _targetSystem;

    private string _systenParam;

    /// <summary>
    /// Initialized empty so Serialize can read Count before anything is set. There is no setter, so
    /// the list returned by GetRewardInfo is the only way to fill it in code.
    /// </summary>
    private List<CampRewardInfo> _rewardInfo = new List<CampRewardInfo>();

    private List<CampRankInfo> _rankInfo = new List<CampRankInfo>();

    public CampInfoExtend() { }

    /// <summary>
    /// Every write here has a matching read at the same position in Deserialize; changing one side
    /// alone shifts all later fields.
    /// </summary>
    public void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _id);
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteString(stream, _name);
        SerializeUtils.WriteString(stream, _tabImg);
        SerializeUtils.WriteString(stream, _mainTab);
        SerializeUtils.WriteString(stream, _subTab);
        SerializeUtils.WriteInt(stream, _mainGroup);
        SerializeUtils.WriteInt(stream, _subGroup);
        SerializeUtils.WriteInt(stream, _subPanelType);
        SerializeUtils.WriteInt(stream, _generalize);
        SerializeUtils.WriteString(stream, _describe);
        SerializeUtils.WriteInt(stream, _numerator);
        SerializeUtils.WriteInt(stream, _denominator);
        SerializeUtils.WriteInt(stream, _rewardState);
        SerializeUtils.WriteInt(stream, _leftRewardTimes);
        SerializeUtils.WriteInt(stream, _rewardedTimes);
        SerializeUtils.WriteInt(stream, _totalRewardTimes);
        SerializeUtils.WriteInt(stream, _startTime);
        SerializeUtils.WriteInt(stream, _overTime);
        SerializeUtils.WriteInt(stream, _rankType);
        SerializeUtils.WriteInt(stream, _selfRank);
        SerializeUtils.WriteInt(stream, _age);
        SerializeUtils.WriteString(stream, _condition);
        // An int written between two strings; a reader that skips or reorders it misreads _ext1
        // and everything after it.
        SerializeUtils.WriteInt(stream, _leftTime);
        SerializeUtils.WriteString(stream, _ext1);
        SerializeUtils.WriteString(stream, _ext2);
        SerializeUtils.WriteString(stream, _ext3);
        SerializeUtils.WriteString(stream, _ext4);
        SerializeUtils.WriteString(stream, _targetSystem);
        SerializeUtils.WriteString(stream, _systenParam);
        // Each list is counted with a short and then written element by element through the bean's
        // own Serialize; an empty list writes just the count.
        SerializeUtils.WriteShort(stream, (short)_rewardInfo.Count);
        for (int i = 0; i < _rewardInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _rewardInfo[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_rankInfo.Count);
        for (int i = 0; i < _rankInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _rankInfo[i]);
        }
    }

    /// <summary>
    /// Overwrites every field from the stream in the order Serialize wrote them, so the same
    /// instance can be reused for a later message.
    /// </summary>
    public void Deserialize(Stream stream)
    {
        _id = SerializeUtils.ReadInt(stream);
        _type = SerializeUtils.ReadInt(stream);
        _name = SerializeUtils.ReadString(stream);
        _tabImg = SerializeUtils.ReadString(stream);
        _mainTab = SerializeUtils.ReadString(stream);
        _subTab = SerializeUtils.ReadString(stream);
        _mainGroup = SerializeUtils.ReadInt(stream);
        _subGroup = SerializeUtils.ReadInt(stream);
        _subPanelType = SerializeUtils.ReadInt(stream);
        _generalize = SerializeUtils.ReadInt(stream);
        _describe = SerializeUtils.ReadString(stream);
        _numerator = SerializeUtils.ReadInt(stream);
        _denominator = SerializeUtils.ReadInt(stream);
        _rewardState = SerializeUtils.ReadInt(stream);
        _leftRewardTimes = SerializeUtils.ReadInt(stream);
        _rewardedTimes = SerializeUtils.ReadInt(stream);
        _totalRewardTimes = SerializeUtils.ReadInt(stream);
        _startTime = SerializeUtils.ReadInt(stream);
        _overTime = SerializeUtils.ReadInt(stream);
        _rankType = SerializeUtils.ReadInt(stream);
        _selfRank = SerializeUtils.ReadInt(stream);
        _age = SerializeUtils.ReadInt(stream);
        _condition = SerializeUtils.ReadString(stream);
        _leftTime = SerializeUtils.ReadInt(stream);
        _ext1 = SerializeUtils.ReadString(stream);
        _ext2 = SerializeUtils.ReadString(stream);
        _ext3 = SerializeUtils.ReadString(stream);
        _ext4 = SerializeUtils.ReadString(stream);
        _targetSystem = SerializeUtils.ReadString(stream);
        _systenParam = SerializeUtils.ReadString(stream);
        // A new list is built each time, so a reference taken earlier from GetRewardInfo keeps the
        // old rewards and no longer belongs to this object.
        _rewardInfo = new List<CampRewardInfo>();
        // The count is held as a short and compared against an int index; a value of zero or below
        // adds nothing and reads no reward beans.
        short rewardInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rewardInfoCount; i++)
        {
            _rewardInfo.Add(SerializeUtils.ReadBean<CampRewardInfo>(stream));
        }
        // Like the reward list, the rank list is replaced rather than cleared, so earlier
        // references to it keep the old entries.
        _rankInfo = new List<CampRankInfo>();
        // Read only after all reward beans are consumed, since the rank count follows them on the
        // wire.
        short rankInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rankInfoCount; i++)
        {
            _rankInfo.Add(SerializeUtils.ReadBean<CampRankInfo>(stream));
        }
    }

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public string TabImg
    {
        get { return _tabImg; }
        set { _tabImg = value; }
    }

    public string MainTab
    {
        get { return _mainTab; }
        set { _mainTab = value; }
    }

    public string SubTab
    {
        get { return _subTab; }
        set { _subTab = value; }
    }

    public int MainGroup
    {
        get { return _mainGroup; }
        set { _mainGroup = value; }
    }

    public int SubGroup
    {
        get { return _subGroup; }
        set { _subGroup = value; }
    }

    public int SubPanelType
    {
        get { return _subPanelType; }
        set { _subPanelType = value; }
    }

    public int Generalize
    {
        get { return _generalize; }
        set { _generalize = value; }
    }

    public string Describe
    {
        get { return _describe; }
        set { _describe = value; }
    }

    public int Numerator
    {
        get { return _numerator; }
        set { _numerator = value; }
    }

    public int Denominator
    {
        get { return _denominator; }
        set { _denominator = value; }
    }

    public int RewardState
    {
        get { return _rewardState; }
        set { _rewardState = value; }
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

    public int TotalRewardTimes
    {
        get { return _totalRewardTimes; }
        set { _totalRewardTimes = value; }
    }

    public int StartTime
    {
        get { return _startTime; }
        set { _startTime = value; }
    }

    public int OverTime
    {
        get { return _overTime; }
        set { _overTime = value; }
    }

    public int RankType
    {
        get { return _rankType; }
        set { _rankType = value; }
    }

    public int SelfRank
    {
        get { return _selfRank; }
        set { _selfRank = value; }
    }

    public int Age
    {
        get { return _age; }
        set { _age = value; }
    }

    public string Condition
    {
        get { return _condition; }
        set { _condition = value; }
    }

    public int LeftTime
    {
        get { return _leftTime; }
        set { _leftTime = value; }
    }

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

    public string TargetSystem
    {
        get { return _targetSystem; }
        set { _targetSystem = value; }
    }

    public string SystenParam
    {
        get { return _systenParam; }
        set { _systenParam = value; }
    }

    /// <summary>
    /// Returns the stored list, not a copy, so changes made through it are what the next Serialize
    /// writes.
    /// </summary>
    public List<CampRewardInfo> GetRewardInfo()
    {
        return _rewardInfo;
    }

    public List<CampRankInfo> GetRankInfo()
    {
        return _rankInfo;
    }
}
