/*
 * Tracks the main player's soul abilities for each character, the shared skill-point count with
 * its recovery countdown, and which abilities can be upgraded right now. The constructor
 * subscribes to network responses and to player, mission and equipment events. When the character
 * list arrives, a dictionary keyed by a combined character-and-ability id is filled and each
 * ability's buff or passive-skill effect is applied. Server responses for activation, single
 * upgrade and upgrade-all change the stored SoulAbilityInfo objects and reapply effects. They then
 * go through SoulAbilityInfoChange, which recomputes the upgradable set and raises
 * OnSoulAbilityChangeEvent. The public request and buy methods check locally and send messages,
 * and their results arrive later through the handlers; Destroy detaches every subscription and
 * cancels the recovery timer.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Outcome of CanUpgradeSoulAbility and UpAllSoulAbility; UpAllSoulAbility also returns
/// WeaponNotEnough when nothing is upgradable and SkillPointNotEngough when soul is short.
/// </summary>
public enum UpgradeSoulAbilityResult
{
    WeaponNotEnough = 0,
    GoldNotEnough,
    SkillPointNotEngough,
    NotActive,
    None,
    NoPriviligeCard,
    Success,
    /// <summary>
    /// Alias with the same underlying value as Success, so comparing against either name gives the
    /// same result.
    /// </summary>
    Successful = Success
}
/// <summary>
/// Outcome of CanBuySkillPoint, also returned by BuySkillPoint.
/// </summary>
public enum BuySkillPointResult
{
    ExceedMaxSkillPoint = 0,
    NoEnoughSoul,
    Success,
    Successful = Success
}

public class SoulAbilityMgr : GameSystem
{
    public event Callback OnSkillPointChangeEvent;

    /// <summary>
    /// Arguments are character id, soul ability id and the kind of change; the ability id is -1
    /// when an equipment change affects every ability of a character.
    /// </summary>
    public event Callback<int, int, SoulAbilityChange> OnSoulAbilityChangeEvent;

    /// <summary>
    /// Raised after OnCharacterListReceived has rebuilt the dictionary, applied effects and
    /// recomputed the upgradable set.
    /// </summary>
    public event Callback SoulAbilityInitFinishEvent;

    /// <summary>
    /// Raised only when at least one entry was added to or removed from the upgradable list during
    /// a recheck.
    /// </summary>
    public event Callback OnCanUpgradeStateChangedEvent;

    /// <summary>
    /// Raised on every recovery timer tick so a countdown display can read RefreshSkillPointCD.
    /// </summary>
    public event Callback OnSkillPointTimeChangeEvent;
	
	/// <summary>
	/// Once set to true it stays true until OnStart resets it, because OnLeveRecordChanged returns
	/// early while it is open.
	/// </summary>
	bool _isSoulAbilityOpen;
    int _skillPoint;
    /// <summary>
    /// Absolute SystemTime at which the next skill point is due; the remaining CD is recomputed
    /// from it on each tick.
    /// </summary>
    float _refreshSkillPointTime;
    float _refreshSkillPointCD;

    /// <summary>
    /// Keyed by GetUnifiedSoulAbilityId (character id in the high bits, ability id in the low 16
    /// bits), so the same ability id can exist once per character.
    /// </summary>
    Dictionary<int, SoulAbilityInfo> _soulAbilityInfoDic = new Dictionary<int, SoulAbilityInfo>();
    /// <summary>
    /// Holds unified ids, not plain ability ids; CheckSoulAbilityUpdgradeStatus adds and removes
    /// entries as conditions change, and OnLogin clears it.
    /// </summary>
    List<int> _canUpgradeSoulAbilityList = new List<int>();
    /// <summary>
    /// Non-null only while a recovery countdown is running; it is cancelled and nulled before a
    /// replacement is created so that two countdowns never tick together.
    /// </summary>
    TimerEvent _skillPointTimer = null;
	
	public int SkillPoint
    {
        get
        {
            return _skillPoint;
        }
        // The private setter recomputes the upgradable set before notifying listeners, because the
        // skill-point check in CanUpgradeSoulAbility depends on this value.
        private set
        {
            _skillPoint = value;
            CheckSoulAbilityUpdgradeStatus();
            if (OnSkillPointChangeEvent != null)
            {
                OnSkillPointChangeEvent();
            }
        }
    }

    public float RefreshSkillPointCD
    {
        get
        {
            return _refreshSkillPointCD;
        }
    }

    public List<int> CanUpgradeSoulAbilityList
    {
        get { return _canUpgradeSoulAbilityList; }
    }
	
	public bool IsSoulAbilityOpen
    {
        get { return _isSoulAbilityOpen; }
    }
	
    /// <summary>
    /// Only subscribes; the dictionary stays empty until the character list event fires.
    /// </summary>
    public SoulAbilityMgr()
    {
        Protocol protocol = UnityNetWork.Instance.Protocol;
        protocol.OnResSoulAbilityActivateMessage += ResSoulAbilityActivateMsg;
        protocol.OnResSoulAbilityUpgradeMessage += ResSoulAbilityUpgradeMsg;
        protocol.OnResPlayerSkillPointRecoverMessage += ResSkillPointRecoverMsg;
        protocol.OnResSkillPointCountMessage += ResSkillPointCount;
        protocol.OnResAllSoulAbilityUpgradeMessage += ResAllSoulAbilityUpgradeMsg;
        GameManager gameManager = GameManager.Instance;
        gameManager.MainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManager.Mission.OnLevelRecordChangedEvent += OnLeveRecordChanged;
        gameManager.Equipment.OnEquipInfoChangedEvent += OnEquipmentInfoChanged;
    }

    /// <summary>
    /// Unsubscribes the same handlers the constructor added, then stops any running recovery
    /// countdown.
    /// </summary>
    public override void Destroy()
    {        
        // 防止应用程序退出时，GlobalInstanceFunction.RemoveAllManager()晚于UnityNetWork.Destroy()
        UnityNetWork net = UnityNetWork.Instance;
        if (net != null)
        {
            Protocol protocol = UnityNetWork.Instance.Protocol;
            protocol.OnResSoulAbilityActivateMessage -= ResSoulAbilityActivateMsg;
            protocol.OnResSoulAbilityUpgradeMessage -= ResSoulAbilityUpgradeMsg;
            protocol.OnResPlayerSkillPointRecoverMessage -= ResSkillPointRecoverMsg;
            protocol.OnResSkillPointCountMessage -= ResSkillPointCount;
            protocol.OnResAllSoulAbilityUpgradeMessage -= ResAllSoulAbilityUpgradeMsg;            
        }

        // 防止应用程序退出时，非Destroy顺序调用。如：RsetManager
        GameManager gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnCharacterListReceivedEvent -= OnCharacterListReceived;
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.Mission.OnLevelRecordChangedEvent -= OnLeveRecordChanged;
            gameManager.Equipment.OnEquipInfoChangedEvent -= OnEquipmentInfoChanged;
        }

        if (_skillPointTimer != null)
        {
            _skillPointTimer.Cancel();
            _skillPointTimer = null;
        }
    }

    //账号时
    public override void OnLogin(bool isInit)
    {
        // Only the initial login clears the upgradable list; later logins keep it.
        if (!isInit)
        {
            return;
        }
        _canUpgradeSoulAbilityList.Clear();
    }
    //角色时
    public override void OnStart(bool isInit)
    {
        // Resetting the open flag first makes OnLeveRecordChanged evaluate the unlock condition
        // again for the newly started character.
        if (!isInit)
        {
            return;
        }
        _isSoulAbilityOpen = false;
        OnLeveRecordChanged();
    }
	/// <summary>
	/// Compares each dictionary entry's current CanUpgradeSoulAbility result with its membership in
	/// the upgradable list and adds or removes the entry to match. The event fires once at most,
	/// after the whole loop, not once per entry.
	/// </summary>
	private void CheckSoulAbilityUpdgradeStatus()
    {
        bool hasStateChanged = false;
        bool isCanUpgrade = false;
        foreach (KeyValuePair<int, SoulAbilityInfo> kvp in _soulAbilityInfoDic)
        {
            int unifiedSAId = kvp.Key;
            int soulAbilityId = kvp.Value.Id;
            bool oldState = _canUpgradeSoulAbilityList.Contains(unifiedSAId);
			// Recovers the character id from the high 16 bits of the key, because the dictionary
			// value holds only the ability id.
			int charId = GetCharIdByUnifiedSoulAbilityId(unifiedSAId);
            isCanUpgrade = CanUpgradeSoulAbility(charId, soulAbilityId) == UpgradeSoulAbilityResult.Success;
            if (oldState && !isCanUpgrade)
            {
                _canUpgradeSoulAbilityList.Remove(unifiedSAId);
                hasStateChanged = true;
            }
            else if (!oldState && isCanUpgrade)
            {
                _canUpgradeSoulAbilityList.Add(unifiedSAId);
                hasStateChanged = true;
            }
        }
        if (hasStateChanged && OnCanUpgradeStateChangedEvent != null)
        {
            OnCanUpgradeStateChangedEvent();
        }
    }
	
	/// <summary>
	/// Counts how many of one character's abilities are in the upgradable list; a missing or locked
	/// character counts as zero.
	/// </summary>
	int GetCharacterCanUpgradeSoulAbilityCount(int charId)
	{
		MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        Character character = mainPlayer.FindCharacterById(charId);
		if(character == null || !character.IsUnlocked)
		{
			return 0;
		}
        int count = 0;
        List<SoulAbilityInfo> soulAbilityList = character.SoulAbilityList;
        for (int i = 0; i < soulAbilityList.Count; ++i)
        {
            // Builds the key from character.Info.CharId rather than the charId argument, so it
            // matches the keys used when the dictionary was filled.
            int unifiedSoulAbilityId = GetUnifiedSoulAbilityId(character.Info.CharId, soulAbilityList[i].Id);
            if (!_canUpgradeSoulAbilityList.Contains(unifiedSoulAbilityId))
            {
                continue;
            }
            ++count;
		}
		return count;
	}
	
	public bool IsCharacterHasCanUpgradeSoulAbility(int charId)
	{
		// An empty upgradable list answers false without looking up the character.
		if (CanUpgradeSoulAbilityList.Count == 0)
        {
            return false;
        }
		return GetCharacterCanUpgradeSoulAbilityCount(charId) > 0;
	}
	
	/// <summary>
	/// Like IsCharacterHasCanUpgradeSoulAbility, but only looks at abilities whose effect is a buff
	/// flagged global, and stops at the first match.
	/// </summary>
	public bool IsCharacterHasCanUpgradeGlobalSoulAbility(int charId)
	{
		if (CanUpgradeSoulAbilityList.Count == 0)
        {
            return false;
        }
		
		MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        Character character = mainPlayer.FindCharacterById(charId);
		if(character == null || !character.IsUnlocked)
		{
			return false;
		}
        List<SoulAbilityInfo> soulAbilityList = character.SoulAbilityList;
        for (int i = 0; i < soulAbilityList.Count; ++i)
        {
			int soulAbilityId = soulAbilityList[i].Id;
			if (!IsGlobalSoulAbility(soulAbilityId))
            {
                continue;
            }	
			int unifiedSoulAbility = GetUnifiedSoulAbilityId(charId, soulAbilityId);
            if (_canUpgradeSoulAbilityList.Contains(unifiedSoulAbility))
            {
                return true;
            }
		}
		return false;
	}
	
	/// <summary>
	/// True when some character other than the given one has an upgradable ability: the total list
	/// size is larger than the given character's share. For example, 5 entries with 2 belonging to
	/// the current character gives 5 &gt; 2, which is true.
	/// </summary>
	public bool IsOtherCharacterCanUpgradeSoulAbility(int curCharacterId)
	{
		if (CanUpgradeSoulAbilityList.Count == 0)
        {
            return false;
        }
		
		int characterCanUpgradeSoulAbilityCount = GetCharacterCanUpgradeSoulAbilityCount(curCharacterId);
		return CanUpgradeSoulAbilityList.Count > characterCanUpgradeSoulAbilityCount;
    }

    //事件响应
    private void OnCharacterListReceived()
    {
        // Rebuilds from scratch on each character list; Dictionary.Add throws if two abilities
        // produce the same unified id.
        _soulAbilityInfoDic.Clear();
        List<Character> characterList = GameManager.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < characterList.Count; i++)
        {
            int charId = characterList[i].Info.CharId;
            List<SoulAbilityInfo> soulAbilityInfos = characterList[i].SoulAbilityList;
            for (int j = 0; j < soulAbilityInfos.Count; j++)
            {
                SoulAbilityInfo soulAbilityInfo = soulAbilityInfos[j];
                _soulAbilityInfoDic.Add(GetUnifiedSoulAbilityId(charId, soulAbilityInfo.Id), soulAbilityInfo);
                // Effects are applied while the dictionary is being filled, so each listed
                // ability's buff or passive skill is registered at its stored level.
                AddSoulAbilityEffect(charId, soulAbilityInfo);
            }
        }
        // Runs once after all entries exist, so the upgradable list reflects every character
        // before SoulAbilityInitFinishEvent fires.
        CheckSoulAbilityUpdgradeStatus();

        if (SoulAbilityInitFinishEvent != null)
        {
            SoulAbilityInitFinishEvent();
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Of the player attributes, only gold feeds into the upgrade check (the cost test), so
        // other attribute changes are ignored.
        if (type != PlayerAttributeType.Gold)
        {
            return;
        }
        CheckSoulAbilityUpdgradeStatus();
    }

    private void OnEquipmentInfoChanged(int characterId, Equipment equip, EquipmentAttributeType type)
    {
        // Breach and level changes can alter EquipmentList[0].Level, which sets the weapon-level
        // requirement in CanUpgradeSoulAbility, so the whole set is rechecked and listeners get
        // LimitChange with ability id -1.
        if (type == EquipmentAttributeType.Breach || type == EquipmentAttributeType.Level)
        {
            SoulAbilityInfoChange(characterId, -1, SoulAbilityChange.LimitChange);
        }
    }

    //刷新技能点
    private void ResSkillPointCount(Message msg)
    {
        ResSkillPointCountMessage message = msg as ResSkillPointCountMessage;
        // Going through the property setter also refreshes the upgradable set and raises
        // OnSkillPointChangeEvent.
        SkillPoint = message.SkillPoint;
    }
    //技能点恢复
    private void ResSkillPointRecoverMsg(Message msg)
    {
        ResPlayerSkillPointRecoverMessage message = msg as ResPlayerSkillPointRecoverMessage;
        _refreshSkillPointCD = message.CdTime;
        // Stores an absolute due time so each tick can compute the remaining time from the system
        // clock instead of counting ticks.
        _refreshSkillPointTime = _refreshSkillPointCD + TimeManager.Instance.SystemTime;        
        if (_skillPointTimer != null)
        {
            _skillPointTimer.Cancel();
            _skillPointTimer = null;
        }
        // Recovery settings come from the config entry with id 1.
        SoulAbilitySetting soulAbilitySettingConfig = ConfigManager.Instance.SoulAbilitySetting.GetConfigById(1);
        // A countdown runs only while the server-reported points are below the recovery cap; at or
        // above the cap no timer is created and the previous one has already been cancelled.
        if (message.SkillPoint < soulAbilitySettingConfig.RecoverMaxSkillpoint)
        {
            _skillPointTimer = TimerEventMgr.Instance.Add(0.0f, UpdateSkillPointRefreshTime, 0, 1.0f, TimeType.Unscaled);
        }
        // Set last so that listeners of OnSkillPointChangeEvent already see the new CD value.
        SkillPoint = message.SkillPoint;
    }

    private void UpdateSkillPointRefreshTime()
    {
        // Clamped at zero so the display never shows a negative countdown and the equality test
        // below can trigger. For example, if the due time is 100.0 and SystemTime is 100.4, the
        // result is 0 rather than -0.4.
        _refreshSkillPointCD = Mathf.Max(0.0f, _refreshSkillPointTime - TimeManager.Instance.SystemTime);
        if (_refreshSkillPointCD == 0.0f)
        {
            // When the countdown ends the timer is dropped and a recovery request is sent; the
            // server's ResSkillPointRecoverMsg reply supplies the new count and starts the next
            // countdown if needed.
            _skillPointTimer.Cancel();
            _skillPointTimer = null;
            AutoReqSkillPointMsg();
        }
        if (OnSkillPointTimeChangeEvent != null)
        {
            OnSkillPointTimeChangeEvent();
        }
    }

    private void AutoReqSkillPointMsg()
    {
        ReqPlayerSkillPointRecoverMessage message = new ReqPlayerSkillPointRecoverMessage();
        UnityNetWork.Instance.SendMessage(message, false);
    }

    //激活技能
    void ResSoulAbilityActivateMsg(Message msg)
    {
        ResSoulAbilityActivateMessage message = msg as ResSoulAbilityActivateMessage;
        // A nonzero Msg means failure; nothing local changes, and the warning is logged only in
        // debug builds.
        if (message.Msg != 0)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to activate soul ability, character: {0}, soulability: {1}.",
                    message.CharacterId, message.SoulabilityId));    
            }            
            return;
        }
        Character character = GameManager.Instance.MainPlayer.GetCharacterById(message.CharacterId);
        if(character == null)
        {
            return;
        }
        SoulAbilityInfo soulAbilityInfo = FindSoulAbilityInfo(message.CharacterId, message.SoulabilityId);
        // A first activation creates a level-1 entry and adds the same object to both the
        // character's ability list and the dictionary, so later level changes through either
        // reference agree.
        if (soulAbilityInfo == null)
        {
            soulAbilityInfo = new SoulAbilityInfo();
            soulAbilityInfo.Id = message.SoulabilityId;
            soulAbilityInfo.SoulAbilityLevel = 1;
            List<SoulAbilityInfo> soulAbilityInfos = character.Info.GetSoulAbilityInfos();
            soulAbilityInfos.Add(soulAbilityInfo);
            _soulAbilityInfoDic.Add(GetUnifiedSoulAbilityId(message.CharacterId, message.SoulabilityId), soulAbilityInfo);
        }
        // The effect is applied even if the entry already existed.
        AddSoulAbilityEffect(character.Info.CharId, soulAbilityInfo);
        SoulAbilityInfoChange(message.CharacterId, message.SoulabilityId, SoulAbilityChange.Active);
    }

    void ResSoulAbilityUpgradeMsg(Message msg)
    {
        ResSoulAbilityUpgradeMessage message = msg as ResSoulAbilityUpgradeMessage;
        if (message.Msg != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Character {0} SoulAbility {1} Upgrade failed errorId {2}.",
                    message.CharacterId, message.SoulabilityId, message.Msg));
            }            
            return;
        }
		
		int unifiedSoulAbilityId = GetUnifiedSoulAbilityId(message.CharacterId, message.SoulabilityId);
        SoulAbilityInfo soulAbilityInfo = null;
        // The server confirms one level step, so the local level is incremented by one; buff or
        // passive level is then synced before listeners are notified.
        if (_soulAbilityInfoDic.TryGetValue(unifiedSoulAbilityId, out soulAbilityInfo))
        {
            ++soulAbilityInfo.SoulAbilityLevel;            
            SoulAbilityEffectLevelUp(soulAbilityInfo);
            SoulAbilityInfoChange(message.CharacterId, message.SoulabilityId, SoulAbilityChange.LevelUp);
        }
        else if (Global.DEBUG)
        {
            Debug.LogError("SoulAbility upgrade error!");
        }
    }

    void ResAllSoulAbilityUpgradeMsg(Message message)
    {
        ResAllSoulAbilityUpgradeMessage resMessage = message as ResAllSoulAbilityUpgradeMessage;
        // This response reports success as Result == 1, unlike the single-ability responses, which
        // use Msg == 0.
        if (resMessage.Result != 1)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("upgrade all soulability failed: " + resMessage.Result);
            }            
            return;
        }
        List<CharacterSoulAbilityInfo> list = resMessage.GetCharacterSoulAbilityInfoList();
        for (int i = 0; i < list.Count; i++)
        {
            CharacterSoulAbilityInfo info = list[i];
            List<SoulAbilityInfo> soulAbilityInfoList = info.GetSoulAbilityInfoList();
            for (int j = 0; j < soulAbilityInfoList.Count; j++)
            {
                // Each entry carries the absolute new level from the server, not a step count.
                UpgradeSoulAbility(info.CharacterId, soulAbilityInfoList[j].Id, soulAbilityInfoList[j].SoulAbilityLevel);
            }
        }
    }

    /// <summary>
    /// Assigns an absolute level instead of incrementing. GetSoulAbilityInfo returns null for an
    /// unknown pair, so the pair must already be in the dictionary.
    /// </summary>
    private void UpgradeSoulAbility(int charId, int soulAbilityId, int level)
    {
        SoulAbilityInfo soulAbilityInfo = GetSoulAbilityInfo(charId, soulAbilityId);
        soulAbilityInfo.SoulAbilityLevel = level;
        SoulAbilityEffectLevelUp(soulAbilityInfo);
        SoulAbilityInfoChange(charId, soulAbilityId, SoulAbilityChange.LevelUp);
    }

    /// <summary>
    /// Sends the request without a local check; callers can use CanUpgradeSoulAbility first, and
    /// the outcome arrives in ResSoulAbilityUpgradeMsg.
    /// </summary>
    public void ReqUpgradeSoulAbility(int charId, int soulAbilityId)
    {
        ReqSoulAbilityUpgradeMessage reqMsg = new ReqSoulAbilityUpgradeMessage();
        reqMsg.CharacterId = charId;
        reqMsg.SoulabilityId = soulAbilityId;
        UnityNetWork.Instance.SendMessage(reqMsg, false);
    }

    public void ReqUpAllSoulablity()
    {
        ReqAllSoulAbilityUpgradeMessage reqMsg = new ReqAllSoulAbilityUpgradeMessage();
        UnityNetWork.Instance.SendMessage(reqMsg, false);
    }

    /// <summary>
    /// Sends unconditionally; BuySkillPoint is the path that runs CanBuySkillPoint first.
    /// </summary>
    public void ReqBuySkillPoint()
    {
        ReqBuySkillPointMessage reqMsg = new ReqBuySkillPointMessage();
        UnityNetWork.Instance.SendMessage(reqMsg, false);
    }

    //本地
    private void SoulAbilityInfoChange(int charId, int soulAbilityId, SoulAbilityChange type)
    {
        CheckSoulAbilityUpdgradeStatus();
        if (OnSoulAbilityChangeEvent != null)
        {
            OnSoulAbilityChangeEvent(charId, soulAbilityId, type);
        }        
    }

    private void AddSoulAbilityEffect(int charId, SoulAbilityInfo soulInfo)
    {
        if(soulInfo == null)
        {
            return;
        }
        SoulAbilityConfig soulConfig = ConfigManager.Instance.SoulAbility.GetConfigById(soulInfo.Id);
        if(soulConfig == null)
        {
            return;
        }
        // EffectType 1 registers a buff for the character; any other value registers a passive
        // skill, both at the stored ability level.
        if(soulConfig.EffectType == 1)
        {
            GameManager.Instance.BuffMgr.AddBuff(soulConfig.EffectId, soulInfo.SoulAbilityLevel, 0f, charId);
        }
        else
        {
            GameManager.Instance.SkillMgr.AddPassiveSkill(soulConfig.EffectId, soulInfo.SoulAbilityLevel, charId);
        }
    }

    /// <summary>
    /// Same EffectType split as AddSoulAbilityEffect, but raises the level of an effect that
    /// already exists. No character id is passed here.
    /// </summary>
    void SoulAbilityEffectLevelUp(SoulAbilityInfo soulInfo)
    {
        SoulAbilityConfig soulConfig = ConfigManager.Instance.SoulAbility.GetConfigById(soulInfo.Id);
        if(soulConfig == null)
        {
            return;
        }
        if (soulConfig.EffectType == 1)
        {
            GameManager.Instance.BuffMgr.BuffLevelUp(soulConfig.EffectId, soulInfo.SoulAbilityLevel);
        }
        else
        {
            GameManager.Instance.SkillMgr.PassiveLevelUp(soulConfig.EffectId, soulInfo.SoulAbilityLevel);
        }
    }

    //是否可以提升技能
    public UpgradeSoulAbilityResult CanUpgradeSoulAbility(int charId, int soulAbilityId)
    {
        Character character = GameManager.Instance.MainPlayer.GetCharacterById(charId);
        if (character == null)
        {
            return UpgradeSoulAbilityResult.NotActive;
        }
        SoulAbilityConfig soulAbilityConfig = ConfigManager.Instance.SoulAbility.GetConfigById(soulAbilityId);
        if (soulAbilityConfig == null)
        {
            return UpgradeSoulAbilityResult.None;
        }

        SoulAbilityInfo soulAbilityInfo = FindSoulAbilityInfo(charId, soulAbilityId);
        if (soulAbilityInfo == null)
        {
            return UpgradeSoulAbilityResult.NotActive;
        }
        int maxLevel = soulAbilityInfo.SoulAbilityLevel;
        // Required weapon level: when the config MaxLevel is 1 it is the current level + 1;
        // otherwise it is current level × MaxLevel. For example, level 3 with MaxLevel 5 needs
        // weapon level 15, and level 3 with MaxLevel 1 needs 4.
        maxLevel = soulAbilityConfig.MaxLevel == 1 ? (maxLevel + 1) : maxLevel * soulAbilityConfig.MaxLevel;
        // The weapon is taken to be the first entry of the character's equipment list.
        if (character.EquipmentList == null || maxLevel > character.EquipmentList[0].Level)
        {
            return UpgradeSoulAbilityResult.WeaponNotEnough;
        }
        // Gold cost grows with the current level. For example, Cost 100 at level 3 needs 300 gold.
        int cost = soulAbilityConfig.Cost * soulAbilityInfo.SoulAbilityLevel;
        if (cost > GameManager.Instance.MainPlayer.PlayerInfo.Gold)
        {
            return UpgradeSoulAbilityResult.GoldNotEnough;
        }
        // Only the skill point count is compared; no points are taken here.
        if (_skillPoint < soulAbilityConfig.NeedSkillpoint)
        {
            return UpgradeSoulAbilityResult.SkillPointNotEngough;
        }
        return UpgradeSoulAbilityResult.Success;
    }

    /// <summary>
    /// Returns null when the pair is unknown, like FindSoulAbilityInfo, but also logs a warning in
    /// debug builds; use FindSoulAbilityInfo where absence is expected.
    /// </summary>
    public SoulAbilityInfo GetSoulAbilityInfo(int charId, int soulAbilityId)
    {
        SoulAbilityInfo soulAbilityInfo = null;
        if (!_soulAbilityInfoDic.TryGetValue(GetUnifiedSoulAbilityId(charId, soulAbilityId), out soulAbilityInfo))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid soul ability, charId {0}, soulAbilityId {1}.", charId, soulAbilityId));
            }
        }
        return soulAbilityInfo;
    }

    public SoulAbilityInfo FindSoulAbilityInfo(int charId, int soulAbilityId)
    {
        SoulAbilityInfo soulAbilityInfo = null;
        _soulAbilityInfoDic.TryGetValue(GetUnifiedSoulAbilityId(charId, soulAbilityId), out soulAbilityInfo);
        return soulAbilityInfo;
    }

    private void OnLeveRecordChanged()
    {
        if (_isSoulAbilityOpen)
        {
            return;
        }
        CharacterSetting characterSetting = ConfigManager.Instance.CharacterSetting.GetConfigById(1);
        GameManager gameManager = GameManager.Instance;
        // Opens when the last cleared normal-difficulty level id reaches the configured threshold,
        // and then tells the system-unlock manager.
        _isSoulAbilityOpen = gameManager.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal) >= characterSetting.SoulAbilityNeedLevel;
        if (_isSoulAbilityOpen)
        {
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SoulAbility, true, 0);
        }
    }

    public BuySkillPointResult CanBuySkillPoint()
    {
        SoulAbilitySetting settingConfig = ConfigManager.Instance.SoulAbilitySetting.GetConfigById(1);
        // Refuses when points are already at the maximum or one purchase would exceed it. For
        // example, with max 20 and 5 points per purchase, 16 points gives 21 > 20 and is refused,
        // while 15 gives exactly 20 and is allowed.
        if (_skillPoint == settingConfig.MaxSkillpoint || (_skillPoint + settingConfig.RechargeSkillpoint) > settingConfig.MaxSkillpoint)
        {
            return BuySkillPointResult.ExceedMaxSkillPoint;
        }
        int soul = GameManager.Instance.MainPlayer.PlayerInfo.Soul;
        // One purchase costs RechargeSkillpointCost soul.
        if(soul < settingConfig.RechargeSkillpointCost)
        {
            return BuySkillPointResult.NoEnoughSoul;
        }
        return BuySkillPointResult.Success;
    }

    /// <summary>
    /// Sends the purchase request only when the local check passes; the new count arrives later
    /// through a skill-point message.
    /// </summary>
    public BuySkillPointResult BuySkillPoint()
    {
        BuySkillPointResult result = CanBuySkillPoint();
        if(result == BuySkillPointResult.Success)
        {
            ReqBuySkillPoint();
        }
        return result;
    }

    /// <summary>
    /// Reverses GetUnifiedSoulAbilityId by dropping the low 16 bits. For example, 196613 &gt;&gt;
    /// 16 = 3.
    /// </summary>
    private static int GetCharIdByUnifiedSoulAbilityId(int soulAbilityId)
    {
        return (soulAbilityId >> 16);
    }
    
    private static int GetUnifiedSoulAbilityId(int charId, int soulAbilityId)
    {
        // Packs the character id above bit 16. For example, charId 3 and soulAbilityId 5 give 3 ×
        // 65536 + 5 = 196613. Decoding works only for ability ids from 0 to 65535.
        int unifiedSoulAbilityId = (charId << 16) + soulAbilityId;
        return unifiedSoulAbilityId;
    }

    public string GetSoulAbilityDesc(int charId, int soulAbilityId)
    {
        SoulAbilityInfo soulAbilityInfo = FindSoulAbilityInfo(charId, soulAbilityId);
        // An ability that is not active yet is described at level 1.
        int soulLevel = (soulAbilityInfo == null) ? 1 : soulAbilityInfo.SoulAbilityLevel;
        return GetSoulAbilityDesc(charId, soulAbilityId, soulLevel);
    }

    /// <summary>
    /// Buff-type abilities (EffectType 1) describe their buff attributes at the given level; all
    /// others use the passive-skill description.
    /// </summary>
    public static string GetSoulAbilityDesc(int charId, int soulAbilityId, int soulLv)
    {
        SoulAbilityConfig soulAbilityConfig = ConfigManager.Instance.SoulAbility.GetConfigById(soulAbilityId);
        if (soulAbilityConfig == null)
        {
            return string.Empty;
        }
        if (soulAbilityConfig.EffectType == 1)
        {
            SystemBuffConfig systemBuff = ConfigManager.Instance.SystemBuff.GetConfigById(soulAbilityConfig.EffectId);
            return systemBuff.GetBuffAttributeDesc(soulLv, 1f);
        }
        return PassiveSkillManager.Instance.GetPassiveSkillDesc(soulAbilityConfig.EffectId, soulLv);
    }
	
	/// <summary>
	/// Global means the effect is a buff whose SystemBuff config has IsGlobal equal to 1;
	/// passive-skill abilities and unknown ids are never global.
	/// </summary>
	public static bool IsGlobalSoulAbility(int soulAbilityId)
	{
		ConfigManager configManager = ConfigManager.Instance;
		SoulAbilityConfig soulAbility = configManager.SoulAbility.GetConfigById(soulAbilityId);
		if(soulAbility == null)
		{
			return false;
		}
		if(soulAbility.EffectType != 1)
		{
			return false;
		}
		SystemBuffConfig systemBuff = configManager.SystemBuff.GetConfigById(soulAbility.EffectId);
		return systemBuff.IsGlobal == 1 ? true : false;
	}


    /// <summary>
    /// Looks up the ability referenced by the character config's SupportAbilityId; returns null if
    /// either config is missing.
    /// </summary>
    public static SoulAbilityConfig GetCharacterAssistSoulAbility(int charId)
    {
        ConfigManager configManager = ConfigManager.Instance;
        CharacterConfig characterConfig = configManager.Character.GetConfigById(charId);
        if(characterConfig == null)
        {
            return null;
        }
        SoulAbilityConfig soulAbility = configManager.SoulAbility.GetConfigById(characterConfig.SupportAbilityId);
        if(soulAbility == null)
        {
            return null;
        }
        return soulAbility;
    }
	
	public bool CanOneKeyUpAll
    {
        get
        {
            return GameManager.Instance.MonthCardMgr.HasPrivilegeCard;
        }
    }
	
    /// <summary>
    /// Checks in order: privilege card, at least one upgradable ability, gold for the whole batch,
    /// then soul to buy the missing skill points. The request is sent only if all pass, and the
    /// server reply goes to ResAllSoulAbilityUpgradeMsg.
    /// </summary>
    public UpgradeSoulAbilityResult UpAllSoulAbility()
    {
        if (!CanOneKeyUpAll)
        {
            return UpgradeSoulAbilityResult.NoPriviligeCard;
        }
        int needSkillPoint = 0;
        bool isAllMax = true;         
        // Fills needSkillPoint and isAllMax through ref parameters.
        int gold = GetAllSoulAllSoulAbilityUpMoney(ref needSkillPoint, ref isAllMax);
        if (isAllMax)
        {
            return UpgradeSoulAbilityResult.WeaponNotEnough;
        }
        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;        
        if (mainPlayer.PlayerInfo.Gold < gold)
        {
            return UpgradeSoulAbilityResult.GoldNotEnough;
        }
        int soul = GetAllSoulAllSoulAbilityUpSoul(needSkillPoint);
        if (mainPlayer.PlayerInfo.Soul < soul)
        {
            return UpgradeSoulAbilityResult.SkillPointNotEngough;
        }
        ReqUpAllSoulablity();
        return UpgradeSoulAbilityResult.Success;
    }

    /// <summary>
    /// Sums the gold and skill points needed to raise every global ability of unlocked characters
    /// as far as the weapon allows. isAllMax becomes false if any unlocked ability, global or not,
    /// passes the weapon-level test used in CanUpgradeSoulAbility.
    /// </summary>
    public int GetAllSoulAllSoulAbilityUpMoney(ref int needSkillPoint, ref bool isAllMax)
    {
        int gold = 0;
        needSkillPoint = 0;
        isAllMax = true;
        foreach (KeyValuePair<int, SoulAbilityInfo> kvp in _soulAbilityInfoDic)
        {
            int unifiedSAId = kvp.Key;
            SoulAbilityInfo soulAbilityInfo = kvp.Value;
            int soulAbilityId = soulAbilityInfo.Id;
            SoulAbilityConfig sconfig = ConfigManager.Instance.SoulAbility.GetConfigById(soulAbilityId);
            if(sconfig == null)
            {
                continue;
            }
            int charId = GetCharIdByUnifiedSoulAbilityId(unifiedSAId);
            Character character = GameManager.Instance.MainPlayer.GetCharacterById(charId);
            if(character == null || !character.IsUnlocked)
            {
                continue;
            }
            int maxLevel = soulAbilityInfo.SoulAbilityLevel;
            maxLevel = sconfig.MaxLevel == 1 ? (maxLevel + 1) : maxLevel * sconfig.MaxLevel;
            if (character.EquipmentList != null && maxLevel <= character.EquipmentList[0].Level)
            {
                isAllMax = false;
            }
            if(!SoulAbilityMgr.IsGlobalSoulAbility(soulAbilityId))
            {
                continue;
            }
            int weaponLevel = character.EquipmentList[0].Level;
            // The level cap is the weapon level divided by MaxLevel using integer division. For
            // example, weapon level 10 with MaxLevel 3 gives a cap of 3.
            int maxMultiple = weaponLevel / sconfig.MaxLevel;
            // Each step from the current level up to, but not including, the cap costs Cost × that
            // level plus one NeedSkillpoint. For example, level 2 with a cap of 3 adds Cost × 2
            // gold and one NeedSkillpoint.
            for (int i = soulAbilityInfo.SoulAbilityLevel; i < maxMultiple; ++i)
            {
                gold += sconfig.Cost * i;
                needSkillPoint += sconfig.NeedSkillpoint;
            }
        }
        return gold;
    }

    /// <summary>
    /// Simulates repeated purchases from the current point count until the need is met and returns
    /// the total soul. For example, 2 points, a need of 7, 3 points per purchase and a cost of 50
    /// go 2→5→8, which is 100 soul.
    /// </summary>
    public int GetAllSoulAllSoulAbilityUpSoul(int needSkillPoint)
    {
        SoulAbilitySetting settingConfig = ConfigManager.Instance.SoulAbilitySetting.GetConfigById(1);
        int soul = 0;
        int point = _skillPoint;
        while (point < needSkillPoint)
        {
            soul += settingConfig.RechargeSkillpointCost;
            point += settingConfig.RechargeSkillpoint;
        }
        return soul;
    }
}
