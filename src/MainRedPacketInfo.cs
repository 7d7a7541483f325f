/*
 * Plain data holders for red packets. MainRedPacketInfo carries sender details, gold and receive
 * counts, state, send time and collectors. HongBaoActive is a lighter entry that keeps its counts
 * as strings. HongBaoDetailParam pairs a packet id with a click type. Both classes route their
 * constructors through UpdateInfo, so an existing object can be refreshed in place with the same
 * fields a new one gets.
 */
using UnityEngine;

public class MainRedPacketInfo
{
    private int _id;
    private string _senderName;
    /// <summary>
    /// Each setter stores its value as given, with no range check between the total and remaining
    /// pairs.
    /// </summary>
    private int _totalGold;
    private int _leftGold;
    private int _totalReceiveCount;
    private int _leftReceiveCount;
    private int _senderCharacterId;
    private int _senderStageLevel;
    private int _senderGrowthLv;
    private int _state;
    private int _sendTime;
    /// <summary>
    /// The constructor replaces this empty list with the caller's list reference, so a null
    /// argument leaves CollectorList null.
    /// </summary>
    private System.Collections.Generic.List<CollectorInfo> _collectorList = new System.Collections.Generic.List<CollectorInfo>();
    private long _senderId;
    private bool _selfRecive;

    /// <summary>
    /// Forwards every argument to UpdateInfo, so construction and later refreshes set fields
    /// identically.
    /// </summary>
    public MainRedPacketInfo(int id, string senderName, int totalGold,
        int leftGold, int totalReceiveCount, int leftReceiveCount,
        int senderCharacterId, int senderStageLevel, int senderGrowthLv,
        int state, int sendTime, System.Collections.Generic.List<CollectorInfo> collectorList, long senderId, bool selfRecive)
    {
        UpdateInfo(id, senderName, totalGold, leftGold, totalReceiveCount, leftReceiveCount,
        senderCharacterId, senderStageLevel, senderGrowthLv, state, sendTime, collectorList, senderId, selfRecive);
    }

    public bool SelfRecive
    {
        get 
        { 
            return _selfRecive; 
        }
        set 
        {
            _selfRecive = value; 
        }
    }

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public string SenderName
    {
        get { return _senderName; }
        set { _senderName = value; }
    }

    public int TotalGold
    {
        get { return _totalGold; }
        set { _totalGold = value; }
    }

    public int LeftGold
    {
        get { return _leftGold; }
        set { _leftGold = value; }
    }

    public int TotalReceiveCount
    {
        get { return _totalReceiveCount; }
        set { _totalReceiveCount = value; }
    }

    public int LeftReceiveCount
    {
        get { return _leftReceiveCount; }
        set { _leftReceiveCount = value; }
    }

    public int SenderCharacterId
    {
        get { return _senderCharacterId; }
        set { _senderCharacterId = value; }
    }

    public int SenderStageLevel
    {
        get { return _senderStageLevel; }
        set { _senderStageLevel = value; }
    }

    public int SenderGrowthLv
    {
        get { return _senderGrowthLv; }
        set { _senderGrowthLv = value; }
    }

    public int State
    {
        get { return _state; }
        set { _state = value; }
    }

    public int SendTime
    {
        get { return _sendTime; }
        set { _sendTime = value; }
    }

    public System.Collections.Generic.List<CollectorInfo> CollectorList
    {
        get { return _collectorList; }
        set { _collectorList = value; }
    }

    public long SenderId
    {
        get { return _senderId; }
        set { _senderId = value; }
    }

    /// <summary>
    /// Overwrites all fourteen fields at once. A partial refresh still has to pass the current
    /// values for the fields that stay the same.
    /// </summary>
    public void UpdateInfo(int id, string senderName, int totalGold,
        int leftGold, int totalReceiveCount, int leftReceiveCount,
        int senderCharacterId, int senderStageLevel, int senderGrowthLv,
        int state, int sendTime, System.Collections.Generic.List<CollectorInfo> collectorList, long senderId, bool selfRecive)
    {
        _id = id;
        _senderName = senderName;
        _totalGold = totalGold;
        _leftGold = leftGold;
        _totalReceiveCount = totalReceiveCount;
        _leftReceiveCount = leftReceiveCount;
        _senderCharacterId = senderCharacterId;
        _senderStageLevel = senderStageLevel;
        _senderGrowthLv = senderGrowthLv;
        _state = state;
        _sendTime = sendTime;
        // Stores the caller's list reference, so later changes to that list show through
        // CollectorList.
        _collectorList = collectorList;
        _senderId = senderId;
        _selfRecive = selfRecive;
    }

    
}

/// <summary>
/// Counts here are strings, unlike the integer counts in MainRedPacketInfo.
/// </summary>
public class HongBaoActive
{
    private int _id;
    private string _senderName;
    private string _totalNum;
    private string _leftNum;

    /// <summary>
    /// The lefeNum argument becomes LeftNum.
    /// </summary>
    public HongBaoActive(int id, string senderName, string totalNum, string lefeNum)
    {
        UpdateInfo(id, senderName, totalNum, lefeNum);
    }

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public string SenderName
    {
        get { return _senderName; }
        set { _senderName = value; }
    }

    public string TotalNum
    {
        get { return _totalNum; }
        set { _totalNum = value; }
    }

    public string LeftNum
    {
        get { return _leftNum; }
        set { _leftNum = value; }
    }

    public void UpdateInfo(int id, string senderName, string totalNum, string lefeNum)
    {
        _id = id;
        _senderName = senderName;
        _totalNum = totalNum;
        _leftNum = lefeNum;
    }
}

/// <summary>
/// As a struct it is copied on assignment, so changing a copy does not affect the value it was
/// taken from.
/// </summary>
public struct HongBaoDetailParam
{
    public int hongbaoId;
    public HongBaoClickType hongbaoClick;

    /// <summary>
    /// The itemId argument is stored as hongbaoId.
    /// </summary>
    public HongBaoDetailParam(int itemId, HongBaoClickType hongbaoClick)
    {
        hongbaoId = itemId;
        this.hongbaoClick = hongbaoClick;
    }
}
