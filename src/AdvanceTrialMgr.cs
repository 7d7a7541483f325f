/*
 * Tracks the player's progress through boss trials: the highest passed stage of each boss, the
 * selected boss and stage, remaining and bought fight attempts, rank entries, and the character
 * chosen to fight. Server responses arrive through Protocol handlers, which replace or update the
 * passed-stage and rank lists and raise events for listeners. Public calls such as SelectBoss,
 * StartAdvanceTrial and BuyAdvanceTrialTimes check local state before sending a request. A trial
 * result is reported only after both the local battle-finished callback and the server's
 * end-battle response have arrived. The chosen character for each player id is kept in a JSON text
 * cache, loaded in Init and written in Save.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class AdvanceTrialMgr : GameSystem
{
	public event Callback InitAdvanceTrialInfoEvent;

	public event Callback<int> UpdateAdvanceTrialInfoEvent;

	public event Callback InitAdvanceTrialRankInfoEvent;

	public event Callback<int> UpdateAdvanceTrialRankInfoEvent;

	public event Callback<bool> AdvanceTrialFinishedEvent;

	public event Callback LeftFightTimesChangedEvent;

	public event Callback<int> FightCharacterChangedEvent;

	public event Callback HasLeftFightTimesStateChangedEvent;

	public int PreAdvanceTrialId
	{
		get
		{
			return this._preAdvanceTrialId;
		}
	}

	public int CurBossId
	{
		get
		{
			return this._curBossId;
		}
		private set
		{
			if (this._curBossId == value)
			{
				return;
			}
			this._curBossId = value;
			// Changing the boss recomputes the stage to fight. For example, selecting boss 3 when
			// stage 3002 is its highest passed stage gives 3003, as long as the boss is unlocked
			// and not fully passed.
			this.CurAdvanceTrialId = this.GetNewestAdvanceTrialId(this.CurBossId);
		}
	}

	public int CurAdvanceTrialId
	{
		get
		{
			return this._curAdvanceTrialId;
		}
		private set
		{
			if (this._curAdvanceTrialId == value)
			{
				return;
			}
			this._curAdvanceTrialId = value;
		}
	}

	public int LeftFightTimes
	{
		get
		{
			return this._leftFightTimes;
		}
		set
		{
			if (this._leftFightTimes == value)
			{
				return;
			}
			// The old state is captured before assignment, so the state-change event fires only
			// when the count crosses between zero and positive. For example, 1 to 0 fires it, but
			// 3 to 2 does not. Negative values also count as having no fights left.
			bool hasLeftFightTimes = this.HasLeftFightTimes;
			this._leftFightTimes = value;
			if (this.HasLeftFightTimes != hasLeftFightTimes && this.HasLeftFightTimesStateChangedEvent != null)
			{
				this.HasLeftFightTimesStateChangedEvent();
			}
			if (this.LeftFightTimesChangedEvent != null)
			{
				this.LeftFightTimesChangedEvent();
			}
		}
	}

	public bool HasLeftFightTimes
	{
		get
		{
			return this._leftFightTimes > 0;
		}
	}

	public bool IsInBattle
	{
		get
		{
			return this._isInBattle;
		}
		private set
		{
			if (this._isInBattle == value)
			{
				return;
			}
			this._isInBattle = value;
			// The battle manager's IsBattleLocked flag follows this value. CanStartAdvanceTrial
			// reads that flag, so a pending trial blocks another start.
			Singleton<GameManager>.Instance.Battle.IsBattleLocked = this._isInBattle;
		}
	}

	public int FightingCharacter
	{
		get
		{
			return this._fightingCharacter;
		}
		set
		{
			if (this._fightingCharacter == value)
			{
				return;
			}
			this._fightingCharacter = value;
			// Each change is recorded under the current player id in the in-memory cache, which is
			// written to disk only by Save. This needs Init to have loaded the cache first,
			// because CacheCharacter dereferences the dictionary.
			this.CacheCharacter();
			if (this.FightCharacterChangedEvent != null)
			{
				this.FightCharacterChangedEvent(this._fightingCharacter);
			}
		}
	}

	/// <summary>
	/// Subscribes to network responses, the lock-timeout notice, battle lifecycle events and player
	/// events. Destroy removes the same handlers, skipping a group when its singleton is null.
	/// </summary>
	public AdvanceTrialMgr()
	{
		UnityNetWork instance = Singleton<UnityNetWork>.Instance;
		Protocol protocol = instance.Protocol;
		protocol.OnResAdvanceTrialInfoMessage += new MessageEvent.MessageDelegate(this.ResAdvanceTrialInfo);
		protocol.OnResAdvanceTrialTimesMessage += new MessageEvent.MessageDelegate(this.ResAdvanceTrialTimes);
		protocol.OnResAdvanceTrialRankInfosMessage += new MessageEvent.MessageDelegate(this.ResAdvanceTrialRankInfos);
		protocol.OnResUpdateAdvanceTrialRankInfoMessage += new MessageEvent.MessageDelegate(this.ResUpdateAdvanceTrialRankInfo);
		protocol.OnResOneAdvanceTrialInfoMessage += new MessageEvent.MessageDelegate(this.ResOneAdvanceTrialInfo);
		protocol.OnResStartAdvanceTrialBattleMessage += new MessageEvent.MessageDelegate(this.ResStartAdvanceTrialBattle);
		protocol.OnResEndAdvanceTrialBattleMessage += new MessageEvent.MessageDelegate(this.ResEndAdvanceTrialBattle);
		instance.OnLockMsgTimeOutEvent += new Callback<LockMsgInfo>(this.OnLockMsgTimeOut);
		GameManager gameManager = Singleton<GameManager>.Instance;
		BattleMgr battle = gameManager.Battle;
		battle.OnBattleStartEvent += new Callback<bool>(this.OnBattleStart);
		battle.OnBattleFinishedEvent += new Callback<bool>(this.OnBattleFinished);
		battle.OnBattleEndEvent += new Callback(this.OnBattleEnd);
		MainPlayer mainPlayer = gameManager.MainPlayer;
		mainPlayer.OnPlayerAttributeChangedEvent += new Callback<PlayerAttributeType, int>(this.OnPlayerAttributeChanged);
		mainPlayer.OnCharacterListReceivedEvent += new Callback(this.OnCharacterListReceived);
	}

	public override void Destroy()
	{
		GameManager instance = Singleton<GameManager>.Instance;
		if (instance != null)
		{
			BattleMgr battle = instance.Battle;
			battle.OnBattleStartEvent -= new Callback<bool>(this.OnBattleStart);
			battle.OnBattleFinishedEvent -= new Callback<bool>(this.OnBattleFinished);
			battle.OnBattleEndEvent -= new Callback(this.OnBattleEnd);
			MainPlayer mainPlayer = instance.MainPlayer;
			mainPlayer.OnPlayerAttributeChangedEvent -= new Callback<PlayerAttributeType, int>(this.OnPlayerAttributeChanged);
			mainPlayer.OnCharacterListReceivedEvent -= new Callback(this.OnCharacterListReceived);
		}
		UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
		if (netWork != null)
		{
			Protocol protocol = netWork.Protocol;
			protocol.OnResAdvanceTrialInfoMessage -= new MessageEvent.MessageDelegate(this.ResAdvanceTrialInfo);
			protocol.OnResAdvanceTrialTimesMessage -= new MessageEvent.MessageDelegate(this.ResAdvanceTrialTimes);
			protocol.OnResAdvanceTrialRankInfosMessage -= new MessageEvent.MessageDelegate(this.ResAdvanceTrialRankInfos);
			protocol.OnResUpdateAdvanceTrialRankInfoMessage -= new MessageEvent.MessageDelegate(this.ResUpdateAdvanceTrialRankInfo);
			protocol.OnResOneAdvanceTrialInfoMessage -= new MessageEvent.MessageDelegate(this.ResOneAdvanceTrialInfo);
			protocol.OnResStartAdvanceTrialBattleMessage -= new MessageEvent.MessageDelegate(this.ResStartAdvanceTrialBattle);
			protocol.OnResEndAdvanceTrialBattleMessage -= new MessageEvent.MessageDelegate(this.ResEndAdvanceTrialBattle);
			netWork.OnLockMsgTimeOutEvent -= new Callback<LockMsgInfo>(this.OnLockMsgTimeOut);
		}
	}

	public override void Init()
	{
		this.LoadLocalCache();
	}

	/// <summary>
	/// Only an initial login resets state. The backing fields are assigned directly, so no events
	/// fire and CurAdvanceTrialId is not recomputed. Fight and buy counts are not reset here and
	/// keep their values until ResAdvanceTrialTimes arrives.
	/// </summary>
	public override void OnLogin(bool isInit)
	{
		if (!isInit)
		{
			return;
		}
		this._isOpened = false;
		this._curBossId = 0;
		this._curAdvanceTrialId = 0;
		this._fightingCharacter = 0;
		this._passedAdvanceTrialIdList.Clear();
		this._advanceTrialRankInfoList.Clear();
	}

	public override void OnStart(bool isInit)
	{
		if (!isInit)
		{
			return;
		}
		this.IsInBattle = false;
		// Runs the level check once at start with a dummy change value, because the player may
		// already meet the required level without any later level change.
		this.OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
	}

	private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
	{
		// Once opened, the system stays open until an initial login clears _isOpened. Attribute
		// changes other than Level are ignored.
		if (this._isOpened || attType != PlayerAttributeType.Level)
		{
			return;
		}
		GameManager gameManager = Singleton<GameManager>.Instance;
		if (gameManager.MainPlayer.PlayerInfo.PlayerLevel >= AdvanceTrialMgr.GetAdvanceTrialSetting().ActiveLevel)
		{
			this._isOpened = true;
			gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.AdvanceTrial, true);
		}
	}

	/// <summary>
	/// Picks the fighter in this order: the cached character if it is still unlocked, then the
	/// configured default, then the first unlocked entry in the character list. If none is
	/// unlocked, FightingCharacter stays unchanged. Each assignment writes the choice back to the
	/// cache.
	/// </summary>
	private void OnCharacterListReceived()
	{
		MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
		int cachedCharacter = this.GetCachedCharacter();
		if (cachedCharacter != 0 && mainPlayer.IsCharacterUnlocked(cachedCharacter))
		{
			this.FightingCharacter = cachedCharacter;
			return;
		}
		CharacterSetting configById = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1);
		if (mainPlayer.IsCharacterUnlocked(configById.DefaultFightCharacter))
		{
			this.FightingCharacter = configById.DefaultFightCharacter;
		}
		else
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("CharacterSetting DefaultFightCharacter is unlocked.");
			}
			List<Character> characterList = mainPlayer.CharacterList;
			for (int i = 0; i < characterList.Count; i++)
			{
				if (characterList[i].IsUnlocked)
				{
					this.FightingCharacter = characterList[i].Info.CharId;
					break;
				}
			}
		}
	}

	private void ResStartAdvanceTrialBattle(Message msg)
	{
		ResStartAdvanceTrialBattleMessage resStartAdvanceTrialBattleMessage = msg as ResStartAdvanceTrialBattleMessage;
		int status = resStartAdvanceTrialBattleMessage.Status;
		// A nonzero status means the server refused the start, so this clears the flag that
		// StartAdvanceTrial set optimistically and releases the battle lock.
		if (status != 0)
		{
			this.IsInBattle = false;
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Start AdvanceTrial failed: {0}", status));
			}
		}
		else
		{
			AdvanceTrialLevelConfig advanceTrialConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(this.CurAdvanceTrialId);
			// The scene and time limit come from the current stage's config. IsInBattle takes
			// StartBattle's return value, so a local start failure also releases the lock.
			this.IsInBattle = Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.AdvanceTrial, advanceTrialConfig.Scene, this._fightingCharacter, (float)advanceTrialConfig.Time, null, int.MaxValue);
		}
	}

	private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
	{
		// If the start request times out, the optimistic in-battle flag is cleared so the player
		// can try again.
		if (lockMsgInfo.MsgType == typeof(ReqStartAdvanceTrialBattleMessage))
		{
			this.IsInBattle = false;
		}
	}

	private void ResAdvanceTrialInfo(Message msg)
	{
		ResAdvanceTrialInfoMessage resAdvanceTrialInfoMessage = msg as ResAdvanceTrialInfoMessage;
		// Replaces the whole list. Lookups such as GetPassedAdvanceTrialId take the first entry
		// for a boss as its highest passed stage.
		this._passedAdvanceTrialIdList = resAdvanceTrialInfoMessage.GetPassedAdvanceTrialIdList();
		if (this.InitAdvanceTrialInfoEvent != null)
		{
			this.InitAdvanceTrialInfoEvent();
		}
	}

	private void ResOneAdvanceTrialInfo(Message msg)
	{
		ResOneAdvanceTrialInfoMessage resOneAdvanceTrialInfoMessage = msg as ResOneAdvanceTrialInfoMessage;
		int passedAdvanceTrialId = resOneAdvanceTrialInfoMessage.PassedAdvanceTrialId;
		int bossIdByAdvanceTrialId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(passedAdvanceTrialId);
		// Progress for any boss other than the selected one is dropped, so the passed list is not
		// updated for it either.
		if (bossIdByAdvanceTrialId != this.CurBossId)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Boss {0} is not cur one {1}!", bossIdByAdvanceTrialId, this.CurBossId));
			}
			return;
		}
		this.UpdatePassedAdvanceTrialInfo(passedAdvanceTrialId);
		this.CurAdvanceTrialId = this.GetNewestAdvanceTrialId(this.CurBossId);
		if (this.UpdateAdvanceTrialInfoEvent != null)
		{
			this.UpdateAdvanceTrialInfoEvent(passedAdvanceTrialId);
		}
	}

	/// <summary>
	/// Keeps at most one entry per boss by overwriting the first entry with the same boss, or
	/// appending if there is none. For example, with [1002, 2001], id 1003 gives [1003, 2001],
	/// while id 3001 is appended.
	/// </summary>
	private void UpdatePassedAdvanceTrialInfo(int id)
	{
		int bossIdByAdvanceTrialId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(id);
		bool isNewBoss = true;
		for (int i = 0; i < this._passedAdvanceTrialIdList.Count; i++)
		{
			int passedId = this._passedAdvanceTrialIdList[i];
			if (AdvanceTrialMgr.GetBossIdByAdvanceTrialId(passedId) == bossIdByAdvanceTrialId)
			{
				this._passedAdvanceTrialIdList[i] = id;
				isNewBoss = false;
				break;
			}
		}
		if (isNewBoss)
		{
			this._passedAdvanceTrialIdList.Add(id);
		}
	}

	private void ResAdvanceTrialTimes(Message msg)
	{
		ResAdvanceTrialTimesMessage resAdvanceTrialTimesMessage = msg as ResAdvanceTrialTimesMessage;
		this._buyTimes = resAdvanceTrialTimesMessage.BuyTimes;
		// ReduceTimes is stored as the remaining fight count. It goes through the setter, so the
		// change events fire.
		this.LeftFightTimes = resAdvanceTrialTimesMessage.ReduceTimes;
	}

	private void ResAdvanceTrialRankInfos(Message msg)
	{
		ResAdvanceTrialRankInfosMessage resAdvanceTrialRankInfosMessage = msg as ResAdvanceTrialRankInfosMessage;
		this._advanceTrialRankInfoList = resAdvanceTrialRankInfosMessage.GetRankInfos();
		if (this.InitAdvanceTrialRankInfoEvent != null)
		{
			this.InitAdvanceTrialRankInfoEvent();
		}
	}

	private void ResUpdateAdvanceTrialRankInfo(Message msg)
	{
		ResUpdateAdvanceTrialRankInfoMessage resUpdateAdvanceTrialRankInfoMessage = msg as ResUpdateAdvanceTrialRankInfoMessage;
		AdvanceTrialRankInfo rankInfos = resUpdateAdvanceTrialRankInfoMessage.RankInfos;
		this.UpdateRankInfo(rankInfos);
		if (this.UpdateAdvanceTrialRankInfoEvent != null)
		{
			this.UpdateAdvanceTrialRankInfoEvent(rankInfos.AdvanceTrialId);
		}
	}

	/// <summary>
	/// Same one-entry-per-boss rule as UpdatePassedAdvanceTrialInfo: an entry for the same boss is
	/// replaced, otherwise the info is appended.
	/// </summary>
	private void UpdateRankInfo(AdvanceTrialRankInfo info)
	{
		int bossIdByAdvanceTrialId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(info.AdvanceTrialId);
		bool isNewBoss = true;
		for (int i = 0; i < this._advanceTrialRankInfoList.Count; i++)
		{
			if (AdvanceTrialMgr.GetBossIdByAdvanceTrialId(this._advanceTrialRankInfoList[i].AdvanceTrialId) == bossIdByAdvanceTrialId)
			{
				this._advanceTrialRankInfoList[i] = info;
				isNewBoss = false;
				break;
			}
		}
		if (isNewBoss)
		{
			this._advanceTrialRankInfoList.Add(info);
		}
	}

	private void ResEndAdvanceTrialBattle(Message msg)
	{
		// An end-battle response that arrives when no trial battle is pending is ignored.
		if (!this.IsInBattle)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("AdvanceTrial not in Battle!");
			}
			return;
		}
		ResEndAdvanceTrialBattleMessage resEndAdvanceTrialBattleMessage = msg as ResEndAdvanceTrialBattleMessage;
		// A server result of 0 means success. Whichever of this handler or OnBattleFinished runs
		// last decides the success value that is reported.
		this._isAdvanceTrialSuccess = (resEndAdvanceTrialBattleMessage.Result == 0);
		this._isResultConfirmed = true;
		this.AdvanceTrialFinished();
	}

	private void ReqStartAdvanceTrial()
	{
		ReqStartAdvanceTrialBattleMessage reqStartAdvanceTrialBattleMessage = new ReqStartAdvanceTrialBattleMessage();
		reqStartAdvanceTrialBattleMessage.CharacterId = this._fightingCharacter;
		// The selected boss id is sent in this field, not the stage id.
		reqStartAdvanceTrialBattleMessage.AdvanceTrialId = this.CurBossId;
		AssistCharacterMgr assistCharacterMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
		reqStartAdvanceTrialBattleMessage.SetSupportCharacterId(assistCharacterMgr.GetSelfAssistFightCharacter(BattleSystemType.AdvanceTrial));
		reqStartAdvanceTrialBattleMessage.SetSupportOtherPlayerId(assistCharacterMgr.GetGangAssistFightCharacter(BattleSystemType.AdvanceTrial));
		Singleton<UnityNetWork>.Instance.SendMessage(reqStartAdvanceTrialBattleMessage, false);
	}

	private void ReqBuyAdvanceTrialTimes()
	{
		ReqBuyAdvanceTrialTimesMessage reqMessage = new ReqBuyAdvanceTrialTimesMessage();
		Singleton<UnityNetWork>.Instance.SendMessage(reqMessage, false);
	}

	/// <summary>
	/// Battle events fire for every battle, so each handler acts only while a trial battle is
	/// pending. A failed scene start clears the flag here.
	/// </summary>
	private void OnBattleStart(bool isSuccess)
	{
		if (!this.IsInBattle)
		{
			return;
		}
		this.IsInBattle = isSuccess;
	}

	/// <summary>
	/// Records the local outcome. The finished event is raised only if the server result has
	/// already been confirmed.
	/// </summary>
	private void OnBattleFinished(bool isSuccess)
	{
		if (!this.IsInBattle)
		{
			return;
		}
		this._isAdvanceTrialSuccess = isSuccess;
		this._isAdvanceTrialFinished = true;
		this.AdvanceTrialFinished();
	}

	/// <summary>
	/// Both flags are required. StartAdvanceTrial clears both, and OnBattleEnd clears only the
	/// finished flag.
	/// </summary>
	private void AdvanceTrialFinished()
	{
		if (!this._isAdvanceTrialFinished || !this._isResultConfirmed)
		{
			return;
		}
		if (this.AdvanceTrialFinishedEvent != null)
		{
			this.AdvanceTrialFinishedEvent(this._isAdvanceTrialSuccess);
		}
	}

	private void OnBattleEnd()
	{
		if (!this.IsInBattle)
		{
			return;
		}
		this.IsInBattle = false;
		// _isResultConfirmed is left set until the next StartAdvanceTrial resets it.
		this._isAdvanceTrialFinished = false;
	}

	public StartAdvanceTrialResult StartAdvanceTrial()
	{
		StartAdvanceTrialResult startAdvanceTrialResult = this.CanStartAdvanceTrial();
		if (startAdvanceTrialResult == StartAdvanceTrialResult.Success)
		{
			// The stage is captured before the request, because a later ResOneAdvanceTrialInfo can
			// advance CurAdvanceTrialId.
			this._preAdvanceTrialId = this.CurAdvanceTrialId;
			this.ReqStartAdvanceTrial();
			// Set right after sending, so repeated calls return InAdvanceTrialIgnored until a
			// response or a timeout clears the flag.
			this.IsInBattle = true;
			this._isAdvanceTrialFinished = false;
			this._isResultConfirmed = false;
		}
		return startAdvanceTrialResult;
	}

	/// <summary>
	/// The checks run in a fixed order and the first failure is returned. For example, a locked
	/// system with no fights left returns SystemLocked, not NoTimes.
	/// </summary>
	public StartAdvanceTrialResult CanStartAdvanceTrial()
	{
		if (!this._isOpened)
		{
			return StartAdvanceTrialResult.SystemLocked;
		}
		if (Singleton<GameManager>.Instance.Battle.IsBattleLocked || this.IsInBattle)
		{
			return StartAdvanceTrialResult.InAdvanceTrialIgnored;
		}
		int curBossId = this.CurBossId;
		if (curBossId == 0)
		{
			return StartAdvanceTrialResult.InvalidBoss;
		}
		if (!this.IsBossUnLocked(curBossId))
		{
			return StartAdvanceTrialResult.BossLocked;
		}
		if (this.IsBossPassed(curBossId))
		{
			return StartAdvanceTrialResult.BossPassed;
		}
		if (this.LeftFightTimes <= 0)
		{
			return StartAdvanceTrialResult.NoTimes;
		}
		return StartAdvanceTrialResult.Success;
	}

	/// <summary>
	/// Rejects locked or fully passed bosses. Setting CurBossId first recomputes CurAdvanceTrialId,
	/// so the recommended ability below uses the new stage. That ability is rounded up for the
	/// preparation screen.
	/// </summary>
	public bool SelectBoss(int bossId)
	{
		if (!this.IsBossUnLocked(bossId) || this.IsBossPassed(bossId))
		{
			return false;
		}
		this.CurBossId = bossId;
		AdvanceTrialBossConfig advanceTrialBossConfig = AdvanceTrialMgr.GetAdvanceTrialBossConfig(this.CurBossId);
		float recommendFightAbility = AdvanceTrialMgr.GetRecommendFightAbility(this.CurAdvanceTrialId);
		Singleton<GameManager>.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.AdvanceTrial, this._fightingCharacter, advanceTrialBossConfig.Opponent, 1, 0, Mathf.CeilToInt(recommendFightAbility), 0, null, false);
		return true;
	}

	/// <summary>
	/// Example: RecommendFightAbility 1000 for stage 1002 with BasePowerRatio 10 gives a factor of
	/// 1 + 1/10 × 3 = 1.3, so the result is 1300.
	/// </summary>
	public static float GetRecommendFightAbility(int advanceTrialId)
	{
		AdvanceTrialLevelConfig advanceTrialConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(advanceTrialId);
		return (float)advanceTrialConfig.RecommendFightAbility * AdvanceTrialMgr.GetStrengthenFactor(advanceTrialId);
	}

	/// <summary>
	/// Buying is allowed only when no fights remain and the player has enough Soul. Success means
	/// the request was sent; the counts change later, through ResAdvanceTrialTimes.
	/// </summary>
	public BuyAdvanceTrialTimesResult BuyAdvanceTrialTimes()
	{
		if (!this._isOpened)
		{
			return BuyAdvanceTrialTimesResult.SystemLocked;
		}
		if (this.LeftBuyTimes <= 0)
		{
			return BuyAdvanceTrialTimesResult.NotEnoughBuyTimes;
		}
		if (this.LeftFightTimes > 0)
		{
			return BuyAdvanceTrialTimesResult.HasFightTime;
		}
		int soul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
		if (soul < this.BuyTimesCost)
		{
			return BuyAdvanceTrialTimesResult.NotEnoughSoul;
		}
		this.ReqBuyAdvanceTrialTimes();
		return BuyAdvanceTrialTimesResult.Success;
	}

	public int LeftBuyTimes
	{
		get
		{
			// The configured allowance minus purchases already made. The result goes negative if
			// the server count exceeds the setting, which the <= 0 check in BuyAdvanceTrialTimes
			// covers.
			return AdvanceTrialMgr.GetAdvanceTrialSetting().BuyTimes - this._buyTimes;
		}
	}

	public int BuyTimesCost
	{
		get
		{
			// The price is indexed by the number of purchases already made, and the last price
			// repeats past the end of the table. For example, with [50, 100, 200] and _buyTimes 5,
			// the cost is 200.
			int[] ticketPrice = AdvanceTrialMgr.GetAdvanceTrialSetting().TicketPrice;
			int num = ticketPrice.Length;
			if (this._buyTimes >= num)
			{
				return ticketPrice[num - 1];
			}
			return ticketPrice[this._buyTimes];
		}
	}

	/// <summary>
	/// Example: 3002 / 1000 gives boss 3, and 3002 % 1000 gives stage index 2.
	/// </summary>
	public static int GetBossIdByAdvanceTrialId(int id)
	{
		return id / BOSS_ID_FACTOR;
	}

	public static int GetLevelIndexByAdvanceTrialId(int id)
	{
		return id % BOSS_ID_FACTOR;
	}

	/// <summary>
	/// Returns 0 when no stage of the boss has been passed; callers treat 0 as "none".
	/// </summary>
	public int GetPassedAdvanceTrialId(int bossId)
	{
		for (int i = 0; i < this._passedAdvanceTrialIdList.Count; i++)
		{
			int passedId = this._passedAdvanceTrialIdList[i];
			if (AdvanceTrialMgr.GetBossIdByAdvanceTrialId(passedId) == bossId)
			{
				return passedId;
			}
		}
		return 0;
	}

	/// <summary>
	/// A locked boss gives its first stage and a fully passed boss gives its last stage. Otherwise
	/// the result is the stage after the highest one passed. For example, boss 2 with 2004 passed
	/// and a MaxLevel of 6 gives 2005.
	/// </summary>
	public int GetNewestAdvanceTrialId(int bossId)
	{
		if (!this.IsBossUnLocked(bossId))
		{
			return AdvanceTrialMgr.GetFirstAdvanceTrialId(bossId);
		}
		if (this.IsBossPassed(bossId))
		{
			return AdvanceTrialMgr.GetLastAdvanceTrialId(bossId);
		}
		int passedAdvanceTrialId = this.GetPassedAdvanceTrialId(bossId);
		if (passedAdvanceTrialId == 0)
		{
			return AdvanceTrialMgr.GetFirstAdvanceTrialId(bossId);
		}
		return passedAdvanceTrialId + 1;
	}

	public static int GetFirstAdvanceTrialId(int bossId)
	{
		// Stage indices start at 1, so boss 4's first stage is 4001.
		return bossId * BOSS_ID_FACTOR + 1;
	}

	public static int GetLastAdvanceTrialId(int bossId)
	{
		AdvanceTrialBossConfig advanceTrialBossConfig = AdvanceTrialMgr.GetAdvanceTrialBossConfig(bossId);
		// The last stage index equals the boss config's MaxLevel.
		return bossId * BOSS_ID_FACTOR + advanceTrialBossConfig.MaxLevel;
	}

	public bool IsBossUnLocked(int bossId)
	{
		AdvanceTrialBossConfig advanceTrialBossConfig = AdvanceTrialMgr.GetAdvanceTrialBossConfig(bossId);
		int activeCondition = advanceTrialBossConfig.ActiveCondition;
		// ActiveCondition is a stage id, and 0 means the boss has no requirement.
		return activeCondition == 0 || this.IsAdvanceTrialPassed(activeCondition);
	}

	private bool IsAdvanceTrialPassed(int advanceTrialId)
	{
		int bossIdByAdvanceTrialId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(advanceTrialId);
		for (int i = 0; i < this._passedAdvanceTrialIdList.Count; i++)
		{
			int passedId = this._passedAdvanceTrialIdList[i];
			// Stage ids can be compared numerically because both share the same boss prefix. For
			// example, with condition 1003, a passed 1005 returns true and a passed 1002 returns
			// false.
			if (AdvanceTrialMgr.GetBossIdByAdvanceTrialId(passedId) == bossIdByAdvanceTrialId && passedId >= advanceTrialId)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsBossPassed(int bossId)
	{
		int passedAdvanceTrialId = this.GetPassedAdvanceTrialId(bossId);
		// A boss counts as passed only when its recorded highest stage equals the last stage in
		// its config.
		return passedAdvanceTrialId == AdvanceTrialMgr.GetLastAdvanceTrialId(bossId);
	}

	public int GetRewardedStarCount(int bossId)
	{
		int num = 0;
		int firstAdvanceTrialId = AdvanceTrialMgr.GetFirstAdvanceTrialId(bossId);
		int passedAdvanceTrialId = this.GetPassedAdvanceTrialId(bossId);
		// When nothing is passed, the passed id is 0, which is below the first id for non-negative
		// boss ids, so the loop is skipped and 0 is returned.
		for (int i = firstAdvanceTrialId; i <= passedAdvanceTrialId; i++)
		{
			AdvanceTrialLevelConfig advanceTrialConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(i);
			num += advanceTrialConfig.RewardStars;
		}
		return num;
	}

	public static int GetTotalStarCount(int bossId)
	{
		int num = 0;
		int firstAdvanceTrialId = AdvanceTrialMgr.GetFirstAdvanceTrialId(bossId);
		int lastAdvanceTrialId = AdvanceTrialMgr.GetLastAdvanceTrialId(bossId);
		// Sums RewardStars over every stage of the boss, from the first to the last configured
		// stage.
		for (int i = firstAdvanceTrialId; i <= lastAdvanceTrialId; i++)
		{
			AdvanceTrialLevelConfig advanceTrialConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(i);
			num += advanceTrialConfig.RewardStars;
		}
		return num;
	}

	public AdvanceTrialRankInfo GetRankInfo(int bossId)
	{
		for (int i = 0; i < this._advanceTrialRankInfoList.Count; i++)
		{
			AdvanceTrialRankInfo advanceTrialRankInfo = this._advanceTrialRankInfoList[i];
			if (AdvanceTrialMgr.GetBossIdByAdvanceTrialId(advanceTrialRankInfo.AdvanceTrialId) == bossId)
			{
				return advanceTrialRankInfo;
			}
		}
		// Null means no rank entry has been received for this boss.
		return null;
	}

	public static float GetStrengthenFactor(int advanceTrialId)
	{
		AdvanceTrialLevelConfig advanceTrialConfig = AdvanceTrialMgr.GetAdvanceTrialConfig(advanceTrialId);
		int levelIndexByAdvanceTrialId = AdvanceTrialMgr.GetLevelIndexByAdvanceTrialId(advanceTrialId);
		// The factor grows linearly with the stage index: 1 + (index + 1) / BasePowerRatio.
		return 1f + 1f / (float)advanceTrialConfig.BasePowerRatio * (float)(levelIndexByAdvanceTrialId + 1);
	}

	private void LoadLocalCache()
	{
		string text = ResourceManager.LoadTextFile("Cache/AdvanceTrialCache", ".txt");
		// A missing or empty cache file starts an empty map. The map's keys are player ids, so
		// several accounts share the same file.
		if (string.IsNullOrEmpty(text))
		{
			this._cachedCharacterDict = new Dictionary<long, int>();
		}
		else
		{
			this._cachedCharacterDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(text);
		}
	}

	private void CacheCharacter()
	{
		long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		if (this._cachedCharacterDict.ContainsKey(playerId))
		{
			this._cachedCharacterDict[playerId] = this.FightingCharacter;
		}
		else
		{
			this._cachedCharacterDict.Add(playerId, this.FightingCharacter);
		}
	}

	public override void Save()
	{
		// Nothing is written if Init has not loaded the cache.
		if (this._cachedCharacterDict == null)
		{
			return;
		}
		string text = JsonConvert.SerializeObject(this._cachedCharacterDict, Formatting.None);
		ResourceManager.SaveTextFile("Cache/AdvanceTrialCache", text, ".txt");
	}

	private int GetCachedCharacter()
	{
		long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		int result = 0;
		// TryGetValue leaves 0 when the player has no entry, which OnCharacterListReceived treats
		// as having no cached character.
		this._cachedCharacterDict.TryGetValue(playerId, out result);
		return result;
	}

	public static AdvanceTrialSetting GetAdvanceTrialSetting()
	{
		// The settings are read from the config row with id 1.
		return Singleton<ConfigManager>.Instance.AdvanceTrialSetting.GetConfigById(1);
	}

	public static AdvanceTrialLevelConfig GetAdvanceTrialConfig(int id)
	{
		return Singleton<ConfigManager>.Instance.AdvanceTrialLevelConfig.GetConfig(id);
	}

	public static AdvanceTrialBossConfig GetAdvanceTrialBossConfig(int id)
	{
		return Singleton<ConfigManager>.Instance.AdvanceTrialBossConfig.GetConfigById(id);
	}

	/// <summary>
	/// A stage id is bossId × 1000 + stage index, so indices must stay below 1000 for the division
	/// and remainder to hold.
	/// </summary>
	public const int BOSS_ID_FACTOR = 1000;

	/// <summary>
	/// Set once the player level reaches the configured ActiveLevel; it gates both starting and
	/// buying.
	/// </summary>
	private bool _isOpened;

	private bool _isInBattle;

	private bool _isAdvanceTrialSuccess;

	/// <summary>
	/// Set when the server's end-battle response is received.
	/// </summary>
	private bool _isResultConfirmed;

	/// <summary>
	/// Set when the local battle reports finished.
	/// </summary>
	private bool _isAdvanceTrialFinished;

	private int _fightingCharacter;

	/// <summary>
	/// Null until LoadLocalCache runs in Init.
	/// </summary>
	private Dictionary<long, int> _cachedCharacterDict;

	private List<int> _passedAdvanceTrialIdList = new List<int>();

	private List<AdvanceTrialRankInfo> _advanceTrialRankInfoList = new List<AdvanceTrialRankInfo>();

	private int _leftFightTimes;

	/// <summary>
	/// The number of purchases the server reports; it drives both LeftBuyTimes and BuyTimesCost.
	/// </summary>
	private int _buyTimes;

	private int _curBossId;

	private int _curAdvanceTrialId;

	private int _preAdvanceTrialId;
}
