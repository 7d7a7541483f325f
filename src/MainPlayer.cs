/*
 * Holds the logged-in player's client-side state: the base attributes and currencies, the roster
 * of characters, and derived lists of characters that can be unlocked, can be staged up, or have
 * unseen friendship entries. The constructor subscribes to server response messages and to
 * item-count changes. Each handler updates the player record or the roster, then recomputes the
 * derived lists and raises C# events for listeners. A timer event calls OnUpdate, which sums fight
 * ability over unlocked characters and resorts the roster when any of them changed. Init loads the
 * per-player record of seen friendship ids from a JSON text cache, and Save writes it back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class MainPlayer : GameSystem
{
    public const int CHANGE_NAME_COST_ITEM_COUNT = 1;

    /// <summary>
    /// Maps a player id to the friendship ids that player has already viewed. LoadLocalCache fills
    /// it and Save serializes all of it, so it can hold entries for several player ids.
    /// </summary>
    private Dictionary<long, List<int>> _friendShipCache;
    /// <summary>
    /// The list stored in _friendShipCache under the current PlayerId, looked up lazily by
    /// FriendShipCacheList; OnLogin sets it to null so the next access looks up the id again.
    /// </summary>
    private List<int> _friendShipCacheList;

	private PlayerBaseInfo _playerInfo = new PlayerBaseInfo();

    /// <summary>
    /// The roster is kept twice: this list holds the order set by SortCharacter, and _characterDict
    /// maps CharId to the same Character objects. AddCharacter and ClearCharacters change both,
    /// keeping them in step.
    /// </summary>
    private List<Character> _characterList = new List<Character>();
	private Dictionary<int, Character> _characterDict = new Dictionary<int, Character>();

	/// <summary>
	/// Derived lists of CharIds. Entries are added only after a Contains check, so an id appears at
	/// most once; the lists are cleared only on a fresh login.
	/// </summary>
	private List<int> _canUnlockCharacterList = new List<int>();
	private List<int> _canStageUpCharacterList = new List<int>();
    private List<int> _newFriendShipList = new List<int>();

    /// <summary>
    /// Rebuilt from zero by UpdateCharactecFightAbility on every timer call; the delta sums only
    /// characters whose change type was non-zero on that call.
    /// </summary>
    private float _fightAbility;
    private float _fightAbilityDelta;

    private CharacterAttributesMin _playerAttributesDelta = new CharacterAttributesMin();
	/// <summary>
	/// Snapshot of a character's final attributes taken just before its Stage is incremented,
	/// exposed through PreStageUpAttributes so listeners can compare before and after.
	/// </summary>
	private CharacterAttributes _preStageUpAttributes = new CharacterAttributes();

	private TimerEvent _timerEvent;
	/// <summary>
	/// Non-null only while a health recovery cooldown is running; its expiry sends a new recovery
	/// request.
	/// </summary>
	private TimerEvent _healthRecoverTimer;

    /// <summary>
    /// CharId of the first-slot character; InitCharacterList sets it to the first entry of the
    /// sorted roster.
    /// </summary>
    private int _curCharacter;

    public MainPlayer()
    {
		// Setup Default PlayerInfo
		_playerInfo.PlayerName = "Invalid";

		// Register Message Event
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        // Every subscription made here has a matching unsubscription in Destroy. Removal works
        // because delegates built from the same instance and method compare equal, so any handler
        // added here must also be removed there.
        protocol.OnResPlayerBaseInfoMessage += new MessageEvent.MessageDelegate(ResPlayerBaseInfo);
        protocol.OnResCharacterInfoMessage += new MessageEvent.MessageDelegate(ResCharacterInfo);
        protocol.OnResPlayerAttrChangeMessage += new MessageEvent.MessageDelegate(ResReceivePlayerAttribute);
        protocol.OnResUnLockCharacterMessage += new MessageEvent.MessageDelegate(ResReceiveUnlockCharacter);
        protocol.OnResCharacterStageUpMessage += new MessageEvent.MessageDelegate(ResCharacterStageUp);
        protocol.OnResCharacterSkillsMessage += new MessageEvent.MessageDelegate(ResCharacterSkillListChanged);
        protocol.OnResPlayerHealthRecoverMessage += new MessageEvent.MessageDelegate(ResPlayerHealthRecover);
        protocol.OnResChangePlayerNameMessage += new MessageEvent.MessageDelegate(ResChangePlayerNameMessage);

        GameManager gm = Singleton<GameManager>.Instance;
        gm.ItemMgr.OnItemInfoChangedEvent += new Callback<ItemInfo, int>(OnItemInfoChanged);

		// Zero-delay timer on unscaled time that drives OnUpdate; the handle is kept so Destroy
		// can cancel it.
		_timerEvent = Singleton<TimerEventMgr>.Instance.Add(0.0f, new Callback(this.OnUpdate), 0, 0.0f, TimeType.Unscaled);
    }

	#region Events

	public event Callback OnCharacterListReceivedEvent;
	public event Callback<Character, CharacterChangedType> OnCharacterInfoChangedEvent;
	/// <summary>
	/// Forwarded from each Character's own OnAttributeChangedEvent through
	/// OnCharacterAttributesChanged.
	/// </summary>
	public event Callback<Character, int> OnCharacterAttributeChangedEvent;
    public event Callback<string, string> OnCharacterNameChangedEvent;
    public event Callback<ChangeNameResult> OnChangeNameResultEvent;

	public event Callback OnPlayerInfoReceivedEvent;
	/// <summary>
	/// Raised by SetPlayerAttribute with the type and the signed change, new value minus old.
	/// </summary>
	public event Callback<PlayerAttributeType, int> OnPlayerAttributeChangedEvent;
	/// <summary>
	/// Listeners receive this class's own list instance, not a separate list, so a listener that
	/// edits it changes this object's state.
	/// </summary>
	public event Callback<List<int>> OnCanUnlockCharactersChangedEvent;
	public event Callback<List<int>> OnCanStageUpCharacterChangedEvent;
    public event Callback OnNewFriendShipChangeEvent;
    /// <summary>
    /// The argument is the bitwise OR of the CurAttributeChangeType values of all characters that
    /// changed during that update.
    /// </summary>
    public event Callback<int> OnFightAbilityChangedEvent;
    public event Callback<int> OnCharacterPieceCountChangedEvent;

    public event Callback<int> OnCurCharacterChangedEvent;

	#endregion

    /// <summary>
    /// Sum of FightAbility over unlocked characters as of the last OnUpdate.
    /// </summary>
    public float FightAbility
    {
        get { return _fightAbility; }
    }

    public float FightAbilityDelta
    {
        get { return _fightAbilityDelta; }
    }

    public CharacterAttributesMin AttributesDelta
    {
        get { return _playerAttributesDelta; }
    }

	/// <summary>
	/// Time left before the next automatic health recovery request, or 0 when no recovery timer
	/// runs, for example after health reached the level's MaxEnergy.
	/// </summary>
	public float NextRecoverHealthLeftTime
	{
		get { return _healthRecoverTimer != null ? _healthRecoverTimer.DurationLeft : 0.0f; }
	}

    public override void Destroy()
    {
        // Unresiger Message Event
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        // Each singleton is null-checked before unsubscribing, so Destroy still runs when the
        // network or game manager instance is gone.
        if (net != null)
        {
            Protocol protocol = net.Protocol;
            protocol.OnResPlayerBaseInfoMessage -= new MessageEvent.MessageDelegate(ResPlayerBaseInfo);
            protocol.OnResCharacterInfoMessage -= new MessageEvent.MessageDelegate(ResCharacterInfo);
            protocol.OnResPlayerAttrChangeMessage -= new MessageEvent.MessageDelegate(ResReceivePlayerAttribute);
            protocol.OnResUnLockCharacterMessage -= new MessageEvent.MessageDelegate(ResReceiveUnlockCharacter);
            protocol.OnResCharacterStageUpMessage -= new MessageEvent.MessageDelegate(ResCharacterStageUp);
            protocol.OnResCharacterSkillsMessage -= new MessageEvent.MessageDelegate(ResCharacterSkillListChanged );
            protocol.OnResPlayerHealthRecoverMessage -= new MessageEvent.MessageDelegate(ResPlayerHealthRecover);
            protocol.OnResChangePlayerNameMessage -= new MessageEvent.MessageDelegate(ResChangePlayerNameMessage);
        }

		// Both timers are cancelled and nulled so that neither callback reaches this object after
		// Destroy.
		if (_timerEvent != null)
		{
			_timerEvent.Cancel();
			_timerEvent = null;
		}

		if (_healthRecoverTimer != null)
		{
			_healthRecoverTimer.Cancel();
			_healthRecoverTimer = null;
		}

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.ItemMgr.OnItemInfoChangedEvent -= new Callback<ItemInfo, int>(OnItemInfoChanged);
        }
    }

	public override void Init()
	{
		// Must run before anything reads FriendShipCacheList, which dereferences _friendShipCache
		// without checking it.
		LoadLocalCache();
	}

	public override void OnLogin(bool isInit)
	{
        // Only a fresh login resets state. The derived lists are emptied, and the per-player
        // friendship list is dropped so that it is looked up again under the new PlayerId.
        if (!isInit)
        {
            return;
        }
		_canUnlockCharacterList.Clear();
		_canStageUpCharacterList.Clear();
		_newFriendShipList.Clear();
		_friendShipCacheList = null;
	}

	public override void OnStart(bool isInit)
	{
		// A fresh start marks the Character system unlocked; a later start instead asks the server
		// for health, which restarts the recovery cycle.
		if (isInit)
		{
			Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Character, true, 0);
		}
		else
		{
			AutoReqRefreshHealth();
		}
	}

    private void OnUpdate()
    {
        UpdateCharactecFightAbility();
    }

    // 更新角色战力
    private void UpdateCharactecFightAbility()
    {
        // Example: two unlocked characters with change types 1 and 0 and fight abilities 100 and
        // 50. _fightAbility becomes 150, only the first character's FightAbilityDelta and
        // AttributesDelta are summed, changeType ends as 1, so the list is resorted and the event
        // fires with 1. Locked characters add nothing.
        _fightAbility = 0f;
        _fightAbilityDelta = 0;
        _playerAttributesDelta.Clear();
        int changeType = 0;

        for (int i = 0, imax = _characterList.Count; i < imax; i++)
		{
			Character character = _characterList[i];
            if (!character.IsUnlocked)
            {
                continue;
            }
            // Read before UpdateFinalAttributesDelta is called; that earlier value decides whether
            // this character's deltas are added.
            int characterChangeType = character.CurAttributeChangeType;
            character.UpdateFinalAttributesDelta();

            _fightAbility += character.FightAbility;
            if (characterChangeType != 0)
            {
                _fightAbilityDelta += character.FightAbilityDelta;
                _playerAttributesDelta.Add(character.AttributesDelta);
                changeType |= characterChangeType;
            }
        }

        // The list is resorted only when something changed, because the order of unlocked
        // characters depends on FightAbility.
        if (changeType != 0)
        {
            _characterList.Sort(SortCharacter);
            if (OnFightAbilityChangedEvent != null)
            {
                OnFightAbilityChangedEvent(changeType);
            }
        }
    }

    /// <summary>
    /// Returns the first unlocked character with the highest FightAbility (on a tie the earlier one
    /// in the list is kept), or null when none is unlocked.
    /// </summary>
    public Character GetMaxFightAbilityCharacter()
    {
        Character res = null;
        for (int i = 0; i < _characterList.Count; i++)
        {
            Character character = _characterList[i];
            if (character.IsUnlocked)
            {
                if (res == null || character.FightAbility > res.FightAbility)
                {
                    res = character;
                }
            }
        }

        return res;
    }

    #region Reset Character

    private void ResPlayerBaseInfo(Message msg)
	{
		ResPlayerBaseInfoMessage resMsg = msg as ResPlayerBaseInfoMessage;

		// Replaces the whole record with the message's object, so no per-attribute change events
		// fire for this update.
		_playerInfo = resMsg.BaseInfo;

		// Trigger Event
        if (OnPlayerInfoReceivedEvent != null)
        {
            OnPlayerInfoReceivedEvent();
        }
    }

	private void ResCharacterInfo(Message msg)
	{
        ResCharacterInfoMessage resMsg = msg as ResCharacterInfoMessage;

        // Order matters here: the roster is rebuilt first, the unlock and stage-up lists are then
        // recomputed from it, and only then are listeners told. Friendship status is refreshed
        // after that event.
        List<CharacterInfos> infoList = resMsg.GetCharacterInfo();

        // 清理之前角色列表信息
        ClearCharacters();

        // 初始化角色列表
        InitCharacterList(infoList);

        // 检测角色解锁条件
		UpdateCanUnlockCharacters();

		// 角色晋升条件
		UpdateCanStageUpStatus();

        // Trigger Event
        if (OnCharacterListReceivedEvent != null)
        {
            OnCharacterListReceivedEvent();
        }

        // 角色好友度
        UpdateCharNewFriendShipStatus();
    }

    /// <summary>
    /// Calls Destroy on each Character before emptying both collections, so the list and the
    /// dictionary stay in step.
    /// </summary>
    private void ClearCharacters()
    {
        for (int i = 0; i < _characterList.Count; i++)
        {
            _characterList[i].Destroy();
        }
        _characterDict.Clear();
        _characterList.Clear();
    }

	private void ResReceiveUnlockCharacter(Message msg)
	{
		ResUnLockCharacterMessage resMsg = msg as ResUnLockCharacterMessage;

		// Failure results are ignored without any event.
		if (resMsg.Result != (int)UnlockCharacterResult.Success)
		{
			return;
		}

		Character character;
		// AddCharacter returns null when the id is already unlocked or when no CharacterInfos can
		// be created for it. Otherwise it either flips an existing locked entry to unlocked or
		// creates a new unlocked one.
		if ((character = AddCharacter(resMsg.CharId, true)) == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Character {0} already unlocked!", resMsg.CharId));
			}
			return;
		}

		// Resorted because an unlocked character moves ahead of every locked one.
		_characterList.Sort(SortCharacter);

		// Trigger Event
		if (OnCharacterInfoChangedEvent != null)
		{
			OnCharacterInfoChangedEvent(character, CharacterChangedType.Unlock);
		}

        // 更新角色好友状态
        UpdateCharNewFriendShipStatus();

		UpdateCanStageUpStatus();

		// Removes the id from the can-unlock list and notifies listeners of the change.
		OnCharacterUnlock(character.Info.CharId);
	}

    #endregion

    #region Set Player Attribute

    private void ResReceivePlayerAttribute(Message msg)
    {
        ResPlayerAttrChangeMessage resMsg = msg as ResPlayerAttrChangeMessage;
        // The raw attribute id is cast to the enum; an id with no case in SetPlayerAttribute
        // changes nothing and raises no event.
        SetPlayerAttribute((PlayerAttributeType)resMsg.AttrbuteId, resMsg.AttrbuteValue);
    }

	private void ResPlayerHealthRecover(Message msg)
	{
		ResPlayerHealthRecoverMessage resMsg = msg as ResPlayerHealthRecoverMessage;

		// Any running cooldown is replaced by the one in this reply.
		if(_healthRecoverTimer != null)
		{
			_healthRecoverTimer.Cancel();
			_healthRecoverTimer = null;
		}

		// A timer is started only for a positive CdTime. When it fires, AutoReqRefreshHealth asks
		// the server again, and that reply comes back here, which forms a loop until health stops
		// needing recovery.
		if(resMsg.CdTime > 0)
		{
			_healthRecoverTimer = Singleton<TimerEventMgr>.Instance.Add(resMsg.CdTime, new Callback(AutoReqRefreshHealth), TimeType.Unscaled);
		}

		// Health is set after the timer is started, so SetPlayerAttribute can cancel that new
		// timer at once when the value reaches the level's MaxEnergy.
		SetPlayerAttribute(PlayerAttributeType.Health, resMsg.Health);
	}

	private void AutoReqRefreshHealth()
	{
		// The pending timer is cancelled before sending, so at most one recovery request cycle is
		// outstanding.
		if(_healthRecoverTimer != null)
		{
			_healthRecoverTimer.Cancel();
			_healthRecoverTimer = null;
		}

		ReqPlayerHealthRecoverMessage reqMsg = new ReqPlayerHealthRecoverMessage();
		Singleton<UnityNetWork>.Instance.SendMessage(reqMsg, false);
	}

    #endregion

    #region Party Member Stage Up

    private void ResCharacterStageUp(Message msg)
    {
        ResCharacterStageUpMessage resMsg = msg as ResCharacterStageUpMessage;

        // Only success replies matter; an unknown CharacterId is also ignored.
        if (resMsg.Result != (int)LevelUpResult.CharacterLevelUp_Success)
        {
            return;
        }

        int characterId = resMsg.CharacterId;
        Character character = GetCharacterById(characterId);
        if (character == null)
        {
            return;
        }

		// Cache 当前角色属性
		CharacterAttributes attributes = character.FinalAttributes;
		_preStageUpAttributes.hp = attributes.hp;
		_preStageUpAttributes.atk = attributes.atk;
		_preStageUpAttributes.def = attributes.def;
		_preStageUpAttributes.sta = attributes.sta;
		_preStageUpAttributes.crit = attributes.crit;
		_preStageUpAttributes.mp = attributes.mp;

        // The new stage is computed locally by incrementing; the message carries only the result
        // and the id.
        character.Stage++;

        // Trigger Event
        if (OnCharacterInfoChangedEvent != null)
        {
            OnCharacterInfoChangedEvent(character, CharacterChangedType.StageUp);
        }

		// Rechecks the requirements at the new stage and drops the character from the can-stage-up
		// list only if they no longer hold.
		OnCharacterStageUp(character);
    }

    #endregion

    #region Skill

    private void ResCharacterSkillListChanged(Message msg) 
    {
        ResCharacterSkillsMessage resMsg = msg as ResCharacterSkillsMessage;

        int characterId = resMsg.CharacterId;
        Character character = GetCharacterById(characterId);
        if (character == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Character id is invalid!");
            }
            return;
        }

        // The whole skill list is replaced by the one in the message.
        character.SkillInfoList = resMsg.GetSkillInfo();
    }

    #endregion

    #region Change Name

    public ChangeNameResult ReqChangePlayerName(string newName)
    {
        // Success from this method means the request was sent, not that the name changed. The real
        // outcome arrives in ResChangePlayerNameMessage and reaches listeners through
        // OnChangeNameResultEvent.
        if (string.IsNullOrEmpty(newName))
        {
            return ChangeNameResult.NameIllegal;
        }
        // 检查道具数量
        if (!HasEnoughItemToChangeName())
        {
            return ChangeNameResult.ItemNotEnough;
        }
        ReqChangePlayerNameMessage msg = new ReqChangePlayerNameMessage();
        msg.Name = newName;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);

        return ChangeNameResult.Success;
    }

    private void ResChangePlayerNameMessage(Message msg)
    {
        ResChangePlayerNameMessage resMsg = msg as ResChangePlayerNameMessage;
        ChangeNameResult result = (ChangeNameResult)resMsg.Result;
        if (result == ChangeNameResult.Success)
        {
            // Listeners receive the new name first and the old name second.
            string oldName = _playerInfo.PlayerName;
            _playerInfo.PlayerName = resMsg.Name;
            // 触发玩家改名事件
            if (OnCharacterNameChangedEvent != null)
            {
                OnCharacterNameChangedEvent(resMsg.Name, oldName);
            }
        }

        // 触发改名结果事件
        if (OnChangeNameResultEvent != null)
        {
            OnChangeNameResultEvent(result);
        }
    }

    #endregion

	#region Character

    // 初始化角色列表
    private void InitCharacterList(List<CharacterInfos> characterInfoList)
    {
        // An empty incoming list returns early, leaving the roster empty, because ResCharacterInfo
        // has already cleared it, and CurCharacter unchanged.
        if (characterInfoList.Count == 0)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("Character list is empty!");
            }
            return;
        }

        CharacterConfigs configs = Singleton<ConfigManager>.Instance.Character;

        for (int i = 0; i < characterInfoList.Count; i++)
        {
            CharacterInfos info = characterInfoList[i];

            CharacterConfig config = configs.GetConfigById(info.CharId);
            // Ids without a character config are skipped, so they never enter the roster.
            if (config == null)
            {
                continue;
            }

            AddCharacter(info);
        }

        // Configured locked characters are added after the owned ones; ids already present are
        // skipped by the id-based AddCharacter.
        List<int> lockedCharacterList = configs.GetLockedCharacters();
        AddLockedCharacterList(lockedCharacterList);

		_characterList.Sort(SortCharacter);

        // After sorting, index 0 is the unlocked character with the highest fight ability, or the
        // lowest CharId when none is unlocked.
        CurCharacter = _characterList[0].Info.CharId;
    }

    // 添加一个角色
    private Character AddCharacter(int id, bool isUnlocked)
    {
        // Example: an id that is present and locked with isUnlocked true is flipped to unlocked
        // and returned. An id that is present in any other case returns null. An absent id gets a
        // new Character built from its config, or null when CreateCharacterInfo returns null.
        Character character = null;
        if (_characterDict.TryGetValue(id, out character))
        {
            // 解锁角色
            if (isUnlocked && !character.IsUnlocked)
            {
                character.IsUnlocked = true;
                return character;
            }
            return null;
        }

        CharacterInfos info = CharacterConfigs.CreateCharacterInfo(id);
        if (info == null)
        {
            return null;
        }
        character = AddCharacter(info, isUnlocked);

        return character;
    }

    private Character AddCharacter(CharacterInfos info, bool isUnlocked = true)
    {
        Character character = new Character(info, isUnlocked);

		// Dictionary.Add throws on a CharId that is already present; the id-based overload checks
		// for that before calling here.
		_characterDict.Add(info.CharId, character);
        _characterList.Add(character);

		// Every character added here is subscribed, so its attribute changes reach
		// OnCharacterAttributeChangedEvent.
		character.OnAttributeChangedEvent += OnCharacterAttributesChanged;

		return character;
    }

	private void OnCharacterAttributesChanged(Character character, int changeType)
	{
		if (OnCharacterAttributeChangedEvent != null)
		{
			OnCharacterAttributeChangedEvent(character, changeType);
		}
	}

    // 角色排序
    private static int SortCharacter(Character left, Character right)
    {
        // Orders unlocked characters first by descending FightAbility, then locked ones by
        // ascending CharId. Example: unlocked A(300) and B(500), locked ids 7 and 3 sort as B, A,
        // 3, 7. List.Sort is not stable, so unlocked characters with equal fight ability may swap
        // places.
        if (left.IsUnlocked && right.IsUnlocked)
        {
            return right.FightAbility.CompareTo(left.FightAbility);
        }

        if (left.IsUnlocked || right.IsUnlocked)
        {
			return left.IsUnlocked ? -1 : 1;
        }

        return left.Info.CharId.CompareTo(right.Info.CharId);
    }

    #endregion

    #region Attribute

    // 设置乘员属性
    private void SetPlayerAttribute(PlayerAttributeType type, int value)
    {
        // Each case records whether the value differs, computes delta as new minus old and stores
        // the value. Example: Gold going from 100 to 80 gives delta -20. Types with no case fall
        // to default and raise nothing.
        bool isAttributeChanged = false;
        int delta = 0;
        switch (type)
        {
            case PlayerAttributeType.Level:
                isAttributeChanged = _playerInfo.PlayerLevel != value;
                delta = value - _playerInfo.PlayerLevel;
                _playerInfo.PlayerLevel = value;
                break;
            case PlayerAttributeType.Exp:
                isAttributeChanged = _playerInfo.Exp != value;
                delta = value - _playerInfo.Exp;
                _playerInfo.Exp = value;
                break;
            case PlayerAttributeType.Gold:
                isAttributeChanged = _playerInfo.Gold != value;
                delta = value - _playerInfo.Gold;
                _playerInfo.Gold = value;
                break;
            case PlayerAttributeType.Soul:
                isAttributeChanged = _playerInfo.Soul != value;
                delta = value - _playerInfo.Soul;
                _playerInfo.Soul = value;
                break;
            case PlayerAttributeType.ArenaPoint:
                isAttributeChanged = _playerInfo.ArenaPoint != value;
                delta = value - _playerInfo.ArenaPoint;
                _playerInfo.ArenaPoint = value;
                break;
            case PlayerAttributeType.Health:
                isAttributeChanged = _playerInfo.Health != value;
				if(isAttributeChanged)
				{
					// Looked up only when health actually changes; reaching the level's MaxEnergy
					// stops the recovery timer, so no further automatic requests are sent.
					PlayerLevelConfig levelConfig = Singleton<ConfigManager>.Instance.LevelConfig.GetConfigById(_playerInfo.PlayerLevel);
					if(value >= levelConfig.MaxEnergy && _healthRecoverTimer != null)
					{
						_healthRecoverTimer.Cancel();
						_healthRecoverTimer = null;
					}
				}
                delta = value - _playerInfo.Health;
                _playerInfo.Health = value;
                break;
            case PlayerAttributeType.Contribution:
                isAttributeChanged = _playerInfo.GangContribution != value;
                delta = value - _playerInfo.GangContribution;
                _playerInfo.GangContribution = value;
                break;
            case PlayerAttributeType.TrialPoint:
                isAttributeChanged = _playerInfo.TrialPoint != value;
                delta = value - _playerInfo.TrialPoint;
                _playerInfo.TrialPoint = value;
                break;
            case PlayerAttributeType.SkillPoint:
                isAttributeChanged = _playerInfo.SkillPoint != value;
                delta = value - _playerInfo.SkillPoint;
                _playerInfo.SkillPoint = value;
                break;
            case PlayerAttributeType.Butterfly:
                isAttributeChanged = _playerInfo.ButterflyCount != value;
                delta = value - _playerInfo.ButterflyCount;
                _playerInfo.ButterflyCount = value;
                break;
            case PlayerAttributeType.VipLevel:
                isAttributeChanged = _playerInfo.VipLevel != value;
                delta = value - _playerInfo.VipLevel;
                _playerInfo.VipLevel = value;
                break;
            case PlayerAttributeType.Star:
                isAttributeChanged = _playerInfo.Star != value;
                delta = value - _playerInfo.Star;
                _playerInfo.Star = value;
                break;
            case PlayerAttributeType.ChargeSoul:
                isAttributeChanged = _playerInfo.Charge != value;
                delta = value - _playerInfo.Charge;
                _playerInfo.Charge = value;
                break;
            case PlayerAttributeType.RankPoint:
                isAttributeChanged = PlayerInfo.RankPoint != value;
                delta = value - PlayerInfo.RankPoint;
                _playerInfo.RankPoint = value;
                break;
            case PlayerAttributeType.MillionScore:
                isAttributeChanged = PlayerInfo.MillionScore != value;
                delta = value - PlayerInfo.MillionScore;
                _playerInfo.MillionScore = value;
                break;
            case PlayerAttributeType.WorldBossPoint:
                isAttributeChanged = PlayerInfo.WorldBossScore != value;
                delta = value - PlayerInfo.WorldBossScore;
                _playerInfo.WorldBossScore = value;
                break;
            case PlayerAttributeType.IchigoCurrency:
                isAttributeChanged = PlayerInfo.IchigoCurrency != value;
                delta = value - PlayerInfo.IchigoCurrency;
                _playerInfo.IchigoCurrency = value;
                break;
            default:
                break;
        }

        // Internal reactions run before listeners are told, so a Level listener sees characters
        // already levelled up, and a Gold listener sees the stage-up list already updated.
        if (isAttributeChanged)
        {
            OnPlayerAttributeChanged(type);
            // Trigger Event
            if (OnPlayerAttributeChangedEvent != null)
            {
				OnPlayerAttributeChangedEvent(type, delta);
            }

            if (type == PlayerAttributeType.Level)
            {
                // The log cache is refreshed only for Level changes, using the name, level and
                // server id from the current record.
                Singleton<GameLogCacheManager>.Instance.UpdateMaxLevelPlayer(this.PlayerInfo.PlayerName, this.PlayerInfo.PlayerLevel, this.PlayerInfo.ServerId);
            }
        }
    }

    // 乘员属性改变
    private void OnPlayerAttributeChanged(PlayerAttributeType type)
    {
        // A Level change calls LevelUp on every character, locked ones included. A Gold change
        // recomputes stage-up eligibility, because money is one of its requirements.
        if (type == PlayerAttributeType.Level)
        {
			OnLevelUp();
        }
		else if(type == PlayerAttributeType.Gold)
		{
			UpdateCanStageUpStatus();
		}
    }

    // 等级提升
    private void OnLevelUp()
    {
        for (int i = 0; i < _characterList.Count; i++)
        {
            Character	character = _characterList[i];
            character.LevelUp();
        }
    }

    // 取得乘员属性
    public int GetPlayerAttribute(PlayerAttributeType type)
    {
        // Returns 0 for any type without a case, which cannot be told apart from a stored zero.
        int value = 0;
        switch (type)
        {
            case PlayerAttributeType.Level:
                value = _playerInfo.PlayerLevel;
                break;
            case PlayerAttributeType.Exp:
                value = _playerInfo.Exp;
                break;
            case PlayerAttributeType.Gold:
                value = _playerInfo.Gold;
                break;
            case PlayerAttributeType.Soul:
                value = _playerInfo.Soul;
                break;
            case PlayerAttributeType.ArenaPoint:
                value = _playerInfo.ArenaPoint;
                break;
            case PlayerAttributeType.Star:
                value = _playerInfo.Star;
                break;
            case PlayerAttributeType.Health:
                value = _playerInfo.Health;
                break;
            case PlayerAttributeType.Contribution:
                value = _playerInfo.GangContribution;
                break;
            case PlayerAttributeType.TrialPoint:
                value = _playerInfo.TrialPoint;
                break;

            case PlayerAttributeType.SkillPoint:
                value = _playerInfo.SkillPoint;
                break;
            case PlayerAttributeType.Butterfly:
                value = _playerInfo.ButterflyCount;
                break;
            case PlayerAttributeType.VipLevel:
                value = _playerInfo.VipLevel;
                break;
            case PlayerAttributeType.ChargeSoul:
                value = _playerInfo.Charge;
                break;
            case PlayerAttributeType.RankPoint:
                value = _playerInfo.RankPoint;
                break;
            case PlayerAttributeType.MillionScore:
                value = _playerInfo.MillionScore;
                break;
            default:
                break;
        }
        return value;
    }

    #endregion

    #region Locked Characters

    private bool AddLockedCharacterList(List<int> characterList)
    {
        // Returns true when at least one new character was added; ids already in the roster add
        // nothing.
        int charCount = _characterList.Count;

        for (int i = 0; i < characterList.Count; i++)
        {
            AddCharacter(characterList[i], false);
        }

        return _characterList.Count > charCount;
    }

    #endregion

    #region Character Unlock

    // 道具通知
    private void OnItemInfoChanged(ItemInfo item, int oldCount)
    {
        // The soul piece check runs first, then stage-up eligibility is recomputed only for the
        // two material item types.
        OnSoulPieceInfoChanged(item);

        // 更新晋升状态
        ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(item.ItemId);
        if (itemConfig.ItemType == (int)ItemType.Material || itemConfig.ItemType == (int)ItemType.Stage_Material)
        {
            UpdateCanStageUpStatus();
        }
    }

    // 道具变化检测解锁
    private void OnSoulPieceInfoChanged(ItemInfo item)
    {
        // A result of 0 means the item is not a character's soul piece, and nothing else happens.
        int configId = Singleton<ConfigManager>.Instance.Character.GetSoulPieceCharacterId(item.ItemId);
        if (configId == 0)
        {
            return;
        }

        // 自动添加角色，但不解锁
        if (item.ItemCount > 0)
        {
            // A positive piece count adds the character to the roster as locked. AddCharacter
            // returns null when the character is already present, so the Add event fires only once
            // per character.
            Character character = AddCharacter(configId, false);

            if (character != null)
            {
                _characterList.Sort(SortCharacter);

				// Trigger Event
				if (OnCharacterInfoChangedEvent != null)
				{
					OnCharacterInfoChangedEvent(character, CharacterChangedType.Add);
				}
            }
        }

        // 触发碎片数量改变事件
        if (OnCharacterPieceCountChangedEvent != null)
        {
            OnCharacterPieceCountChangedEvent(configId);
        }

        // 检测解锁条件
        UpdateCanUnlockCharacters();
    }

    // 乘员可以解锁
    public bool CanUnLockCharacter(int id)
    {
        // Passes when the held count of the config's PiecesId reaches PiecesCount. Example: with
        // PiecesCount 30, holding 30 gives true and 29 gives false. It does not check IsUnlocked
        // itself; UpdateCanUnlockCharacters skips unlocked characters before calling it.
        Character character = GetCharacterById(id);
        if (character == null)
        {
            return false;
        }
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(id);
        if (config != null)
        {
            int itemId = config.PiecesId;
            int itemCountN = config.PiecesCount;

            ItemInfo item = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(itemId);
            if (item != null)
            {
                return item.ItemCount >= itemCountN;
            }
        }
        return false;
    }

    // 请求解锁
    public void UnLockCharacter(int id)
    {
        // Sends the request only when the local check passes; otherwise it does nothing and
        // reports nothing.
        if (CanUnLockCharacter(id))
        {
            ReqUnLockCharacterMessage msg = new ReqUnLockCharacterMessage();
            msg.CharId = id;
            Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
        }
    }

    #endregion

    #region Character Advance

    // 请求晋升
    public CharacterStageUpResult CharacterStageUp(Character character)
    {
        // Returns the local check result; Success means the request was sent, and the reply is
        // handled by ResCharacterStageUp.
        CharacterStageUpResult res = IsCharacterMeetAdvanceRequirement(character);
        if (res == CharacterStageUpResult.Success)
        {
            ReqCharacterStageUpMessage msg = new ReqCharacterStageUpMessage();
            msg.CharId = character.Info.CharId;
            Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
        }
        return res;
    }

    /// <summary>
    /// 是否满足晋级条件
    /// </summary>
    /// <param name="character">Character.</param>
    public static CharacterStageUpResult IsCharacterMeetAdvanceRequirement(Character character)
    {
		// Static, so it reads gold through the GameManager's MainPlayer instead of this. Checks in
		// order: locked gives Invalid; no config for StageLevel+1 gives ExceedMaxStageLevel; gold
		// below the current stage's RankupMoney gives MoneyNotEnough; any short item gives
		// ItemNotEnough. The costs come from the current stage's config, and the next stage's
		// config is only checked for existence.
		if(!character.IsUnlocked)
		{
			return CharacterStageUpResult.Invalid;
		}

        CharacterInfos characterInfo = character.Info;
        int charId = characterInfo.CharId;

        int confId = CharacterRankupConfig.GetConfigId(charId, characterInfo.StageLevel);
        CharacterRankupConfig curStageConfig = Singleton<ConfigManager>.Instance.CharacterStage.GetConfigById(confId);

        int nextConfId = CharacterRankupConfig.GetConfigId(charId, characterInfo.StageLevel + 1);
        CharacterRankupConfig nextStageConfig = Singleton<ConfigManager>.Instance.CharacterStage.FindConfigById(nextConfId);

        //已经满级
        if (nextStageConfig == null)
        {
            return CharacterStageUpResult.ExceedMaxStageLevel;
        }

        //计算条件
        //货币数量
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        if (mainPlayer.PlayerInfo.Gold < curStageConfig.RankupMoney)
        {
            return CharacterStageUpResult.MoneyNotEnough;
        }

        //道具数量
        ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;
        foreach (ItemNeed need in curStageConfig.RankupItem)
        {
            ItemInfo item = itemMgr.GetItemInfo(need.id);
            // Entries with id 0 are skipped, so such slots in RankupItem never block a stage-up.
            if (0 != need.id && (item == null || item.ItemCount < need.count))
            {
                return CharacterStageUpResult.ItemNotEnough;
            }
        }

        return CharacterStageUpResult.Success;
    }

    /// <summary>
    /// 获取已收集到的碎片比例
    /// </summary>
    /// <param name="characterId"></param>
    /// <returns></returns>
    public static float GetCollectedPiecesPercent(int characterId)
    {
        // The ratio is not clamped: holding 45 of 30 pieces gives 1.5. It returns 0 when there is
        // no config, when PiecesCount is 0 (which also avoids dividing by zero), or when the item
        // is not held.
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        if (config == null)
        {
            return 0.0f;
        }
        int itemId = config.PiecesId;
        int itemCountN = config.PiecesCount;
        if(0 == itemCountN)
        {
            return 0.0f;
        }

        //已收集碎片数
        ItemInfo item = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(itemId);
        if (item != null)
        {
            return (float)item.ItemCount / (float)itemCountN;
        }
        return 0.0f;
    }

    #endregion

    #region Get Character

    public Character FindCharacterById(int id)
    {
        // Same lookup as GetCharacterById but without the debug warning; returns null for an
        // unknown id.
        Character character = null;
        _characterDict.TryGetValue(id, out character);
        return character;
    }

    // 根据乘员ID取得乘员信息
    public Character GetCharacterById(int id)
    {
        Character character = null;
        _characterDict.TryGetValue(id, out character);
        if (character == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Character {0} not exist!", id));
        }
        return character;
    }

    // 角色一号位角色
    public int CurCharacter
    {
        get { return _curCharacter; }
        set
        {
            // Setting the same id again raises no event.
            if (_curCharacter == value)
            {
                return;
            }
            _curCharacter = value;
            if (OnCurCharacterChangedEvent != null)
            {
                OnCurCharacterChangedEvent(_curCharacter);
            }

        }
    }
	#endregion

    /// <summary>
    /// 检测更改名字所需道具数量是否足够
    /// </summary>
    /// <returns>The item to change name.</returns>
    public static bool HasEnoughItemToChangeName()
    {
        // The item id comes from the global setting entry with id 1; at least one held item is
        // enough.
        ItemManager itemMgr = Singleton<GameManager>.Instance.ItemMgr;
        GlobalSetting setting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        int itemId = setting.ChangeNameItemId;
        //道具数量
        int myItemCount = itemMgr.GetItemCount(itemId);
        if (myItemCount < 1)
        {
            return false;
        }

        return true;
    }

	/// <summary>
	/// 角色是否已经解锁
	/// </summary>
	/// <param name="id">角色ID</param>
	/// <returns>True or False</returns>
	public bool IsCharacterUnlocked(int id)
	{
		// An unknown id returns false with no warning.
		Character character = null;
		_characterDict.TryGetValue(id, out character);
		if (character == null)
		{
			return false;
		}

		return character.IsUnlocked;
	}

    // 角色列表
    public List<Character> CharacterList
    {
        // Returns the live list in its current sort order, which changes whenever the roster is
        // resorted.
        get { return _characterList; }
    }

    public int GetUnlockCharacterCount()
    {
        int count = 0;
        for (int i = 0; i < _characterList.Count; i++ )
        {
            Character character = _characterList[i];
            if (!character.IsUnlocked)
            {
                continue;
            }
            count++;
        }

        return count;
    }

    public void SetCharacterGrowthLevel(int characterId, int growthLevel)
    {
        Character character = GetCharacterById(characterId);
        // Stores the value and then raises ExceedGrowth so listeners can refresh that character.
        character.GrowthLevel = growthLevel;

        if (OnCharacterInfoChangedEvent != null)
        {
            OnCharacterInfoChangedEvent(character, CharacterChangedType.ExceedGrowth);
        }
    }

	public void SetCharacterStaticBlood(int characterId, int staticBloodId)
	{
		Character character = GetCharacterById(characterId);
		// Stores the id and then raises StaticBlood for that character.
		character.StaticBloodId = staticBloodId;

		if(OnCharacterInfoChangedEvent != null)
		{
			OnCharacterInfoChangedEvent(character, CharacterChangedType.StaticBlood);
		}
	}

    #region Character AdvanceStage

    public bool IsCharacterCanFighting(int id)
    {
        // GetCharacterById logs a debug warning for an unknown id before this returns false.
        Character c = GetCharacterById(id);
        return c != null && c.IsUnlocked;
    }

    //得到角色索引
    public int GetCharacterIndex(int id)
    {
        // Returns -1 for an unknown id, because IndexOf(null) finds nothing in this list; any
        // resort changes the index.
        Character c = GetCharacterById(id);
        return _characterList.IndexOf(c);
    }

    #endregion

    #region Character FriendShip
    // 是否有新的好友度
    public bool IsCharacterHasNewFriendShip(int charId)
    {
        return GetCharacterNewFriendShipNum(charId) > 0;
    }

    //更新所有角色新的好友度状态
    private void UpdateCharNewFriendShipStatus()
    {
        // Rebuilds the unseen list from scratch over unlocked characters. The event fires only
        // when some unseen id is found, so a list that goes from non-empty to empty raises nothing
        // here.
        _newFriendShipList.Clear();

        bool isChanged = false;
        for (int i = 0; i < _characterList.Count; i++)
        {
            Character character = _characterList[i];
            if(!character.IsUnlocked)
            {
                continue;
            }

            bool res = UpdateCharNewFriendShipStatus(character);
            if (res)
            {
                isChanged = true;
            }
        }

        if (isChanged && OnNewFriendShipChangeEvent != null)
        {
            OnNewFriendShipChangeEvent();
        }
    }

    /// <summary>
    /// 更新角色新的好友度
    /// </summary>
    /// <returns><c>true</c>, if char new friend ship status was updated, <c>false</c> otherwise.</returns>
    /// <param name="character">Character.</param>
    private bool UpdateCharNewFriendShipStatus(Character character)
    {
        // Example: friendship level ids 1201 and 1305 with the seen cache holding 12 map to 12 and
        // 13; only 13 is added, and the method returns true.
        List<FriendShip> friendShipList = character.FriendshipList;
        bool isChanged = false;
        for (int i = 0; i < friendShipList.Count; i++)
        {
            int id = GetFriendShipIdByFriendShipLevelId(friendShipList[i].Id);
            bool ret = FriendShipCacheList.Contains(id);
            if (ret)
            {
                continue;
            }
            _newFriendShipList.Add(id);
            isChanged = true; ;
        }
        return isChanged;
    }

    //设置好友度为已看过（点击头像）
    public void SetNewFriendShipRead(int charId)
    {
        // Marks the character's unseen friendship ids as seen in memory; they reach disk only when
        // Save runs.
        SaveFriendShipStatus(charId);
    }

    // 保存角色好友度状态
    private void SaveFriendShipStatus(int charId)
    {
        // Each of the character's ids still in _newFriendShipList is moved into
        // FriendShipCacheList, which lives inside _friendShipCache and is therefore written by
        // Save.
        if (!IsCharacterHasNewFriendShip(charId))
        {
            return;
        }

        Character character = FindCharacterById(charId);
        List<FriendShip> friendShipList = character.FriendshipList;
        bool isChanged = false;
        for (int i = 0; i < friendShipList.Count; i++)
        {
            int id = GetFriendShipIdByFriendShipLevelId(friendShipList[i].Id);

            if (_newFriendShipList.Contains(id))
            {
                isChanged = true;
                _newFriendShipList.Remove(id);
                //保存新获得的好友度
                FriendShipCacheList.Add(id);
            }
        }

        if (isChanged && OnNewFriendShipChangeEvent != null)
        {
            OnNewFriendShipChangeEvent();
        }
    }

    // 取得新的好友度的数量
    public int GetCharacterNewFriendShipNum(int charId)
    {
        // Returns 0 for unknown or locked characters; otherwise counts the character's friendship
        // entries whose mapped id is in the unseen list.
        Character character = FindCharacterById(charId);
        if(character == null || !character.IsUnlocked)
        {
            return 0;
        }
        int num = 0;
        List<FriendShip> friendShipList = character.FriendshipList;
        for (int i = 0; i < friendShipList.Count; i++)
        {
            int id = GetFriendShipIdByFriendShipLevelId(friendShipList[i].Id);
            if (!_newFriendShipList.Contains(id))
            {
                continue;
            }
            num++;
        }
        return num;
    }

    /// <summary>
    /// 缓存好友度唯一ID,应该是配置表的顺序
    /// </summary>
    /// <returns></returns>
    private static int GetFriendShipIdByFriendShipLevelId(int id)
    {
		// Integer division: level ids 1201 and 1299 both map to 12.
		return id / 100;
    }
    #endregion

    #region 晋升

    public bool IsCharacterCanStageUp(int id)
    {
        // Reads the cached list only; it does not re-evaluate requirements.
        return _canStageUpCharacterList.Contains(id);
    }

    public bool IsCharacterCanUnlock(int id)
    {
        return _canUnlockCharacterList.Contains(id);
    }

    public bool IsOtherCharHasNewFriendShip(int curCharacter)
    {
        // True when the unseen list holds more ids than the given character accounts for. Example:
        // 3 unseen ids with the current character counting 1 gives true.
        if (NewFriendShipList.Count == 0)
        {
            return false;
        }

        int num = GetCharacterNewFriendShipNum(curCharacter);
        return NewFriendShipList.Count > num;
    }

    public bool IsOtherCharacterCanStageUp(int curCharacter)
    {
        // An empty list gives false. A single entry gives true unless that entry is curCharacter.
        // Two or more entries always include some other character, because ids are never added
        // twice.
        if (CanStageUpCharacterList.Count == 0)
        {
            return false;
        }

        if (CanStageUpCharacterList.Count == 1)
        {
            return !CanStageUpCharacterList.Contains(curCharacter);
        }
        return true;
    }

    public bool IsOtherCharacterCanUnlock(int curCharacter)
    {
        if (CanUnlockCharacterList.Count == 0)
        {
            return false;
        }
        if (CanUnlockCharacterList.Count == 1)
        {
            return !CanUnlockCharacterList.Contains(curCharacter);
        }
        return true;
    }

    public List<int> CanUnlockCharacterList
    {
        get { return _canUnlockCharacterList; }
    }

    public List<int> CanStageUpCharacterList
    {
        get { return _canStageUpCharacterList; }
    }

    public List<int> NewFriendShipList
    {
        get { return _newFriendShipList; }
    }

    #endregion

    /// <summary>
    /// ResPlayerBaseInfo replaces this object, so a reference held across that message no longer
    /// reflects later updates.
    /// </summary>
    public PlayerBaseInfo PlayerInfo { get { return _playerInfo; } }

    public override void Save()
    {
        // Skipped when the cache was never loaded. Otherwise the whole map, covering every player
        // id it holds, is written as JSON.
        if(_friendShipCache == null)
        {
            return;
        }

        string content = JsonConvert.SerializeObject(_friendShipCache);
        ResourceManager.SaveTextFile("Cache/FriendShipCache", content, ".txt");
    }

    private void OnCharacterUnlock(int charId)
    {
		// A debug warning is logged when the id was not in the list, and listeners are not
		// notified.
		if(!_canUnlockCharacterList.Contains(charId))
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Failed to find character {0} in can unlock list!", charId));
			}
			return;
		}

        _canUnlockCharacterList.Remove(charId);

        if (OnCanUnlockCharactersChangedEvent != null)
        {
            OnCanUnlockCharactersChangedEvent(_canUnlockCharacterList);
        }
    }

    /// <summary>
    /// Only adds ids. Removal happens in OnCharacterUnlock, so a character whose piece count later
    /// drops stays listed until it is unlocked or a fresh login clears the list.
    /// </summary>
    private void UpdateCanUnlockCharacters()
    {
        bool isChanged = false;
        for (int i = 0; i < _characterList.Count; i++)
        {
            Character character = _characterList[i];

			int charId = character.Info.CharId;
			if(character.IsUnlocked)
			{
				continue;
			}

			if (!_canUnlockCharacterList.Contains(charId) && CanUnLockCharacter(character.Info.CharId))
            {
                isChanged = true;
                _canUnlockCharacterList.Add(character.Info.CharId);
            }
        }

        if (isChanged && OnCanUnlockCharactersChangedEvent != null)
        {
            OnCanUnlockCharactersChangedEvent(_canUnlockCharacterList);
        }
    }

	private void OnCharacterStageUp(Character character)
	{
		// Only removes. A character that still meets the requirements at its new stage stays
		// listed without an event.
		bool isCanStageUp = IsCharacterMeetAdvanceRequirement(character) == CharacterStageUpResult.Success;
		if (!isCanStageUp)
		{
			_canStageUpCharacterList.Remove(character.Info.CharId);
			
			if (OnCanStageUpCharacterChangedEvent != null)
			{
				OnCanStageUpCharacterChangedEvent(_canStageUpCharacterList);
			}
		}
	}

    private void UpdateCanStageUpStatus()
    {
        // Reconciles the list with the current requirements in both directions and raises a single
        // event when anything was added or removed.
        bool isChanged = false;
        for (int i = 0; i < _characterList.Count; i++)
        {
            Character character = _characterList[i];
            int charId = character.Info.CharId;

            bool isCanStageUp      = IsCharacterMeetAdvanceRequirement(character) == CharacterStageUpResult.Success;
            bool isInCanStageUpList = _canStageUpCharacterList.Contains(charId);

            if (isCanStageUp && !isInCanStageUpList)
            {
                isChanged = true;
                _canStageUpCharacterList.Add(charId);
            }

            else if (!isCanStageUp && isInCanStageUpList)
            {
                isChanged = true;
                _canStageUpCharacterList.Remove(charId);
            }
        }

        if (isChanged && OnCanStageUpCharacterChangedEvent != null)
        {
            OnCanStageUpCharacterChangedEvent(_canStageUpCharacterList);
        }
    }

    public bool IsMeetFriendshipRequirement(FriendshipRankNeed need)
    {
        if (need == null)
        {
            return false;
        }
        Character c = FindCharacterById(need.charId);
        // Fails for an unknown or locked character, or when its StageLevel is below the needed
        // level. Example: need level 3 with StageLevel 2 gives false.
        if (c == null || !c.IsUnlocked || c.Info.StageLevel < need.level)
        {
            return false;
        }

        return true;
    }

	public CharacterAttributes PreStageUpAttributes
	{
		get { return _preStageUpAttributes; }
	}

	/// <summary>
	/// Gets the friend ship cache list.
	/// </summary>
	/// <value>The friend ship cache list.</value>
    private List<int> FriendShipCacheList
    {
        get
        {
            // Reads PlayerId through the GameManager's MainPlayer. A player id with no entry gets
            // a new empty list registered in _friendShipCache, so later additions are included by
            // Save.
            if(_friendShipCacheList == null)
            {
                long id = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
                if (!_friendShipCache.TryGetValue(id, out _friendShipCacheList))
                {
                    _friendShipCacheList = new List<int>();

                    _friendShipCache.Add(id, _friendShipCacheList);
                }
            }
            return _friendShipCacheList;
        }
    }

    private void LoadLocalCache()
    {
        string cacheStr = ResourceManager.LoadTextFile("Cache/FriendShipCache", ".txt");
        // A missing or empty file starts an empty map; otherwise the text is parsed as JSON into
        // the player-id-to-ids map.
        if (string.IsNullOrEmpty(cacheStr))
        {
            _friendShipCache = new Dictionary<long, List<int>>();
        }
        else
        {
            _friendShipCache = JsonConvert.DeserializeObject<Dictionary<long, List<int>>>(cacheStr);
        }
    }

	public int GetCurrency(CurrencyType currencyType)
	{
		// Types without a case return 0 and, in debug builds, log a warning.
		switch (currencyType)
		{
			case CurrencyType.Gold:
				return _playerInfo.Gold;

			case CurrencyType.Soul:
				return _playerInfo.Soul;

			case CurrencyType.ArenaPoint:
				return _playerInfo.ArenaPoint;

			case CurrencyType.GangContributePoint:
				return _playerInfo.GangContribution;

			case CurrencyType.SoulTrialPoint:
				return _playerInfo.TrialPoint;

			case CurrencyType.RankPoint:
				return _playerInfo.RankPoint;

			case CurrencyType.WorldBossPoint:
				return _playerInfo.WorldBossScore;

			default:
				if(Global.DEBUG)
				{
					Debug.LogWarning("Unsupported currency type: " + currencyType);
				}
				return 0;
		}
	}

	public int GetAllCharactersStage()
	{
		// Sums Stage over unlocked characters only.
		int stage = 0;
		for(int i = 0; i < _characterList.Count; ++ i)
		{
			Character character = _characterList[i];
			if(character.IsUnlocked)
			{
				stage += character.Stage;
			}
		}
		return stage;
	}

    public int GetTotalStar() { 
        // Sums GrowthLevel over the unlocked characters in the GameManager's MainPlayer roster.
        int total = 0;
        foreach (var c in Singleton<GameManager>.Instance.MainPlayer.CharacterList) { 
            if(!c.IsUnlocked) continue;
            total += c.GrowthLevel;
        }
        return total;
    }
}
