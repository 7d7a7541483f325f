/*
 * Tracks the stamina entries the server sends and sends claim requests for them. Server list
 * messages fill a list and a Sid-keyed dictionary through UpdateStaminaInfo. A claim reply marks
 * one entry Received, and a refresh message resets every known entry to CantReceive; both raise
 * the refresh and change events for listeners. ReqReceiveStaminaMessage only checks the local
 * state before sending, so the real outcome arrives later in OnResReceiveStaminaMessage. Init must
 * run before replies or level changes arrive, and an init start checks the player level against
 * stamina setting 1 to unlock OnLineActivity.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaminaManager : GameSystem
{
    /// <summary>
    /// Set once the player level reaches the setting's requirement; while true, later level changes
    /// skip the unlock check entirely.
    /// </summary>
    bool _isSystemOpen;
    /// <summary>
    /// 是否有可以领取的体力
    /// </summary>
    public bool IsCanReceiveStamina
    {
        get
        {
            // Linear scan that returns true at the first CanReceive entry; an empty list gives
            // false.
            for (int i = 0, imax = _staminaInfosList.Count; i < imax; ++i)
            {
                StaminaInfo staminaInfo = _staminaInfosList[i];
                StaminaState curState = (StaminaState)staminaInfo.State;
                if (curState == StaminaState.CanReceive)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// The list and the dictionary hold the same StaminaInfo objects, added together in
    /// UpdateStaminaInfo: the list keeps server order for scans, the dictionary serves lookups by
    /// Sid.
    /// </summary>
    List<StaminaInfo> _staminaInfosList = new List<StaminaInfo>();
    Dictionary<int, StaminaInfo> _staminaInfosDic = new Dictionary<int, StaminaInfo>();
    public StaminaInfo GetById(int id)
    {
        StaminaInfo staminaInfo;
        // An unknown Sid leaves staminaInfo null, so every caller must check for null.
        _staminaInfosDic.TryGetValue(id, out staminaInfo);
        return staminaInfo;
    }
    public event Callback OnRefershStaminaListEvent;
    public event Callback<int> OnRefreshStaminaEvent;
    public event Callback<int> OnReceiveStaminaReslutEvent;

    public event Callback OnStaminaChangeEvent;
    public event Callback<List<ItemInfo>> OnGetRewardEvent;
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
    }
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Clearing the flag first lets each init start run the unlock check again from scratch.
        _isSystemOpen = false;
        // A Level change with value 0 runs the same unlock check a real level-up would.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }
    public override void Destroy()
    {
        UnsubscribeEvent();
    }
    void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        if (attType != PlayerAttributeType.Level)
            return;
        if (_isSystemOpen)
            return;

        GameManager gameMgr = GameManager._instance;
        int curLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
        // Example: level 20 against NeedPlayerLevel 15 opens the system; level 10 leaves it closed
        // until a later Level change reaches 15.
        int needLevel = Singleton<ConfigManager>.Instance.StaminaSetting.FindConfigById(1).NeedPlayerLevel;
        if (curLevel >= needLevel)
        {
            _isSystemOpen = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.OnLineActivity, true);
        }
    }
    #region public api
    /// <summary>
    /// Returns a local verdict only; Success means the request was sent, not that the server
    /// accepted it. CanReceive and any state not named in the switch fall through to sending.
    /// </summary>
    public ReceiveStanimaReslut ReqReceiveStaminaMessage(int sid)
    {
        StaminaInfo resStaminaInfo = GetById(sid);
        if (resStaminaInfo != null)
        {
            //1.验证客户端数据资源
            switch ((StaminaState)resStaminaInfo.State)
            {
                case StaminaState.CantReceive:
                    return ReceiveStanimaReslut.CantReceive;
                case StaminaState.Received:
                    return ReceiveStanimaReslut.Received;
                case StaminaState.Overdue:
                    // Overdue entries can still be claimed for a Soul cost. Example: DigestCost 50
                    // against 30 Soul gives NotEnoughCost, while 50 against 50 passes and the
                    // request is sent.
                    StaminaSetting staminaSet = ConfigManager._instance.StaminaSetting.GetConfigById(1);
                    int DigestCost = staminaSet.DigestCost;
                    int curSoul = GameManager._instance.MainPlayer.PlayerInfo.Soul;
                    if (DigestCost > curSoul)
                    {
                        return ReceiveStanimaReslut.NotEnoughCost;
                    }
                    break;
            }
            //2.发送消息
            ReqReceiveStaminaMessage msg = new ReqReceiveStaminaMessage();
            msg.Sid = sid;
            UnityNetWork._instance.SendMessage(msg, false);
            return ReceiveStanimaReslut.Success;
        }
        else
        {
            //错误id
            return ReceiveStanimaReslut.NotFindInfo;
        }

    }
    #endregion
    #region network
    void OnResReceiveStaminaMessage(Message message)
    {
        ResReceiveStaminaMessage resM = message as ResReceiveStaminaMessage;
        // State 0 is success; any other value is passed unchanged to OnReceiveStaminaReslutEvent
        // and the held entry is left as it was.
        if (resM.State == 0)
        {
            StaminaInfo info = GetById(resM.Sid);
            // A reply for a Sid not held locally changes nothing and raises no event.
            if (info != null)
            {
                info.State = (int)StaminaState.Received;
                if (OnRefreshStaminaEvent != null)
                    OnRefreshStaminaEvent(resM.Sid);
                if (OnStaminaChangeEvent != null)
                {
                    OnStaminaChangeEvent();
                }
            }
        }
        else
        {
            if (OnReceiveStaminaReslutEvent != null)
                OnReceiveStaminaReslutEvent(resM.State);
        }
    }
    void OnResStaminaInfoListMessage(Message message)
    {
        ResStaminaInfoListMessage resM = message as ResStaminaInfoListMessage;
        List<StaminaInfo> resInfos = resM.GetStaminaInfos();
        for (int i = 0, imax = resInfos.Count; i < imax; ++i)
        {
            StaminaInfo info = resInfos[i];
            UpdateStaminaInfo(info);
        }
        if (OnRefershStaminaListEvent != null)
            OnRefershStaminaListEvent();
        if (OnStaminaChangeEvent != null)
        {
            OnStaminaChangeEvent();
        }
    }
    /// <summary>
    /// Merges one server entry. A known Sid only copies the new State into the held object, so
    /// objects returned earlier by GetById stay current; an unseen Sid is added to both the list
    /// and the dictionary.
    /// </summary>
    void UpdateStaminaInfo(StaminaInfo info)
    {
        bool isHasUpdate = false;
        for (int i = 0, imax = _staminaInfosList.Count; i < imax; ++i)
        {
            StaminaInfo curInfo = _staminaInfosList[i];
            if (curInfo.Sid == info.Sid)
            {
                curInfo.State = info.State;
                isHasUpdate = true;
                break;
            }
        }
        if (!isHasUpdate)
        {
            _staminaInfosList.Add(info);
            _staminaInfosDic.Add(info.Sid, info);
        }
    }
    void OnResRefreshStaminaInfoMessage(Message message)
    {
        // Every known entry goes back to CantReceive locally; nothing is requested from the server
        // here.
        for (int i = 0, imax = _staminaInfosList.Count; i < imax; ++i)
        {
            _staminaInfosList[i].State = (int)StaminaState.CantReceive;
        }
        if (OnRefershStaminaListEvent != null)
        {
            OnRefershStaminaListEvent();
        }
        if (OnStaminaChangeEvent != null)
        {
            OnStaminaChangeEvent();
        }
    }

    #endregion
    #region private 
    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        if (a.ItemId < b.ItemId)
        {
            return -1;
        }
        else
        {
            return 1;
        }

    }
    void SubscribeEvent()
    {
        Protocol protocol = UnityNetWork._instance.Protocol;
        protocol.OnResReceiveStaminaMessage += OnResReceiveStaminaMessage;
        protocol.OnResStaminaInfoListMessage += OnResStaminaInfoListMessage;
        protocol.OnResRefreshStaminaInfoMessage += OnResRefreshStaminaInfoMessage;
        GameManager gameMgr = GameManager._instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }
    void UnsubscribeEvent()
    {
        if (UnityNetWork._instance)
        {
            UnityNetWork._instance.Protocol.OnResReceiveStaminaMessage -= OnResReceiveStaminaMessage;
            UnityNetWork._instance.Protocol.OnResStaminaInfoListMessage -= OnResStaminaInfoListMessage;
            UnityNetWork._instance.Protocol.OnResRefreshStaminaInfoMessage -= OnResRefreshStaminaInfoMessage;
        }

        GameManager gameMgr = GameManager._instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }
    #endregion
}
