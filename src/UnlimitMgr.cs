/*
 * Tracks the player's unlimit boss challenges and runs their fights, sweeps ("mops"), reward lists
 * and lucky-reset countdown for the UI. Server responses arrive through the protocol handlers
 * subscribed in the constructor, replace the cached lists, and are announced through the public
 * events. Starting a fight is a chain of calls: StartUnlimit locks battle, ReqStartUnlimit sends
 * the request, ResStartUnlimitFightBattle launches the battle, and the result is reported only
 * after both the local battle finish and the server end message have arrived. IsInBattle is the
 * shared state that gates each step of that chain and mirrors into the battle system's lock. The
 * chosen fight character is stored per player id and saved to a local JSON text cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class UnlimitMgr : GameSystem
{
    /// <summary>
    /// Values match the BossType the server sends in UnlimitFightBaseInfo and also index the
    /// per-boss arrays in UnlimitFightConfig (Opponent, RecommendFightAbility).
    /// </summary>
    public enum BossType
    {
        Normal = 0,
        Special
    }

    /// <summary>
    /// Subscribes to network and game events as soon as the manager is built; Destroy removes
    /// exactly this set, so both lists must change together.
    /// </summary>
    public UnlimitMgr()
    {
        var net = Singleton<UnityNetWork>.Instance;
        var protocol = net.Protocol;
        protocol.OnResUnlimitFightInfosMessage += ResUnlimitFightInfos;
        protocol.OnResClearUnlimitLuckyTimeMessage += ResClearUnlimitLuckyTime;
        protocol.OnResUnlimitFightInfoMessage += ResUnlimitFightInfo;
        protocol.OnResMopUnlimitFightBattleMessage += ResMopUnlimitFightBattle;
        protocol.OnResStartUnlimitFightBattleMessage += ResStartUnlimitFightBattle;
        protocol.OnResEndUnlimitFightBattleMessage += ResEndUnlimitFightBattle;
        protocol.OnResDownSpecialRewardInfoMessage += ResSpecialRewardInfo;
        protocol.OnResFastMopUnlimitFightBattleMessage += ResFastMopUnlimitFightBattle;
        net.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        var game = Singleton<GameManager>.Instance;
        var battle = game.Battle;
        battle.OnBattleStartEvent += OnBattleStart;
        battle.OnBattleFinishedEvent += OnBattleFinished;
        battle.OnBattleEndEvent += OnBattleEnd;
        game.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        game.MainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;
        game.ItemMgr.OnItemInfoChangedEvent += OnItemChanged;
        game.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }

    public event Callback InitializeEvent; 
    public event Callback<int> UpdateSingleInfoEvent;
    public event Callback<bool> UnlimitFinishedEvent;
    public event Callback<int> FightCharacterChangedEvent;
    public event Callback MopFinishedEvent;
    public event Callback SpecialRewardInfoChangedEvent;
    public event Callback ResetClearLuckyTimeEvent;
    public event Callback ClearLuckyTickEvent;
    public event Callback CanStartChallengeStateChangedEvent;
    public event Callback FastMopEnabledChangedEvent;
    public event Callback FastMopFinishedEvent;

    /// <summary>
    /// The setter raises FastMopEnabledChangedEvent only when the value really changes, so repeated
    /// VIP notifications with the same result stay silent.
    /// </summary>
    public bool IsFastMopEnabled
    {
        get { return _isFastMopEnabled; }
        private set
        {
            if (_isFastMopEnabled == value)
            {
                return;
            }

            _isFastMopEnabled = value;

            if (FastMopEnabledChangedEvent != null)
            {
                FastMopEnabledChangedEvent();
            }
        }
    }

    public List<RewardItem> MopRewardList
    {
        get { return _mopRewardList; }
    }

    public float LuckyLeftClearTime
    {
        get { return _luckyLeftClearTime; }
    }

    public int SpecialRewardInfoCount
    {
        get { return _specialRewardInfo.Count; }
    }

    public List<ItemInfo> RewardList
    {
        get { return _rewardList; }
    }

    public List<UnlimitFightBaseInfo> UnlimitInfos
    {
        get { return _unlimitInfos; }
    }

    public UnlimitFightBaseInfo CurUnlimitInfo
    {
        get { return _curUnlimitInfo; }
    }

    /// <summary>
    /// Hands out the broadcast special-reward entries in rotation; with three entries successive
    /// calls return index 0, 1, 2, then 0 again, and an empty list gives null.
    /// </summary>
    public DownSpecialRewardInfo GetSpecialRewardInfo()
    {
        int infoCount = _specialRewardInfo.Count;
        if (infoCount == 0)
        {
            return null;
        }

        // The index stays below the count because it wraps below and ResSpecialRewardInfo resets
        // it to 0 whenever the list is replaced.
        DownSpecialRewardInfo info = _specialRewardInfo[_specialRewardIndex];
        _specialRewardIndex++;

        if (_specialRewardIndex >= infoCount)
        {
            _specialRewardIndex = 0;
        }

        return info;
    }

    #region Common

    #region Properties

    /// <summary>
    /// True from the moment a start request is sent until the battle ends or the start fails; most
    /// battle and result handlers ignore their input while it is false.
    /// </summary>
    public bool IsInBattle
    {
        get { return _isInBattle; }
        private set
        {
            if (_isInBattle == value)
            {
                return;
            }

            _isInBattle = value;
            // Mirrors the flag into the battle system's lock so no other system can start a battle
            // while an unlimit fight is pending or running.
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    /// <summary>
    /// Setting a new character updates the per-player cache entry before listeners are told, so
    /// Save writes the latest choice.
    /// </summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            if (_fightingCharacter == value)
            {
                return;
            }

            _fightingCharacter = value;

            // Only the in-memory dictionary changes here; it reaches disk when Save runs.
            CacheCharacter();

            if (FightCharacterChangedEvent != null)
            {
                FightCharacterChangedEvent(_fightingCharacter);
            }
        }
    }

    #endregion

    #region Override Methods

    /// <summary>
    /// Singletons are null-checked because they may already be torn down during shutdown; timers
    /// are cancelled last so no tick or poll runs after destruction.
    /// </summary>
    public override void Destroy()
    {  
        var game = Singleton<GameManager>.Instance;
        if (game != null)
        {
            var battle = game.Battle;
            battle.OnBattleStartEvent -= OnBattleStart;
            battle.OnBattleFinishedEvent -= OnBattleFinished;
            battle.OnBattleEndEvent -= OnBattleEnd;

            var player = game.MainPlayer;
            player.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            player.OnCharacterListReceivedEvent -= OnCharacterListReceived;

            var itemMgr = game.ItemMgr;
            itemMgr.OnItemInfoChangedEvent -= OnItemChanged;

            var vipMgr = game.VipMgr;
            vipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }

        var net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResUnlimitFightInfosMessage -= ResUnlimitFightInfos;
            net.Protocol.OnResClearUnlimitLuckyTimeMessage -= ResClearUnlimitLuckyTime;
            net.Protocol.OnResUnlimitFightInfoMessage -= ResUnlimitFightInfo;
            net.Protocol.OnResMopUnlimitFightBattleMessage -= ResMopUnlimitFightBattle;
            net.Protocol.OnResStartUnlimitFightBattleMessage -= ResStartUnlimitFightBattle;
            net.Protocol.OnResEndUnlimitFightBattleMessage -= ResEndUnlimitFightBattle;
            net.Protocol.OnResDownSpecialRewardInfoMessage -= ResSpecialRewardInfo;
            net.Protocol.OnResFastMopUnlimitFightBattleMessage -= ResFastMopUnlimitFightBattle;

            net.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        ClearTimer();
    }

    /// <summary>
    /// Loads the character cache before any login, so CacheCharacter and GetCachedCharacter always
    /// find a dictionary.
    /// </summary>
    public override void Init()
    {
        LoadLocalCache();
    }

    /// <summary>
    /// Only a full init login resets state; otherwise cached infos and timers survive a reconnect.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Fields are written directly, not through the property setters, so no change events or
        // battle-lock updates fire during the reset.
        _isOpened = false;
        _fightingCharacter = 0;

        _unlimitInfos.Clear();

        _curUnlimitInfo = null;

        _rewardList.Clear();
        _mopRewardList.Clear();
        _specialRewardInfos.Clear();
        _specialRewardInfo.Clear();
        _specialRewardIndex = 0;

        _needItemList.Clear();
        _canStartChallengeList.Clear();

        // The character cache dictionary is kept, because it is keyed by player id and holds
        // entries for every player on this device.
        _isFastMopEnabled = false;

        ClearTimer();
    }

    /// <summary>
    /// Cancels both the special-reward poll timer and the lucky-reset countdown timer, and nulls
    /// them so a later check sees no active timer.
    /// </summary>
    private void ClearTimer()
    {
        if (_specialInfoTimer != null)
        {
            _specialInfoTimer.Cancel();
            _specialInfoTimer = null;
        }
        if (_clearLuckyTimer != null)
        {
            _clearLuckyTimer.Cancel();
            _clearLuckyTimer = null;
        }
    }

    /// <summary>
    /// On a full init start the battle lock is released and the level check is run once, so a
    /// player already at the required level gets the system unlocked without a level-up event.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        IsInBattle = false;

        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    #endregion

    #endregion

    #region Network

    /// <summary>
    /// Orders infos by the Order value in each id's UnlimitFightConfig, ascending.
    /// </summary>
    private static int SortUnlimitInfo(UnlimitFightBaseInfo left, UnlimitFightBaseInfo right)
    {
        return GetUnlimitFightConfig(left.Id).Order < GetUnlimitFightConfig(right.Id).Order ? -1 : 1;
    }

    /// <summary>
    /// Replaces the whole challenge list, then rebuilds everything derived from it before raising
    /// InitializeEvent.
    /// </summary>
    private void ResUnlimitFightInfos(Message msg)
    {
        ResUnlimitFightInfosMessage info = (ResUnlimitFightInfosMessage)msg;
        _unlimitInfos = info.GetUnlimitFightBaseInfos();
        if (_unlimitInfos.Count == 0 && Global.DEBUG)
        {
            Debug.LogWarning("_unlimitInfos is empty!");
        }

        // Sorting before picking means the default current challenge is the one with the lowest
        // configured Order.
        _unlimitInfos.Sort(SortUnlimitInfo);

        // With no current challenge yet this takes the first entry; an empty list leaves none.
        if (_curUnlimitInfo != null || _unlimitInfos.Count > 0)
        {
            // Looking the id up again in the fresh list replaces the stale object held in
            // _curUnlimitInfo with the server's new copy.
            int unlimitId = _curUnlimitInfo == null ? _unlimitInfos[0].Id : _curUnlimitInfo.Id;
            UpdateCurUnlimitInfo(unlimitId);
        }

        // The needed-item list must be rebuilt before the challenge-state pass, because
        // OnItemChanged relies on it to decide when to recheck.
        InitStartFightNeedItemList();

        UpdateCanStartChallengeState();

        if (InitializeEvent != null)
        {
            InitializeEvent();
        }
    }

    /// <summary>
    /// Replaces one entry in place by id and then makes that entry the current challenge, so any
    /// single update also moves the selection to it.
    /// </summary>
    private void ResUnlimitFightInfo(Message msg)
    {
        ResUnlimitFightInfoMessage info = (ResUnlimitFightInfoMessage)msg;
        var updateInfo = info.UnlimitFightBaseInfo;
        for (int i = 0; i < _unlimitInfos.Count; i++)
        {
            if (_unlimitInfos[i].Id == updateInfo.Id)
            {
                _unlimitInfos[i] = updateInfo;
                break;
            }
        }

        // UpdateSingleInfoEvent fires here even when the id is not in the list and the selection
        // is left unchanged.
        UpdateCurUnlimitInfo(updateInfo.Id);

        UpdateCanStartChallengeState();
    }

    /// <summary>
    /// Changes the selection and then tells listeners which id was refreshed.
    /// </summary>
    private void UpdateCurUnlimitInfo(int unlimitId)
    {
        SetCurUnlimitInfo(unlimitId);
        if (UpdateSingleInfoEvent != null)
        {
            UpdateSingleInfoEvent(unlimitId);
        }
    }

    /// <summary>
    /// A non-zero Result means the sweep failed; the previous reward list is then left as it was
    /// and MopFinishedEvent does not fire.
    /// </summary>
    private void ResMopUnlimitFightBattle(Message msg)
    {
        ResMopUnlimitFightBattleMessage info = (ResMopUnlimitFightBattleMessage)msg;
        if (info.Result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("mopUnlimitFight failed:{0}", info.Result));
            }
            return;
        }

        // Clearing first makes the list show only this sweep's rewards, merged by item id and
        // sorted ascending.
        _mopRewardList.Clear();
        UpdateSingleMopReward(info.BaseRewardInfos);
        _mopRewardList.Sort(SortFastMopReward);

        if (MopFinishedEvent != null)
        {
            MopFinishedEvent();
        }
    }

    /// <summary>
    /// Same flow as a single sweep, but the response holds one MopReward per sweep round and all of
    /// them are merged into a single list.
    /// </summary>
    private void ResFastMopUnlimitFightBattle(Message msg)
    {
        ResFastMopUnlimitFightBattleMessage info = (ResFastMopUnlimitFightBattleMessage)msg;
        if (info.Result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("fastMopUnlimitFight failed:{0}", info.Result));
            }
            return;
        }

        UpdateFastMopReward(info.GetUnlimitFightMopReward());

        if (FastMopFinishedEvent != null)
        {
            FastMopFinishedEvent();
        }
    }

    /// <summary>
    /// Ascending by item id, so merged rewards always appear in a stable id order.
    /// </summary>
    private static int SortFastMopReward(RewardItem left, RewardItem right)
    {
        return left.itemId < right.itemId ? -1 : 1;
    }

    /// <summary>
    /// Each round's items are merged into one total, so two rounds that each give item 5 x3 end up
    /// as a single entry of item 5 x6.
    /// </summary>
    private void UpdateFastMopReward(List<MopReward> rewardList)
    {
        _mopRewardList.Clear();
        for (int i = 0; i < rewardList.Count; i++)
        {
            UpdateSingleMopReward(rewardList[i]);
        }
        _mopRewardList.Sort(SortFastMopReward);
    }

    private void UpdateSingleMopReward(MopReward reward)
    {
        List<ItemInfo> list = reward.GetRewardInfo();
        for (int i = 0; i < list.Count; i++)
        {
            ItemInfo info = list[i];
            MergeReward(info.ItemId, info.ItemCount);
        }
    }

    /// <summary>
    /// Adds count to an existing entry with the same itemId or appends a new one, so each item id
    /// appears at most once in _mopRewardList.
    /// </summary>
    private void MergeReward(int itemId, int count)
    {
        for (int i = 0; i < _mopRewardList.Count; i++)
        {
            RewardItem reward = _mopRewardList[i];
            if (reward.itemId == itemId)
            {
                reward.itemCount += count;
                _mopRewardList[i] = reward;
                return;
            }
        }
        RewardItem newItem = new RewardItem
        {
            itemId = itemId,
            itemCount = count
        };
        _mopRewardList.Add(newItem);
    }

    /// <summary>
    /// A non-zero Status releases the battle lock that StartUnlimit set, so the player can try
    /// again.
    /// </summary>
    private void ResStartUnlimitFightBattle(Message msg)
    {
        ResStartUnlimitFightBattleMessage info = (ResStartUnlimitFightBattleMessage)msg;
        if (info.Status != 0)
        {
            IsInBattle = false;
            if (Global.DEBUG)
            {
                Debug.LogError("Start UnlimitFight failed");
            }
            return;
        }

        // Reads _curUnlimitInfo, so the current challenge must not change between sending the
        // start request and receiving this response.
        UnlimitFightConfig fightConfig = GetUnlimitFightConfig(_curUnlimitInfo.Id);
        // A special boss uses the config's SpecialLevelId, any other boss type uses NormalLevelId.
        int levelId = _curUnlimitInfo.BossType == (int)BossType.Special ? fightConfig.SpecialLevelId : fightConfig.NormalLevelId;
        // IsInBattle takes StartBattle's return value, so a battle that fails to launch also
        // releases the lock.
        IsInBattle = Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.Unlimit, levelId, _fightingCharacter, fightConfig.BattleTime, null);
    }

    #region Timeout

    /// <summary>
    /// If the start request times out no start response will arrive, so the lock is released here
    /// instead.
    /// </summary>
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        if (lockMsgInfo.MsgType == typeof(ReqStartUnlimitFightBattleMessage))
        {
            IsInBattle = false;
        }
    }

    #endregion

    /// <summary>
    /// An end message that arrives after OnBattleEnd has already cleared IsInBattle is dropped,
    /// along with its rewards.
    /// </summary>
    private void ResEndUnlimitFightBattle(Message msg)
    {
        if (!IsInBattle)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("UnlimitFight not in Battle!");
            }
            return;
        }

        ResEndUnlimitFightBattleMessage info = (ResEndUnlimitFightBattleMessage)msg;

        // Special rewards are stored separately for GetSpecialReward and also appended after the
        // base rewards in the combined list.
        _specialRewardInfos = info.GetSpecialRewardInfos();

        _rewardList.Clear();
        _rewardList.AddRange(info.GetBaseRewardInfos());
        _rewardList.AddRange(_specialRewardInfos);

        // The server result overwrites any success value set by OnBattleFinished; whichever of the
        // two arrives last decides what UnlimitFinishedEvent reports.
        _isUnlimitSuccess = info.Result == 0;
        _isResultConfirmed = true;
        UnlimitedFinished();
    }

    /// <summary>
    /// Ascending by Seconds, so the rotation in GetSpecialRewardInfo starts with the lowest Seconds
    /// value.
    /// </summary>
    private static int SortSpecialRewardInfo(DownSpecialRewardInfo left, DownSpecialRewardInfo right)
    {
        return left.Seconds < right.Seconds ? -1 : 1;
    }

    /// <summary>
    /// Each response schedules the next request after RecentMessageTime, so the broadcast list is
    /// polled for as long as responses keep arriving.
    /// </summary>
    private void ResSpecialRewardInfo(Message msg)
    {
        var info = (ResDownSpecialRewardInfoMessage)msg;
        _specialRewardInfo = info.GetSpecialRewardInfo();
        _specialRewardInfo.Sort(SortSpecialRewardInfo);
        _specialRewardIndex = 0;
        int recentTime = GetUnlimitFightSetting().RecentMessageTime;
        // The timer is unscaled, so game time scaling does not slow the polling.
        _specialInfoTimer = Singleton<TimerEventMgr>.Instance.Add(recentTime, ReqSpecialRewardInfo, TimeType.Unscaled);

        if (SpecialRewardInfoChangedEvent != null)
        {
            SpecialRewardInfoChangedEvent();
        }
    }

    /// <summary>
    /// Seconds is the remaining time until the lucky value resets; it is turned into an absolute
    /// end time so each Tick can recompute the remainder without drift.
    /// </summary>
    private void ResClearUnlimitLuckyTime(Message msg)
    {
        ResClearUnlimitLuckyTimeMessage info = (ResClearUnlimitLuckyTimeMessage)msg;

        int time = info.Seconds;
        _luckyLeftClearTime = time;
        // Example: Seconds 120 at SystemTime 1000 gives an end time of 1120, and a Tick at 1030
        // then reports 90 left.
        _clearLuckyTime = time + Singleton<TimeManager>.Instance.SystemTime;

        // Any countdown already running is cancelled first, so at most one Tick timer exists.
        if (_clearLuckyTimer != null)
        {
            _clearLuckyTimer.Cancel();
            _clearLuckyTimer = null;
        }

        // With zero or negative seconds no timer is created, and listeners are still told the
        // countdown was reset.
        if (_luckyLeftClearTime > 0)
        {
            _clearLuckyTimer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
        }

        if (ResetClearLuckyTimeEvent != null)
        {
            ResetClearLuckyTimeEvent();
        }
    }

    /// <summary>
    /// The poll timer is cancelled before the request is sent, so it cannot fire twice; the
    /// response creates the next one.
    /// </summary>
    private void ReqSpecialRewardInfo()
    {
        if (_specialInfoTimer != null)
        {
            _specialInfoTimer.Cancel();
            _specialInfoTimer = null;
        }

        ReqDownSpecialRewardInfoMessage msg = new ReqDownSpecialRewardInfoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Needs a current challenge; sends the chosen character plus any own-roster and guild assist
    /// characters registered for the unlimit battle type.
    /// </summary>
    private void ReqStartUnlimit()
    {
        ReqStartUnlimitFightBattleMessage msg = new ReqStartUnlimitFightBattleMessage();
        msg.UnlimitId = _curUnlimitInfo.Id;
        msg.CharacterId = _fightingCharacter;
        var assistMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        msg.SetSupportCharacterId(assistMgr.GetSelfAssistFightCharacter(BattleSystemType.Unlimit));
        msg.SetSupportOtherPlayerId(assistMgr.GetGangAssistFightCharacter(BattleSystemType.Unlimit));
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Needs a current challenge; eligibility is checked beforehand by CanMopUnlimit.
    /// </summary>
    private void ReqMopUnlimit()
    {
        ReqMopUnlimitFightBattleMessage msg = new ReqMopUnlimitFightBattleMessage();
        msg.UnlimitId = _curUnlimitInfo.Id;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Needs a current challenge; eligibility, including the VIP gate, is checked beforehand by
    /// CanFastMopUnlimit.
    /// </summary>
    private void ReqFastMopUnlimit()
    {
        ReqFastMopUnlimitFightBattleMessage msg = new ReqFastMopUnlimitFightBattleMessage();
        msg.UnlimitId = _curUnlimitInfo.Id;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    #endregion

    #region Battle

    /// <summary>
    /// The battle system reports launch success for every battle; only an unlimit battle in
    /// progress takes the result, and a failed launch releases the lock.
    /// </summary>
    private void OnBattleStart(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }

        IsInBattle = isSuccess;
    }

    /// <summary>
    /// Marks the local half of the result handshake; the event still waits for the server end
    /// message.
    /// </summary>
    private void OnBattleFinished(bool isSuccess)
    {
        if (!IsInBattle)
        {
            return;
        }

        _isUnlimitSuccess = isSuccess;
        _isUnlimitFinished = true;
        UnlimitedFinished();
    }

    /// <summary>
    /// Fires UnlimitFinishedEvent only when both the local battle finish and the server end message
    /// have been seen, in either order, since StartUnlimit cleared both flags.
    /// </summary>
    private void UnlimitedFinished()
    {
        if (!_isUnlimitFinished || !_isResultConfirmed)
        {
            return;
        }

        if (UnlimitFinishedEvent != null)
        {
            UnlimitFinishedEvent(_isUnlimitSuccess);
        }
    }

    /// <summary>
    /// Releases the battle lock and clears the local finish flag, so a later end message for this
    /// fight is ignored.
    /// </summary>
    private void OnBattleEnd()
    {
        if (!IsInBattle)
        {
            return;
        }

        IsInBattle = false;
        _isUnlimitFinished = false;
    }

    #endregion

    #region Analysis CanStartChallenge

    /// <summary>
    /// Holds the NeedItem id of every known challenge, in list order; duplicates are kept, which
    /// only affects Contains lookups.
    /// </summary>
    private void InitStartFightNeedItemList()
    {
        _needItemList.Clear();
        for (int i = 0; i < _unlimitInfos.Count; i++)
        {
            var info = _unlimitInfos[i];
            int itemId = GetUnlimitFightConfig(info.Id).NeedItem;
            _needItemList.Add(itemId);
        }
    }

    /// <summary>
    /// Rechecks challenge availability only when the system is unlocked and the changed item is one
    /// a challenge consumes.
    /// </summary>
    private void OnItemChanged(ItemInfo info, int oldCount)
    {
        if (!_isOpened || !_needItemList.Contains(info.ItemId))
        {
            return;
        }
        UpdateCanStartChallengeState();
    }

    /// <summary>
    /// Keeps _canStartChallengeList equal to the ids of challenges that can start now, and raises
    /// the event only if at least one id was added or removed.
    /// </summary>
    private void UpdateCanStartChallengeState()
    {
        bool isChanged = false;
        for (int i = 0; i < _unlimitInfos.Count; i++)
        {
            var info = _unlimitInfos[i];
            bool canStart = CanStartChallenge(info);
            int unlimitId = info.Id;
            bool containInList = _canStartChallengeList.Contains(unlimitId);
            if (!containInList && canStart)
            {
                isChanged = true;
                _canStartChallengeList.Add(unlimitId);
            }
            else if (containInList && !canStart)
            {
                isChanged = true;
                _canStartChallengeList.Remove(unlimitId);
            }
        }
        if (isChanged && CanStartChallengeStateChangedEvent != null)
        {
            CanStartChallengeStateChangedEvent();
        }
    }

    /// <summary>
    /// A challenge can start when free attempts remain or, failing that, when at least one of its
    /// NeedItem is held.
    /// </summary>
    private bool CanStartChallenge(UnlimitFightBaseInfo info)
    {
        if (info.FreeTimesLeft > 0)
        {
            return true;
        }

        int itemId = GetUnlimitFightConfig(info.Id).NeedItem;
        int count = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(itemId);
        if (count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// An id of 0 asks whether any challenge can start, for example to decide whether to show a
    /// general indicator.
    /// </summary>
    public bool CanStartChallenge(int unlimitId)
    {
        if (unlimitId == 0)
        {
            return _canStartChallengeList.Count > 0;
        }

        return _canStartChallengeList.Contains(unlimitId);
    }

    #endregion

    /// <summary>
    /// Unlocks the system once, when the player's level reaches the configured NeedPlayerLevel;
    /// after that _isOpened blocks further checks until a full login resets it.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        if (_isOpened || attType != PlayerAttributeType.Level)
        {
            return;
        }

        var game = Singleton<GameManager>.Instance;
        // The level is read from PlayerInfo rather than taken from changeValue, so the OnStart
        // call with a changeValue of 0 still works.
        if (game.MainPlayer.PlayerInfo.PlayerLevel >= GetUnlimitFightSetting().NeedPlayerLevel)
        {
            _isOpened = true;
            game.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Unlimit, true);
        }
    }

    /// <summary>
    /// Called by the countdown timer; once the remaining time reaches 0 every later call returns at
    /// once.
    /// </summary>
    private void Tick()
    {
        if (_luckyLeftClearTime == 0)
        {
            return;
        }

        // Recomputed from the absolute end time, so late or skipped ticks do not make the
        // countdown drift.
        _luckyLeftClearTime = _clearLuckyTime - Singleton<TimeManager>.Instance.SystemTime;
        if (_luckyLeftClearTime <= 0f)
        {
            _luckyLeftClearTime = 0f;
            if (ResetClearLuckyTimeEvent != null)
            {
                ResetClearLuckyTimeEvent();
            }
        }

        // ClearLuckyTickEvent fires on every tick once the remainder is at or below ResetTime,
        // including the tick that reaches 0.
        if (_luckyLeftClearTime <= GetUnlimitFightSetting().ResetTime && ClearLuckyTickEvent != null)
        {
            ClearLuckyTickEvent();
        }
    }

    /// <summary>
    /// Picks the fight character in order of preference: the cached choice for this player, the
    /// configured default, then the first unlocked character in the list; if none is unlocked the
    /// value stays unchanged.
    /// </summary>
    private void OnCharacterListReceived()
    {
        var player = Singleton<GameManager>.Instance.MainPlayer;
        // Returns 0 when this player has no cache entry, and 0 skips the cached branch.
        int cachedId = GetCachedCharacter();
        if (cachedId != 0 && player.IsCharacterUnlocked(cachedId))
        {
            FightingCharacter = cachedId;
            return;
        }

        // Character settings are read from config entry id 1.
        var characterSetting = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1);
        if (player.IsCharacterUnlocked(characterSetting.DefaultFightCharacter))
        {
            FightingCharacter = characterSetting.DefaultFightCharacter;
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterSetting DefaultFightCharacter is unlocked.");
            }
            // if default character is locked, choose first one unlocked
            var allCharacters = player.CharacterList;
            // Assigning through FightingCharacter also caches the fallback, so the next login
            // starts with it.
            for (int i = 0; i < allCharacters.Count; i++)
            {
                var character = allCharacters[i];
                if (character.IsUnlocked)
                {
                    FightingCharacter = character.Info.CharId;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false and keeps the previous selection when the id is not among the known infos.
    /// </summary>
    private bool SetCurUnlimitInfo(int unlimitId)
    {
        UnlimitFightBaseInfo info = GetUnlimitInfo(unlimitId);
        if (info == null)
        {
            return false;
        }

        _curUnlimitInfo = info;
        return true;
    }

    /// <summary>
    /// Selects the challenge and sets up the prepare screen with its opponent and recommended
    /// power; forceSetNormalBoss shows the normal boss even when the server reports a special one.
    /// </summary>
    public bool PrepareUnlimit(int unlimitId, bool forceSetNormalBoss = false)
    {
        bool isSuccess = SetCurUnlimitInfo(unlimitId);
        if (!isSuccess)
        {
            return false;
        }

        int opponentBossType = _curUnlimitInfo.BossType;
        // Taken before the override so the non-forced case keeps the server's boss type.
        bool isSpecialBoss = IsSpecialBoss;
        if (forceSetNormalBoss)
        {
            opponentBossType = (int)BossType.Normal;
            isSpecialBoss = false;
        }

        UnlimitFightConfig fightConfig = GetUnlimitFightConfig(unlimitId);
        // The boss type value is used as an array index, so the config arrays must have an entry
        // for each BossType value.
        UnlimitFightConfig.CharacterInfo character = fightConfig.Opponent[opponentBossType];
        // Example: a recommended value of 1001 with a strengthen factor of 1.25 gives 1251.25,
        // which CeilToInt turns into 1252.
        float recommendFightAbility = (float)fightConfig.RecommendFightAbility[opponentBossType] * GetStrengthenFactor(unlimitId);
        Singleton<GameManager>.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Unlimit, _fightingCharacter, character.charId, character.stage, 0, Mathf.CeilToInt(recommendFightAbility), 0, null, isSpecialBoss);

        return true;
    }

    /// <summary>
    /// Needs a current challenge; it throws until one has been chosen.
    /// </summary>
    public bool IsSpecialBoss
    {
        get { return _curUnlimitInfo.BossType == (int)BossType.Special; }
    }

    #region Button Method

    /// <summary>
    /// Returns why a sweep cannot run, or sends the request and returns Success; the rewards arrive
    /// later with MopFinishedEvent.
    /// </summary>
    public MopUnlimitResult MopUnlimit()
    {
        MopUnlimitResult ret = CanMopUnlimit();
        if (ret == MopUnlimitResult.Success)
        {
            ReqMopUnlimit();
        }
        return ret;
    }

    /// <summary>
    /// The lock is taken before the request is sent, so a second press returns InUnlimitIgnored
    /// until the start response, a timeout or the battle end releases it.
    /// </summary>
    public StartUnlimitResult StartUnlimit()
    {
        StartUnlimitResult ret = CanStartUnlimit();
        if (ret == StartUnlimitResult.Success)
        {
            // Both handshake flags are cleared so results from an earlier fight cannot complete
            // this one.
            IsInBattle = true;
            _isUnlimitFinished = false;
            _isResultConfirmed = false;
            ReqStartUnlimit();
        }
        return ret;
    }

    #endregion

    /// <summary>
    /// Checks run in order: a battle lock held by any system, this manager's own battle, then cost,
    /// which is only checked when no free attempts remain.
    /// </summary>
    public StartUnlimitResult CanStartUnlimit()
    {
        // The lock can also be held by another game system, so this check covers more than
        // IsInBattle.
        if (Singleton<GameManager>.Instance.Battle.IsBattleLocked)
        {
            return StartUnlimitResult.InUnlimitIgnored;
        }

        if (IsInBattle)
        {
            return StartUnlimitResult.InUnlimitIgnored;
        }

        // With free attempts left the item is not checked at all.
        if (_curUnlimitInfo.FreeTimesLeft == 0)
        {
            UnlimitFightConfig fightConfig = GetUnlimitFightConfig(_curUnlimitInfo.Id);
            int itemCount = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(fightConfig.NeedItem);
            if (itemCount == 0)
            {
                return StartUnlimitResult.CostItemNotEnougn;
            }
        }

        return StartUnlimitResult.Success;
    }

    /// <summary>
    /// Checks run in order: never passed, special boss (not sweepable), then cost when no free
    /// attempts remain.
    /// </summary>
    public MopUnlimitResult CanMopUnlimit()
    {
        if (_curUnlimitInfo.Pass == 0)
        {
            return MopUnlimitResult.NeverWinBoss;
        }

        if (_curUnlimitInfo.BossType == (int)BossType.Special)
        {
            return MopUnlimitResult.SpecialBoss;
        }

        if (_curUnlimitInfo.FreeTimesLeft == 0)
        {
            UnlimitFightConfig fightConfig = GetUnlimitFightConfig(_curUnlimitInfo.Id);
            int itemCount = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(fightConfig.NeedItem);
            if (itemCount == 0)
            {
                return MopUnlimitResult.CostItemNotEnougn;
            }
        }

        return MopUnlimitResult.Success;
    }

    /// <summary>
    /// The VIP privilege is checked first, so a player without it gets VipNotEnough even if the
    /// normal sweep checks would fail too.
    /// </summary>
    public MopUnlimitResult CanFastMopUnlimit()
    {
        if (!_isFastMopEnabled)
        {
            return MopUnlimitResult.VipNotEnough;
        }

        MopUnlimitResult ret = CanMopUnlimit();
        if (ret != MopUnlimitResult.Success)
        {
            return ret;
        }

        return ret;
    }

    /// <summary>
    /// On Success sends the multi-round sweep request; results arrive later with
    /// FastMopFinishedEvent.
    /// </summary>
    public MopUnlimitResult FastMopUnlimit()
    {
        MopUnlimitResult ret = CanFastMopUnlimit();
        if (ret == MopUnlimitResult.Success)
        {
            ReqFastMopUnlimit();
        }
        return ret;
    }

    /// <summary>
    /// Linear search by id; returns null for an unknown id, which callers such as SetCurUnlimitInfo
    /// treat as not found.
    /// </summary>
    public UnlimitFightBaseInfo GetUnlimitInfo(int id)
    {
        for (int i = 0; i < _unlimitInfos.Count; i++)
        {
            var info = _unlimitInfos[i];
            if (info.Id == id)
            {
                return info;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find unlimitInfo id:{0}", id));
        }
        return null;
    }

    /// <summary>
    /// Returns the first special reward of the last finished fight, or null when there was none; a
    /// failed soul-piece check is only logged and the reward is still returned.
    /// </summary>
    public ItemInfo GetSpecialReward()
    {
        ItemInfo specialReward = null;
        if (_specialRewardInfos.Count > 0)
        {
            specialReward = _specialRewardInfos[0];
            bool isEnough = LotteryMgr.IsEnoughSoulPieces(specialReward.ItemId, specialReward.ItemCount);
            if (!isEnough)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("invalid specialReward itemId:{0},itemCount:{1}", specialReward.ItemId, specialReward.ItemCount));
                }
            }
        }
        return specialReward;
    }

    /// <summary>
    /// Re-reads the fast-sweep privilege on every VIP change; the setter drops unchanged values.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        IsFastMopEnabled = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.FastMopUnlimitFight).IsFunctionOpen();
    }

    #region Config

    /// <summary>
    /// The unlimit settings are a single config entry with id 1.
    /// </summary>
    public static UnlimitFightSetting GetUnlimitFightSetting()
    {
        return Singleton<ConfigManager>.Instance.UnlimitFightSetting.GetConfigById(1);
    }

    /// <summary>
    /// Fetches the per-challenge config by challenge id.
    /// </summary>
    public static UnlimitFightConfig GetUnlimitFightConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.UnlimitFightConfig.GetConfigById(id);
    }

    #endregion

    #region LocalCache

    /// <summary>
    /// A missing or empty cache file starts an empty dictionary; otherwise the JSON is read as
    /// player id to character id.
    /// </summary>
    private void LoadLocalCache()
    {
        string jsonDataString = ResourceManager.LoadTextFile("Cache/UnlimitCache", ".txt");
        if (string.IsNullOrEmpty(jsonDataString))
        {
            // if file doesn't exist
            _cachedCharacterDict = new Dictionary<long, int>();
        }
        else
        {
            _cachedCharacterDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(jsonDataString);
        }
    }

    /// <summary>
    /// Inserts or overwrites the entry for the current player; the dictionary holds one entry per
    /// player id.
    /// </summary>
    private void CacheCharacter()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (_cachedCharacterDict.ContainsKey(playerId))
        {
            _cachedCharacterDict[playerId] = FightingCharacter;
        }
        else
        {
            _cachedCharacterDict.Add(playerId, FightingCharacter);
        }
    }

    /// <summary>
    /// TryGetValue leaves 0 when the player has no entry, so 0 means nothing cached.
    /// </summary>
    private int GetCachedCharacter()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        int character = default(int);
        _cachedCharacterDict.TryGetValue(playerId, out character);
        return character;
    }

    /// <summary>
    /// Skips writing when the cache was never loaded, so an empty file never replaces one that was
    /// not read.
    /// </summary>
    public override void Save()
    {
        if (_cachedCharacterDict == null)
        {
            return;
        }
        string jsonString = JsonConvert.SerializeObject(_cachedCharacterDict, Formatting.None);
        ResourceManager.SaveTextFile("Cache/UnlimitCache", jsonString, ".txt");
    }

    #endregion

    // 获得当前次数执行完成后的总幸运值
    public static float GetLuckyValue(int unlimitId, int fightTimes)
    {
        // Adds the per-fight increments for fights 1 through fightTimes; a fightTimes of 0 or less
        // gives 0.
        float sum = 0;
        for (int i = 0; i < fightTimes; i++)
        {
            int times = i + 1;
            sum += GetLuckyValueByFightTimes(unlimitId, times);
        }

        return sum;
    }

    // 获得当前次数的增加幸运值
    private static float GetLuckyValueByFightTimes(int unlimitId, int fightTime)
    {
        UnlimitFightConfig config = GetUnlimitFightConfig(unlimitId);
        float luckyValue = 0;
        // Up to MinChallengeTime the increment grows linearly: with GrowRatio 50 and StartValue
        // 100, fight 5 adds 50 * 5 + 100 = 350.
        if (fightTime <= config.MinChallengeTime)
        {
            luckyValue = config.GrowRatio * fightTime + config.StartValue;
        }
        else
        {
            // Past MinChallengeTime the increment is a flat share: with MinChallengeTime 10 and
            // MaxChallengeTime 30, luckyValue1 is 600, (100 + 600) / 2 * 10 = 3500, and (10000 -
            // 3500) / 20 = 325.
            int luckyValue1 = config.GrowRatio * config.MinChallengeTime + config.StartValue;
            luckyValue = (10000 - (config.StartValue + luckyValue1) / 2 * config.MinChallengeTime) /
                         (config.MaxChallengeTime - config.MinChallengeTime);
        }

        return luckyValue;
    }

    // 当前战力系数
    public static float GetStrengthenFactor(int unlimitId)
    {
        // The factor grows with player level and is applied to the recommended fight ability in
        // PrepareUnlimit.
        UnlimitFightConfig config = GetUnlimitFightConfig(unlimitId);
        int level = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        // level is an int, so level / 10 truncates: level 25 adds LevelRatio twice, and any level
        // below 10 adds only the BaseRatio part.
        return 1 + level * (config.BaseRatio * Global.INT_TO_FLOAT_FACTOR + level / 10 * config.LevelRatio * Global.INT_TO_FLOAT_FACTOR);
    }

    #region Fields

    /// <summary>
    /// Set once the level requirement is met; it gates item-change rechecks and stops repeated
    /// unlock calls.
    /// </summary>
    private bool _isOpened;

    private bool _isInBattle;
    private bool _isUnlimitSuccess;
    /// <summary>
    /// Local half of the result handshake, set by OnBattleFinished and cleared by StartUnlimit and
    /// OnBattleEnd.
    /// </summary>
    private bool _isUnlimitFinished;
    /// <summary>
    /// Server half of the result handshake, set by the end message and cleared by StartUnlimit.
    /// </summary>
    private bool _isResultConfirmed;
    private int _fightingCharacter;
    /// <summary>
    /// Player id to chosen fight character id, loaded in Init and written by Save.
    /// </summary>
    private Dictionary<long, int> _cachedCharacterDict;

    /// <summary>
    /// Base rewards followed by special rewards from the last fight's end message.
    /// </summary>
    private List<ItemInfo> _rewardList = new List<ItemInfo>();

    private bool _isFastMopEnabled;
    private List<RewardItem> _mopRewardList = new List<RewardItem>();

    /// <summary>
    /// Special rewards from the last fight's end message, read by GetSpecialReward.
    /// </summary>
    private List<ItemInfo> _specialRewardInfos = new List<ItemInfo>();

    /// <summary>
    /// Broadcast special-reward entries sorted by Seconds and handed out in rotation by
    /// GetSpecialRewardInfo.
    /// </summary>
    private List<DownSpecialRewardInfo> _specialRewardInfo = new List<DownSpecialRewardInfo>();
    private int _specialRewardIndex;
    /// <summary>
    /// Pending poll for the broadcast list; null when no poll is scheduled.
    /// </summary>
    private TimerEvent _specialInfoTimer;

    /// <summary>
    /// Drives Tick for the lucky-reset countdown; null when no countdown is running.
    /// </summary>
    private TimerEvent _clearLuckyTimer;
    
    private List<UnlimitFightBaseInfo> _unlimitInfos = new List<UnlimitFightBaseInfo>();
    /// <summary>
    /// Challenge used by start, sweep and boss-type checks; null until the first info list with
    /// entries arrives or PrepareUnlimit selects one.
    /// </summary>
    private UnlimitFightBaseInfo _curUnlimitInfo;
    /// <summary>
    /// Seconds left until the lucky reset, clamped at 0 by Tick.
    /// </summary>
    private float _luckyLeftClearTime;
    /// <summary>
    /// Absolute SystemTime at which the lucky value resets.
    /// </summary>
    private float _clearLuckyTime;

    // 用于「可挑战」状态刷新
    private List<int> _needItemList = new List<int>();
    /// <summary>
    /// Ids of challenges that can start now, kept in step by UpdateCanStartChallengeState.
    /// </summary>
    private List<int> _canStartChallengeList = new List<int>();
    #endregion
}
