/*
 * Tracks the player's soul skeleton state, its upgrade eligibility and its skills, and keeps that
 * state in step with the server and with player, month card and item changes. Skeleton ids encode
 * stage and star as stage * 100 + star, and the static helpers split or build them that way. A
 * server info response replaces the cached id and skill lists, then rebuilds the needed item list,
 * the attributes and the cached can-upgrade flag before raising InfoChangedEvent. Game events only
 * recheck the unlock or upgrade state, and the month card handler also asks the server for fresh
 * info. The system stays closed until the player reaches the configured level, and most checks do
 * nothing until then.
 */
using System.Collections.Generic;

public class SoulSkeletonMgr : GameSystem
{
	/// <summary>
	/// Cached server state: id is the encoded skeleton id, where 0 means no info has arrived yet;
	/// activeSkillList and enableSkillList hold skill ids.
	/// </summary>
	public class SoulSkeletonInfo
	{
		public int id;

		public List<int> activeSkillList = new List<int>();

		public List<int> enableSkillList = new List<int>();

		public void Clear()
		{
			id = 0;
			activeSkillList.Clear();
			enableSkillList.Clear();
		}
	}

	/// <summary>
	/// None is reported for the first info response after login; Upgrade and Breach tell a star
	/// change from a stage change.
	/// </summary>
	public enum ChangeType
	{
		None,
		Upgrade,
		Breach
	}

	public enum SkillType
	{
		Normal,
		Survive,
		Dead
	}

	public enum SoulSkeletonResult
	{
		Success,
		NotOpen,
		MaxLevel,
		NotMaterial,
		InvalidSoulSkeleton
	}

	/// <summary>
	/// Cached result of CanUpgradeSkeleton; the CanUpgrade setter raises CanUpgradeEvent only when
	/// this value flips.
	/// </summary>
	private bool _canUpgrade;

	private bool _isSystemOpen;

	private CharacterAttributesMin _attributes = new CharacterAttributesMin();

	private SoulSkeletonInfo _skeletonInfo = new SoulSkeletonInfo();

	/// <summary>
	/// Item ids from the current skeleton's UpGoldNum, rebuilt on every info response; only changes
	/// to these items trigger an upgrade recheck.
	/// </summary>
	private List<int> _needItemIdList = new List<int>();

	public event Callback<ChangeType> InfoChangedEvent;

	public event Callback CanUpgradeEvent;

	public event Callback AttributesChangedEvent;

	public event Callback SkillStateChangeEvent;

	public SoulSkeletonInfo SkeletonInfo
	{
		get
		{
			return _skeletonInfo;
		}
	}

	public override void OnStart(bool isInit)
	{
		// Unlock is checked first because CanUpgradeSkeleton returns NotOpen until _isSystemOpen
		// is set.
		if (isInit)
		{
			UpdateUnlockState();
			UpdateCanUpgradeState();
		}
	}

	public override void OnLogin(bool isInit)
	{
		if (isInit)
		{
			// A fresh login wipes all cached state; _canUpgrade is written directly, so no
			// CanUpgradeEvent fires here.
			_skeletonInfo.Clear();
			_needItemIdList.Clear();
			_isSystemOpen = false;
			_attributes.Clear();
			_canUpgrade = false;
		}
	}

	public SoulSkeletonMgr()
	{
		// Server responses are wired up at construction, while game-side events wait for Init;
		// Destroy undoes both and skips any singleton that is already null.
		Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
		protocol.OnResSoulSkeletonInfoMessage += ResSoulSkeletonInfo;
		protocol.OnResSoulSkeletonLevelUpMessage += ResSoulSkeletonLevelUp;
	}

	public override void Init()
	{
		GameManager instance = Singleton<GameManager>.Instance;
		instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
		instance.MonthCardMgr.OnMonthCardValidityChangedEvent += OnMonthCardValidityChanged;
		instance.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
	}

	public override void Destroy()
	{
		GameManager instance = Singleton<GameManager>.Instance;
		if (instance != null)
		{
			instance.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
			instance.MonthCardMgr.OnMonthCardValidityChangedEvent -= OnMonthCardValidityChanged;
			instance.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
		}
		UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
		if (netWork != null)
		{
			Protocol protocol = netWork.Protocol;
			protocol.OnResSoulSkeletonInfoMessage -= ResSoulSkeletonInfo;
			protocol.OnResSoulSkeletonLevelUpMessage -= ResSoulSkeletonLevelUp;
		}
	}

	private void OnMonthCardValidityChanged(int commodityId, MonthCardMgr.ValidityChangedType type, int Validity)
	{
		// Losing the card removes Survive skills from the local lists at once, before the server
		// answers. SkillStateChangeEvent is then raised without waiting for that response.
		if (_isSystemOpen)
		{
			GameManager instance = Singleton<GameManager>.Instance;
			bool flag = instance.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Normal);
			if (!flag)
			{
				RemoveSkill(SkillType.Survive);
			}
			ReqSoulSkeletonInfo(flag);
			if (SkillStateChangeEvent != null)
			{
				SkillStateChangeEvent();
			}
		}
	}

	private void OnItemInfoChanged(ItemInfo itemInfo, int count)
	{
		// Other items cannot affect the upgrade check, so they are ignored.
		if (_isSystemOpen && _needItemIdList.Contains(itemInfo.ItemId))
		{
			UpdateCanUpgradeState();
		}
	}

	private void ReqSoulSkeletonInfo(bool hasMonthCard)
	{
		// The flag is inverted for the wire: a card sends 0 and no card sends 1.
		int monthCardState = (!hasMonthCard) ? 1 : 0;
		ReqSoulSkeletonInfoMessage reqSoulSkeletonInfoMessage = new ReqSoulSkeletonInfoMessage();
		reqSoulSkeletonInfoMessage.MonthCardState = monthCardState;
		Singleton<UnityNetWork>.Instance.SendMessage(reqSoulSkeletonInfoMessage);
		if (Global.LOG)
		{
			UnityEngine.Debug.Log(string.Format("ReqSoulSkeletonInfoMessage hasMonthCard:{0} ---->", monthCardState));
		}
	}

	public void OnUseingSkillCommand(int skillId)
	{
		// A skill is selected only if it is active and not already enabled; otherwise nothing is
		// sent.
		if (!IsSkillActive(skillId))
		{
			return;
		}
		if (IsSkillEnable(skillId))
		{
			return;
		}
		ReqSelectSkillIdMessage reqSelectSkillIdMessage = new ReqSelectSkillIdMessage();
		reqSelectSkillIdMessage.SkillId = skillId;
		Singleton<UnityNetWork>.Instance.SendMessage(reqSelectSkillIdMessage);
	}

	private void ResSoulSkeletonInfo(Message msg)
	{
		ResSoulSkeletonInfoMessage resSoulSkeletonInfoMessage = msg as ResSoulSkeletonInfoMessage;
		// The old id is captured before it is overwritten so the change type can be worked out
		// afterward.
		int id = _skeletonInfo.id;
		int oldStage = GetStage(id);
		_skeletonInfo.id = resSoulSkeletonInfoMessage.SkeletonId;
		// The list fields are reassigned to whatever the message returns, so a reference to the
		// old list taken before this call is no longer the live list.
		_skeletonInfo.activeSkillList = resSoulSkeletonInfoMessage.GetActiveSkillList();
		_skeletonInfo.enableSkillList = resSoulSkeletonInfoMessage.GetEnableSkillList();
		if (Global.DEBUG)
		{
			CheckSkillList();
		}
		_needItemIdList.Clear();
		// CurSoulSkeletonId falls back to the config's FirstId when the server sent id 0.
		SkeletonRighteousnessConfig skeletonRighteousnessConfig = GetSkeletonRighteousnessConfig(CurSoulSkeletonId);
		for (int i = 0; i < skeletonRighteousnessConfig.UpGoldNum.Length; i++)
		{
			_needItemIdList.Add(skeletonRighteousnessConfig.UpGoldNum[i].id);
		}
		UpdateEffect();
		UpdateCanUpgradeState();
		int newStage = GetStage(_skeletonInfo.id);
		ChangeType type = ChangeType.None;
		// An old id of 0 means this is the first response, which is reported as None. Otherwise a
		// stage change is a Breach: 209 to 300 gives stage 2 to 3, so Breach, while 203 to 204
		// stays in stage 2, so Upgrade.
		if (id != 0)
		{
			type = ((oldStage != newStage) ? ChangeType.Breach : ChangeType.Upgrade);
		}
		if (this.InfoChangedEvent != null)
		{
			this.InfoChangedEvent(type);
		}
	}

	/// <summary>
	/// Debug-only consistency check that logs warnings and never changes the lists. A skill is
	/// flagged when its Condition is above the current id, or when its Type is 1 and there is no
	/// normal month card.
	/// </summary>
	private void CheckSkillList()
	{
		GameManager instance = Singleton<GameManager>.Instance;
		// The check runs only once the game state is Start, when month card data can be read.
		if (instance.CurGameState != GameState.Start)
		{
			return;
		}
		bool hasMonthCard = instance.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Normal);
		List<int> activeSkillList = _skeletonInfo.activeSkillList;
		List<int> enableSkillList = _skeletonInfo.enableSkillList;
		for (int i = 0; i < activeSkillList.Count; i++)
		{
			int num = activeSkillList[i];
			SpiritSkeletonSkillsConfig spiritSkeletonSkillsConfig = GetSpiritSkeletonSkillsConfig(num);
			int condition = spiritSkeletonSkillsConfig.Condition;
			if (condition > _skeletonInfo.id)
			{
				UnityEngine.Debug.LogWarning(string.Format("Server activeSkillId:{0} is Invalid, curSkeletonId:{1} not meet skillCondition:{2} ", num, _skeletonInfo.id, condition));
			}
			if (spiritSkeletonSkillsConfig.Type == 1 && !hasMonthCard)
			{
				UnityEngine.Debug.LogWarning(string.Format("Server activeSkillId:{0} is Invalid, curSkeletonId:{1} not hasMonthCard ", num, _skeletonInfo.id));
			}
		}
		for (int j = 0; j < enableSkillList.Count; j++)
		{
			int num2 = enableSkillList[j];
			SpiritSkeletonSkillsConfig spiritSkeletonSkillsConfig2 = GetSpiritSkeletonSkillsConfig(num2);
			int condition2 = spiritSkeletonSkillsConfig2.Condition;
			if (condition2 > _skeletonInfo.id)
			{
				UnityEngine.Debug.LogWarning(string.Format("Server enableSkillId:{0} is Invalid, curSkeletonId:{1} not meet skillCondition:{2} ", num2, _skeletonInfo.id, condition2));
			}
			if (spiritSkeletonSkillsConfig2.Type == 1 && !hasMonthCard)
			{
				UnityEngine.Debug.LogWarning(string.Format("Server enableSkill:{0} is Invalid, curSkeletonId:{1} not hasMonthCard ", num2, _skeletonInfo.id));
			}
		}
	}

	/// <summary>
	/// Checks run in a fixed order and stop at the first failure: closed system, max id, missing
	/// config, then each UpGoldNum entry against the owned count.
	/// </summary>
	public SoulSkeletonResult CanUpgradeSkeleton()
	{
		if (!_isSystemOpen)
		{
			return SoulSkeletonResult.NotOpen;
		}
		int curSoulSkeletonId = CurSoulSkeletonId;
		if (IsMaxId(curSoulSkeletonId))
		{
			return SoulSkeletonResult.MaxLevel;
		}
		SkeletonRighteousnessConfig skeletonRighteousnessConfig = GetSkeletonRighteousnessConfig(curSoulSkeletonId);
		if (skeletonRighteousnessConfig == null)
		{
			return SoulSkeletonResult.InvalidSoulSkeleton;
		}
		foreach (ItemNeed itemNeed in skeletonRighteousnessConfig.UpGoldNum)
		{
			if (ItemUtil.GetItemCount(itemNeed.id) < itemNeed.count)
			{
				return SoulSkeletonResult.NotMaterial;
			}
		}
		return SoulSkeletonResult.Success;
	}

	public SoulSkeletonResult OnLevelUpCommand()
	{
		// The request is sent only on Success; the caller gets the failure reason otherwise.
		SoulSkeletonResult soulSkeletonResult = CanUpgradeSkeleton();
		if (soulSkeletonResult == SoulSkeletonResult.Success)
		{
			ReqSoulSkeletonLevelUpMessage msg = new ReqSoulSkeletonLevelUpMessage();
			Singleton<UnityNetWork>.Instance.SendMessage(msg);
		}
		return soulSkeletonResult;
	}

	private void ResSoulSkeletonLevelUp(Message msg)
	{
		ResSoulSkeletonLevelUpMessage resSoulSkeletonLevelUpMessage = msg as ResSoulSkeletonLevelUpMessage;
		int result = resSoulSkeletonLevelUpMessage.Result;
		// The level-up response only logs a non-zero result in debug builds; this handler changes
		// no state.
		if (result != 0)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning(string.Format("SoulSkeletonLevelUp failed:{0}", result));
			}
		}
	}

	private bool IsMeetOpenLevel()
	{
		return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel >= GetSpiritSkeletonSetting().NeedLevel;
	}

	private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
	{
		// Exp changes can raise the player level, so they recheck the unlock; Gold changes recheck
		// upgrade eligibility.
		if (attType != PlayerAttributeType.Exp && attType != PlayerAttributeType.Gold)
		{
			return;
		}
		if (attType == PlayerAttributeType.Exp)
		{
			UpdateUnlockState();
		}
		else if (attType == PlayerAttributeType.Gold)
		{
			UpdateCanUpgradeState();
		}
	}

	private void UpdateUnlockState()
	{
		// The unlock is one-way: once open, the system stays open until OnLogin clears it.
		if (!_isSystemOpen)
		{
			_isSystemOpen = IsMeetOpenLevel();
			if (_isSystemOpen)
			{
				Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SoulSkeleton, true);
			}
		}
	}

	public int CurSoulSkeletonId
	{
		get
		{
			// Before the first info response the id is 0, so the config's first id stands in for
			// it.
			if (_skeletonInfo.id == 0)
			{
				if (Global.DEBUG)
				{
					UnityEngine.Debug.LogWarning("_curSoulSkeletonId not init");
				}
				return Singleton<ConfigManager>.Instance.SkeletonConfig.FirstId;
			}
			return _skeletonInfo.id;
		}
		private set
		{
			if (_skeletonInfo.id != value)
			{
				_skeletonInfo.id = value;
			}
		}
	}

	public int CurStage
	{
		get
		{
			// A closed system reports stage 0, whatever the id holds.
			if (!_isSystemOpen)
			{
				return 0;
			}
			return GetStage(CurSoulSkeletonId);
		}
	}

	public int CurStar
	{
		get
		{
			return GetSkeletonStarNum(CurSoulSkeletonId);
		}
	}

	public CharacterAttributesMin Attributes
	{
		get
		{
			return _attributes;
		}
	}

	public CharacterAttributesMin GetAttributes(int skeletonId)
	{
		return GetSkeletonRighteousnessConfig(skeletonId).Addattribute;
	}

	public int GetNextSkeletonId(int skeletonId)
	{
		// The next id is the next star in the same stage. If that config is missing, the result is
		// the next stage at star 0: 209 with no 210 config gives GetSkeletonId(3, 0) = 300. At the
		// max id the id is returned unchanged.
		int nextId = (!IsMaxId(skeletonId)) ? (skeletonId + 1) : skeletonId;
		SkeletonRighteousnessConfig skeletonRighteousnessConfig = FindSkeletonRighteousnessConfig(nextId);
		if (skeletonRighteousnessConfig == null)
		{
			int nextStage = GetStage(skeletonId) + 1;
			nextId = GetSkeletonId(nextStage, 0);
		}
		return nextId;
	}

	public static bool IsMaxId(int skeletonId)
	{
		return Singleton<ConfigManager>.Instance.SkeletonConfig.IsLast(skeletonId);
	}

	public bool IsSkillActive(int skillId)
	{
		return _skeletonInfo.activeSkillList.Contains(skillId);
	}

	public bool IsSkillEnable(int skillId)
	{
		return _skeletonInfo.enableSkillList.Contains(skillId);
	}

	/// <summary>
	/// True if any configured skill of this type is either already active or will become active on
	/// the next upgrade.
	/// </summary>
	public bool IsSkillActive(SkillType type)
	{
		List<SpiritSkeletonSkillsConfig> configList = Singleton<ConfigManager>.Instance.SkeletonSkillsConfig.ConfigList;
		bool result = false;
		for (int i = 0; i < configList.Count; i++)
		{
			SpiritSkeletonSkillsConfig spiritSkeletonSkillsConfig = configList[i];
			SkillType skillType = (SkillType)spiritSkeletonSkillsConfig.Type;
			if (skillType == type)
			{
				int skillid = spiritSkeletonSkillsConfig.Skillid;
				if (IsSkillActive(skillid) || IsWillActiveSkillId(skillid))
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Removes every configured skill of the given type from both local lists; the type is compared
	/// as its int value.
	/// </summary>
	private void RemoveSkill(SkillType type)
	{
		List<SpiritSkeletonSkillsConfig> configList = Singleton<ConfigManager>.Instance.SkeletonSkillsConfig.ConfigList;
		for (int i = 0; i < configList.Count; i++)
		{
			SpiritSkeletonSkillsConfig spiritSkeletonSkillsConfig = configList[i];
			if (spiritSkeletonSkillsConfig.Type != (int)type)
			{
				continue;
			}
			int skillid = spiritSkeletonSkillsConfig.Skillid;
			if (_skeletonInfo.activeSkillList.Contains(skillid))
			{
				_skeletonInfo.activeSkillList.Remove(skillid);
			}
			if (_skeletonInfo.enableSkillList.Contains(skillid))
			{
				_skeletonInfo.enableSkillList.Remove(skillid);
			}
		}
	}

	private void UpdateCanUpgradeState()
	{
		CanUpgrade = CanUpgradeSkeleton() == SoulSkeletonResult.Success;
	}

	public bool CanUpgrade
	{
		get
		{
			return _canUpgrade;
		}
		private set
		{
			if (_canUpgrade != value)
			{
				_canUpgrade = value;
				if (CanUpgradeEvent != null)
				{
					CanUpgradeEvent();
				}
			}
		}
	}

	private SkeletonRighteousnessConfig GetNextSkeletonConfig(int skeletonId)
	{
		// Uses the same next-id rule as GetNextSkeletonId but returns the config, so the walk from
		// 209 to 300 applies here too.
		int nextId = (!IsMaxId(skeletonId)) ? (skeletonId + 1) : skeletonId;
		SkeletonRighteousnessConfig skeletonRighteousnessConfig = FindSkeletonRighteousnessConfig(nextId);
		if (skeletonRighteousnessConfig == null)
		{
			int nextStage = GetStage(skeletonId) + 1;
			nextId = GetSkeletonId(nextStage, 0);
			skeletonRighteousnessConfig = GetSkeletonRighteousnessConfig(nextId);
		}
		return skeletonRighteousnessConfig;
	}

	/// <summary>
	/// True only for a skill not yet active whose Condition equals the ModelID of the next skeleton
	/// config. Type 1, the value of SkillType.Survive, also needs a normal month card.
	/// </summary>
	public bool IsWillActiveSkillId(int skillId)
	{
		SpiritSkeletonSkillsConfig spiritSkeletonSkillsConfig = GetSpiritSkeletonSkillsConfig(skillId);
		if (spiritSkeletonSkillsConfig.Type == 1 && !Singleton<GameManager>.Instance.MonthCardMgr.HasMonthCard(MonthCard.MonthCardType.Normal))
		{
			return false;
		}
		if (IsSkillActive(skillId))
		{
			return false;
		}
		int modelID = GetNextSkeletonConfig(CurSoulSkeletonId).ModelID;
		int condition = spiritSkeletonSkillsConfig.Condition;
		return modelID == condition;
	}

	/// <summary>
	/// True when at least one configured skill would activate on the next upgrade.
	/// </summary>
	public bool HasPreActiveSkill()
	{
		List<SpiritSkeletonSkillsConfig> configList = Singleton<ConfigManager>.Instance.SkeletonSkillsConfig.ConfigList;
		for (int i = 0; i < configList.Count; i++)
		{
			int skillId = configList[i].Skillid;
			if (IsWillActiveSkillId(skillId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if the id appears among the configured skeleton skills.
	/// </summary>
	public static bool IsSkeletonSkill(int skillId)
	{
		List<SpiritSkeletonSkillsConfig> configList = Singleton<ConfigManager>.Instance.SkeletonSkillsConfig.ConfigList;
		for (int i = 0; i < configList.Count; i++)
		{
			int skillid = configList[i].Skillid;
			if (skillid == skillId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Walks upward from the id after the given one until a config is missing, then returns the
	/// star of the last id found. If configs exist up to 209, starting at 203 stops at 210 and
	/// returns 9.
	/// </summary>
	public int GetMaxStarById(int soulSkeletonId)
	{
		int result = 0;
		while (true)
		{
			soulSkeletonId++;
			if (FindSkeletonRighteousnessConfig(soulSkeletonId) == null)
			{
				result = GetSkeletonStarNum(soulSkeletonId - 1);
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The top star of a stage is the id with no config directly after it.
	/// </summary>
	public bool IsMaxStar(int soulSkeletonId)
	{
		return FindSkeletonRighteousnessConfig(soulSkeletonId + 1) == null;
	}

	/// <summary>
	/// The star is the last two digits of the id, as in 305 giving 5, so star values stay within 0
	/// to 99.
	/// </summary>
	public static int GetSkeletonStarNum(int skeletonId)
	{
		return skeletonId % 100;
	}

	/// <summary>
	/// Integer division drops the star, as in 305 giving stage 3.
	/// </summary>
	public static int GetStage(int skeletonId)
	{
		return skeletonId / 100;
	}

	private int GetSkeletonId(int stage, int id)
	{
		return stage * 100 + id;
	}

	private void UpdateEffect()
	{
		// The attributes are replaced, not added to, from the current skeleton's config, and then
		// listeners are notified.
		_attributes.Clear();
		CharacterAttributesMin addattribute = Singleton<ConfigManager>.Instance.SkeletonConfig.GetConfigById(CurSoulSkeletonId).Addattribute;
		_attributes.Set(addattribute);
		if (AttributesChangedEvent != null)
		{
			AttributesChangedEvent();
		}
	}

	public float GetCurFightPower(int skeletonId)
	{
		CharacterAttributesMin attributes = GetAttributes(skeletonId);
		return GetSoulSkeletonFightPower(attributes);
	}

	/// <summary>
	/// Weights each attribute by the global row 1 factors, with crit scaling attack only, and
	/// multiplies the sum by 0.02. With atk 100, atk factor 1, crit 0.1 and crit factor 1, attack
	/// gives 110. With def 50 at factor 2 and hp 1000 at factor 0.1, the sum is 310, which yields
	/// 6.2.
	/// </summary>
	private static float GetSoulSkeletonFightPower(CharacterAttributesMin attributes)
	{
		GlobalSetting configById = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
		AttributeFightAbilityFactor fightAbilityFactor = configById.FightAbilityFactor;
		return (attributes.atk * fightAbilityFactor.atk * (1f + attributes.crit * fightAbilityFactor.crit) + attributes.def * fightAbilityFactor.def + attributes.hp * fightAbilityFactor.hp + attributes.sta * fightAbilityFactor.sta) * 0.02f;
	}

	public static SpiritSkeletonSetting GetSpiritSkeletonSetting()
	{
		return Singleton<ConfigManager>.Instance.SkeletonSetting.GetConfigById(1);
	}

	public static SkeletonRighteousnessConfig GetSkeletonRighteousnessConfig(int id)
	{
		return Singleton<ConfigManager>.Instance.SkeletonConfig.GetConfigById(id);
	}

	/// <summary>
	/// Unlike GetSkeletonRighteousnessConfig, callers null-check this lookup to detect the end of a
	/// star or stage run.
	/// </summary>
	public static SkeletonRighteousnessConfig FindSkeletonRighteousnessConfig(int id)
	{
		return Singleton<ConfigManager>.Instance.SkeletonConfig.FindConfigById(id);
	}

	public static SpiritSkeletonSkillsConfig GetSpiritSkeletonSkillsConfig(int id)
	{
		return Singleton<ConfigManager>.Instance.SkeletonSkillsConfig.GetConfigById(id);
	}
}
