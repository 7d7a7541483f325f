/*
 * Holds the receive records of one gang bag, kept sorted with the highest Gold first, and checks
 * against GangBagMgr whether the record count still matches the bag's received copies.
 */
using System;
using System.Collections.Generic;

public class GangBagGetInfo
{
    private long _bagId;
    private int _bagType;
    private GangBagTag _tag;
    private List<GangBagReceiveInfo> _infoList;

    public GangBagGetInfo(GangBagTimeInfo info,GangBagTag tag,List<GangBagReceiveInfo> list)
    {
        _bagId = info.BagId;
        _bagType = info.BagInfo.Type;
        _tag = tag;
        InfoList = list;
    }

    public long BagID
    {
        get { return _bagId; }
    }
    public int BagType
    {
        get { return _bagType; }
    }

    public List<GangBagReceiveInfo> InfoList
    {
        get { return _infoList; }
        // Every list that is assigned is sorted in place, so the caller's list is reordered too.
        set 
        { 
            _infoList = value;
            _infoList.Sort(SortReceiverList);
        }
    }

    /// <summary>
    /// False once the manager no longer knows the bag, or when ReceivedCopy differs from the number
    /// of records held.
    /// </summary>
    public bool IsInfoValid()
    {
        GangBagMgr mgr =  Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        GangBagTimeInfo info = mgr.GetGangBagTimeInfo(_bagId,_tag);
        if(info == null)
        {
            return false;
        }
        return info.BagInfo.ReceivedCopy == _infoList.Count;
    }
    private static int SortReceiverList(GangBagReceiveInfo a, GangBagReceiveInfo b)
    {
        return b.Gold - a.Gold;
    }
}
