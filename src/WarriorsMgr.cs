/*
 * Client-side manager for a ranked arena mode that keeps season state, the player's standing, the
 * current opponent's teams, fight records, rankings and worship data, and tells the UI about
 * changes through events. Init subscribes the response handlers to the network protocol and battle
 * manager, and loads a per-player lineup cache. Public Can* methods check local state and return
 * an enum reason; the matching request methods send a message only on Success, and the Res*
 * handlers later update state from the server's reply. A battle reports its outcome only after
 * both the local battle-finished callback and the server's end response have arrived. A timer
 * registered in Init drives the settlement countdown and record ages, and Save writes the lineup
 * cache back to a JSON text file.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class WarriorsMgr : GameSystem
{
	/// <summary>
	/// Minimum number of unlocked characters the player needs before CanRequestOpponent lets an
	/// opponent be requested.
	/// </summary>
	public const int MIN_CHARACTER_COUNT = 9;
	/// <summary>
	/// Exact lineup size: IsValidFightCharacterList with count checking, CanStartBattle and the
	/// cache update in SelfCharacterList all require this many character ids.
	/// </summary>
	public const int MAX_CHARACTER_COUNT = 3;
	/// <summary>
	/// Used only to log a debug warning when a received opponent has fewer teams than this.
	/// </summary>
	public const int MAX_TEAM_COUNT = 3;

	public enum RewardPanelType
	{
		LoginRewardTips,
		LoginRewardReceive,
	}

	/// <summary>
	/// Returned by CanStartBattle and StartBattle; the first failing check decides which value is
	/// returned.
	/// </summary>
	public enum StartBattleResult
	{
		Success,
		SystemLocked,
		InBattle,
		InvalidFighterCount,
		InvalidFightCharacter,
		InvalidOpponent,
		AlreadyFighted,
		InvalidOpponentTeam,
	}

	public enum RequestOpponentResult
	{
		Success,
		SystemLocked,
		CharacterNotEnough,
		AlreadyHasValidOpponent,
		PlayOffDayilyTimesOver,
	}

	/// <summary>
	/// Compared as ints against each opponent team's FightResult field sent by the server.
	/// </summary>
	public enum FightResult
	{
		Undecided	= 0,
		Win 		= 1,
		Lose 		= 2,
	}

	public enum GiveUpResult
	{
		Success,
		SystemLocked,
		NoOpponent,
	}
	/// <summary>
	/// Computed by GameOver from CurrentSeason, SelfRanking and the remaining daily challenges.
	/// </summary>
	public enum GameOverState
	{
		PreseasonGamesOver = 0,

		PlayOffOver= 1,

		Unqualified = 2,

		Playing=3,

		DailyTimeOut=4,
	}
	/// <summary>
	/// Cast directly from the server's State integer in ResPeerlessInfo; Closed is the same value
	/// as None.
	/// </summary>
	public enum TimeSlot
	{
		None = 0,

		PreseasonGames = 1,				//常规赛期间

		PlayOff = 2,					//决赛期间

		AfterPlayOff = 3,				//决赛结算

		AfterPreseasonGames = 4,		//常规赛结算
		Closed = None,
	}
	public enum WorshipState
	{
		NoTimes= 0,

		Worshiped = 1,

		Success = 2,
	}
	/// <summary>
	/// Computed by openState; None is the same value as InPreseasonGames.
	/// </summary>
	public enum TreasureState
	{
		InPreseasonGames = 0,//在常规赛中

		NotSatisfy = 1	,//不满足次数

		NotRewarded = 2	,//未领取奖励

		Open = 3,

		None = InPreseasonGames,
	}
	public struct RankInfo
	{
		public int rank;
		/// <summary>
		/// Filled in ResPeerlessRankingInfo, where rank is copied from info.Grade.
		/// </summary>
		public TopArenaRankingInfo info;
	}

	/// <summary>
	/// Score deltas built by GetMaxChangeScore: winScore is at least 3, and loseScore is at most -3
	/// unless the current score is too small, in which case the total is floored at zero.
	/// </summary>
	public struct BattleScore
	{
		public int winScore;
		public int loseScore;
	}

	/// <summary>
	/// Counts built by GetCurBattleTimes; a team whose result matches none of the three FightResult
	/// values adds to no field.
	/// </summary>
	public struct BattleTimes
	{
		public int undecided;
		public int win;
		public int lose;
	}

	/// <summary>
	/// Raised by OnFinishedAndConfirmed with the server's success flag, once both the local finish
	/// and the server confirmation have arrived.
	/// </summary>
	public event Callback<bool> BattleFinishedEvent;
	public event Callback InfoChangedEvent;
	public event Callback SettlementTimeUpdateEvent;
	/// <summary>
	/// The argument is true when there was no opponent before this response arrived, and false when
	/// an existing opponent was replaced.
	/// </summary>
	public event Callback<bool> OpponentInfoReceivedEvent;
	public event Callback GiveUpEvent;
	public event Callback FightRecordsChangedEvent;
	public event Callback FightRecordsTimeUpdateEvent;
	public event Callback LoginRewardRecievedEvent;
	public event Callback TimeSlotChangedOverEvent;
	public event Callback TimeSlotChangeBeginEvent;
    public event Callback WorshipRewardRecievedEvent;
    public event Callback<PeerlessSuperStar> InitSuperStarTeam;

    /// <summary>
    /// Set once by the level check in OnPlayerAttributeChanged and reset only by OnLogin with
    /// isInit; it gates Tick, Save and the Can* checks.
    /// </summary>
    private bool _isSystemUnlock;
    private TimerEvent _timerEvent;

    /// <summary>
    /// Replaced by each ResPlayerPeerlessInfo; the HasOpponent setter writes back into it, so it
    /// must be set before HasOpponent changes.
    /// </summary>
    private TopArenaInfo _playerBaseInfo;
    /// <summary>
    /// Season data from ResPeerlessInfo; many properties and checks read it directly, so they
    /// depend on that response having arrived.
    /// </summary>
    private PeerlessBaseInfo _warriorsBaseInfo;
    private bool _hasOpponent;
    private TopArenaFightersInfo _opponentInfo;
    /// <summary>
    /// None means no team is selected; each new opponent resets it to None.
    /// </summary>
    private CharacterRarity _curOpponentTeam;
	private List<int> _selfCharacterList = new List<int>();
	private List<CharacterExtra> _characterExtraInfoList = new List<CharacterExtra>();

	/// <summary>
	/// Rebuilt in place by UpdateOpponentFighterGroup whenever a team is selected, and its
	/// FighterMin entries are reused between selections.
	/// </summary>
	private FighterGroup _opponetFightGroup = new FighterGroup(FighterGroupType.Enemy);

    private bool _isInBattle;
    /// <summary>
    /// _isResultConfirmed and _isBattleFinish are the two halves that OnFinishedAndConfirmed waits
    /// for; _isBattleSuccess holds the server's result.
    /// </summary>
    private bool _isResultConfirmed;
    private bool _isBattleSuccess;
    private bool _isBattleFinish;

    /// <summary>
    /// Absolute TimeManager system time at which settlement happens, and the clamped number of
    /// seconds left until then.
    /// </summary>
    private float _settlementTime;
    private float _settlementLeftTime;

    private List<TopArenaFightRecord> _fightRecords = new List<TopArenaFightRecord>();
    /// <summary>
    /// Unscaled time of the last record-age increment, used to space UpdateDefendTime steps 60
    /// seconds apart.
    /// </summary>
    private float _defendUpdateSeconds;

	private List<RankInfo> _rankingInfo = new List<RankInfo>();

	/// <summary>
	/// Lineup cache keyed by player id; _cacheInfo is the current player's entry by reference, so
	/// editing it changes what Save serializes.
	/// </summary>
	private Dictionary<long, CacheInfo> _cacheInfoDict;
	private CacheInfo _cacheInfo;
	public class CacheInfo
	{
		public List<int> fightCharacter = new List<int>();
	}
	/// <summary>
	/// Number of challenges the player has already fought, taken from the server's DailyCount.
	/// </summary>
	private int _dailyTotalTimes;
	private List<PeerlessSuperStar> _superInfoList = new List<PeerlessSuperStar>();
	/// <summary>
	/// Worship times already used; its Count is the number of worships done, and OnReqWorship
	/// appends to it before the server replies.
	/// </summary>
	private List<int> _worshipList = new List<int>(); 
	private int _selfRanking;
	private bool _isRewarded;
	private bool _isJoinGame;
	private TimeSlot _currentSeason;
	public TopArenaFightersInfo OpponentInfo
	{
		get { return _opponentInfo; }
	}
	public List<TopArenaFightRecord> FightRecords
	{
		get { return _fightRecords; }
	}
	public List<RankInfo> RankingInfo
	{
		get { return _rankingInfo; }
	}
	public FighterGroup OpponetFightGroup
	{
		get { return _opponetFightGroup; }
	}


	public List<PeerlessSuperStar> SuperInfoList{get { return _superInfoList; }}
	public int WorshipTimes{get{return _worshipList.Count;}}
	public int TotalWorshipTimes{get{return _warriorsBaseInfo.WorshipNum;}}
	public bool HasOpponent
	{
		get { return _hasOpponent; }
		private set
		{
			// Skips unchanged values, so _playerBaseInfo is written only on a real change.
			if (_hasOpponent == value)
				return;
			_hasOpponent = value;
			_playerBaseInfo.HasOpponent = _hasOpponent ? 1 : 0;
		}
	}
	public CharacterRarity CurOpponentTeam
	{
		get { return _curOpponentTeam; }
		private set
		{
			// Only a real team rebuilds the opponent fighter group; setting None leaves the
			// previous group contents untouched.
			if (_curOpponentTeam == value)
				return;
			_curOpponentTeam = value;
			if (_curOpponentTeam != CharacterRarity.None)
				UpdateOpponentFighterGroup();
		}
	}
	public float SettlementLeftTime
	{
		get { return _settlementLeftTime; }
		private set
		{
			// Negative values clamp to 0, and the event fires only on change, so the countdown
			// stops notifying once it reaches 0.
			value = Mathf.Max(0f, value);
			if (_settlementLeftTime == value)
				return;
			_settlementLeftTime = value;
			if (SettlementTimeUpdateEvent != null)
				SettlementTimeUpdateEvent();
		}
	}
	public bool IsReceivedDailyWinTimesReward
	{
		get
		{
			// With 0 reward sessions this is false; otherwise it compares fights done with
			// sessions, e.g. sessions 5 and 3 fights give true, 6 fights give false.
			if (_warriorsBaseInfo.DailyRewardSessions == 0)
				return false;
			return _dailyTotalTimes <= _warriorsBaseInfo.DailyRewardSessions;
		}
	}
	public int CurScore{get{return _playerBaseInfo.Score;}}
	public int PreScore{get{return _playerBaseInfo.OldScore;}}
	public int Granding{get{return _playerBaseInfo.Grade;}}
	public List<int> UsedCharacterList{get{return _playerBaseInfo.GetUsedCharacterIds();}}
	public int SelfRanking
	{
		get{return _selfRanking;}
		private set
		{
			// Fires the event on every assignment, even when the ranking value is the same.
			_selfRanking = value;
			if (SelfRankingChangedEvent != null)
				SelfRankingChangedEvent();
		}
	}


	public event Callback SelfRankingChangedEvent;

    //刷新当前赛季，只更新状态
    public TimeSlot CurrentSeason
    {
        get { return _currentSeason; }
        private set
        {
            // The previous slot is captured before assignment so TimeSlotChanged can decide which
            // transition event to raise.
            if (_currentSeason == value)
                return;
            TimeSlot preseason = _currentSeason;
            _currentSeason = value;

            TimeSlotChanged(preseason);
        }
    }

    public string BattleGroup
    {
        get { return _warriorsBaseInfo.BattleGroup; }
    }
    public int NeedTimes
    {
        get 
        {
            // Can go negative once FightTimes passes the condition; e.g. condition 10 and 7 fights
            // give 3.
            return _warriorsBaseInfo.LoginRewardCondition - _playerBaseInfo.FightTimes; 
        }
    }
	public bool IsJoinGame
	{
		get{return _isJoinGame;}
	}
	public List<int> SelfCharacterList
	{
		get { return _selfCharacterList; }
		set
		{
			// Validates without checking the count, so partial or empty lineups are accepted; only
			// a full lineup of MAX_CHARACTER_COUNT ids is copied into the cache, so a partial
			// selection leaves the cached lineup unchanged. This needs _cacheInfo, which
			// ResPlayerPeerlessInfo sets.
			if (!IsValidFightCharacterList(value, false))
				return;
			_selfCharacterList.Clear();
			_selfCharacterList.AddRange(value);
			//更新缓存中的阵容
			if (_selfCharacterList.Count == MAX_CHARACTER_COUNT)
			{
				_cacheInfo.fightCharacter.Clear();
				_cacheInfo.fightCharacter.AddRange(_selfCharacterList);
			}
		}
	}
	public List<CharacterExtra> CharacterExtraInfoList
	{
		get { return _characterExtraInfoList; }
	}
	public List<ItemInfo> LoginRewardList
	{
		get
		{
			return _warriorsBaseInfo.GetLoginReward();
		}
	}
	public List<ItemInfo> WinRewardList
	{
		get
		{
			return _warriorsBaseInfo.GetWinReward();
		}
	}
	public List<ItemInfo> FailRewardList
	{
		get
		{
			return _warriorsBaseInfo.GetFailReward();
		}
	}
	public List<PeerlessRankingReward> RankingRewardList
	{
		get
		{
			return _warriorsBaseInfo.GetRankingReward();
		}
	}

	public List<ItemInfo> WorshipRewardList
	{
		get
		{
			return _warriorsBaseInfo.GetWorshipReward();
		}
	}

	public int DailyCount
	{
		get{return _dailyTotalTimes;}
	}
	public int PostFightTime//每日挑战上限次数
	{
		get{return _warriorsBaseInfo.PostFightTime;}
	}

	/// <summary>
	/// Each id must be unlocked and not already in the used-character list; with isCheckCount false
	/// an empty list passes, e.g. [] returns true, while with counting on [4,7] fails for not being
	/// exactly 3 ids.
	/// </summary>
	private bool IsValidFightCharacterList(List<int> characterList, bool isCheckCount = true)
	{
		if (characterList.Count != MAX_CHARACTER_COUNT && isCheckCount)
			return false;
		MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
		List<int> usedCharacterList = UsedCharacterList;
		for (int i = 0; i < characterList.Count; i++)
		{
			int characterId = characterList[i];
			if (!player.IsCharacterUnlocked(characterId) || usedCharacterList.Contains(characterId))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Unsubscribes every handler that Init added and cancels the timer; the null checks let it run
	/// even when a singleton is already gone.
	/// </summary>
	public override void Destroy()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;
		if (gameManager != null)
		{
			gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
			gameManager.Battle.OnBattleStartEvent -= OnBattleStart;
			gameManager.Battle.OnBattleFinishedEvent -= OnBattleFinished;
			gameManager.Battle.OnBattleEndEvent -= OnBattleEnd;
		}
		UnityNetWork network = Singleton<UnityNetWork>.Instance;
		if (network != null)
		{
			Protocol protocol = network.Protocol;
            protocol.OnResPeerlessBaseInfoMessage -= ResPeerlessInfo;
			protocol.OnResPlayerPeerlessInfoMessage -= ResPlayerPeerlessInfo;
			protocol.OnResPeerlessFightRecordsMessage -= ResPeerlessFightRecords;
			protocol.OnResPeerlessRankingInfoMessage -= ResPeerlessRankingInfo;
			protocol.OnResOnePeerlessFightRecordMessage -= ResOnePeerlessFightRecord;
			protocol.OnResPeerlessOpponentMessage -= ResPeerlessOpponent;
			protocol.OnResOnePeerlessOpponentMessage -= ResOnePeerlessOpponent;
			protocol.OnResStartPeerlessBattleMessage -= ResStartPeerlessBattle;
			protocol.OnResEndPeerlessBattleMessage -= ResEndPeerlessBattle;
			protocol.OnResPeerlessGiveUpMessage -= ResPeerlessGiveUp;
			protocol.OnResSuperStarMessage-=ResSuperStar;
			protocol.OnResReceivePostRewardMessage -= ResReceivePostReward;
			protocol.OnResPeerlessWorshipMessage -= ResPeerlessWorship;
			network.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
		}
		if (_timerEvent != null)
		{
			_timerEvent.Cancel();
			_timerEvent = null;
		}
	}

	/// <summary>
	/// Subscriptions go in before the timer is added, and the cache is loaded last;
	/// InitCacheByPlayerId later relies on _cacheInfoDict existing.
	/// </summary>
	public override void Init()
	{
		UnityNetWork network = Singleton<UnityNetWork>.Instance;
		Protocol protocol = network.Protocol;
        protocol.OnResPeerlessBaseInfoMessage += ResPeerlessInfo;
		protocol.OnResPlayerPeerlessInfoMessage += ResPlayerPeerlessInfo;
		protocol.OnResPeerlessFightRecordsMessage += ResPeerlessFightRecords;
		protocol.OnResPeerlessRankingInfoMessage += ResPeerlessRankingInfo;
		protocol.OnResOnePeerlessFightRecordMessage += ResOnePeerlessFightRecord;
		protocol.OnResPeerlessOpponentMessage += ResPeerlessOpponent;
		protocol.OnResOnePeerlessOpponentMessage += ResOnePeerlessOpponent;
		protocol.OnResStartPeerlessBattleMessage += ResStartPeerlessBattle;
		protocol.OnResEndPeerlessBattleMessage += ResEndPeerlessBattle;
		protocol.OnResPeerlessGiveUpMessage += ResPeerlessGiveUp;
		protocol.OnResSuperStarMessage+=ResSuperStar;
		protocol.OnResReceivePostRewardMessage += ResReceivePostReward;
        protocol.OnResPeerlessWorshipMessage += ResPeerlessWorship;
		network.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

		GameManager gameManager = Singleton<GameManager>.Instance;
		BattleMgr battle = gameManager.Battle;
		battle.OnBattleStartEvent += OnBattleStart;
		battle.OnBattleFinishedEvent += OnBattleFinished;
		battle.OnBattleEndEvent += OnBattleEnd;
		MainPlayer mainPlayer = gameManager.MainPlayer;
		mainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);

		LoadLocalCache();
	}

	/// <summary>
	/// Only an initial login clears state; _playerBaseInfo, _warriorsBaseInfo, _isJoinGame and the
	/// cache dictionary are left for the next server responses and Init to set.
	/// </summary>
	public override void OnLogin(bool isInit)
	{
		if (!isInit)
			return;
		_isSystemUnlock = false;

		_settlementTime = 0f;
		_settlementLeftTime = 0f;

		_selfRanking = 0;
		_hasOpponent = false;
		_opponentInfo = null;
		_curOpponentTeam = CharacterRarity.None;

		_currentSeason = TimeSlot.None;

		_selfCharacterList.Clear();
		_fightRecords.Clear();
		_defendUpdateSeconds = 0f;
		_rankingInfo.Clear();

		_dailyTotalTimes = 0;
		_isRewarded = false;

		_superInfoList.Clear();
		_worshipList.Clear();
	}

	public override void OnStart(bool isInit)
	{
		if (!isInit)
			return;
		// Checks the unlock level right away rather than waiting for the next level-change event.
		IsInBattle = false;
		OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
	}

	private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
	{
        // Once the system is unlocked the check stops, and only Level changes are considered.
        if (_isSystemUnlock || attType != PlayerAttributeType.Level)
            return;
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager.MainPlayer.PlayerInfo.PlayerLevel >= GetWarriorsSetting().SystemOpenLevel)
        {
            _isSystemUnlock = true;
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Warriors, true);
        }
	}

    private void Tick()
    {
        // Nothing counts down until the system is unlocked.
        if (!_isSystemUnlock)
            return;
        UpdateSettlementLeftTime();
        UpdateDefendTime();
    }

    private void UpdateSettlementLeftTime()
    {
        // Recomputed from the absolute target each tick, so missed or late ticks do not build up
        // drift; it stops once the value reaches 0.
        if (SettlementLeftTime > 0f)
            SettlementLeftTime = _settlementTime - Singleton<TimeManager>.Instance.SystemTime;
    }

    private void UpdateDefendTime()
    {
        if (_fightRecords.Count == 0)
            return;
        // Every 60 seconds of unscaled time each record's FightTime rises by one; e.g. 150 seconds
        // after a reset it has been raised twice, at 60 and 120 seconds.
        if (Time.unscaledTime - _defendUpdateSeconds < 60f)
            return;

        _defendUpdateSeconds = Time.unscaledTime;
        for (int i = 0; i < _fightRecords.Count; i++)
            _fightRecords[i].FightTime++;
        if (FightRecordsTimeUpdateEvent != null)
            FightRecordsTimeUpdateEvent();
    }

	private void ResPeerlessInfo(Message msg)
	{
        ResPeerlessBaseInfoMessage resMsg = msg as ResPeerlessBaseInfoMessage;
        _warriorsBaseInfo = resMsg.BaseInfo;
		// The season is assigned first, so slot-change events fire before the settlement times
		// below are refreshed.
		CurrentSeason = (TimeSlot)_warriorsBaseInfo.State;

		int leftTime = _warriorsBaseInfo.LeftTime;
		// Turns relative seconds into an absolute target, e.g. leftTime 3600 at system time 1000
		// gives 4600.
		_settlementTime = leftTime + Singleton<TimeManager>.Instance.SystemTime;
		SettlementLeftTime = leftTime;

		_isRewarded = _warriorsBaseInfo.IsReceiveReward == 1;
    }

	private void ResPlayerPeerlessInfo(Message msg)
	{
		ResPlayerPeerlessInfoMessage resMsg = msg as ResPlayerPeerlessInfoMessage;
		_playerBaseInfo = resMsg.PeerlessInfo;
		_dailyTotalTimes = resMsg.DailyCount;//玩家已经打过的次数

		// HasOpponent and the cache entry must be set before UpdateFightCharacterList, which reads
		// both and clears the lineup when there is no opponent.
		HasOpponent = _playerBaseInfo.HasOpponent == 1;
		InitCacheByPlayerId();
		UpdateFightCharacterList();
		UpdateCharacterExtraInfoList();
        if (InfoChangedEvent != null)
			InfoChangedEvent();
    }

    private void ResPeerlessFightRecords(Message msg)
    {
		ResPeerlessFightRecordsMessage resMsg = msg as ResPeerlessFightRecordsMessage;
		// Replaces the whole list, then sorts each record's two sides by team Type and the records
		// by FightTime.
		_fightRecords = resMsg.GetFightRecords();
		for (int i = 0; i < _fightRecords.Count; i++)
		{
			TopArenaFightRecord recordinfo = _fightRecords[i];
			List<TopArenaOpponentCharacterInfo> my = recordinfo.MyCharacter.GetOpponentCharacterInfos();
			my.Sort(SortTeam);
			List<TopArenaOpponentCharacterInfo> oppo = recordinfo.OppoCharacter.GetOpponentCharacterInfos();
			oppo.Sort(SortTeam);
		}

		_fightRecords.Sort(SortFightRecord);
        // Restarts the age timer so the next FightTime increment comes a full 60 seconds after
        // fresh data.
        _defendUpdateSeconds = Time.unscaledTime;
        if (FightRecordsChangedEvent != null)
            FightRecordsChangedEvent();
    }

	/// <summary>
	/// Logs a debug warning for each team whose character count differs from MAX_CHARACTER_COUNT;
	/// it changes nothing.
	/// </summary>
	private static void CheckCharacterInfoList(List<TopArenaOpponentCharacterInfo> characterList)
	{
		for (int i = 0; i < characterList.Count; i++)
		{
			TopArenaOpponentCharacterInfo info = characterList[i];
			List<ArenaFightCharacterInfo> oppoCharacters = info.GetOppoCharacters();
			int characterCount = oppoCharacters.Count;
			if (characterCount != MAX_CHARACTER_COUNT && Global.DEBUG)
				Debug.LogWarning(string.Format("Team:{0} character count:{1} is invalid!", info.Type, characterCount));
		}
	}

	/// <summary>
	/// Linear search by RecordId; returns null when no record matches.
	/// </summary>
	public TopArenaFightRecord GetFightRecord(long recordId)
	{
		for (int i = 0; i < _fightRecords.Count; i++)
		{
			TopArenaFightRecord fightRecord = _fightRecords[i];
			if (fightRecord.RecordId == recordId)
				return fightRecord;
		}
		if (Global.DEBUG)
			Debug.LogWarning(string.Format("Can't find recordInfo:{0}", recordId));
		return null;
	}

    private void ResOnePeerlessFightRecord(Message msg)
    {
        ResOnePeerlessFightRecordMessage resMsg = msg as ResOnePeerlessFightRecordMessage;
        TopArenaFightRecord fightRecord = resMsg.FightRecord;
        List<TopArenaOpponentCharacterInfo> my = fightRecord.MyCharacter.GetOpponentCharacterInfos();
        my.Sort(SortTeam);
		List<TopArenaOpponentCharacterInfo> oppo = fightRecord.OppoCharacter.GetOpponentCharacterInfos();
        oppo.Sort(SortTeam);
		// Newest record goes first; when the list exceeds FightLogCount the last entry is dropped,
		// e.g. 21 records with a limit of 20 leave 20. Only one entry is removed per insert.
		_fightRecords.Insert(0, fightRecord);
        int count = _fightRecords.Count;
        if (count > GetWarriorsSetting().FightLogCount)
            _fightRecords.RemoveAt(count - 1);
        if (FightRecordsChangedEvent != null)
            FightRecordsChangedEvent();
    }

    private static int SortFightRecord(TopArenaFightRecord left, TopArenaFightRecord right)
    {
        // Orders by ascending FightTime; because UpdateDefendTime raises FightTime as records age,
        // smaller values sort toward the front.
        return left.FightTime < right.FightTime ? -1 : 1;
    }

	private void ResPeerlessRankingInfo(Message msg)
	{
        ResPeerlessRankingInfoMessage resMsg = msg as ResPeerlessRankingInfoMessage;
        // SelfRankingChangedEvent fires here, before the ranking list below is rebuilt.
        SelfRanking = resMsg.MyselfRank;
		_rankingInfo.Clear();
		List<TopArenaRankingInfo> rankingInfo = resMsg.GetRankingInfo();
		for (int i = 0; i < rankingInfo.Count; i++)
		{
			TopArenaRankingInfo info = rankingInfo[i];
			// Each entry's teams are sorted by Type so the UI sees them in team order.
			info.GetFightTeamInfos().Sort(SortRankTeam);
			_rankingInfo.Add(new RankInfo()
			{
				rank = info.Grade,
				info = info
			});
		}
	}

	private static int SortRankTeam(TopArenaRankingFightTeamInfo left, TopArenaRankingFightTeamInfo right)
	{
		return left.Type < right.Type ? -1 : 1;
	}

    private void ResPeerlessOpponent(Message msg)
    {
        ResPeerlessOpponentMessage resMsg = msg as ResPeerlessOpponentMessage;
        _opponentInfo = resMsg.Opponent;
        // Teams are sorted by Type, so the same order is used for opponents and records.
        _opponentInfo.GetOpponentCharacterInfos().Sort(SortTeam);
		int teamCount = _opponentInfo.GetOpponentCharacterInfos().Count;
		if (teamCount < MAX_TEAM_COUNT && Global.DEBUG)
			Debug.LogWarning(string.Format("Invalid OpponentTeamCount:{0}", teamCount));
		// Captures whether an opponent existed before, for the event argument below.
		bool firstSucceed = HasOpponent;
        HasOpponent = true;
        // Forces a fresh team selection for the new opponent; setting None does not rebuild the
        // fighter group.
        CurOpponentTeam = CharacterRarity.None;

        if (OpponentInfoReceivedEvent != null)
            OpponentInfoReceivedEvent(!firstSucceed);
    }

	private static int SortTeam(TopArenaOpponentCharacterInfo left, TopArenaOpponentCharacterInfo right)
	{
		// Ascending by Type; equal Types compare as 1 either way.
		return left.Type < right.Type ? -1 : 1;
	}

    private void ResPeerlessGiveUp(Message msg)
    {
        ResPeerlessGiveUpMessage resMsg = msg as ResPeerlessGiveUpMessage;
        int result = resMsg.Result;
		// A non-zero result only logs; a success updates _isJoinGame from State and marks the
		// remaining teams lost.
		if (result != 0)
		{
			if (Global.DEBUG)
				Debug.LogWarning(string.Format("GiveUp Warriors Failed:{0}", result));
			return;
		}
		_isJoinGame = (resMsg.State == 1);
		OnGiveUp();
	}

    private void OnGiveUp()
    {
		// Every team still Undecided becomes Lose; teams already won or lost keep their result.
		List<TopArenaOpponentCharacterInfo> characterInfos = _opponentInfo.GetOpponentCharacterInfos();
		for (int i = 0; i < characterInfos.Count; i++)
		{
			TopArenaOpponentCharacterInfo info = characterInfos[i];
			if (info.FightResult == (int)FightResult.Undecided)
				info.FightResult = (int)FightResult.Lose;
		}

        if (GiveUpEvent != null)
            GiveUpEvent();
    }

    private void ResOnePeerlessOpponent(Message msg)
    {
        ResOnePeerlessOpponentMessage resMsg = msg as ResOnePeerlessOpponentMessage;
        UpdateOpponentInfo((CharacterRarity)resMsg.Type, resMsg.Result);
    }

    private void UpdateOpponentInfo(CharacterRarity characterRarity, int fightResult)
    {
		// Updates only the first team whose Type matches; if none matches, nothing changes.
		List<TopArenaOpponentCharacterInfo> info = _opponentInfo.GetOpponentCharacterInfos();
		for (int i = 0; i < info.Count; i++)
		{
			TopArenaOpponentCharacterInfo opponentInfo = info[i];
			if (opponentInfo.Type == (int)characterRarity)
			{
				info[i].FightResult = fightResult;
				break;
			}
		}
    }

    private void ResStartPeerlessBattle(Message msg)
    {
        ResStartPeerlessBattleMessage resMsg = msg as ResStartPeerlessBattleMessage;
        int result = resMsg.Result;
        // On result 0 the local battle starts with the configured scene, lineup and time limit,
        // and IsInBattle follows whether it actually started; any other result clears the
        // in-battle lock.
        if (result == 0)
        {
            WarriorsSetting setting = GetWarriorsSetting();
            IsInBattle = Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.Warriors, setting.FightSceneID, SelfCharacterList, setting.FightTimeLimit);
        }
        else
            IsInBattle = false;
    }

    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        // Clears the in-battle lock when the start request times out, so the player can try again.
        if (lockMsgInfo.MsgType == typeof(ReqStartPeerlessBattleMessage))
            IsInBattle = false;
    }

    private void ResEndPeerlessBattle(Message msg)
    {
        // Ignored unless a battle of this mode is running; result 0 means success.
        if (!IsInBattle)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Warriors not in Battle!");
            return;
        }

        ResEndPeerlessBattleMessage resMsg = msg as ResEndPeerlessBattleMessage;
        _isBattleSuccess = resMsg.Result == 0;
        _isResultConfirmed = true;
        // Completes the battle only if OnBattleFinished has already run; otherwise that callback
        // does it.
        OnFinishedAndConfirmed();
    }

    private void ResSuperStar(Message msg)
    {
        ResSuperStarMessage resMsg = msg as ResSuperStarMessage;
        _superInfoList = resMsg.GetSuperStarList();
        // Sorted by Time in descending order, and the worship list is replaced by the server's
        // list.
        _superInfoList.Sort(new System.Comparison<PeerlessSuperStar>(SortList));
        _worshipList =resMsg.GetWorship();
    }
	private void ResPeerlessWorship(Message msg)
	{
		ResPeerlessWorshipMessage resMsg = msg as ResPeerlessWorshipMessage;
		int result = resMsg.Result;
		// Only a zero result raises the event; the entry OnReqWorship added to _worshipList stays
		// either way.
		if (result == 0 && WorshipRewardRecievedEvent != null)
			WorshipRewardRecievedEvent();
		
   }
	
	private void ResReceivePostReward(Message msg)
	{
		ResReceivePostRewardMessage resMsg = msg as ResReceivePostRewardMessage;
		if (resMsg.Result == 0) 
		{
			// Marks the reward as received, which moves openState from NotRewarded to Open.
			_isRewarded = true;
			if (LoginRewardRecievedEvent != null)
				LoginRewardRecievedEvent ();
		}
	}

	private void ReqWarriorsOpponent()
	{
		ReqPeerlessOpponentMessage reqMsg = new ReqPeerlessOpponentMessage();
		Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
	}

	private void ReqGiveUp()
	{
		ReqPeerlessGiveUpMessage reqMsg = new ReqPeerlessGiveUpMessage();
		Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
	}

    private void ReqStartWarriors()
    {
        ReqStartPeerlessBattleMessage reqMsg = new ReqStartPeerlessBattleMessage();
        // Sends the selected team's rarity as an int together with the current lineup.
        reqMsg.Type = (int)CurOpponentTeam;
        reqMsg.SetCharacterIds(_selfCharacterList);
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
    }
	private void ReqLoginReward()
	{	
		ReqReceivePostRewardMessage reqMsg = new ReqReceivePostRewardMessage();

		Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
	}
    private void ReqWorship(int time)
	{	
        ReqPeerlessWorshipMessage reqMsg = new ReqPeerlessWorshipMessage();
        reqMsg.Time = time;
		Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
	}
	private void ReqRankInfo()
	{	
		ReqPeerlessRankingInfoMessage reqMsg = new ReqPeerlessRankingInfoMessage ();
		Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
	}

    public bool IsInBattle
    {
        get { return _isInBattle; }
        private set
        {
            if (_isInBattle == value)
                return;
            _isInBattle = value;
            // Mirrors the flag into BattleMgr.IsBattleLocked, so CanStartBattle also sees a lock
            // set by any other system.
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    public StartBattleResult CanStartBattle()
    {
        // The checks run in this order and the first failure is returned; e.g. a 2-character
        // lineup with no opponent returns InvalidFighterCount.
        if (!_isSystemUnlock)
            return StartBattleResult.SystemLocked;
        if (Singleton<GameManager>.Instance.Battle.IsBattleLocked || IsInBattle)
            return StartBattleResult.InBattle;
        if (_selfCharacterList.Count != MAX_CHARACTER_COUNT)
            return StartBattleResult.InvalidFighterCount;
        if (!IsValidFightCharacterList(_selfCharacterList))
            return StartBattleResult.InvalidFightCharacter;
        if (!HasOpponent)
            return StartBattleResult.InvalidOpponent;
        CharacterRarity curOpponentTeam = CurOpponentTeam;
        if (CurOpponentTeam == CharacterRarity.None)
            return StartBattleResult.InvalidOpponentTeam;
        if (HasFightWithOpponentTeam(curOpponentTeam))
            return StartBattleResult.AlreadyFighted;
        return StartBattleResult.Success;
    }

    public StartBattleResult StartBattle()
    {
        StartBattleResult startBattleResult = CanStartBattle();
        if (startBattleResult == StartBattleResult.Success)
        {
            // The lock and the cleared flags are set before sending, so repeated calls return
            // InBattle until a response or timeout.
            IsInBattle = true;
            _isResultConfirmed = false;
            _isBattleFinish = false;

			ReqStartWarriors();
        }
        return startBattleResult;
    }

    private void OnBattleStart(bool isSuccess)
    {
        // The IsInBattle check keeps battles that belong to other systems from affecting this
        // state; a failed start clears the lock.
        if (!IsInBattle)
            return;
        IsInBattle = isSuccess;
    }

    private void OnBattleFinished(bool isSuccess)
    {
        if (!IsInBattle)
            return;
        // Whichever arrives second, this callback or ResEndPeerlessBattle, triggers
        // BattleFinishedEvent.
        _isBattleFinish = true;
        OnFinishedAndConfirmed();
    }

    private void OnBattleEnd()
    {
        if (!IsInBattle)
            return;
        // Resets all three flags so the next battle starts from a clean state.
        IsInBattle = false;
        _isResultConfirmed = false;
        _isBattleFinish = false;
    }

    private void OnFinishedAndConfirmed()
    {
        // Runs from both completion paths and fires only when both flags are set; e.g. the server
        // confirms first, then the local finish fires the event.
        if (!_isResultConfirmed || !_isBattleFinish)
            return;
        if (BattleFinishedEvent != null)
            BattleFinishedEvent(_isBattleSuccess);
    }

	private void UpdateCharacterExtraInfoList()
	{
		// Each used character is listed as used with full hp 1f.
		_characterExtraInfoList.Clear();
		List<int> usedCharacterList = UsedCharacterList;
		for (int i = 0; i < usedCharacterList.Count; i++)
		{
			int charId = usedCharacterList[i];
			CharacterExtra extra;
			extra.isUsed = true;
			extra.charId = charId;
			extra.hp = 1f;
			extra.state = CharacterExtraState.None;
			_characterExtraInfoList.Add(extra);
		}
	}

	private void UpdateFightCharacterList()
	{
		// characterList is the cache's own list, so clearing it also empties the cached lineup; a
		// valid cached lineup is restored only when an opponent exists.
		List<int> characterList = _cacheInfo.fightCharacter;
		if (!HasOpponent || !IsValidFightCharacterList(characterList))
			characterList.Clear();
		SelfCharacterList = characterList;
	}

	/// <summary>
	/// SuperCaptain counts characters of that rarity or higher, while other rarities count exact
	/// matches only; e.g. with growth levels above and equal to SuperCaptain both count.
	/// </summary>
	private static int GetCharacterCountByCharacterRarity(List<int> characterList, CharacterRarity characterRarity)
	{
		int count = 0;
		CharacterConfigs cfgs = Singleton<ConfigManager>.Instance.Character;
		for (int i = 0; i < characterList.Count; i++)
		{
			CharacterConfig cfg = cfgs.GetConfigById(characterList[i]);
			CharacterRarity rarity = (CharacterRarity)cfg.GrowthLevel;
			if (characterRarity == CharacterRarity.SuperCaptain)
			{
				if (rarity >= characterRarity)
					count++;
			}
			else if (rarity == characterRarity)
				count++;
		}
		return count;
	}

	public bool HasFightWithOpponentTeam(CharacterRarity characterRarity)
	{
		// Returns true once the matching team has any result other than Undecided; a missing Type
		// logs and returns false.
		List<TopArenaOpponentCharacterInfo> info = _opponentInfo.GetOpponentCharacterInfos();
		for (int i = 0; i < info.Count; i++)
		{
			TopArenaOpponentCharacterInfo characterInfo = info[i];
			if (characterInfo.Type == (int)characterRarity)
				return characterInfo.FightResult != (int)FightResult.Undecided;
		}
		if (Global.DEBUG)
			Debug.LogWarning(string.Format("Can't find CharacterType:{0}", characterRarity));
		return false;
	}

	public BattleTimes GetCurBattleTimes()
	{
		// e.g. team results [1,0,2] give win 1, undecided 1, lose 1.
		BattleTimes result = new BattleTimes();
		List<TopArenaOpponentCharacterInfo> info = _opponentInfo.GetOpponentCharacterInfos();
		for (int i = 0; i < info.Count; i++)
		{
			TopArenaOpponentCharacterInfo characterInfo = info[i];
			FightResult fightResult = (FightResult)characterInfo.FightResult;
			if (fightResult == FightResult.Undecided)
				result.undecided++;
			else if (fightResult == FightResult.Win)
				result.win++;
			else if (fightResult == FightResult.Lose)
				result.lose++;
		}
		return result;
	}

	public GiveUpResult CanGiveUp()
	{
		if (!_isSystemUnlock)
			return GiveUpResult.SystemLocked;
		if (!HasOpponent)
			return GiveUpResult.NoOpponent;
		return GiveUpResult.Success;
	}

	/// <summary>
	/// Sends the give-up request only on Success and returns the check result either way.
	/// </summary>
	public GiveUpResult RequestGiveUp()
	{
		GiveUpResult canGiveUp = CanGiveUp();
		if (canGiveUp == GiveUpResult.Success)
			ReqGiveUp();
		return canGiveUp;
	}

	/// <summary>
	/// Searches the current opponent's teams; it logs in debug builds and returns null when none
	/// matches.
	/// </summary>
	private TopArenaOpponentCharacterInfo GetOpponentTeamByCharacterRarity(CharacterRarity characterRarity)
	{
		List<TopArenaOpponentCharacterInfo> info = _opponentInfo.GetOpponentCharacterInfos();
		for (int i = 0; i < info.Count; i++)
		{
			TopArenaOpponentCharacterInfo opponentInfo = info[i];
			if (opponentInfo.Type == (int)characterRarity)
				return opponentInfo;
		}
		if (Global.DEBUG)
			Debug.LogWarning(string.Format("Can't find characterRarity:{0} in opponentCharacterInfos", characterRarity));

		return null;
	}
	/// <summary>
	/// Same lookup over any given list; it logs a debug warning when nothing is found.
	/// </summary>
	public static TopArenaOpponentCharacterInfo GetOpponentTeam(List<TopArenaOpponentCharacterInfo> infoList, CharacterRarity rarity)
	{
		for (int i = 0; i < infoList.Count; i++)
		{
			TopArenaOpponentCharacterInfo info = infoList[i];
			if (info.Type == (int)rarity)
				return info;
		}
		if (Global.DEBUG)
			Debug.LogWarning(string.Format("Can't find WarriorsOpponentCharacterInfo :{0}", rarity));
		return null;
	}
	/// <summary>
	/// Same lookup without logging, for callers that expect a team may be missing.
	/// </summary>
	public static TopArenaOpponentCharacterInfo FindOpponentTeam(List<TopArenaOpponentCharacterInfo> infoList, CharacterRarity rarity)
	{
		for (int i = 0; i < infoList.Count; i++)
		{
			TopArenaOpponentCharacterInfo info = infoList[i];
			if (info.Type == (int)rarity)
				return info;
		}
		return null;
	}

	/// <summary>
	/// Sums each character's Fighting value; null and empty lists both give 0.
	/// </summary>
	public static int GetFightAbility(List<ArenaFightCharacterInfo> characterInfos)
	{
		if (characterInfos == null)
		{
			if (Global.DEBUG)
				Debug.LogWarning("characterInfos is null");
			return 0;
		}
		int result = 0;
		for (int i = 0; i < characterInfos.Count; i++)
			result += characterInfos[i].Fighting;
		return result;
	}

	public RequestOpponentResult CanRequestOpponent()
	{
		if (!_isSystemUnlock)
			return RequestOpponentResult.SystemLocked;
		int unlockCharacterCount = Singleton<GameManager>.Instance.MainPlayer.GetUnlockCharacterCount();
		if (unlockCharacterCount < MIN_CHARACTER_COUNT)
			return RequestOpponentResult.CharacterNotEnough;
		if (HasOpponent)
			return RequestOpponentResult.AlreadyHasValidOpponent;
		if (CurrentSeason == TimeSlot.PlayOff)
		{
			// Requests are blocked only when the remainder is negative; e.g. 5 allowed and 5
			// fought gives 0 and still passes, while 6 fought gives -1 and blocks.
			int surpulsTime = _warriorsBaseInfo.PostFightTime - _dailyTotalTimes;//剩余的挑战次数
			if (surpulsTime < 0)//挑战次数用完
				return RequestOpponentResult.PlayOffDayilyTimesOver;
		}
		return RequestOpponentResult.Success;
	}

	public RequestOpponentResult RequestOpponent()
	{
		RequestOpponentResult canRequest = CanRequestOpponent();
		if (canRequest == RequestOpponentResult.Success)
			ReqWarriorsOpponent();
		return canRequest;
	}

	public bool SelectOpponentTeam(CharacterRarity characterRarity)
	{
		if (!HasOpponent)
		{
			if (Global.DEBUG)
				Debug.LogWarning("no opponent!");
			return false;
		}
		// Picking the team that is already selected does not rebuild the fighter group, because
		// the setter skips unchanged values.
		CurOpponentTeam = characterRarity;
		return true;
	}

	private void UpdateOpponentFighterGroup()
	{
		TopArenaOpponentCharacterInfo characterInfo = GetOpponentTeamByCharacterRarity(CurOpponentTeam);
		List<ArenaFightCharacterInfo> opponentCharacters = characterInfo.GetOppoCharacters();
		List<FighterMin> fighterList = _opponetFightGroup.FighterList;
		// Clears the list only when it holds more entries than the new team, so shorter lists are
		// filled by reusing existing entries and adding new ones.
		if (fighterList.Count > opponentCharacters.Count)
			fighterList.Clear();

		FighterMin fighterMin;
		for (int i = 0; i < opponentCharacters.Count; i++)
		{
			if (i < fighterList.Count)
				fighterMin = fighterList[i];
			else
			{
				fighterMin = new FighterMin();
				fighterList.Add(fighterMin);
			}
			ArenaFightCharacterInfo chararacterInfo = opponentCharacters[i];
			List<FightSkillInfo> skills = chararacterInfo.GetAssistSkills();
			int skillID = 0;
			int skillLv = 0;
			// Exactly one assist skill is used; any other count falls back to skill id 0 and level
			// 0.
			if (skills.Count != 1)
			{
				if (Global.DEBUG)
					Debug.LogWarning("SoulSkillList is empty.");
			}
			else
			{
				skillID = skills[0].SkillId;
				skillLv = skills[0].SkillLevel;
			}
			fighterMin.Set(chararacterInfo.CharacterId,
				chararacterInfo.CharacterStageLevel,
				chararacterInfo.GrowthLevel,
				chararacterInfo.Fighting,
				skillID, skillLv);
			// Writes the entry back so the list holds the updated value even if FighterMin is a
			// value type.
			fighterList[i] = fighterMin;
		}

		// Fills in the opponent's header data and the selected team's resonance skills after the
		// fighters are set.
		_opponetFightGroup.SetFigherInfo(_opponentInfo.PlayerLevel, _opponentInfo.PlayerName, _opponentInfo.SkeletonStage);
		_opponetFightGroup.SetSoulResonanceList(characterInfo.GetResonanceSkills());
	}


	private void LoadLocalCache()
	{
		string jsonStr = ResourceManager.LoadTextFile("Cache/WarriorsCache", ".txt");
		_cacheInfoDict = JsonConvert.DeserializeObject<Dictionary<long, CacheInfo>>(jsonStr);
		// A null result, for example from empty file content, is replaced with an empty dictionary
		// so later lookups work.
		if (_cacheInfoDict == null)
			_cacheInfoDict = new Dictionary<long, CacheInfo>();
	}

	private void InitCacheByPlayerId()
	{
		long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		// A player id with no saved entry gets a new empty entry added to the dictionary, so Save
		// will write it.
		if (!_cacheInfoDict.TryGetValue(playerId, out _cacheInfo))
		{
			_cacheInfo = new CacheInfo();
			_cacheInfoDict.Add(playerId, _cacheInfo);
		}
	}

	public override void Save()
	{
		// Writes the whole dictionary as compact JSON, and only after the system is unlocked.
		if (!_isSystemUnlock)
			return;
		string jsonStr = JsonConvert.SerializeObject(_cacheInfoDict, Formatting.None);
		ResourceManager.SaveTextFile("Cache/WarriorsCache", jsonStr, ".txt");
	}

	public static WarriorsSetting GetWarriorsSetting()
	{
		ConfigManager cfgMgr = Singleton<ConfigManager>.Instance;
		// Reads the setting entry with id 1 from the config table.
		return cfgMgr.WarriorsSetting.GetConfigById(1);
	}

	public BattleScore GetMaxChangeScore()
	{
		int curScore = CurScore;
		int opponentScore = OpponentInfo.Score;
		int diffScore = curScore - opponentScore;
		float ratingScale = 400f;
		// This is the Elo-style expected score on a 400-point scale, with Granding as the factor
		// and the result tripled. For example, scores 1200 against 1000 give 1/(1+10^-0.5) =
		// 0.7597; with Granding 20 the win is round(4.81) = 5, times 3 = 15.
		float denominator = Mathf.Pow(10f, -diffScore / ratingScale);
		float opponentScoreRatio = 1f / (1f + denominator);
		int myselfScoreOpponentWin = 1;
		int myscore = Granding;
		int roundScore = Mathf.RoundToInt(myscore * (myselfScoreOpponentWin - opponentScoreRatio));
		roundScore = Mathf.Max(1, roundScore);
		int changeScore = roundScore * 3;
		int resultScore = curScore + changeScore;

		BattleScore battleScore = new BattleScore();
		battleScore.winScore = resultScore - curScore;

		int myselfScoreOpponentLose = 0;
		// The same example on a loss gives round(-15.19) = -15, times 3 = -45, so the score goes
		// from 1200 to 1155; the total never drops below 0.
		roundScore = Mathf.RoundToInt(myscore * (myselfScoreOpponentLose - opponentScoreRatio));
		roundScore = Mathf.Min(-1, roundScore);
		changeScore = roundScore * 3;
		resultScore = curScore + changeScore;
		if (resultScore < 0)
			resultScore = 0;
		battleScore.loseScore = resultScore - curScore;
		return battleScore;
	}

	public bool IsInPreseasonGames
	{
		get
		{
			// Also true during the settlement slot that follows the regular season.
			return CurrentSeason == TimeSlot.PreseasonGames || CurrentSeason == TimeSlot.AfterPreseasonGames;
		}

	}

    public GameOverState GameOver()
	{
		if (CurrentSeason == TimeSlot.AfterPreseasonGames) 
		{
			return GameOverState.PreseasonGamesOver;
		} else if (CurrentSeason == TimeSlot.AfterPlayOff) 
		{
			return GameOverState.PlayOffOver;
		} else if (CurrentSeason == TimeSlot.PlayOff) 
		{
			// In the playoff, a ranking of 0 or above 32 is Unqualified; otherwise DailyTimeOut
			// applies once the remainder is 0 or less. All other slots, including None, give
			// Playing.
			if (SelfRanking > 32 || SelfRanking == 0)
				return GameOverState.Unqualified;
			int surpulsTime = _warriorsBaseInfo.PostFightTime - _dailyTotalTimes;//剩余的挑战次数

			if (surpulsTime <= 0)//挑战次数用完
				return GameOverState.DailyTimeOut;
		} 
		return GameOverState.Playing;
	}

	public string TimeString()//返回此时对应的赛事
	{
		// Returns null for None and any slot not listed.
		string state = null;
		switch (_currentSeason) {
		case TimeSlot.PreseasonGames:
			state = LanUtil.GetLanStr (101258);
			break;
		case TimeSlot.AfterPreseasonGames:
			state = LanUtil.GetLanStr (101259);
			break;
		case TimeSlot.PlayOff:
			state = LanUtil.GetLanStr (101260);
			break;
		case TimeSlot.AfterPlayOff:
			state = LanUtil.GetLanStr (101261);
			break;
		default:
			break;
		}
		return state;
	  }

	public TreasureState openState()
	{
		// The checks are ordered: still in the regular season, then not enough fights, then reward
		// unclaimed, else Open.
		if (IsInPreseasonGames)
			return TreasureState.InPreseasonGames;

		if (_playerBaseInfo.FightTimes < _warriorsBaseInfo.LoginRewardCondition)
				return TreasureState.NotSatisfy;
		if (!_isRewarded)
				return TreasureState.NotRewarded;
	
		return TreasureState.Open;
	}
	public void onReqLoginReward()
	{
		if (openState() == TreasureState.NotRewarded)
			ReqLoginReward ();
		else if (Global.DEBUG)
			Debug.LogWarning ("Can't Req the Reward.");
	}
	public void OnReqWorship(int time)
	{ 
        // The time is recorded locally before sending, so CanWorship returns Worshiped for it at
        // once.
        if (CanWorship(time) == WorshipState.Success)
        {
            _worshipList.Add(time);
            ReqWorship(time);
        }
        else if (Global.DEBUG)
            Debug.LogWarning("Can't Req the Worship.");
    }
	public void OnReqRankInfo()
	{ 
		// Uses SystemUnLockMgr rather than _isSystemUnlock to decide whether to request.
		bool isOpen = Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock (SystemType.Warriors, 0);
		if (isOpen)
			ReqRankInfo ();
		else if (Global.DEBUG)
			Debug.LogWarning ("Can't Req the RankInfo.");
	}


	private void TimeSlotChanged(TimeSlot preseason)
	{
		// Leaving an active slot raises the Over event and leaving a settlement slot raises the
		// Begin event; leaving None raises neither.
		if (preseason == TimeSlot.PreseasonGames || preseason == TimeSlot.PlayOff)
		{
			if (TimeSlotChangedOverEvent != null)
				TimeSlotChangedOverEvent ();
		}
		if (preseason == TimeSlot.AfterPlayOff || preseason == TimeSlot.AfterPreseasonGames)
		{
			if (TimeSlotChangeBeginEvent != null)
				TimeSlotChangeBeginEvent ();
		}
	}
    public WorshipState CanWorship(int time)
    {
        // A duplicate time is reported before the limit; e.g. with WorshipNum 3 and [1,2,3] used,
        // time 2 gives Worshiped and time 4 gives NoTimes.
        for (int i = 0; i < _worshipList.Count; i++)
        {
            if (time == _worshipList[i])
                return WorshipState.Worshiped;
        }
        if (_worshipList.Count >= _warriorsBaseInfo.WorshipNum)
            return WorshipState.NoTimes;
        return WorshipState.Success;
    }
	private int SortList(PeerlessSuperStar a, PeerlessSuperStar b)
	{
		// Larger Time first; equal times compare as 1.
		return a.Time > b.Time? -1:1;
	}
	/// <summary>
	/// Only raises InitSuperStarTeam with the given entry; no state changes.
	/// </summary>
	public void InitSuperStar(PeerlessSuperStar superInfo)
	{
		if (InitSuperStarTeam != null)
			InitSuperStarTeam (superInfo);
	}

} // class WarriorsMgr
