/*
 * Keeps the client-side cache of red-packet data and turns server responses into events for the
 * UI. Init subscribes to four protocol responses and three CampSpecialMgr activity events, and
 * Destroy removes the same handlers and clears the cache. Each list response builds its cached
 * list from scratch when the cache is empty, or otherwise rewrites entries by position and appends
 * any surplus. It then sorts the list and raises an event so listeners can redraw. Request methods
 * send the record and open-packet messages, and query helpers read the cached lists, the remaining
 * count and whether a packet can still be grabbed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;


/// <summary>
/// Derives from GameSystem, whose Init, OnLogin and Destroy overrides below drive subscription,
/// reset and teardown.
/// </summary>
public class HongBaoMgr : GameSystem
{
    #region 事件

    /// <summary>
    /// Raised after a single opened packet has been merged into the main list, after ReqRefesh
    /// re-sorts it, and again when an open response has result 2.
    /// </summary>
    public event Callback InitEvent;
    /// <summary>
    /// Raised once the receive and send lists from a record response have been merged and sorted.
    /// </summary>
    public event Callback ReciveAndSendEvent;
    public event Callback OnHongBaoCloseEvent;
    public event Callback OnHongBaoOpenEvent;
    public event Callback<RedPacketInfo> OnHongBaoSelfEvent;
    public event Callback OnOpenDetailEvent;
    public event Callback OnHongBaoActiveEvent;
    /// <summary>
    /// Raised after TotalCount and LeftCount are replaced from a count response.
    /// </summary>
    public event Callback OnUpdateTimesEvent;
    /// <summary>
    /// Raised after a full list response and after an open response whose result is outside 1 to 3,
    /// so listeners can re-check IsCanGethongbao.
    /// </summary>
    public event Callback CanGetHongBaoChageEvent;
    #endregion

    #region 数据缓存
    /// <summary>
    /// Overwritten by OnResReceiveCountMsg and reset to 0 by ClearList; LeftCount must be at least
    /// 1 for IsCanGethongbao to return true.
    /// </summary>
    private int totalCount;
    public int TotalCount
    {
        get { return totalCount; }
        set { totalCount = value; }
    }


    private int leftCount;
    public int LeftCount
    {
        get { return leftCount; }
        set { leftCount = value; }
    }

    /// <summary>
    /// Set in Init and passed by OnActiveitiesChange to GetInfoDicByEntranceType to find the packet
    /// activities.
    /// </summary>
    private CampEntranceType _entranceType;

    public CampEntranceType EntranceType
    {
        get { return _entranceType; }
        private set { _entranceType = value; }
    }

    /// <summary>
    /// Chooses the request type in ReqOpenRedPacket: Main sends 1 and every other value sends 0.
    /// ClearList resets it to None.
    /// </summary>
    private HongBaoClickType curClickTpe ;

    public HongBaoClickType CurClickTpe
    {
        get { return curClickTpe; }
        set { curClickTpe = value; }
    }

    /// <summary>
    /// Entries are matched to incoming activity data by list position in UpdateHongActiveitList and
    /// by Id in UpdateInfo.
    /// </summary>
    private List<HongBaoActive> hongBaoActiveList = new List<HongBaoActive>();
    public List<HongBaoActive> HongBaoActiveList
    {
        get { return hongBaoActiveList; }
        set { hongBaoActiveList = value; }
    }
  

    /// <summary>
    /// The send and receive lists are exposed as references without a setter, so callers holding
    /// them see later in-place merges without fetching them again.
    /// </summary>
    private List<MainRedPacketInfo> hongBaoSendList = new List<MainRedPacketInfo>();
    public List<MainRedPacketInfo> HongBaoSendList
    {
        get { return hongBaoSendList; }
    }

    private List<MainRedPacketInfo> hongBaoReceiveList = new List<MainRedPacketInfo>();
    public List<MainRedPacketInfo> HongBaoReceiveList
    {
        get { return hongBaoReceiveList; }
    }

    /// <summary>
    /// Replaced wholesale by each record response, and it may hold null after that or after
    /// ClearList.
    /// </summary>
    private SelfRedPacketInfo hongBaoSelfList = new SelfRedPacketInfo();
    public SelfRedPacketInfo HongBaoSelfList
    {
        get { return hongBaoSelfList; }
        set { hongBaoSelfList = value; }
    }

    /// <summary>
    /// Sorted by SortRankTeam after each full list response and on ReqRefesh; ShowRewardItem
    /// returns positions in this order.
    /// </summary>
    private List<MainRedPacketInfo> hongBaoMainPacketList = new List<MainRedPacketInfo>();
    public List<MainRedPacketInfo> HongBaoMainPacketList
    {
        get { return hongBaoMainPacketList; }
        set { hongBaoMainPacketList = value; }
    }

    /// <summary>
    /// Holds the packet from the latest open response; ClearList sets it to null.
    /// </summary>
    private RedPacketInfo hongBaoSingleNew = new RedPacketInfo();
    public RedPacketInfo HongBaoSingleNew
    {
        get { return hongBaoSingleNew; }
        set { hongBaoSingleNew = value; }
    }


    /// <summary>
    /// Becomes true when the activity lookup finds entries. It becomes false when the lookup finds
    /// none, when the HongBao activity is deleted, or on an initial login.
    /// </summary>
    private bool isOpen = false;
    public bool IsOpen
    {
        get { return isOpen; }
        private set { isOpen = value; }
    }

    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        // Handlers are attached here and detached in Destroy; a handler added here without a
        // matching removal there keeps this object referenced by the event source after teardown.
        Protocol proto = Singleton<UnityNetWork>.Instance.Protocol;
        CampSpecialMgr campSpecMgr = Singleton<GameManager>.Instance.CampSpecialMgr;

        campSpecMgr.SingleCampVoChangedEvent += UpdateInfo;

        proto.OnResReceiveCountMessage += OnResReceiveCountMsg;    
        proto.OnResOpenRedPacketRecordMessage += OnResOpenRedPacketRecordMsg;
        proto.OnResOpenRedPacketMessage += OnResOpenRedPacketMsg;
        proto.OnResRedPacketListMessage += OnResRedPacketListMsg;

        EntranceType = CampEntranceType.HongBao;

        Singleton<GameManager>.Instance.CampSpecialMgr.OnActivitiesChangeEvent += OnActiveitiesChange;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnDeleteActivityEvent += OnActivityChange;
    }

    public override void OnLogin(bool isInit)
    {
        // Cached data survives a login with isInit false; only an initial login closes the feature
        // and empties the cache.
        if (!isInit)
            return;
        isOpen = false;

        ClearList();
    }

    private void  ClearList()
    {
        // The self record and the last opened packet are dropped to null, while the lists are
        // emptied in place, so list references handed out earlier stay valid but empty.
        hongBaoSelfList = null;
        hongBaoReceiveList.Clear();
        hongBaoSendList.Clear();
        hongBaoSingleNew = null;
        hongBaoMainPacketList.Clear();
        hongBaoActiveList.Clear();
        curClickTpe = HongBaoClickType.None;
        totalCount = 0;
        leftCount = 0;
    }

    private void UpdateInfo(CampVoExtend info)
    {
        // With no cached activities there is nothing to match, and OnHongBaoActiveEvent is not
        // raised.
        if (hongBaoActiveList.Count == 0)
            return;
        for (int i = 0; i < hongBaoActiveList.Count; i++)
        {
            HongBaoActive active = null;
            // Every cached activity whose Id equals the changed one is refreshed; the event below
            // fires even if none matched.
            if( info.Id == hongBaoActiveList[i].Id)
            {
                active = hongBaoActiveList[i];
                active.UpdateInfo(info.Id, info.Name, info.Ext1, info.Ext2);
            }
          
        }

        if(OnHongBaoActiveEvent != null)
        {
            OnHongBaoActiveEvent();
        }
    }
    private void OnActiveitiesChange()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        var activitiesDic = gameMgr.CampSpecialMgr.GetInfoDicByEntranceType(EntranceType);
        // A missing or empty dictionary closes the feature and returns before the cached activity
        // list is touched.
        if (activitiesDic == null || activitiesDic.Count == 0)
        {
            IsOpen = false;
            if (OnHongBaoCloseEvent != null)
            {
                OnHongBaoCloseEvent();
            }
            return;
        }

        // Only the first entry the dictionary enumerates is used; its value is the activity list
        // for this entrance.
        var info = activitiesDic.First().Value;
        // An empty cache is filled from the data and a non-empty one is rewritten by position.
        // When both are empty neither runs, yet the feature is still marked open below.
        if (info.Count != 0 && hongBaoActiveList.Count == 0)
        {
            InitHongActiveitList(info);
        }
        else if (hongBaoActiveList.Count != 0 && hongBaoActiveList.Count != 0)
        {
            UpdateHongActiveitList(info);
        }

        if (OnHongBaoActiveEvent != null)
        {
            OnHongBaoActiveEvent();
        }

        IsOpen = true;
        if (OnHongBaoOpenEvent != null)
        {
            OnHongBaoOpenEvent();
        }
    }

    private void InitHongActiveitList(List<CampVoExtend> info)
    {
        for(int i = 0; i < info.Count; i++)
        {
            var hongbao = info[i];
            HongBaoActive active = new HongBaoActive(hongbao.Id, hongbao.Name, hongbao.Ext1, hongbao.Ext2);

            hongBaoActiveList.Add(active);
        }
    }


    private void UpdateHongActiveitList(List<CampVoExtend> info)
    {

        // Incoming entry i overwrites cached entry i, and incoming entries past the cache length
        // are appended: a cache of 2 and data of 3 updates two entries and adds one.
        for(int i = 0; i < info.Count; i++)
        {
            CampVoExtend hongbao = info[i];
            HongBaoActive active = null;
            if( i < hongBaoActiveList.Count)
            {
                active = hongBaoActiveList[i];
                active.UpdateInfo(hongbao.Id, hongbao.Name, hongbao.Ext1, hongbao.Ext2);
            }
            else
            {
                HongBaoActive newActive = new HongBaoActive(hongbao.Id, hongbao.Name, hongbao.Ext1, hongbao.Ext2);

                hongBaoActiveList.Add(newActive);
            }
        }
    }

    private void OnActivityChange(CampTypeExtend type)
    {

        // Deletion of any other activity type is ignored, and the cached activity list is left as
        // it is.
        if (type == CampTypeExtend.HongBao)
        {
            IsOpen = false;
            if (OnHongBaoCloseEvent != null)
            {
                OnHongBaoCloseEvent();
            }
        }
    }

    /// <summary>
    /// 释放处理
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        // The protocol handlers are removed only if the network singleton still exists; the
        // CampSpecialMgr removals below run in every case.
        if (network != null)
        {
            Protocol proto = network.Protocol;

            proto.OnResReceiveCountMessage -= OnResReceiveCountMsg;
            proto.OnResOpenRedPacketRecordMessage -= OnResOpenRedPacketRecordMsg;
            proto.OnResOpenRedPacketMessage -= OnResOpenRedPacketMsg;
            proto.OnResRedPacketListMessage -= OnResRedPacketListMsg;
        }

        Singleton<GameManager>.Instance.CampSpecialMgr.OnActivitiesChangeEvent -= OnActiveitiesChange;
        Singleton<GameManager>.Instance.CampSpecialMgr.OnDeleteActivityEvent -= OnActivityChange;
        Singleton<GameManager>.Instance.CampSpecialMgr.SingleCampVoChangedEvent -= UpdateInfo;

        ClearList();
    }

    /// <summary>
    /// 收到ResReceiveCountMessage消息
    /// </summary>
    /// <param name="message"></param>
    private void OnResReceiveCountMsg(Message message)
    {
        if (Global.DEBUG)
            Debug.LogWarning("收到OnResReceiveCountMsg");
        // The protocol raises this with the base Message type; the cast recovers the count fields.
        ResReceiveCountMessage resReceiveCount = message as ResReceiveCountMessage;
        // Both counts are replaced, not accumulated, so the latest response wins.
        totalCount = resReceiveCount.TotalCount;
        leftCount = resReceiveCount.LeftCount;
        if(OnUpdateTimesEvent != null)
        {
            OnUpdateTimesEvent();
        }

    }

    /// <summary>
    /// 收到ResOpenRedPacketRecordMessage消息
    /// </summary>
    /// <param name="message"></param>
    private void OnResOpenRedPacketRecordMsg(Message message)
    {
        if (Global.DEBUG)
            Debug.LogWarning("收到OnResOpenRedPacketRecordMsg");
        ResOpenRedPacketRecordMessage resRecord = message as ResOpenRedPacketRecordMessage;
        // A null SelfRedPacketInfo is only logged, and it is still stored below.
        if(resRecord.SelfRedPacketInfo == null && Global.DEBUG)
        {
            Debug.LogWarning("SelfRedPacketInfo  is null");
        }

        hongBaoSelfList = resRecord.SelfRedPacketInfo;
        // An empty incoming list empties the cache, so a record with no entries clears what the
        // view shows.
        if (resRecord.GetReceiveRedPacket().Count == 0 )
        {        
            hongBaoReceiveList.Clear();
        }
           
        if (resRecord.GetSendRedPacket().Count == 0 )
        {         
            hongBaoSendList.Clear();
        }
           

        // An empty cache is built from the data, and the update check that follows then also
        // passes and rewrites the same entries with the same values. A non-empty cache is merged
        // by position.
        if (hongBaoReceiveList.Count == 0 && resRecord.GetReceiveRedPacket().Count != 0)
        {
            InitHongBaoReceivePacketList(resRecord.GetReceiveRedPacket());
        }

        if (hongBaoReceiveList.Count != 0 && resRecord.GetReceiveRedPacket().Count != 0)
        {
            UpDateHongBaoReceivePacketList(resRecord.GetReceiveRedPacket());
        }

        if (hongBaoSendList.Count == 0 && resRecord.GetSendRedPacket().Count != 0)
        {
            InitHongBaoSendPacketList(resRecord.GetSendRedPacket());
        }

        if (hongBaoSendList.Count != 0 && resRecord.GetSendRedPacket().Count != 0)
        {
            UpDateHongBaoSendPacketList(resRecord.GetSendRedPacket());
        }

        // Both lists end up newest first by SendTime.
        hongBaoReceiveList.Sort(SortTime);
        hongBaoSendList.Sort(SortTime);

        if(ReciveAndSendEvent != null)
        {
            ReciveAndSendEvent();
        }
    }

    /// <summary>
    /// 收到ResOpenRedPacketMessage消息
    /// </summary>
    /// <param name="message"></param>
    private void OnResOpenRedPacketMsg(Message message)
    {
        if (Global.DEBUG)
            Debug.LogWarning("收到OnResOpenRedPacketMsg");
        ResOpenRedPacketMessage resOpenMsg = message as ResOpenRedPacketMessage;
        // Result 1 does nothing further, 2 and 3 show tips, and any other value refreshes the
        // detail view and the can-grab state.
        int result = resOpenMsg.Result;

        // The packet is merged into the main list before the result is checked, so InitEvent fires
        // for every response, and a result of 2 raises it a second time.
        hongBaoSingleNew = resOpenMsg.RedPacketInfo;
        UpDateHongBaoMainPacketSingle(hongBaoSingleNew);
        switch (result)
        {
            case 1:
                break;
            case 2:
                AlertMgr am1 = Singleton<AlertMgr>.Instance;
                am1.OpenSimpleTips(LanUtil.GetLanStr(101479));
                if (InitEvent != null)
                {
                    InitEvent();
                }
                break;
            case 3:
                AlertMgr am2 = Singleton<AlertMgr>.Instance;
                int playerVipLV = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.VipLevel;
                VipMgr vipMgr = Singleton<GameManager>.Instance.VipMgr;
                // The tip depends on the VIP level: a level equal to VipMaxLv gives one text, a
                // lower level gives another, and a level above it shows nothing.
                if (playerVipLV == vipMgr.VipMaxLv)
                {
                    am2.OpenSimpleTips(LanUtil.GetLanStr(101478));
                }
                else if (playerVipLV < vipMgr.VipMaxLv)
                {
                    am2.OpenSimpleTips(LanUtil.GetLanStr(101477));
                }
                break;
            default:
                if (OnOpenDetailEvent != null)
                {
                    OnOpenDetailEvent();
                }
                if (CanGetHongBaoChageEvent != null)
                {
                    CanGetHongBaoChageEvent();
                }
                break;
        }
    }

    /// <summary>
    /// 收到ResRedPacketListMessage消息
    /// </summary>
    /// <param name="message"></param>
    private void OnResRedPacketListMsg(Message message)
    {
        if (Global.DEBUG)
            Debug.LogWarning("收到OnResRedPacketListMsg");
        ResRedPacketListMessage resRedPacketList = message as ResRedPacketListMessage;
        List<RedPacketInfo> mainList = resRedPacketList.GetAllRedPacketList();
        if (Global.DEBUG)
        {
            Debug.LogWarning("全部红包个数" + mainList.Count);
        }
        // An empty list clears the main cache. Otherwise the same build-or-update rule as the
        // record handler applies, and surplus cached entries are removed in
        // UpDateHongBaoMainPacketList.
        if (mainList.Count == 0)
        {
            hongBaoMainPacketList.Clear();
            
        }
       

        if (hongBaoMainPacketList.Count == 0 && mainList.Count != 0)
        {
            InitHongBaoMainPacketList(mainList);
        }
           
        if (hongBaoMainPacketList.Count != 0 && mainList.Count != 0)
        {
            UpDateHongBaoMainPacketList(mainList);
        }
        // Re-sorting after the merge restores SortRankTeam order before listeners re-check whether
        // a packet can be grabbed.
        hongBaoMainPacketList.Sort(SortRankTeam);

        if (CanGetHongBaoChageEvent != null)
        {
            CanGetHongBaoChageEvent();
        }
    }

    /// <summary>
    /// Orders packets by State ascending; when both are in State 0, the one the player has not
    /// collected comes first. IsSelfInList returns 0 when collected and 1 when not, so left
    /// collected (0) against right uncollected (1) returns 1 and left moves after right. Two equal
    /// non-zero States fall through to the final 0.
    /// </summary>
    public int SortRankTeam(MainRedPacketInfo left, MainRedPacketInfo right)
    {
        if (left.State == right.State && left.State == 0 && right.State == 0)
        {
            if (IsSelfInList(left) < IsSelfInList(right))
            {
                return 1;
            }
            else if (IsSelfInList(left) > IsSelfInList(right))
            {
                return -1;
            }
            {
                return 0;
            }
        }

        if (left.State > right.State)
        {
            return 1;
        }
        else if (left.State < right.State)
        {
            return -1;
        }
        return 0;
    }

    public int SortTime(MainRedPacketInfo left, MainRedPacketInfo right)
    {
        // Equal SendTime, including an item compared with itself, returns 0. Newer envelopes sort
        // first.
        if (left.SendTime < right.SendTime)
        {
            // SendTime 100 against 200 returns 1, so the packet sent at 200 is placed first.
            return 1;
        }
        else if (left.SendTime > right.SendTime)
        {
            return -1;
        }
        return 0;
    }

    //初始化自己发送红包列表
    private void InitHongBaoSendPacketList(List<RedPacketInfo> mainInfo)
    {
        for (int i = 0; i < mainInfo.Count; i++)
        {
            RedPacketInfo hongInfo = mainInfo[i];
            // Each incoming packet becomes a new MainRedPacketInfo carrying its fields, its
            // collector list and whether the player is among the collectors.
            MainRedPacketInfo redInfo = new MainRedPacketInfo(
                hongInfo.Id,
                hongInfo.SenderName,
                hongInfo.TotalGold,
                hongInfo.LeftGold,
                hongInfo.TotalReceiveCount,
                hongInfo.LeftReceiveCount,
                hongInfo.SenderCharacterId,
                hongInfo.SenderStageLevel,
                hongInfo.SenderGrowthLv,
                hongInfo.State,
                hongInfo.SendTime,
                hongInfo.GetCollectorList(),
                hongInfo.SenderId,
                IsSelfInList(hongInfo)
                );
     
            hongBaoSendList.Add(redInfo);
        }
    }

    //更新自己发送红包列表
    private void UpDateHongBaoSendPacketList(List<RedPacketInfo> mainInfo)
    {
        // Entries are matched by position, not by Id: incoming item i overwrites cached item i,
        // and items beyond the cached length are appended.
        for (int i = 0; i < mainInfo.Count; i++)
        {
            RedPacketInfo hongInfo = mainInfo[i];
            MainRedPacketInfo redInfo = null;
            if (i < hongBaoSendList.Count)
            {    
                redInfo = hongBaoSendList[i];
                redInfo.UpdateInfo(
                    hongInfo.Id,
                    hongInfo.SenderName,
                    hongInfo.TotalGold,
                    hongInfo.LeftGold,
                    hongInfo.TotalReceiveCount,
                    hongInfo.LeftReceiveCount,
                    hongInfo.SenderCharacterId,
                    hongInfo.SenderStageLevel,
                    hongInfo.SenderGrowthLv,
                    hongInfo.State,
                    hongInfo.SendTime,
                    hongInfo.GetCollectorList(),
                    hongInfo.SenderId,
                    IsSelfInList(hongInfo)
                    );
            }
            else
            {
                //添加红包                
                MainRedPacketInfo newRedInfo = new MainRedPacketInfo(
                hongInfo.Id,
                hongInfo.SenderName,
                hongInfo.TotalGold,
                hongInfo.LeftGold,
                hongInfo.TotalReceiveCount,
                hongInfo.LeftReceiveCount,
                hongInfo.SenderCharacterId,
                hongInfo.SenderStageLevel,
                hongInfo.SenderGrowthLv,
                hongInfo.State,
                hongInfo.SendTime,
                hongInfo.GetCollectorList(),
                hongInfo.SenderId,
                IsSelfInList(hongInfo)
                );
                hongBaoSendList.Add(newRedInfo);
            }

        }
    }

    //初始化自己领取红包列表
    private void InitHongBaoReceivePacketList(List<RedPacketInfo> mainInfo)
    {
        // Builds the receive cache by the same rule as the send list.
        for(int i =0; i < mainInfo.Count; i++)
        {
            RedPacketInfo hongInfo = mainInfo[i];
            MainRedPacketInfo redInfo = new MainRedPacketInfo(
                hongInfo.Id,
                hongInfo.SenderName,
                hongInfo.TotalGold,
                hongInfo.LeftGold,
                hongInfo.TotalReceiveCount,
                hongInfo.LeftReceiveCount,
                hongInfo.SenderCharacterId,
                hongInfo.SenderStageLevel,
                hongInfo.SenderGrowthLv,
                hongInfo.State,
                hongInfo.SendTime,
                hongInfo.GetCollectorList(),
                hongInfo.SenderId,
                IsSelfInList(hongInfo)
                );
            
            hongBaoReceiveList.Add(redInfo);
        }
    }

    //更新自己领取红包列表
    private void UpDateHongBaoReceivePacketList(List<RedPacketInfo> mainInfo)
    {
        // Uses the same position-based merge as the send list update.
        for (int i = 0; i < mainInfo.Count; i++)
        {
            RedPacketInfo hongInfo = mainInfo[i];
            MainRedPacketInfo redInfo = null;
            if (i < hongBaoReceiveList.Count)
            {
                redInfo = hongBaoReceiveList[i];
                redInfo.UpdateInfo(
                    hongInfo.Id,
                    hongInfo.SenderName,
                    hongInfo.TotalGold,
                    hongInfo.LeftGold,
                    hongInfo.TotalReceiveCount,
                    hongInfo.LeftReceiveCount,
                    hongInfo.SenderCharacterId,
                    hongInfo.SenderStageLevel,
                    hongInfo.SenderGrowthLv,
                    hongInfo.State,
                    hongInfo.SendTime,
                    hongInfo.GetCollectorList(),
                    hongInfo.SenderId,
                    IsSelfInList(hongInfo)
                    );
            }
            else
            {
                //添加红包                
                MainRedPacketInfo newRedInfo = new MainRedPacketInfo(
                hongInfo.Id,
                hongInfo.SenderName,
                hongInfo.TotalGold,
                hongInfo.LeftGold,
                hongInfo.TotalReceiveCount,
                hongInfo.LeftReceiveCount,
                hongInfo.SenderCharacterId,
                hongInfo.SenderStageLevel,
                hongInfo.SenderGrowthLv,
                hongInfo.State,
                hongInfo.SendTime,
                hongInfo.GetCollectorList(),
                hongInfo.SenderId,
                IsSelfInList(hongInfo)
                );
                hongBaoReceiveList.Add(newRedInfo);
            }

        }
    }

    //初始化主界面红包列表

    private void InitHongBaoMainPacketList(List<RedPacketInfo> mainInfo)
    {
        // Builds the main cache in the server's order; OnResRedPacketListMsg sorts it afterwards.
        for (int i = 0; i < mainInfo.Count; i++)
        {
            RedPacketInfo hongInfo = mainInfo[i];
            MainRedPacketInfo redInfo = new MainRedPacketInfo(
                hongInfo.Id,
                hongInfo.SenderName,
                hongInfo.TotalGold,
                hongInfo.LeftGold,
                hongInfo.TotalReceiveCount,
                hongInfo.LeftReceiveCount,
                hongInfo.SenderCharacterId,
                hongInfo.SenderStageLevel,
                hongInfo.SenderGrowthLv,
                hongInfo.State,
                hongInfo.SendTime,
                hongInfo.GetCollectorList(),
                hongInfo.SenderId,
                IsSelfInList(hongInfo)
                );
            hongBaoMainPacketList.Add(redInfo);
        }
    }

    private void UpDateHongBaoMainPacketList(List<RedPacketInfo> mainInfo)
    {      
        // Matches by position like the other merges, then trims the cache so its length equals the
        // incoming length.
        for(int i = 0; i < mainInfo.Count; i++)
        {
            RedPacketInfo hongInfo = mainInfo[i];
            MainRedPacketInfo redInfo = null;
            if ( i < hongBaoMainPacketList.Count)
            {
                redInfo = hongBaoMainPacketList[i];
                redInfo.UpdateInfo(
                    hongInfo.Id,
                    hongInfo.SenderName,
                    hongInfo.TotalGold,
                    hongInfo.LeftGold,
                    hongInfo.TotalReceiveCount,
                    hongInfo.LeftReceiveCount,
                    hongInfo.SenderCharacterId,
                    hongInfo.SenderStageLevel,
                    hongInfo.SenderGrowthLv,
                    hongInfo.State,
                    hongInfo.SendTime,
                    hongInfo.GetCollectorList(),
                    hongInfo.SenderId,
                    IsSelfInList(hongInfo)
                    );
            }        
            else
            {
                //添加红包                
                MainRedPacketInfo newRedInfo = new MainRedPacketInfo(
                hongInfo.Id,
                hongInfo.SenderName,
                hongInfo.TotalGold,
                hongInfo.LeftGold,
                hongInfo.TotalReceiveCount,
                hongInfo.LeftReceiveCount,
                hongInfo.SenderCharacterId,
                hongInfo.SenderStageLevel,
                hongInfo.SenderGrowthLv,
                hongInfo.State,
                hongInfo.SendTime,
                hongInfo.GetCollectorList(),
                hongInfo.SenderId,
                IsSelfInList(hongInfo)
                );
                hongBaoMainPacketList.Add(newRedInfo);
            }

        }


        //移除多余红包
        if (hongBaoMainPacketList.Count > mainInfo.Count)
        {
            // Removes from the end down to index mainInfo.Count: with 5 cached and 3 incoming it
            // removes indices 4 and 3, leaving 3.
            for(int i  = hongBaoMainPacketList.Count - 1;i > mainInfo.Count - 1; i --)
            {
                hongBaoMainPacketList.RemoveAt(i);
            }
        }
    }

    private void UpDateHongBaoMainPacketSingle(RedPacketInfo config)
    {
        // Matches by Id, so every cached entry with the packet's Id is refreshed. A packet not in
        // the main list changes nothing, yet InitEvent still fires below.
        for (int i = 0; i < hongBaoMainPacketList.Count; i++)
        {
            MainRedPacketInfo redInfo = null;
            if (hongBaoMainPacketList[i].Id == config.Id)
            {
                redInfo = hongBaoMainPacketList[i];         
                redInfo.UpdateInfo(
                    config.Id,
                    config.SenderName,
                    config.TotalGold,
                    config.LeftGold,
                    config.TotalReceiveCount,
                    config.LeftReceiveCount,
                    config.SenderCharacterId,
                    config.SenderStageLevel,
                    config.SenderGrowthLv,
                    config.State,
                    config.SendTime,
                    config.GetCollectorList(),
                    config.SenderId,
                    IsSelfInList(config)
                    );
            }         
        }
        if(InitEvent != null)
        {
            InitEvent();
        }
    }

    /// <summary>
    /// 请求刷新
    /// </summary>
    public void ReqRefesh()
    {
        // Re-sorts without a server request, so State or collector changes made in place by a
        // single-packet update take effect in the order.
        hongBaoMainPacketList.Sort(SortRankTeam);
        if (InitEvent != null)
        {
            InitEvent();
        }
    }

    /// <summary>
    /// 请求获取红包记录
    /// </summary>
    public void ReqReceviRecord()
    {
        ReqOpenRedPacketRecordMessage req = new ReqOpenRedPacketRecordMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>
    /// 请求抢红包
    /// </summary>
    public void ReqOpenRedPacket(int hongbaoId)
    {
        ReqOpenRedPacketMessage req = new ReqOpenRedPacketMessage();
        req.RedPacketId = hongbaoId;

        // Depends on the caller setting CurClickTpe before the request; None, Recive and Send all
        // send type 0.
        if(CurClickTpe == HongBaoClickType.Main)
        {
            req.RedPacketType = 1;
        }
        else
        {
            req.RedPacketType = 0;
        }

        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    public int ShowRewardItem(int hongBaoId, HongBaoClickType type)
    {
        // A type other than Main, Recive or Send leaves this new empty list in place, so the
        // method returns 0.
        List<MainRedPacketInfo> infoList = new List<MainRedPacketInfo>();
        if(type == HongBaoClickType.Main)
        {
            infoList = hongBaoMainPacketList;
        }
        else if ( type == HongBaoClickType.Recive)
        {
            infoList = hongBaoReceiveList;
        }
        else if (type == HongBaoClickType.Send)
        {
            infoList = hongBaoSendList;
        }

        // Returns the index of the first entry with the given Id. A missing Id and an empty list
        // also give 0: with Ids [7, 9] it returns 1 for 9 and 0 for 4.
        if(infoList.Count != 0 )
        {
            for(int i = 0; i < infoList.Count; i ++)
            {
                if (infoList[i].Id == hongBaoId)
                {
                    return i;
                }
            }

            return 0;
        }
        return 0;
    }

    public CollectorInfo IsInRewardList(RedPacketInfo info)
    {
        // Looks up the main player's id among the packet's collectors and returns that collector
        // entry, or null when the player is not among them.
        List<CollectorInfo> infoLost = info.GetCollectorList();
        for (int i = 0; i < infoLost.Count; i ++)
        {
            if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId == infoLost[i].Id)
            {
                return infoLost[i];
            }
        }
        return null;
    }

    //自己是否抢过
    public int IsSelfInList(MainRedPacketInfo info)
    {
        // Returns 0 when the player's id is among the collectors and 1 otherwise; SortRankTeam
        // uses this so the lower value, already collected, sorts later.
        List<CollectorInfo> infoLost = info.CollectorList;
        for (int i = 0; i < infoLost.Count; i++)
        {
            if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId == infoLost[i].Id)
            {
                return 0; //被抢过
            }
        }

        return 1;//没有被抢过
    }

    //自己是否抢过
    public bool IsSelfInList(RedPacketInfo info)
    {
        // The bool overload answers the same question for a RedPacketInfo, with true meaning
        // collected; it supplies the last constructor or UpdateInfo argument in every merge.
        List<CollectorInfo> infoLost = info.GetCollectorList();
        for (int i = 0; i < infoLost.Count; i++)
        {
            if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId == infoLost[i].Id)
            {
                return true; //被抢过
            }
        }

        return false;//没有被抢过
    }

    public bool IsCanGetHongBao()
    {
        // True as soon as one main-list packet has State 0 and SelfRecive false; an empty list
        // gives false.
        for(int i = 0;i < hongBaoMainPacketList.Count; i ++)
        {
            if(hongBaoMainPacketList[i].State == 0 && !hongBaoMainPacketList[i].SelfRecive)
            {
                return true;
            }
        }
        return false;
    }

    public List<MainRedPacketInfo> GetItemListByType(HongBaoClickType type)
    {
        // Returns the live cached lists, so any change a caller makes alters the manager's state;
        // None or any other value returns null.
        switch(type)
        {
            case HongBaoClickType.Recive:
                return hongBaoReceiveList;
            case HongBaoClickType.Send:
                return hongBaoSendList;
            case HongBaoClickType.Main:
                return hongBaoMainPacketList;
        }
        return null;
    }

    public bool IsCanGetHongbao()
    {
        // Differs from IsCanGetHongBao only in letter case. This one also requires a LeftCount of
        // at least 1, so a player with 0 left gets false even when an open packet exists.
        if (LeftCount >= 1 && IsCanGetHongBao())
        {
            return true;
        }
        return false;
    }
}
