/*
 * Tracks a timed treasure hunt for the main player: it takes its state from server replies, runs a
 * once-per-second countdown and raises events for the UI. A run moves from None to Starting when
 * the server accepts a begin request. It moves to Finish when the countdown reaches zero or the
 * info message reports enough elapsed time, and back to None after a successful reward reply. Each
 * status change recomputes the reward flag and whether a new run may begin; each of these raises
 * its own event only when its value actually changes. Availability also needs the player level
 * from settings and enough unlocked characters not used today.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class DiscoveryMgr : GameSystem
{
    public event Callback OnDiscoveryStatusChangedEvent;//寻宝状态变化

    public event Callback OnDiscoveryTimeUpdateEvent;//寻宝时间更新

    public event Callback<List<ItemInfo>, List<ItemInfo>> OnDiscoveryResultReceivedEvent;//普通宝物，珍藏宝物

    public event Callback OnDiscoveryLevelUpgradeEvent;

    public event Callback OnDiscoveryResetEvent;

    public event Callback OnRewardNewEvent;

    public event Callback OnCanDiscoveryStatusChangedEvent;

    /// <summary>
    /// Number of characters a run takes; random selection, the availability check and manual adding
    /// all use this count.
    /// </summary>
    public const int ONCE_CHARACTER_COUNT = 3;

    private bool _isOpened;			//开服时间是否达到
	private DiscoveryInfo _curDiscoveryInfo;
    private DiscoveryStatus _curDiscoveryStatus;
    /// <summary>
    /// Full run length in seconds, from the level config's Time times 60; for example, Time 30
    /// gives 1800.
    /// </summary>
    private float _discoveryConsumeTime;
    private float _discoveryLeftTime;       //寻宝剩余时间(秒）
    /// <summary>
    /// Absolute finish moment on TimeManager.SystemTime's clock. The remaining time is recomputed
    /// from it each tick rather than counted down, so late or missed ticks do not drift.
    /// </summary>
    private float _discoveryCompleteTime;   //寻宝完成时间
    private TimerEvent _timerEvent;

    private bool _hasNewReward;
    private bool _canDiscovery;

    /// <summary>
    /// Hooks network and player events at construction, so both singletons and the main player must
    /// already exist; Destroy removes the same handlers.
    /// </summary>
    public DiscoveryMgr()
    {
        SubscribeEvent();
    }

    public bool IsDiscoveryOpen
    {
        get { return _isOpened; }
    }

    public bool CanDiscovery
    {
        get { return _canDiscovery; }
        private set
        {
            // Setting an equal value returns early, so listeners hear only real changes.
            if (_canDiscovery == value) { return; }

            _canDiscovery = value;
            if (this.OnCanDiscoveryStatusChangedEvent != null)
            {
                this.OnCanDiscoveryStatusChangedEvent();
            }
        }
    }

    public bool HasNewReward
    {
        get { return _hasNewReward; }
        private set
        {
            if (_hasNewReward == value) { return; }

            _hasNewReward = value;
            if (this.OnRewardNewEvent != null)
            {
                this.OnRewardNewEvent();
            }
        }
    }

    public DiscoveryInfo CurDiscoveryInfo
    {
        get { return _curDiscoveryInfo; }
    }

    public float DiscoveryConsumeTime
    {
        get { return _discoveryConsumeTime; }
    }

    public float DiscoveryLeftTime
    {
        get { return _discoveryLeftTime; }
    }

    public DiscoveryConfig CurDiscoveryConfig
    {
        // Reads the info delivered by ResInitDiscoveryInfo; used before that message arrives, it
        // dereferences a null field.
        get { return Singleton<ConfigManager>.Instance.DiscoveryConfigs.GetConfigById(this._curDiscoveryInfo.DiscoveryId); }
    }

    public DiscoveryStatus CurDiscoveryStatus
    {
        get { return _curDiscoveryStatus; }
        private set
        {
            if (_curDiscoveryStatus == value) { return; }

            _curDiscoveryStatus = value;
            // Finish turns the reward flag on, and any other status turns it off.
            this.HasNewReward = (_curDiscoveryStatus == DiscoveryStatus.Finish);
            // Runs before the status event, so handlers of that event already see the updated
            // CanDiscovery.
            this.UpdateCanDiscoveryStatus();
            if (this.OnDiscoveryStatusChangedEvent != null)
            {
                this.OnDiscoveryStatusChangedEvent();
            }
        }
    }

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    private void SubscribeEvent()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResDiscoveryCharacterRefreshMessage += ResDiscoveryCharacterRefresh;
        protocol.OnResDiscoveryInfoMessage += ResInitDiscoveryInfo;
        protocol.OnResBeginDiscoveryMessage += this.ResStartDiscovery;
        protocol.OnResReceiveDiscoveryRewardMessage += this.ResReceiveDiscoveryReward;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
    }


    private void UnsubscribeEvent()
    {
        // Each singleton is null-checked before its handlers are removed; the timer is cancelled
        // either way.
        UnityNetWork unity = Singleton<UnityNetWork>.Instance;
        if (unity != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResDiscoveryCharacterRefreshMessage -= ResDiscoveryCharacterRefresh;
            protocol.OnResDiscoveryInfoMessage -= ResInitDiscoveryInfo;
            protocol.OnResBeginDiscoveryMessage -= this.ResStartDiscovery;
            protocol.OnResReceiveDiscoveryRewardMessage -= this.ResReceiveDiscoveryReward;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
        }

        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    public override void OnLogin(bool isInit)
    {
        // Only the initial login resets state; later calls keep the current run.
        if (!isInit)
            return;

        // Writes the backing fields directly, so no change events fire during the reset;
        // _curDiscoveryInfo is left as it was.
        _canDiscovery = false;
        _hasNewReward = false;
        _curDiscoveryStatus = DiscoveryStatus.None;
        _discoveryConsumeTime = 0f;
        _discoveryLeftTime = 0f;
        _discoveryCompleteTime = 0f;
        if (this._timerEvent != null)
        {
            this._timerEvent.Cancel();
            this._timerEvent = null;
        }
        _isOpened = false;
    }


    public override void OnStart(bool isInit)
    {
        if (!isInit)
            return;

        // Feeds a Level change with value 0 so the unlock check runs once against the current
        // level.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    public static DiscoverySetting GetDiscoverySetting()
    {
        return Singleton<ConfigManager>.Instance.DiscoverySetting.GetConfigById(1);
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Once opened, the check never runs again, and only the Level attribute can open it.
        if (this._isOpened || attType != PlayerAttributeType.Level) { return; }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // For example, with NeedPlayerLevel 20, a player at level 20 unlocks the system and a
        // player at 19 does not.
        if (gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= GetDiscoverySetting().NeedPlayerLevel)
        {
            this._isOpened = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Discovery, true);
            this.UpdateCanDiscoveryStatus();
        }
    }

    void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        // Only an unlock can raise the count of usable characters, so other changes are ignored.
        if (changeType != CharacterChangedType.Unlock) { return; }

        this.UpdateCanDiscoveryStatus();
    }

    public bool StartDiscovery()
    {
        bool hasEnough = true;
        // A new run may only start from None.
        if (this.CurDiscoveryStatus != DiscoveryStatus.None) { return false; }

        // Any id of zero or below marks an empty slot and blocks the request. True means the
        // request was sent; the state changes only when ResStartDiscovery sees success.
        List<int> attendCharacters = this._curDiscoveryInfo.GetDiscoveryCharacters();
        for (int i = 0; i < attendCharacters.Count; ++i)
        {
            int charId = attendCharacters[i];
            if (charId <= 0)
            {
                hasEnough = false;
                break;
            }
        }

        if (hasEnough)
        {
            this.ReqStartDiscovery();
        }
        return hasEnough;
    }

    private void UpdateDiscoveryBasicInfo()
    {
        // Config Time is in minutes, converted here to seconds.
        this._discoveryConsumeTime = this.CurDiscoveryConfig.Time * 60;
    }

    private void ResetDiscoveryTime(float leftTime)
    {
        this._discoveryLeftTime = leftTime;
        // For example, leftTime 600 at SystemTime 1000 gives a finish time of 1600.
        _discoveryCompleteTime = leftTime + Singleton<TimeManager>.Instance.SystemTime;

        // Cancels any earlier timer first, so only one countdown ever ticks.
        if (this._timerEvent != null)
        {
            this._timerEvent.Cancel();
            this._timerEvent = null;
        }

        this._timerEvent = Singleton<TimerEventMgr>.Instance.Add(0.0f, new Callback(this.DiscoveryTimeCallBack), 0, 1.0f, TimeType.Unscaled);
    }

    void DiscoveryTimeCallBack()
    {
        // Clamped at zero; with a finish time of 1600 and a SystemTime of 1602 this gives 0, not
        // -2.
        this._discoveryLeftTime = Mathf.Max(0.0f, this._discoveryCompleteTime - Singleton<TimeManager>.Instance.SystemTime);

        // The exact comparison is reliable because the Max above yields exactly 0 once time has
        // passed.
        if (this._discoveryLeftTime == 0.0f)
        {
            this._timerEvent.Cancel();
            this._timerEvent = null;

            // Finish is set before the time-update event, so that event's handlers see Finish
            // along with a left time of 0.
            this.CurDiscoveryStatus = DiscoveryStatus.Finish;
        }

        if (this.OnDiscoveryTimeUpdateEvent != null)
        {
            this.OnDiscoveryTimeUpdateEvent();
        }
    }

    //寻宝信息
    private void ResInitDiscoveryInfo(Message msg)
    {
        ResDiscoveryInfoMessage message = msg as ResDiscoveryInfoMessage;
        this._curDiscoveryInfo = message.DiscoveryInfo;

        this.UpdateDiscoveryBasicInfo();

        // The server reports elapsed time in milliseconds. With an 1800-second run, 600000 ms
        // gives 600 s used, so the status is Starting with 1200 s left.
        float usedTime = this._curDiscoveryInfo.DiscoveryTime / 1000f;

        DiscoveryStatus status = DiscoveryStatus.None;
        if (usedTime <= 0.0f)
        {
            status = DiscoveryStatus.None;
            // With no run in progress, any leftover character picks are dropped.
            this._curDiscoveryInfo.GetDiscoveryCharacters().Clear();
        }
        else if (usedTime > 0.0f && usedTime < this._discoveryConsumeTime)
        {
            status = DiscoveryStatus.Starting;
            this.ResetDiscoveryTime(this._discoveryConsumeTime - usedTime);
        }
        else if (usedTime >= this._discoveryConsumeTime)
        {
            // A finished run needs no timer; the player only has to claim the reward.
            status = DiscoveryStatus.Finish;
        }

        // Goes through the property, so an unchanged status raises no events.
        this.CurDiscoveryStatus = status;
    }

    private void ResReceiveDiscoveryReward(Message msg)
    {
        ResReceiveDiscoveryRewardMessage message = msg as ResReceiveDiscoveryRewardMessage;
        // A nonzero Msg means the server refused; the status stays Finish, so RequestReward can be
        // called again.
        if (message.Msg != 0)
        {
            return;
        }
     
        List<ItemInfo> baseRewards = message.GetBaseRewardInfos();
        // Sorted by ascending ItemId before the lists reach listeners.
        baseRewards.Sort(SortReward);
        List<ItemInfo> treasureRewards = message.GetTreasureRewardInfos();
        treasureRewards.Sort(SortReward);

        if (this.OnDiscoveryResultReceivedEvent != null)
        {
            this.OnDiscoveryResultReceivedEvent(baseRewards, treasureRewards);
        }

        // Any treasure reward counts as exactly one opened chest.
        this.UpdateDiscoveryInfo(treasureRewards.Count > 0);        
    }

    private void UpdateDiscoveryInfo(bool isFindTreasure)
    {
        if (isFindTreasure)
        {
            ++this._curDiscoveryInfo.OpenedChestNum;
        }

        // Levels up when opened chests equal the level's TreasureBox and this is not the last
        // level. For example, with TreasureBox 3, the third chest moves DiscoveryId to the next id
        // and resets the count to 0. The next level is taken as the current id plus one.
        if (this._curDiscoveryInfo.OpenedChestNum == this.CurDiscoveryConfig.TreasureBox && !Singleton<ConfigManager>.Instance.DiscoveryConfigs.IsLastLevel(this._curDiscoveryInfo.DiscoveryId))
        {
            ++this._curDiscoveryInfo.DiscoveryId;
            this._curDiscoveryInfo.OpenedChestNum = 0;

            // Recomputes the run length for the new level before listeners are told.
            this.UpdateDiscoveryBasicInfo();
            if (this.OnDiscoveryLevelUpgradeEvent != null)
            {
                this.OnDiscoveryLevelUpgradeEvent();
            }
        }

        List<int> attendCharacters = this._curDiscoveryInfo.GetDiscoveryCharacters();
        // Empties the picks so the next run starts with no characters chosen.
        attendCharacters.Clear();

        this.CurDiscoveryStatus = DiscoveryStatus.None;
    }

    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        // Never returns 0, so items with equal ids both compare as greater and their relative
        // order is not fixed.
        return a.ItemId<b.ItemId ? -1 : 1;
    }

    private void ResStartDiscovery(Message msg)
    {
        ResBeginDiscoveryMessage message = msg as ResBeginDiscoveryMessage;

        int result = message.Msg;
        if (result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Start Discovery failed:{0}", result));
            }
            return;
        }

		// Marks this run's characters as used today, so HasEnoughCharacters and random selection
		// skip them until the server refresh.
		this._curDiscoveryInfo.GetDiscoveryTodayUsedCharacters().AddRange(this._curDiscoveryInfo.GetDiscoveryCharacters());
        // A freshly started run counts down its full length.
        this.ResetDiscoveryTime(this._discoveryConsumeTime);
        this.CurDiscoveryStatus = DiscoveryStatus.Starting;
    }

    private void ResDiscoveryCharacterRefresh(Message msg)
    {      
		// The server refresh makes every unlocked character usable again and rechecks
		// availability.
		this._curDiscoveryInfo.GetDiscoveryTodayUsedCharacters().Clear();
		this.UpdateCanDiscoveryStatus();

		if(OnDiscoveryResetEvent != null)
			OnDiscoveryResetEvent();
    }

    private void ReqRewardMessage()
    {
        ReqReceiveDiscoveryRewardMessage message = new ReqReceiveDiscoveryRewardMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }
    
    void ReqStartDiscovery()
    {
        ReqBeginDiscoveryMessage message = new ReqBeginDiscoveryMessage();
        DiscoveryInfo info = this._curDiscoveryInfo;
        message.DiscoveryId = info.DiscoveryId;
        // Sends whatever characters are currently picked.
        message.SetRoles(info.GetDiscoveryCharacters());
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    public bool RequestReward()
    {
        // Returns false without sending unless the run is finished; a true result only means the
        // request went out.
        if (this.CurDiscoveryStatus != DiscoveryStatus.Finish) { return false; }

        this.ReqRewardMessage();
        return true;
    }

    /// <summary>
    /// Scratch list reused across calls and cleared at the start of each one.
    /// </summary>
    private List<int> _unusedCharacters = new List<int>();
    public bool RandomSelect2Discovery()
    {        
        bool isSucceed = true;

        DiscoveryInfo info = this._curDiscoveryInfo;
        List<int> attendChars = info.GetDiscoveryCharacters();
        List<int> todayUsedChars = info.GetDiscoveryTodayUsedCharacters();
        this._unusedCharacters.Clear();

        List<Character> characterList = Singleton<GameManager>.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < characterList.Count; ++i)
        {           
            Character character = characterList[i];
            // A candidate must be unlocked and not already used today.
            if (character.IsUnlocked && !todayUsedChars.Contains(character.Info.CharId))
            {
                this._unusedCharacters.Add(character.Info.CharId);
            }
        }

        if (this._unusedCharacters.Count >= DiscoveryMgr.ONCE_CHARACTER_COUNT)
        {
            attendChars.Clear();
            for (int i = 0; i < DiscoveryMgr.ONCE_CHARACTER_COUNT; ++i)
            {
                // Range with ints excludes its upper bound, and each pick is removed afterwards,
                // so no id repeats. With 5 candidates, the picks draw from indexes 0–4, then 0–3,
                // then 0–2.
                int index = UnityEngine.Random.Range(0, this._unusedCharacters.Count);
                int charId = this._unusedCharacters[index];
                attendChars.Add(charId);
                this._unusedCharacters.Remove(charId);
            }
            // Passes back the same list instance that was just filled.
            info.SetDiscoveryCharacters(attendChars);
        }
        else
        {
            isSucceed = false;
        }

        // Reports failure whenever the pick list does not hold exactly the required count,
        // including after a failed selection that left earlier picks in place.
        if (attendChars.Count != DiscoveryMgr.ONCE_CHARACTER_COUNT)
        {
            isSucceed = false;
        }

        return isSucceed;
    }

    private void UpdateCanDiscoveryStatus()
    {
        // True only when the system is open, enough characters are usable and no run is in
        // progress or waiting to be claimed.
        this.CanDiscovery = (this.IsDiscoveryOpen && this.HasEnoughCharacters() && this.CurDiscoveryStatus == DiscoveryStatus.None);
    }

    private bool HasEnoughCharacters()
    {
        // Before the first info message arrives, availability is always false.
        if (_curDiscoveryInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("_curDiscoveryInfo not init");
            }
            return false;
        }

        List<int> todayUsed = this._curDiscoveryInfo.GetDiscoveryTodayUsedCharacters();
        int unUsedCharCount = 0;
        bool hasEnough = false;

        List<Character> characterList = Singleton<GameManager>.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < characterList.Count; ++i)
        {
            Character character = characterList[i];
            if (!character.IsUnlocked) { continue; }

            if (!todayUsed.Contains(character.Info.CharId))
            {
                ++unUsedCharCount;
                // Stops counting as soon as the required number is reached.
                if (unUsedCharCount >= DiscoveryMgr.ONCE_CHARACTER_COUNT)
                {
                    hasEnough = true;
                    break;
                }
            }
        }
        return hasEnough;
    }

    public void AddCharacter2Discovery(int characterId)
    {
        List<int> attend = this._curDiscoveryInfo.GetDiscoveryCharacters();
        // Ignores adds once the list is full, and ignores ids already picked.
        if (attend.Count >= DiscoveryMgr.ONCE_CHARACTER_COUNT)  { return; }
        if (!attend.Contains(characterId))
        {
            attend.Add(characterId);
        }
    }

    public void DeleteDiscoveryCharacterById(int characterId)
    {
        List<int> attend = this._curDiscoveryInfo.GetDiscoveryCharacters();
        // Removing an id that is not picked does nothing.
        if (attend.Contains(characterId))
        {
            attend.Remove(characterId);
        }
    }
}
