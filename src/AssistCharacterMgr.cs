/*
 * Keeps the pools of assistants a player can choose from, own characters with an active support
 * soul ability and guild members' support characters within a level range, and tracks which of
 * them are picked for each battle system. Picking happens on a temporary list bound to the current
 * system: battle preparation copies that system's confirmed list into it, selection edits it, and
 * ConfirmAssistFightCharacter copies it back. Own picks are written to a local JSON cache keyed by
 * player id on Save and restored once the own pool is built after soul abilities finish loading,
 * since cached ids are matched against that pool. Game events from guild, player, soul ability,
 * selection and battle keep pools and selections current, and four events tell listeners about
 * changes. A separate class works out an assist skill's level and bonus from the girls the player
 * has met.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class AssistCharacterMgr : GameSystem
{
	public const int MAX_ASSIST_NUM = 2;
	/// <summary>
	/// All players' cached picks loaded from disk, keyed by player id; rewritten in full on each
	/// Save.
	/// </summary>
	private Dictionary<long, CacheAssistFightCharacter> _assistFightCharacterCacheDic;
	/// <summary>
	/// The current player's entry inside the cache dictionary, so edits to it are saved with the
	/// rest.
	/// </summary>
	private CacheAssistFightCharacter _assistFightCharacterCache;
	/// <summary>
	/// Confirmed picks per battle system, created on demand by ForceGetAssistFightCharacter.
	/// </summary>
	private Dictionary<BattleSystemType, SystemAssistFightCharacter> _assistFightCharacterDic;
	/// <summary>
	/// Working selection for the system being prepared; CurSystemType reads its system type.
	/// </summary>
	private SystemAssistFightCharacter _tempAssistFightCharacter;
	private Dictionary<AssistCharacterGroup, List<AssistCharacter>> _assistCharacterListDic;
	/// <summary>
	/// Set at battle start when the confirmed list holds any guild assistant.
	/// </summary>
	private bool _hasUsedAssistCharacter;

	public event Callback<BattleSystemType> OnAssitFightCharacterChangeEvent;

	public event Callback<AssistCharacterGroup> OnAssitCharacterListChangeEvent;

	public event Callback<BattleSystemType> OnGangAssistFighterRemoveEvent;

	public event Callback<BattleSystemType> OnConfirmAssistFigherCharacterEvent;

	public bool HasUsedAssistChracter
	{
		get { return _hasUsedAssistCharacter; }
	}

	public override void Destroy()
	{
		// Handlers are only detached when the game manager still exists, matching the
		// subscriptions made in Init.
		GameManager gameManager = GameManager.Instance;
		if (gameManager == null)
			return;

		gameManager.SoulAbilityMgr.SoulAbilityInitFinishEvent -= OnUpdateSelfAssistList;
		gameManager.SoulAbilityMgr.OnSoulAbilityChangeEvent -= OnSelfSoulAbilityChange;
		gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChange;
		gameManager.GangMgr.OnSupportCharacterInfoChangedEvent -= OnUpdateGangAssistList;
		gameManager.GangMgr.OnSingleSupportCharacterChangedEvent -= OnUpdateGangMemberAssist;
		gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
		gameManager.GangMgr.OnSelfInfoChangedEvent -= OnGangSelfInfoChange;
		gameManager.MainPlayer.OnCharacterAttributeChangedEvent -= UpdateSelfCharacterAttribute;
        gameManager.Battle.OnBattleStartEvent -= OnBattleStart;
		gameManager.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
        gameManager.BattlePrepareMgr.OnResetPlayerEvent -= OnBattlePrepareResetPlayer;
	}

	public override void Init()
	{
		_assistCharacterListDic = new Dictionary<AssistCharacterGroup, List<AssistCharacter>>();
		_assistFightCharacterDic = new Dictionary<BattleSystemType, SystemAssistFightCharacter>();

		GameManager gameManager = GameManager.Instance;
		gameManager.SoulAbilityMgr.SoulAbilityInitFinishEvent += OnUpdateSelfAssistList;
		gameManager.SoulAbilityMgr.OnSoulAbilityChangeEvent += OnSelfSoulAbilityChange;
		gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChange;
		gameManager.GangMgr.OnSupportCharacterInfoChangedEvent += OnUpdateGangAssistList;
		gameManager.GangMgr.OnSingleSupportCharacterChangedEvent += OnUpdateGangMemberAssist;
		gameManager.GangMgr.OnQuitGangEvent += OnQuitGang;
		gameManager.GangMgr.OnSelfInfoChangedEvent += OnGangSelfInfoChange;
		gameManager.MainPlayer.OnCharacterAttributeChangedEvent += UpdateSelfCharacterAttribute;
        gameManager.Battle.OnBattleStartEvent += OnBattleStart;
		gameManager.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
        gameManager.BattlePrepareMgr.OnResetPlayerEvent += OnBattlePrepareResetPlayer;
		// Starts bound to Mission until battle preparation switches it to another system.
		_tempAssistFightCharacter = new SystemAssistFightCharacter(BattleSystemType.Mission);
		// Only reads the file here; the player's entry is picked out later by
		// InitAssistFightCharacter.
		LoadLocalCache();
	}

	public override void OnLogin(bool isInit)
	{
		if (!isInit)
			return;

		_assistCharacterListDic.Clear();
		// A player with no guild gets no guild event, so the guild tab starts from an empty list.
		_assistCharacterListDic.Add(AssistCharacterGroup.GangCharacter, new List<AssistCharacter>());
		_assistFightCharacterDic.Clear();
		// Dropping the cache pointer makes InitAssistFightCharacter reload the entry for whoever
		// logs in next.
		_assistFightCharacterCache = null;
		_hasUsedAssistCharacter = false;
	}

	public override void OnStart(bool isInit)
	{
		if (!isInit)
			return;
	}

	public override void Save()
	{
		if (_assistFightCharacterCacheDic == null)
			return;

		// Pulls the live selections into the cache before serializing, so the file holds current
		// picks.
		CacheCurAssistFighterCharacter();
		string jsonString = JsonConvert.SerializeObject(_assistFightCharacterCacheDic, Formatting.None);
		ResourceManager.SaveTextFile("Cache/AssistCharacterCache", jsonString, ".txt");
	}

	private void OnBattleStart(bool isSuccess)
	{
		BattleSystemType systemType = GameManager.Instance.BattlePrepareMgr.SystemType;
		// Uses the confirmed list for the system being prepared, not the temporary one.
		var assistFighterList = GetGangAssistFightCharacter(systemType);
		if (assistFighterList.Count > 0)
			_hasUsedAssistCharacter = true;
		else
			_hasUsedAssistCharacter = false;
	}

	/// <summary>
	/// Copies only own characters' ids into the cache; guild picks are never persisted. Does
	/// nothing until InitAssistFightCharacter has attached an entry.
	/// </summary>
	private void CacheCurAssistFighterCharacter()
	{
		if (_assistFightCharacterCache == null)
			return;

		var cache = _assistFightCharacterCache.assistFightCharacterDic;
		cache.Clear();

		long playerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
		foreach (var systemtype in _assistFightCharacterDic.Keys)
		{
			var characterIdList = new List<int>();
			var assistList = _assistFightCharacterDic[systemtype].FighterList;
			for (int i = 0; i < assistList.Count; i++)
			{
				if (assistList[i].PlayerId == playerId)
					characterIdList.Add(assistList[i].CharacterId);
			}
			cache.Add(systemtype, characterIdList);
		}
	}

	private void LoadLocalCache()
	{
		string jsonString = ResourceManager.LoadTextFile("Cache/AssistCharacterCache", ".txt");
		if (string.IsNullOrEmpty(jsonString))
			_assistFightCharacterCacheDic = new Dictionary<long, CacheAssistFightCharacter>();
		else
			_assistFightCharacterCacheDic = JsonConvert.DeserializeObject<Dictionary<long, CacheAssistFightCharacter>>(jsonString);
	}

	#region SelfAssistCharacter
	/// <summary>
	/// Rebuilds the own pool from unlocked characters that have their configured support soul
	/// ability, then restores cached picks and notifies listeners.
	/// </summary>
	private void OnUpdateSelfAssistList()
	{
		List<AssistCharacter> assistList = null;
		if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.SelfCharacter, out assistList))
		{
			assistList = new List<AssistCharacter>();
			_assistCharacterListDic.Add(AssistCharacterGroup.SelfCharacter, assistList);
		}
		assistList.Clear();

		GameManager gameManager = GameManager.Instance;
		List<Character> characterList = gameManager.MainPlayer.CharacterList;
		for (int i = 0; i < characterList.Count; i++)
		{
			Character character = characterList[i];
			if (character.IsUnlocked == false)
				continue;

			CharacterConfig charConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(character.Info.CharId);
			if (gameManager.SoulAbilityMgr.FindSoulAbilityInfo(character.Info.CharId, charConfig.SupportAbilityId) != null)
				assistList.Add(new SelfAssistCharacter(character.Info.CharId));
		}

		InitAssistFightCharacter();
		OnAssistCharacterListChange(AssistCharacterGroup.SelfCharacter);
	}

	/// <summary>
	/// Runs once per player: it returns early when the cache entry already belongs to this player.
	/// A player without a saved entry gets a fresh empty one, and nothing is restored.
	/// </summary>
	private void InitAssistFightCharacter()
	{
		long playerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
		if (_assistFightCharacterCache != null && _assistFightCharacterCache.playerId == playerId)
			return;

		if (!_assistFightCharacterCacheDic.TryGetValue(playerId, out _assistFightCharacterCache))
		{
			_assistFightCharacterCache = new CacheAssistFightCharacter();
			_assistFightCharacterCache.playerId = playerId;
			_assistFightCharacterCacheDic.Add(playerId, _assistFightCharacterCache);
			return;
		}

		List<AssistCharacter> assistList = null;
		if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.SelfCharacter, out assistList))
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning("SelfAssistCharacterlist not exist");
			}
			return;
		}

		var cache = _assistFightCharacterCache.assistFightCharacterDic;
		// For each cached system, ids are matched against the own pool; ids with no matching own
		// assistant are silently dropped, and AddCharacter's cap of two still applies.
		foreach (var systemType in cache.Keys)
		{
			SystemAssistFightCharacter assistSysFight = ForceGetAssistFightCharacter(systemType);
			assistSysFight.ClearFighterList();

			var characterIdList = cache[systemType];
			for (int i = 0; i < characterIdList.Count; i++)    // 找到相应的协助角色
			{
				for (int j = 0; j < assistList.Count; j++)
				{
					if (assistList[j].CharacterId == characterIdList[i])
						assistSysFight.AddCharacter(assistList[j]);
				}
			}
		}
		// 排序
		SortAssistCharacterList(false);
	}

	private void OnSelfSoulAbilityChange(int characterId, int soulAbilityId, SoulAbilityChange type)
	{
		// Only newly activated abilities can add an assistant; other change types are ignored.
		if (type != SoulAbilityChange.Active)
			return;

		List<AssistCharacter> assistList = null;
		if (_assistCharacterListDic.TryGetValue(AssistCharacterGroup.SelfCharacter, out assistList))
		{
			// 已存在
			for (int i = 0; i < assistList.Count; i++)
			{
				if (assistList[i].CharacterId == characterId)
					return;
			}
		}

		// The list may be missing if this event arrives before the full rebuild in
		// OnUpdateSelfAssistList.
		if (assistList == null)
		{
			assistList = new List<AssistCharacter>();
			_assistCharacterListDic.Add(AssistCharacterGroup.SelfCharacter, assistList);
		}

		CharacterConfig charConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
		if (GameManager.Instance.SoulAbilityMgr.GetSoulAbilityInfo(characterId, charConfig.SupportAbilityId) != null)
			assistList.Add(new SelfAssistCharacter(characterId));

		OnAssistCharacterListChange(AssistCharacterGroup.SelfCharacter);
	}

	/// <summary>
	/// Refreshes the scaled stats of the matching own assistant; listeners are notified whenever
	/// the own list exists, even if no entry matched.
	/// </summary>
	private void UpdateSelfCharacterAttribute(Character character, int changeType)
	{
		List<AssistCharacter> assistList = null;
		if (_assistCharacterListDic.TryGetValue(AssistCharacterGroup.SelfCharacter, out assistList))
		{
			for (int i = 0; i < assistList.Count; i++)
			{
				if (assistList[i].CharacterId == character.Info.CharId)
					assistList[i].UpdateAttribute();
			}
			OnAssistCharacterListChange(AssistCharacterGroup.SelfCharacter);
		}
	}
	#endregion

	#region GangAssistCharacter
	/// <summary>
	/// Rebuilds the guild pool, then drops guild picks from the confirmed list of the current
	/// system if the guild state no longer allows them.
	/// </summary>
	private void OnGangSelfInfoChange()
	{
		OnUpdateGangAssistList();

		SystemAssistFightCharacter fighter = GetAssistFightCharacter(CurSystemType);
		if (fighter != null && fighter.FilterGangAssistFightCharacter())
			OnAssistFightCharacterChange(CurSystemType);
	}

	private void OnQuitGang(long gangId)
	{
		List<AssistCharacter> assistList = null;
		if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.GangCharacter, out assistList))
			return;
		
		// Clearing the existing list object keeps references held elsewhere pointing at the
		// now-empty pool.
		assistList.Clear();
		OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);

		SystemAssistFightCharacter fighter = GetAssistFightCharacter(CurSystemType);
		if (fighter != null && fighter.FilterGangAssistFightCharacter())
			OnAssistFightCharacterChange(CurSystemType);
	}

	private void OnPlayerAttributeChange(PlayerAttributeType type, int value)
	{
		// Only a level change matters, because the level bound on guild assistants depends on it.
		if (type != PlayerAttributeType.Level)
			return;

		if (!GameManager.Instance.GangMgr.HasGang)
			return;

		OnUpdateGangAssistList();
	}

	/// <summary>
	/// Rebuilds the guild pool from the guild manager's support list.
	/// </summary>
	private void OnUpdateGangAssistList()
	{
		List<AssistCharacter> assistList = null;
		if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.GangCharacter, out assistList))
		{
			assistList = new List<AssistCharacter>();
			_assistCharacterListDic.Add(AssistCharacterGroup.GangCharacter, assistList);
		}
		assistList.Clear();

		GameManager gameManager = GameManager.Instance;
		List<GangSupportCharacterInfo> supportInfoList = gameManager.GangMgr.SupportCharacterList;
		PlayerBaseInfo baseInfo = gameManager.MainPlayer.PlayerInfo;
		int playerLevel = baseInfo.PlayerLevel;
		long playerId = baseInfo.PlayerId;
		GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
		for (int i = 0; i < supportInfoList.Count; i++)
		{
			GangSupportCharacterInfo info = supportInfoList[i];
			GangMemberInfo memberInfo = gameManager.GangMgr.GetGangMemberInfoByPlayerID(info.PlayerId);
			if (memberInfo == null)
				continue;

			int memberLevel = memberInfo.Level;
			// Skips the player's own support character, supporters already marked used, and
			// members too far above the player: with level 30 and a support level setting of 5,
			// members up to level 35 are kept and 36 is skipped.
			if (info.PlayerId == playerId || gameManager.GangMgr.IsUsedSupportPlayer(info.PlayerId) || memberLevel > playerLevel + gangSetting.SupportLevelSet)
				continue;

			assistList.Add(new GangAssistCharacter(info.PlayerId, info.BaseInfo.CharacterId));
		}

		OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);
	}

	/// <summary>
	/// Applies a single guild member's support change incrementally instead of rebuilding the pool;
	/// changes about the player's own support are ignored.
	/// </summary>
	private void OnUpdateGangMemberAssist(SupportCharacterChangeType type, long playerId)
	{
		GameManager gameManager = GameManager.Instance;
		PlayerBaseInfo baseInfo = gameManager.MainPlayer.PlayerInfo;
		if (baseInfo.PlayerId == playerId)
			return;

		List<AssistCharacter> assistList = null;
		if (!_assistCharacterListDic.TryGetValue(AssistCharacterGroup.GangCharacter, out assistList))
			return;

		int playerLevel = baseInfo.PlayerLevel;
		GangSupportCharacterInfo supportInfo = gameManager.GangMgr.GetGangSupportCharacterInfo(playerId);
		GangMemberInfo memberInfo = gameManager.GangMgr.GetGangMemberInfoByPlayerID(playerId);
		GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
		if (type == SupportCharacterChangeType.Add)
		{
			// An added supporter passes the same used and level checks as in the full rebuild.
			if (gameManager.GangMgr.IsUsedSupportPlayer(supportInfo.PlayerId) || memberInfo.Level > playerLevel + gangSetting.SupportLevelSet)
				return;

			GangAssistCharacter character = new GangAssistCharacter(playerId, supportInfo.BaseInfo.CharacterId);
			assistList.Add(character);
			OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);
		}
		else
		{
			AssistCharacter character = GetAssistCharacter(assistList, playerId);
			if (character == null)
				return;

			// Besides an explicit removal, an update that now fails the level or used check also
			// takes the assistant out of the pool.
			if (type == SupportCharacterChangeType.Remove || memberInfo.Level > playerLevel + gangSetting.SupportLevelSet || gameManager.GangMgr.IsUsedSupportPlayer(supportInfo.PlayerId))
			{
				assistList.Remove(character);
				OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);

				if (IsAssistFightCharacter(CurSystemType, character))
				{
					// Removal from the temporary selection only takes effect if the assistant's
					// state is still Selected; the removal event is raised only for explicit
					// removals.
					DelAssistFightCharacter(character);
					if (type == SupportCharacterChangeType.Remove && OnGangAssistFighterRemoveEvent != null)
						OnGangAssistFighterRemoveEvent(CurSystemType);
				}
			}
			else if (type == SupportCharacterChangeType.Update)
			{
				// Stats are refetched from the guild record; the fight-change event fires only
				// when this assistant is in the current selection.
				character.UpdateAttribute();
				OnAssistCharacterListChange(AssistCharacterGroup.GangCharacter);
				if (IsAssistFightCharacter(CurSystemType, character))
					OnAssistFightCharacterChange(CurSystemType);
			}
		}
	}

	/// <summary>
	/// Returns the first pool entry for that player, or null with a debug warning.
	/// </summary>
	private static AssistCharacter GetAssistCharacter(List<AssistCharacter> assistList, long playerId)
	{
		AssistCharacter character = null;
		for (int i = 0; i < assistList.Count; i++)
		{
			if (assistList[i].PlayerId == playerId)
			{
				character = assistList[i];
				break;
			}
		}

		if (character == null && Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning(string.Format("Failed to find assist character for player {0}.", playerId));
		}
		return character;
	}
	#endregion

	public List<AssistCharacter> GetAssistCharacterList(AssistCharacterGroup type)
	{
		List<AssistCharacter> assistList = null;
		if (_assistCharacterListDic.TryGetValue(type, out assistList))
			return assistList;

		return null;
	}

	/// <summary>
	/// Matches by object reference across both pools, so an assistant from a rebuilt pool is no
	/// longer valid.
	/// </summary>
	public bool IsValidAssistCharacter(AssistCharacter assistCharacter)
	{
		foreach (var pair in _assistCharacterListDic)
		{
			var list = pair.Value;
			if (list.Contains(assistCharacter))
				return true;
		}
		return false;
	}

	private void OnAssistCharacterListChange(AssistCharacterGroup type)
	{
		if (OnAssitCharacterListChangeEvent != null)
			OnAssitCharacterListChangeEvent(type);
	}

	/// <summary>
	/// Recomputes each assistant's state against the temporary list (default) or the confirmed
	/// list, then reorders both pools.
	/// </summary>
	private void SortAssistCharacterList(bool isTemp=true)
	{
		SortAssistCharacterList(AssistCharacterGroup.SelfCharacter, isTemp);
		SortAssistCharacterList(AssistCharacterGroup.GangCharacter, isTemp);
	}

	private void SortAssistCharacterList(AssistCharacterGroup group, bool isTemp)
	{
		List<AssistCharacter> assistList = GetAssistCharacterList(group);
		if (assistList == null)
			return;

		for (int i = 0; i < assistList.Count; i++)
		{
			assistList[i].AssistState = CheckAssistCharacterFightState(CurSystemType, assistList[i], isTemp);
		}

		// Order: anything not ForbidSelect first, then by fight power from highest to lowest.
		assistList.Sort(SortAssistCharacter);
	}

	/// <summary>
	/// A system allows assistants when its global config's SupportCharacter is nonzero.
	/// </summary>
	public static bool IsSupportAssistCharacter(BattleSystemType systemType)
	{
		SystemGlobalConfig sysConfig = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)systemType);
		return sysConfig.SupportCharacter != 0;
	}

	/// <summary>
	/// A free assistant always passes; otherwise gold must cover this one plus everything already
	/// picked, e.g. 500 gold with a cost of 200 and 250 already picked passes, since 450 is no more
	/// than 500.
	/// </summary>
	public bool CheckAssistCharacterCostGold(AssistCharacter character)
	{
		if (character.GetAssistGold() == 0)
			return true;

		return GameManager.Instance.MainPlayer.PlayerInfo.Gold >= character.GetAssistGold() + GetAssistFightCharacterCost();
	}

	public void AddAssistFightCharacter(AssistCharacter assistCharacter)
	{
		// Only assistants the last sort marked CanSelect can be added.
		if (assistCharacter.AssistState != AssistFightState.CanSelect)
			return;

		if (!IsValidAssistCharacter(assistCharacter))
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning("Invalid assist character.");
			}
			return;
		}

		_tempAssistFightCharacter.AddCharacter(assistCharacter);

		// Re-sorting right after the change updates every state, e.g. a same-id assistant from
		// another player turns OtherSelect.
		SortAssistCharacterList();

		OnAssistFightCharacterChange(_tempAssistFightCharacter.SystemType);
	}

	public void DelAssistFightCharacter(AssistCharacter assistCharacter)
	{
		if (assistCharacter.AssistState != AssistFightState.Selected)
			return;

		_tempAssistFightCharacter.DelCharacter(assistCharacter);

		SortAssistCharacterList();

		OnAssistFightCharacterChange(_tempAssistFightCharacter.SystemType);
	}

	/// <summary>
	/// The fighting character comes from the battle manager for confirmed lists and from the
	/// current selection for temporary ones.
	/// </summary>
	private AssistFightState CheckAssistCharacterFightState(BattleSystemType systemType, AssistCharacter assistCharacter, bool isTemp)
	{
		int fightCharacterId = 0;
		if (!isTemp)
			fightCharacterId = BattleMgr.GetCurFightCharacterId(systemType);
		else
			fightCharacterId = GameManager.Instance.SelectCharacterMgr.Selected;
		
		// The fighting character itself can never assist.
		if (assistCharacter == null || assistCharacter.CharacterId == fightCharacterId)
			return AssistFightState.ForbidSelect;

		List<AssistCharacter> assistFightList = isTemp ? GetAssistTempFightCharacterList() : GetAssistFightCharacterList(systemType);
		if (assistFightList != null)
		{
			if (assistFightList.IndexOf(assistCharacter) != -1)
				return AssistFightState.Selected;

			// Same character id with the same owner counts as selected; with a different owner it
			// becomes OtherSelect, so one character id cannot be picked twice.
			for (int i = 0; i < assistFightList.Count; i++)
			{
				if (assistFightList[i].CharacterId == assistCharacter.CharacterId)
					return (assistFightList[i].PlayerId == assistCharacter.PlayerId) ? AssistFightState.Selected : AssistFightState.OtherSelect;
			}
			
			return AssistFightState.CanSelect;
		}
		return AssistFightState.CanSelect;
	}

	private bool IsAssistFightCharacter(BattleSystemType systemType, AssistCharacter assistCharacter)
	{
		var assistFightList = GetAssistTempFightCharacterList();
		return assistFightList.IndexOf(assistCharacter) != -1;
	}

	public List<AssistCharacter> GetAssistTempFightCharacterList()
	{
		return _tempAssistFightCharacter.FighterList;
	}

	/// <summary>
	/// Never returns null: a missing system is created with an empty list after a debug warning.
	/// </summary>
	public List<AssistCharacter> GetAssistFightCharacterList(BattleSystemType systemType)
	{
		SystemAssistFightCharacter sysAssistFight = GetAssistFightCharacter(systemType);
		if (sysAssistFight != null)
			return sysAssistFight.FighterList;

		if (Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning(string.Format("Assist fight character list for system: {0} not initialized.", systemType));
		}
		return ForceGetAssistFightCharacter(systemType).FighterList;
	}

	private SystemAssistFightCharacter GetAssistFightCharacter(BattleSystemType systemType)
	{
		SystemAssistFightCharacter sysAssistFight = null;
		if(_assistFightCharacterDic.TryGetValue(systemType, out sysAssistFight))
			return sysAssistFight;

		return null;
	}

	private SystemAssistFightCharacter ForceGetAssistFightCharacter(BattleSystemType systemType)
	{
		SystemAssistFightCharacter sysAssistFight = null;
		if (_assistFightCharacterDic.TryGetValue(systemType, out sysAssistFight))
			return sysAssistFight;

		sysAssistFight = new SystemAssistFightCharacter(systemType);
		_assistFightCharacterDic.Add(systemType, sysAssistFight);
		return sysAssistFight;
	}

	/// <summary>
	/// Sums the stats of the temporary list.
	/// </summary>
	public CharacterAttributesMin GetAssistFightCharacterAttribute(BattleSystemType systemType)
	{
		CharacterAttributesMin attr = new CharacterAttributesMin();

		List<AssistCharacter> assistFightList = GetAssistTempFightCharacterList();
		if (assistFightList != null)
		{
			for (int i = 0; i < assistFightList.Count; i++)
			{
				attr.Add(assistFightList[i].Attribute);
			}
		}
		return attr;
	}

	/// <summary>
	/// Power adds each pick's fight power times the support scale, e.g. 4000 and 6000 with a scale
	/// of 0.2 give 2000.
	/// </summary>
	public float GetAssistFightCharacterPower(BattleSystemType systemType)
	{
		float power = 0;
		List<AssistCharacter> assistFightList = GetAssistFightCharacterList(systemType);
		if (assistFightList != null)
		{
			float scale = SupportScale;
			for (int i = 0; i < assistFightList.Count; i++)
			{
				power += assistFightList[i].GetFightPower() * scale;
			}
		}
		return power;
	}

	public float GetAssistTempFightCharacterPower()
	{
		float power = 0;
		List<AssistCharacter> assistFightList = GetAssistTempFightCharacterList();
		if (assistFightList != null)
		{
			float scale = SupportScale;
			for (int i = 0; i < assistFightList.Count; i++)
			{
				power += assistFightList[i].GetFightPower() * scale;
			}
		}
		return power;
	}

	private void OnAssistFightCharacterChange(BattleSystemType type)
	{
		if (OnAssitFightCharacterChangeEvent != null)
			OnAssitFightCharacterChangeEvent(type);
	}

	public BattleSystemType CurSystemType
	{
		get 
		{
			return _tempAssistFightCharacter.SystemType;
		}
	}

	/// <summary>
	/// Own character ids in the confirmed list for that system.
	/// </summary>
	public List<int> GetSelfAssistFightCharacter(BattleSystemType systemType)
	{
		long playerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
		List<int> characterIdList = new List<int>();
		List<AssistCharacter> assistFightList = GetAssistFightCharacterList(systemType);
		for (int i = 0; i < assistFightList.Count; i++)
		{
			AssistCharacter assistCharacter = assistFightList[i];
			if (assistCharacter.PlayerId == playerId)
			{
				characterIdList.Add(assistCharacter.CharacterId);
			}
		}
		return characterIdList;
	}

	/// <summary>
	/// Player ids of guild supporters in the confirmed list for that system.
	/// </summary>
	public List<long> GetGangAssistFightCharacter(BattleSystemType systemType)
	{
		long playerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
		List<long> playerIdList = new List<long>();
		List<AssistCharacter> assistFightList = GetAssistFightCharacterList(systemType);
		for (int i = 0; i < assistFightList.Count; i++)
		{
			AssistCharacter assistCharacter = assistFightList[i];
			if (assistCharacter.PlayerId != playerId)
			{
				playerIdList.Add(assistCharacter.PlayerId);
			}
		}
		return playerIdList;
	}

	/// <summary>
	/// Gold cost of the temporary list; only guild assistants add to it.
	/// </summary>
	public int GetAssistFightCharacterCost()
	{
		int gold = 0;
		List<AssistCharacter> assistFightList = GetAssistTempFightCharacterList();
		if (assistFightList != null)
		{
			for (int i = 0; i < assistFightList.Count; i++)
			{
				gold += assistFightList[i].GetAssistGold();
			}
		}
		return gold;
	}

	public bool CanAffordAssistCharacter(out int needGold)
	{
		int curGold = GameManager.Instance.MainPlayer.PlayerInfo.Gold;
		needGold = GetAssistFightCharacterCost();
		return curGold >= needGold;
	}

	/// <summary>
	/// True for a system whose SupportCharacter is 1 while fewer than two are picked and fewer than
	/// own assistants minus one, e.g. 3 own and 1 picked gives 1 &lt; 2 and 1 &lt; 2, so true.
	/// </summary>
	public bool IsNeedSetAssistCharacter(BattleSystemType systemType)
	{
		SystemGlobalConfig sysConfig = SystemGlobalConfigs.GetSystemGlobalConfig(systemType);
		bool need = false;
		if (sysConfig != null && sysConfig.SupportCharacter == 1)
		{
			int selfNum = GetAssistCharacterList(AssistCharacterGroup.SelfCharacter).Count;
			var assistFightList = GetAssistTempFightCharacterList();
			int num = assistFightList.Count;
			if (num < 2 && num < selfNum - 1)
				need = true;
		}
		return need;
	}

	public static float SupportScale
	{
		// The scale comes from the global setting with config id 1.
		get { return Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).SupportScale; }
	}

	public static int CalcuAssitGoldCost(float fightAbility)
	{
		GangSetting gangSet = Singleton<ConfigManager>.Instance.GangSetting;
		// Fight power times two guild settings, truncated toward zero, e.g. 5000 × 0.1 × 0.5 gives
		// 250.
		return (int)(fightAbility * gangSet.SupportRewardT * gangSet.SupportRatioT);
	}

	private static int SortAssistCharacter(AssistCharacter a, AssistCharacter b)
	{
		if (a.AssistState != AssistFightState.ForbidSelect && b.AssistState == AssistFightState.ForbidSelect)
			return -1;
		else if (a.AssistState == AssistFightState.ForbidSelect && b.AssistState != AssistFightState.ForbidSelect)
			return 1;

		return b.GetFightPower().CompareTo(a.GetFightPower());
	}

	#region Temp Fighter
	private void OnSelectCharacterChanged(int charId, SelectState state)
	{
		// A new fighter pick removes that character from the temporary list along with any guild
		// entries no longer allowed; every selection change still re-sorts.
		if (state == SelectState.Select)
		{
			_tempAssistFightCharacter.RefreshCurFighters(charId);
			if (_tempAssistFightCharacter.IsFightCharacterChange)
				OnAssistFightCharacterChange(_tempAssistFightCharacter.SystemType);
		}

		SortAssistCharacterList();
	}

	/// <summary>
	/// Entering preparation for a system that allows assistants prunes its confirmed list against
	/// the current fighter, then copies it into the temporary list, which takes on that system
	/// type.
	/// </summary>
	private void OnBattlePrepareResetPlayer(BattleSystemType systemType)
	{
		SystemGlobalConfig sysConfig = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)systemType);
		if (sysConfig.SupportCharacter == 0)
			return;

		SystemAssistFightCharacter sysAssistFight = ForceGetAssistFightCharacter(systemType);
		int curCharId = BattleMgr.GetCurFightCharacterId(systemType);
		sysAssistFight.RefreshCurFighters(curCharId);

		if (_tempAssistFightCharacter == null)
			_tempAssistFightCharacter = new SystemAssistFightCharacter(systemType);
		else
			_tempAssistFightCharacter.SystemType = systemType;
		
		_tempAssistFightCharacter.ClearFighterList();
		var assistFightList = sysAssistFight.FighterList;
		for (int i = 0; i < assistFightList.Count; i++)
		{
			_tempAssistFightCharacter.AddCharacter(assistFightList[i]);
		}

		// States here are computed against the confirmed list and the battle manager's fighter.
		SortAssistCharacterList(false);
	}

	/// <summary>
	/// Copies the temporary list into the confirmed list of its system; that entry must already
	/// exist, as created when preparation reset the player.
	/// </summary>
	public void ConfirmAssistFightCharacter()
	{
		var assistFightList = _tempAssistFightCharacter.FighterList;
		SystemAssistFightCharacter sysAssistFight = GetAssistFightCharacter(_tempAssistFightCharacter.SystemType);
		sysAssistFight.ClearFighterList();
		for (int i = 0; i < assistFightList.Count; i++)
		{
			sysAssistFight.AddCharacter(assistFightList[i]);
		}

		if (OnConfirmAssistFigherCharacterEvent != null)
			OnConfirmAssistFigherCharacterEvent(_tempAssistFightCharacter.SystemType);
	}
	#endregion
}

/// <summary>
/// An assist skill whose level is how many consecutive configs past the current one have all their
/// required girls met, and whose bonus sums those girls' assist enhancement.
/// </summary>
public class AssistSkill
{
	private int _index;
	private int _level;
	private float _enhance;
	private bool _isUsed;

	public AssistSkill(int index)
	{
		_index = index;
	}

	public int Index { get { return _index; } }
	public int Level { get { return _level; } }
	/// <summary>
	/// The config id is derived from the skill index and current level, so it changes as the level
	/// rises.
	/// </summary>
	public int Id { get { return AssistSkillConfig.GetConfigId(_index, _level); } }
	public float Enhance { get { return _enhance; } }
	public bool IsUsed { get { return _isUsed; } set { _isUsed = value; } }

	public void Reset()
	{
		_level = 0;
		_enhance = 0;
		_isUsed = false;
	}

	public void UpdateState()
	{
		// Level must be updated first, since the bonus is read from the config for the new level.
		UpdateLevel();
		UpdateEnhance();
	}

	private void UpdateLevel()
	{
		var metGirlList = GameManager.Instance.GirlMgr.MetGirlIdList;
		AssistSkillConfigs config = Singleton<ConfigManager>.Instance.AssistSkill;
		int id = Id;
		// Starting from the current id, each next config whose girls are all met raises the level
		// by one; the loop ends at the first unmet girl or missing config. Level is never lowered
		// here, only by Reset.
		bool match = true;
		while (match)
		{
			AssistSkillConfig character = config.FindConfigById(++id);
			if (character == null)
				break;

			for (int i = 0, icnt = character.NeedGirl.Length; i < icnt; i++)
			{
				if (!metGirlList.Contains(character.NeedGirl[i]))
				{
					match = false;
					break;
				}
			}

			if (match)
				_level++;
		}
	}

	private void UpdateEnhance()
	{
		_enhance = 0;
		// Level zero has no bonus.
		if (_level == 0)
			return;

		AssistSkillConfig assistConfig = Singleton<ConfigManager>.Instance.AssistSkill.GetConfigById(Id);
		if (assistConfig == null)
			return;

		GirlMgr girlMgr = GameManager.Instance.GirlMgr;
		// Adds the enhancement of every girl the current level's config requires.
		for (int i = 0, cnt = assistConfig.NeedGirl.Length; i < cnt; i++)
		{
			GirlEntity girlEntity = girlMgr.GetGirlInfoById(assistConfig.NeedGirl[i]);
			_enhance += girlEntity.AssistSkillEnhence;
		}
	}
}
