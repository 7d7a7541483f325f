using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GangWishMgr : GameSystem
{
    public enum PublishState
    {
        Success,
        TimeNotReach,
        RewardNotGet,
        ItemNotEnough,
        InvalidItem
    }

    public enum GivenState
    {
        Success,
        Given,
        HasNoItem,
        OverFlow,
        GiveSelf,
        InvalidPay,
        InvalidTime
    }

    public class GangPray
    {
        private float _overTime;
        private float _overTimeLeft;
        private GangPrayInfo _info=new GangPrayInfo();

        public GangPray()
        {
            _info = new GangPrayInfo();
        }

        public GangPray(GangPrayInfo info)
        {
            Info = info;
        }

        public GangPrayInfo Info
        {
            get { return _info; }
            set
            {
                _info = value;
                _overTime = _info.PrayLeftTime + Singleton<TimeManager>.Instance.SystemTime;
                _overTimeLeft = _info.PrayLeftTime;
            }
        }

        public int ItemCount
        {
            get { return _info.GangPrayItem==null?0: _info.GangPrayItem.ItemCount; }
        }

        public int MaxItemCount
        {
            get { return _info.GangPrayItem == null ? 0 : _info.GangPrayItem.MaxCount; }
        }

        public int ItemId
        {
            get { return _info.GangPrayItem == null ? 0 : _info.GangPrayItem.ItemId; }
        }

        public void UpdateLeftTime()
        {
            if (_overTimeLeft > 0)
            {
                _overTimeLeft = Mathf.Max(0, _overTime - Singleton<TimeManager>.Instance.SystemTime);
            }
        }

        public GivenState GivenResult()
        {
            GangPrayInfo info = Info;
            GameManager gameManager = Singleton<GameManager>.Instance;
            long mineId = gameManager.MainPlayer.PlayerInfo.PlayerId;
            if (mineId == info.PlayerId)
            {
                return GivenState.GiveSelf;
            }
            if (info.GetGivePrayPlayerIds().Contains(mineId))
            {
                return GivenState.Given;
            }
            if (!gameManager.ItemMgr.HasItem(ItemId))
            {
                return GivenState.HasNoItem;
            }
            if (ItemCount == MaxItemCount)
            {
                return GivenState.OverFlow;
            }
            if (OverTimeLeft == 0)
            {
                return GivenState.InvalidTime;
            }
            return GivenState.Success;
        }

        public void Clear()
        {
            _info = new GangPrayInfo();
            _overTime = 0;
            _overTimeLeft = 0;
        }

        public float OverTimeLeft
        {
            get { return _overTimeLeft; }
            set { _overTimeLeft = value; }
        }
    }

    private long _curPayPlayerId;
    //公会期待数据
    private List<GangPray> _memberPrayInfoList = new List<GangPray>();
    //玩家期待物品配置数据
    private List<ItemInfo> _wishItemInfoList = new List<ItemInfo>();
    //关联物品，用于更新提示
    private List<int> _relativeItem = new List<int>();
    private GangPray _selfPray = new GangPray();
    //通用的计时器
    private TimerEvent _tickEvent;
    //对应Gamesystem的有无提示
    private bool _isHaveNotice;
    //自己是否领取奖励了
    private bool _isGettedReward;

    public event Callback InitEvent;
    public event Callback PrayListChangedEvent;
    public event Callback OnPublishSuccessEvent;
    public event Callback<long, bool> OnGivePrayItemEvent;
    public event Callback OnShowHit;
    public event Callback TickEvent;
    public event Callback PublishStateChangedEvent;

    public bool IsGettedReward
    {
        get
        {
            return _isGettedReward;
        }
    }

    public GangPray SelfPray
    {
        get
        {
            return _selfPray;
        }
    }

    public bool IsWish
    {
        get { return _memberPrayInfoList.Count > 0; }
    }

    public List<ItemInfo> WishItemInfoList
    {
        get { return _wishItemInfoList; }
    }

    public List<GangPray> MemberPrayInfoList
    {
        get { return _memberPrayInfoList; }
    }

    public bool HasNotice
    {
        get { return _isHaveNotice; }
        private set
        {
            if (_isHaveNotice == value)
            {
                return;
            }
            _isHaveNotice = value;
            if (OnShowHit != null)
            {
                OnShowHit();
            }
        }
    }

    public GangWishMgr()
    {
        _tickEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick);
    }

    public override void Init()
    {
        SubscribeEvent();
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        Clear();
    }

    private void Clear()
    {
        _isHaveNotice = false;
        _isGettedReward = false;
        _wishItemInfoList.Clear();
        _memberPrayInfoList.Clear();
        _wishItemInfoList.Clear();
        _relativeItem.Clear();
        _selfPray.Clear();
    }

    public override void Destroy()
    {
        UnSubscribeEvent();
    }

    private void SubscribeEvent()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGangPrayListMessage += ResGangPrayList;
        protocol.OnResRewardGangPrayMessage += ResRewardGangPray;
        protocol.OnResPublishGangPrayMessage += ResPublishGangPray;
        protocol.OnResGivePrayItemMessage += ResGivePrayItem;
        protocol.OnResGangGivenInfoMessage += ResGangGivenInfoMessage;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
        gameManager.GangMgr.OnQuitGangEvent += OnQuitGang;
        gameManager.GangMgr.OnGangMemberInfoChangeEvent += UpdateMemberInfo;
    }

    private void UnSubscribeEvent()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResRewardGangPrayMessage -= ResRewardGangPray;
            protocol.OnResPublishGangPrayMessage -= ResPublishGangPray;
            protocol.OnResGivePrayItemMessage -= ResGivePrayItem;
            protocol.OnResGangPrayListMessage -= ResGangPrayList;
            protocol.OnResGangGivenInfoMessage -= ResGangGivenInfoMessage;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
            gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
            gameManager.GangMgr.OnGangMemberInfoChangeEvent -= UpdateMemberInfo;
        }

        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
    }

    private void ResRewardGangPray(Message message)
    {
        ResRewardGangPrayMessage msg = message as ResRewardGangPrayMessage;
        if (msg.Result != 0)
        {
            if (Global.DEBUG)
            {
#if !DISABLE_LOG
                Debug.LogWarning(string.Format("ResRewardGangPrayMessage Result:{0}", msg.Result));
#endif
            }
            return;
        }
        if (InitEvent != null)
        {
            InitEvent();
        }
    }

    private void ResPublishGangPray(Message message)
    {
        ResPublishGangPrayMessage msg = message as ResPublishGangPrayMessage;
        if (msg.Result != 0)
        {
            if (Global.DEBUG)
            {
#if !DISABLE_LOG
                Debug.LogWarning(string.Format("ResPublishGangPrayMessage Result:{0}", msg.Result));
#endif
            }
            return;
        }
        if (OnPublishSuccessEvent != null)
        {
            OnPublishSuccessEvent();
        }
    }

    private void ResGivePrayItem(Message message)
    {
        ResGivePrayItemMessage msg = message as ResGivePrayItemMessage;
        bool isSuccess = msg.Result == 0;
        if (OnGivePrayItemEvent != null)
        {
            OnGivePrayItemEvent(_curPayPlayerId, isSuccess);
        }
    }

    private void ResGangGivenInfoMessage(Message message)
    {
        ResGangGivenInfoMessage msg = message as ResGangGivenInfoMessage;
        _wishItemInfoList.Clear();
        _wishItemInfoList = msg.GetItemList();
    }

    private void UpdateMemberInfo(long playerId, GangMenberChangeType type)
    {
        if (type != GangMenberChangeType.MenberRemove)
        {
            return;
        }
        for (int i = 0; i < _memberPrayInfoList.Count; i++)
        {
            if (_memberPrayInfoList[i].Info.PlayerId == playerId)
            {
                _memberPrayInfoList.RemoveAt(i);
                break;
            }
        }
        if (PrayListChangedEvent != null)
        {
            PrayListChangedEvent();
        }
    }

    private void ResGangPrayList(Message message)
    {        
        ResGangPrayListMessage msg = message as ResGangPrayListMessage;
        List<GangPrayInfo> list = msg.GetGangPrayList();
        _relativeItem.Clear();
        long mineId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        _memberPrayInfoList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            GangPrayInfo info = list[i];
            GangPray pray = new GangPray(info);
            if (info.PlayerId == mineId)
            {
                _selfPray = pray;
            }
            else
            {
                if (Global.DEBUG)
                {
#if !DISABLE_LOG
                    Debug.Log(string.Format("ResGangPrayListMessage payInfo:{0} itemId:{1}", info.PlayerId, info.GangPrayItem.ItemId));
#endif
                }
                _memberPrayInfoList.Add(pray);
                _relativeItem.Add(pray.ItemId);
            }
        }
        _isGettedReward = msg.IsReward==1;
        SetNotice();
        if (InitEvent != null)
        {
            InitEvent();
        }
    }

    private void ReqGivePrayItem(long playerId)
    {
        _curPayPlayerId = playerId;
        ReqGivePrayItemMessage msg = new ReqGivePrayItemMessage();
        msg.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqRewardItem()
    {
        ReqRewardGangPrayMessage msg = new ReqRewardGangPrayMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqPublishPray(int itemId)
    {
        ReqPublishGangPrayMessage msg=new ReqPublishGangPrayMessage();
        msg.ItemId = itemId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    private void ReqGangPrayList()
    {
        ReqGangPrayListMessage msg=new ReqGangPrayListMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    public PublishState PublishPrayItem(int itemId)
    {
        if (itemId==0)
        {
            return PublishState.InvalidItem;
        }
        PublishState result = CanPublish(itemId);
        if (result != PublishState.Success)
        {
            return result;
        }
        ReqPublishPray(itemId);
        return result;
    }

    public void GivePrayItem(long playerId)
    {
        GivenState result = CanGiven(playerId);
        if (result==GivenState.Success)
        {
            ReqGivePrayItem(playerId);
        }
    }

    public GangPray GetGangPray(long playerId)
    {
        for (int i = 0; i < _memberPrayInfoList.Count; i++)
        {
            GangPray pray = _memberPrayInfoList[i];
            if (pray.Info.PlayerId == playerId)
            {
                return pray;
            }
        }
        if (Global.DEBUG)
        {
#if !DISABLE_LOG
            Debug.LogWarning(string.Format("Can't find GangPray:{0}", playerId));
#endif
        }
        return null;
    }

    public GangPray FindGangPray(long playerId)
    {
        for (int i = 0; i < _memberPrayInfoList.Count; i++)
        {
            GangPray pray = _memberPrayInfoList[i];
            if (pray.Info.PlayerId == playerId)
            {
                return pray;
            }
        }
        return null;
    }

    public void RewardItem()
    {
        bool canGetReward = CanGetReward();
        if (canGetReward)
        {
            ReqRewardItem();
        }
    }

    private void OnQuitGang(long id)
    {
        Clear();
    }

    public void InitGangPrayList()
    {
        bool hasGang = Singleton<GameManager>.Instance.GangMgr.HasGang;
        if (hasGang)
        {
            ReqGangPrayList();
        }
    }

    private void Tick()
    {
        if (!Singleton<GameManager>.Instance.GangMgr.HasGang)
        {
            return;
        }
        UpdateMemberPayTime();
        float oldTime = _selfPray.OverTimeLeft;
        _selfPray.UpdateLeftTime();
        if (oldTime > 0 && _selfPray.OverTimeLeft == 0)
        {
            if (PublishStateChangedEvent != null)
            {
                PublishStateChangedEvent();
            }
        }
        if (TickEvent != null)
        {
            TickEvent();
        }
    }

    private void UpdateMemberPayTime()
    {
        for (int i = 0; i < _memberPrayInfoList.Count; i++)
        {
            GangPray pray = _memberPrayInfoList[i];
            pray.UpdateLeftTime();
            if (pray.OverTimeLeft == 0)
            {
                _memberPrayInfoList.RemoveAt(i);
                i--;
                if (PrayListChangedEvent!=null)
                {
                    PrayListChangedEvent();
                }
            }
        }
    }

    public bool CanGetReward()
    {
        if (_isGettedReward)
        {
            return false;
        }
        if (_selfPray.OverTimeLeft > 0)
        {
            return _selfPray.ItemCount == _selfPray.MaxItemCount;
        }
        return _selfPray.ItemCount > 0;
    }

    public PublishState CanPublish(int itemId=0)
    {
        if (_selfPray.OverTimeLeft > 0)
        {
            return PublishState.TimeNotReach;
        }
        if (!_isGettedReward && _selfPray.ItemCount > 0)
        {
            return PublishState.RewardNotGet;
        }
        if (itemId!=0 && !Singleton<GameManager>.Instance.ItemMgr.HasItem(itemId))
        {
            return PublishState.ItemNotEnough;
        }
        return PublishState.Success;
    }

    public GivenState CanGiven(long playerId)
    {
        GangPray pray = GetGangPray(playerId);
        if (pray==null)
        {
            return GivenState.InvalidPay;
        }
        return pray.GivenResult();
    }

    public bool IsSystemOpen
    {
        get { return Singleton<GameManager>.Instance.GangMgr.HasGang; }
    }

    private void OnItemInfoChanged(ItemInfo item, int count)
    {
        if (!IsSystemOpen)
        {
            return;
        }
        if (!_relativeItem.Contains(item.ItemId))
        {
            return;
        }
        SetNotice();
    }

    private void SetNotice()
    {
        bool canGetReward = CanGetReward();
        if (!canGetReward)
        {
            for (int i = 0; i < _memberPrayInfoList.Count; i++)
            {
                GangPray pray = _memberPrayInfoList[i];
                if (pray.GivenResult() == GivenState.Success)
                {
                    canGetReward = true;
                    break;
                }
            }
        }
        HasNotice = canGetReward;
    }
}
