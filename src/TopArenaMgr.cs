/*
 * Runs the client side of a ranked three-team arena. It keeps the server's arena snapshot, the
 * current opponent, fight records and the ranking, and gives the UI check-then-request methods for
 * opponents, give-up, rewards and battles. An info message stores the snapshot, finds this
 * player's local cache entry, then restores the saved lineup from it. Picking an opponent team
 * builds the enemy fighter group, and StartBattle validates and sends a request. The server reply
 * starts the local battle, and TopArenaFinishedEvent fires once both the local finish and the
 * server result have arrived. A periodic timer drives the settlement countdown and ages fight
 * records, and the lineup cache is stored as JSON keyed by player id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class TopArenaMgr : GameSystem
{
    /// <summary>
    /// Minimum unlocked-character count that CanRequestOpponent requires before an opponent can be
    /// requested.
    /// </summary>
    public const int MIN_CHARACTER_COUNT = 9;
    /// <summary>
    /// Expected number of characters in each opponent team; CheckCharacterInfoList only logs a
    /// debug warning when a team differs.
    /// </summary>
    public const int MAX_CHARACTER_COUNT = 3;
    /// <summary>
    /// Required lineup size for battle, the size at which a lineup is written to the cache, and the
    /// opponent team count below which a debug warning is logged.
    /// </summary>
    public const int MAX_TEAM_COUNT = 3;

    /// <summary>
    /// The path and the extension are passed separately to ResourceManager; the file holds the JSON
    /// dictionary from player id to TopArenaCacheInfo.
    /// </summary>
    private const string TOP_ARENA_CACHE_FILE_NAME = "Cache/TopArenaCache";
    private const string FILE_TYPE = ".txt";

    /// <summary>
    /// Returned by CanStartBattle, which reports only the first check that fails, in the order
    /// listed from SystemLocked onward.
    /// </summary>
    public enum StartTopArenaResult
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

    public enum GiveUpResult
    {
        Success,
        SystemLocked,
        NoOpponent,
    }

    /// <summary>
    /// AlreadyHasValidOpponent blocks a new request while HasOpponent is true, so a player cannot
    /// reroll a live opponent here.
    /// </summary>
    public enum RequestOpponentResult
    {
        Success,
        SystemLocked,
        CharacterNotEnough,
        AlreadyHasValidOpponent,
    }

    /// <summary>
    /// Its int values (Undecided 0, Win 1, Lose 2) are compared directly with the int FightResult
    /// fields and the results received in messages.
    /// </summary>
    public enum FightResult
    {
        Undecided,
        Win,
        Lose,
    }

    /// <summary>
    /// Produced by GetMaxChangeScore: winScore is the gain from a win and is never negative;
    /// loseScore is the change from a loss and is never positive.
    /// </summary>
    public struct BattleScore
    {
        public int winScore;
        public int loseScore;
    }

    /// <summary>
    /// Counts of the current opponent's teams by result, filled by GetCurBattleTimes.
    /// </summary>
    public struct BattleTimes
    {
        public int undecided;
        public int win;
        public int lose;
    }

    /// <summary>
    /// Pairs a ranking entry with the rank computed in ResTopArenaRankingInfo, where equal scores
    /// share a rank.
    /// </summary>
    public struct RankInfo
    {
        public int rank;
        public TopArenaRankingInfo info;
    }

    /// <summary>
    /// Per-player data serialized to the local cache; fightCharacter holds the last complete
    /// lineup.
    /// </summary>
    public class TopArenaCacheInfo
    {
        public List<int> fightCharacter = new List<int>();
    }

    /// <summary>
    /// Set once the player level reaches OpenLevel. It gates Tick, Save and every Can* check, and
    /// it is only cleared by the initial-login reset.
    /// </summary>
    private bool _isSystemUnlock;
    /// <summary>
    /// Handle for the periodic Tick; Destroy cancels it and sets it to null.
    /// </summary>
    private TimerEvent _timerEvent;
    /// <summary>
    /// Absolute SystemTime at which settlement happens, so the countdown can be recomputed instead
    /// of decremented.
    /// </summary>
    private float _settlementTime;
    /// <summary>
    /// OnLogin writes this backing field directly, so the reset does not raise
    /// SettlementTimeUpdateEvent.
    /// </summary>
    private float _settlementLeftTime;
    /// <summary>
    /// Latest server snapshot, replaced as a whole by ResPlayerTopArenaInfo; CurScore, Granding,
    /// UsedCharacterList and the reward properties read through it.
    /// </summary>
    private TopArenaInfo _topArenaInfo;
    /// <summary>
    /// Mirrored into _topArenaInfo.HasOpponent by the property setter.
    /// </summary>
    private bool _hasOpponent;
    private TopArenaFightersInfo _opponentInfo;
    /// <summary>
    /// CharacterRarity.None means no team is selected; each new opponent message resets it to None.
    /// </summary>
    private CharacterRarity _curOpponentTeam;
    private bool _isInBattle;
    /// <summary>
    /// Set when the server's end-battle message arrives; with _isBattleFinish it must be true
    /// before TopArenaFinishedEvent fires.
    /// </summary>
    private bool _isResultConfirmed;
    private bool _isBattleSuccess;
    /// <summary>
    /// Set by the local battle's finished event; StartBattle and OnBattleEnd clear it along with
    /// _isResultConfirmed.
    /// </summary>
    private bool _isBattleFinish;
    /// <summary>
    /// Time.unscaledTime of the last aging pass over fight records; UpdateDefendTime compares
    /// against it.
    /// </summary>
    private float _defendUpdateSeconds;
    /// <summary>
    /// Loaded in Init. Keying by player id keeps a separate saved lineup for each account on the
    /// same device.
    /// </summary>
    private Dictionary<long, TopArenaCacheInfo> _topArenaInfoDict;
    /// <summary>
    /// This player's entry. The SelfCharacterList setter writes into it, so
    /// InitTopArenaCacheByPlayerId must run before any lineup is assigned.
    /// </summary>
    private TopArenaCacheInfo _topArenaCacheInfo;
    /// <summary>
    /// Current lineup of character ids, sent with the start request and passed to the battle.
    /// </summary>
    private List<int> _selfCharacterList = new List<int>();
    private List<CharacterExtra> _characterExtraInfoList = new List<CharacterExtra>();
    /// <summary>
    /// Reused across team selections; UpdateOpponentFighterGroup overwrites its entries in place.
    /// </summary>
    private FighterGroup _opponetFightGroup = new FighterGroup(FighterGroupType.Enemy);
    /// <summary>
    /// FightTime is increased by one each minute and so works as an age. Sorting ascending and
    /// inserting new records at index 0 both keep the smallest age first.
    /// </summary>
    private List<TopArenaFightRecord> _fightRecords = new List<TopArenaFightRecord>();
    private List<RankInfo> _rankingInfo = new List<RankInfo>();

    public TopArenaMgr()
    {
        // Subscribes to eleven arena protocol messages, the lock-timeout event, three battle
        // events and player attribute changes; Destroy removes each of them.
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        Protocol p = network.Protocol;
        p.OnResPlayerTopArenaInfoMessage += ResPlayerTopArenaInfo;
        p.OnResTopArenaFightRecordsMessage += ResTopArenaFightRecords;
        p.OnResTopArenaRankingInfoMessage += ResTopArenaRankingInfo;
        p.OnResTopArenaRewardTimeMessage += ResTopArenaRewardTime;
        p.OnResOneTopArenaFightRecordMessage += ResOneTopArenaFightRecord;
        p.OnResRewardResultMessage += ResRewardResult;
        p.OnResTopArenaOpponentMessage += ResTopArenaOpponent;
        p.OnResOneTopArenaOpponentMessage += ResOneTopArenaOpponent;
        p.OnResStartTopArenaBattleMessage += ResStartTopArenaBattle;
        p.OnResEndTopArenaBattleMessage += ResEndTopArenaBattle;
        p.OnResTopArenaGiveUpMessage += ResTopArenaGiveUp;
        network.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        GameManager gameManager = Singleton<GameManager>.Instance;
        BattleMgr battle = gameManager.Battle;
        battle.OnBattleStartEvent += OnBattleStart;
        battle.OnBattleFinishedEvent += OnBattleFinished;
        battle.OnBattleEndEvent += OnBattleEnd;
        MainPlayer mainPlayer = gameManager.MainPlayer;
        mainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

        // Uses unscaled time, so the countdown keeps running when the game time scale changes; the
        // handle is kept so Destroy can cancel it.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
    }

    /// <summary>
    /// Raised with _isBattleSuccess only after both the local battle finish and the server result
    /// have arrived.
    /// </summary>
    public event Callback<bool> TopArenaFinishedEvent;
    public event Callback TopArenaInfoChangedEvent;
    public event Callback SettlementTimeUpdateEvent;
    /// <summary>
    /// The argument is true when there was no opponent before this message, so listeners can tell a
    /// first opponent from a refresh.
    /// </summary>
    public event Callback<bool> OpponentInfoReceivedEvent;
    public event Callback GiveUpEvent;
    public event Callback RankingDataChangedEvent;
    public event Callback FightRecordsChangedEvent;
    public event Callback FightRecordsTimeUpdateEvent;
    /// <summary>
    /// TopArena:连胜奖励Event
    /// </summary>
    public event Callback<List<ItemInfo>> TotalWinTimesRewardEvent;

    /// <summary>
    /// 对手信息
    /// </summary>
    public TopArenaFightersInfo OpponentInfo
    {
        get { return _opponentInfo; }
    }

    /// <summary>
    /// 战斗记录信息
    /// </summary>
    public List<TopArenaFightRecord> FightRecords
    {
        get { return _fightRecords; }
    }

    /// <summary>
    /// 排行榜信息
    /// </summary>
    public List<RankInfo> RankingInfo
    {
        get { return _rankingInfo; }
    }

    /// <summary>
    /// 敌方阵容
    /// </summary>
    public FighterGroup OpponetFightGroup
    {
        get { return _opponetFightGroup; }
    }

    public bool HasOpponent
    {
        get { return _hasOpponent; }
        private set
        {
            // An unchanged value returns early, so the snapshot is not rewritten.
            if (_hasOpponent == value)
            {
                return;
            }
            _hasOpponent = value;
            // Keeps the stored snapshot consistent with the flag, encoded as 1 or 0.
            _topArenaInfo.HasOpponent = _hasOpponent ? 1 : 0;
        }
    }
    /// 当前挑战的对手阵营
    public CharacterRarity CurOpponentTeam
    {
        get { return _curOpponentTeam; }
        private set
        {
            // Selecting the same team again does not rebuild the enemy group.
            if (_curOpponentTeam == value)
            {
                return;
            }
            _curOpponentTeam = value;
            // Setting None leaves the previous enemy group entries in place; only a real team
            // triggers a rebuild.
            if (_curOpponentTeam != CharacterRarity.None)
            {
                UpdateOpponentFighterGroup();
            }
        }
    }

    public float SettlementLeftTime
    {
        get { return _settlementLeftTime; }
        private set
        {
            // Negative remaining time is clamped to 0. Once the value is 0,
            // UpdateSettlementLeftTime stops updating until the next reward-time message.
            value = Mathf.Max(0f, value);
            if (_settlementLeftTime == value)
            {
                return;
            }
            _settlementLeftTime = value;
            if (SettlementTimeUpdateEvent != null)
            {
                SettlementTimeUpdateEvent();
            }
        }
    }

    /// <summary>
    /// 是否已经领取每日连胜奖励
    /// </summary>
    public bool IsReceivedTotalWinTimesReward
    {
        // The server encodes the flag as an int, where 1 means claimed.
        get { return _topArenaInfo.RewardToday == 1; }
    }

    /// <summary>
    /// 今日总胜场
    /// </summary>
    public int TotalWinTimes
    {
        get { return _topArenaInfo.WinTimesToday; }
    }

    /// <summary>
    /// 当前积分
    /// </summary>
    public int CurScore
    {
        get { return _topArenaInfo.Score; }
    }

    /// <summary>
    /// 之前积分
    /// </summary>
    public int PreScore
    {
        get { return _topArenaInfo.OldScore; }
    }

    /// <summary>
    /// 当前竞技场等级
    /// </summary>
    public int Granding
    {
        get { return _topArenaInfo.Grade; }
    }

    /// <summary>
    /// 已经出战过的角色ID
    /// </summary>
    public List<int> UsedCharacterList
    {
        get { return _topArenaInfo.GetUsedCharacterIds(); }
    }

    /// <summary>
    /// 己方阵容
    /// </summary>
    public List<int> SelfCharacterList
    {
        get { return _selfCharacterList; }
        set
        {
            // Validation skips the size check, so partial lineups of one or two characters are
            // accepted while the player builds a team. An invalid list is ignored silently and the
            // previous lineup stays.
            if (!IsValidFightCharacterList(value, false))
            {
                return;
            }
            _selfCharacterList.Clear();
            _selfCharacterList.AddRange(value);
            // Only a complete lineup is copied to the cache, so the cache always holds the last
            // full team rather than a partial selection.
            if (_selfCharacterList.Count == MAX_TEAM_COUNT)
            {
                _topArenaCacheInfo.fightCharacter.Clear();
                _topArenaCacheInfo.fightCharacter.AddRange(_selfCharacterList);
            }
        }
    }

    public List<CharacterExtra> TopArenaExtraList
    {
        get { return _characterExtraInfoList; }
    }

    /// <summary>
    /// 检查阵容设置是否合理逻辑正确(即能出战)
    /// </summary>
    /// <param name="characterList">参与竞技场的角色ID</param>
    /// <param name="isCheckCount">是否检查数量要求:3个</param>
    /// <returns></returns>
    private bool IsValidFightCharacterList(List<int> characterList, bool isCheckCount = true)
    {
        // With isCheckCount false, any length passes this step, including an empty list.
        if (characterList.Count != MAX_TEAM_COUNT && isCheckCount)
        {
            return false;
        }

        MainPlayer playerInfo = Singleton<GameManager>.Instance.MainPlayer;
        List<int> usedCharacter = UsedCharacterList;
        for (int i = 0; i < characterList.Count; i++)
        {
            int characterId = characterList[i];
            // Every id must be unlocked and must not appear in the snapshot's used-character list.
            if (!playerInfo.IsCharacterUnlocked(characterId) || usedCharacter.Contains(characterId))
            {
                return false;
            }
        }
        // Checks the rarity values 1 to 3, cast from i + 1. The list is rejected as soon as one
        // rarity exceeds its rule limit; for example, two characters of a rarity whose limit is 1
        // give false.
        int typeCount = 3;
        for (int i = 0; i < typeCount; i++)
        {
            CharacterRarity rarity = (CharacterRarity) (i + 1);
            int count = GetCharacterCountByCharacterRarity(characterList, rarity);
            if (count > GetMaxCharacterCountByCharacterRarity(rarity))
            {
                if(Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("CharacterType :{0} count exceed", rarity));
                }
                return false;
            }
        }

        return true;
    }

    public override void Destroy()
    {
        // Singleton instances are null-checked here because they may already be gone at teardown.
        GameManager gameManager = Singleton<GameManager>.Instance;
        if(gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.Battle.OnBattleStartEvent -= OnBattleStart;
            gameManager.Battle.OnBattleFinishedEvent -= OnBattleFinished;
            gameManager.Battle.OnBattleEndEvent -= OnBattleEnd;
        }

        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if(network != null)
        {
            Protocol p = network.Protocol;
            p.OnResPlayerTopArenaInfoMessage -= ResPlayerTopArenaInfo;
            p.OnResTopArenaFightRecordsMessage -= ResTopArenaFightRecords;
            p.OnResOneTopArenaFightRecordMessage -= ResOneTopArenaFightRecord;
            p.OnResTopArenaRankingInfoMessage -= ResTopArenaRankingInfo;
            p.OnResTopArenaRewardTimeMessage -= ResTopArenaRewardTime;
            p.OnResRewardResultMessage -= ResRewardResult;
            p.OnResTopArenaOpponentMessage -= ResTopArenaOpponent;
            p.OnResOneTopArenaOpponentMessage -= ResOneTopArenaOpponent;
            p.OnResStartTopArenaBattleMessage -= ResStartTopArenaBattle;
            p.OnResEndTopArenaBattleMessage -= ResEndTopArenaBattle;
            p.OnResTopArenaGiveUpMessage -= ResTopArenaGiveUp;

            network.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        if(_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    public override void Init()
    {
        // Loads the cache dictionary before any info message can arrive, because
        // InitTopArenaCacheByPlayerId looks players up in it.
        LoadLocalCache();
    }

    public override void OnLogin(bool isInit)
    {
        if(!isInit)
        {
            return;
        }

        // Only the initial login resets session state. Backing fields are written directly so the
        // setters' side effects do not run. The snapshot, the cache and the enemy group are not
        // reset here.
        _isSystemUnlock = false;
        _settlementTime = 0f;
        _settlementLeftTime = 0f;
        _hasOpponent = false;
        _opponentInfo = null;
        _curOpponentTeam = CharacterRarity.None;
        _selfCharacterList.Clear();
        _fightRecords.Clear();
        _defendUpdateSeconds = 0;
        _rankingInfo.Clear();
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Also releases BattleMgr's lock if a battle flag survived.
        IsInBattle = false;
        // Forces an unlock check at the current level; the change value is not used by the
        // handler.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Once unlocked, further level changes are ignored; other attribute types never matter.
        if(_isSystemUnlock || attType != PlayerAttributeType.Level)
        {
            return;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager.MainPlayer.PlayerInfo.PlayerLevel >= GetTopArenaSetting().OpenLevel)
        {
            _isSystemUnlock = true;
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.TopArena, true);
        }
    }

    private void Tick()
    {
        if(!_isSystemUnlock)
        {
            return;
        }
        UpdateSettlementLeftTime();
        UpdateDefendTime();
    }

    private void UpdateSettlementLeftTime()
    {
        if(SettlementLeftTime > 0f)
        {
            // Recomputes from the absolute target instead of decrementing, so a skipped tick
            // causes no drift; for example, a target of 1000 with SystemTime 940 gives 60.
            SettlementLeftTime = _settlementTime - Singleton<TimeManager>.Instance.SystemTime;
        }
    }

    /// <summary>
    /// 更新被防守战斗记录的时间(单位:分钟)
    /// </summary>
    private void UpdateDefendTime()
    {
        if(_fightRecords.Count == 0)
        {
            return;
        }

        // Ages records at most once per 60 unscaled seconds. With the last pass at 100, a tick at
        // 130 is skipped; a tick at 190 adds one minute and moves the baseline to 190.
        if(Time.unscaledTime - _defendUpdateSeconds < 60f)
        {
            return;
        }
        _defendUpdateSeconds = Time.unscaledTime;
        
        for(int i = 0; i < _fightRecords.Count; i++)
        {
            _fightRecords[i].FightTime += 1;
        }

        if(FightRecordsTimeUpdateEvent != null)
        {
            FightRecordsTimeUpdateEvent();
        }
    }

    #region RecvMessage

    private void ResPlayerTopArenaInfo(Message msg)
    {
        ResPlayerTopArenaInfoMessage info = (ResPlayerTopArenaInfoMessage)msg;
        _topArenaInfo = info.TopArenaInfo;
        // Runs after the snapshot is replaced. If the flag value is unchanged the setter returns
        // early, and the new snapshot keeps its own value.
        HasOpponent = _topArenaInfo.HasOpponent == 1;
        
        // Must come before UpdateFightCharacterList, which assigns SelfCharacterList and therefore
        // writes into _topArenaCacheInfo.
        InitTopArenaCacheByPlayerId();
        UpdateFightCharacterList();
        // Rebuilt from the used-character list in the new snapshot.
        UpdateCharacterExtraInfoList();
        if(TopArenaInfoChangedEvent != null)
        {
            TopArenaInfoChangedEvent();
        }
    }

    private void ResTopArenaFightRecords(Message msg)
    {
        ResTopArenaFightRecordsMessage record = (ResTopArenaFightRecordsMessage)msg;
        // Replaces the list reference, so callers still holding the previous FightRecords list
        // keep the old contents.
        _fightRecords = record.GetFightRecords();
        for(int i = 0; i < _fightRecords.Count; i++)
        {
            TopArenaFightRecord fightRecordInfo = _fightRecords[i];
           
            // Each record's own and opponent team lists are sorted by team Type so the UI shows
            // teams in a fixed order.
            List<TopArenaOpponentCharacterInfo> myChar = fightRecordInfo.MyCharacter.GetOpponentCharacterInfos();
            myChar.Sort(SortTeam);
            List<TopArenaOpponentCharacterInfo> oppoChar = fightRecordInfo.OppoCharacter.GetOpponentCharacterInfos();
            oppoChar.Sort(SortTeam);
        }
        _fightRecords.Sort(SortFightRecord);
        // Restarts the one-minute aging from the moment the records arrive.
        _defendUpdateSeconds = Time.unscaledTime;
        if (FightRecordsChangedEvent != null)
        {
            FightRecordsChangedEvent();
        }
    }

    private static void CheckCharacterInfoList(List<TopArenaOpponentCharacterInfo> characterList)
    {
        for(int i = 0; i < characterList.Count; i++)
        {
            TopArenaOpponentCharacterInfo info = characterList[i];
            int count = info.GetOppoCharacters().Count;
            // Diagnostic only: a bad count is logged in debug builds and nothing else changes.
            if(count != MAX_CHARACTER_COUNT && Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Team:{0} character count:{1} is invalid!", info.Type, count));
            }
        }
    }

    public TopArenaFightRecord GetFightRecord(long recordId)
    {
        // Linear search by RecordId. A missing record returns null, with a warning in debug
        // builds.
        for (int i = 0; i < _fightRecords.Count; i++)
        {
            TopArenaFightRecord info = _fightRecords[i];
            if (info.RecordId == recordId)
            {
                return info;
            }
        }
        if(Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find recordInfo:{0}", recordId));
        }
        return null;
    }

    private void ResOneTopArenaFightRecord(Message msg)
    {
        ResOneTopArenaFightRecordMessage record = (ResOneTopArenaFightRecordMessage)msg;
        TopArenaFightRecord info = record.FightRecord;
        info.MyCharacter.GetOpponentCharacterInfos().Sort(SortTeam);
        info.OppoCharacter.GetOpponentCharacterInfos().Sort(SortTeam);

        // A new record goes to the front as the newest. Exceeding FightLogCount drops one entry
        // from the end; for example, with a limit of 20, a list of 20 grows to 21 and trims back
        // to 20.
        _fightRecords.Insert(0, info);
        int fightLogCount = GetTopArenaSetting().FightLogCount;
        int count = _fightRecords.Count;
        if (count > fightLogCount)
        {
            _fightRecords.RemoveAt(count - 1);
        }
        if(FightRecordsChangedEvent != null)
        {
            FightRecordsChangedEvent();
        }
    }

    private static int SortFightRecord(TopArenaFightRecord left, TopArenaFightRecord right)
    {
        // Orders records by ascending FightTime.
        return left.FightTime < right.FightTime ? -1 : 1;
    }

    private void ResTopArenaRankingInfo(Message msg)
    {
        ResTopArenaRankingInfoMessage rankMsg = (ResTopArenaRankingInfoMessage)msg;
        _rankingInfo.Clear();

        List<TopArenaRankingInfo> playerRankInfoList = rankMsg.GetRankingInfo();
        // Sorted by descending score before ranks are assigned.
        playerRankInfoList.Sort(SortRankInfo);
        // Starting at int.MaxValue makes the first entry take rank 1.
        int lastScore = int.MaxValue;
        int lastRank = 0;
        for (int i = 0; i < playerRankInfoList.Count; i++)
        {
            TopArenaRankingInfo info = playerRankInfoList[i];
            // Sorts each entry's team infos by Type for stable display.
            info.GetFightTeamInfos().Sort(SortRankTeam);

            // The rank rises only when the score strictly drops, so equal scores share a rank
            // without gaps: scores 900, 900 and 850 get ranks 1, 1 and 2.
            if (lastScore > info.Score)
            {
                lastScore = info.Score;
                lastRank++;
            }
            RankInfo data;
            data.rank = lastRank;
            data.info = info;
            _rankingInfo.Add(data);
        }
        if (RankingDataChangedEvent != null)
        {
            RankingDataChangedEvent();
        }
    }

    private static int SortRankInfo(TopArenaRankingInfo left, TopArenaRankingInfo right)
    {
        // Higher scores come first.
        return (left.Score > right.Score) ? -1 : 1;
    }

    private static int SortRankTeam(TopArenaRankingFightTeamInfo left, TopArenaRankingFightTeamInfo right)
    {
        return left.Type < right.Type ? -1 : 1;
    }

    private void ResTopArenaRewardTime(Message msg)
    {
        ResTopArenaRewardTimeMessage info = (ResTopArenaRewardTimeMessage)msg;
        int settlementTimeLeft = info.Seconds;
        // Converts the relative seconds from the server into an absolute target on the same clock
        // that Tick reads.
        _settlementTime = settlementTimeLeft + Singleton<TimeManager>.Instance.SystemTime;
        // A positive value raises SettlementTimeUpdateEvent and activates the countdown. Zero or
        // negative seconds clamp to 0, and the countdown stays idle.
        SettlementLeftTime = settlementTimeLeft;
    }
    /// <summary>
    /// 通知已获取/领取连胜奖励
    /// </summary>
    /// <param name="msg"></param>
    private void ResRewardResult(Message msg)
    {
        ResRewardResultMessage info = (ResRewardResultMessage)msg;
        // The reward result message is shared by several systems, so only TopArena results are
        // handled.
        if (info.SystemType != (int)SystemType.TopArena)
        {
            return;
        }
        // Marks the reward as claimed locally, so RequestTotalWinTimesReward will not send again.
        _topArenaInfo.RewardToday = 1;
        if(TotalWinTimesRewardEvent != null)
        {
            TotalWinTimesRewardEvent(info.GetRewardInfo());
        }
    }

    private void ResTopArenaOpponent(Message msg)
    {
        ResTopArenaOpponentMessage info = (ResTopArenaOpponentMessage)msg;
        _opponentInfo = info.OppoInfo;
        // Teams are sorted by Type so later lookups and the UI see a fixed order.
        _opponentInfo.GetOpponentCharacterInfos().Sort(SortTeam);

        int opponentTeamCount = _opponentInfo.GetOpponentCharacterInfos().Count;
        // A short team list only triggers a debug warning; processing continues.
        if(opponentTeamCount < MAX_TEAM_COUNT && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Invalid OpponentTeamCount:{0}", opponentTeamCount));
        }
        // Captured before the setter runs, so the event can tell a first opponent from a replaced
        // one.
        bool lastHasOpponent = HasOpponent;
        HasOpponent = true;
        // Clears any earlier team choice; None does not rebuild the enemy group.
        CurOpponentTeam = CharacterRarity.None;
        if(OpponentInfoReceivedEvent != null)
        {
            OpponentInfoReceivedEvent(!lastHasOpponent);
        }
    }

    private static int SortTeam(TopArenaOpponentCharacterInfo left, TopArenaOpponentCharacterInfo right)
    {
        return left.Type < right.Type ? -1 : 1;
    }

    private void ResTopArenaGiveUp(Message msg)
    {
        ResTopArenaGiveUpMessage info = (ResTopArenaGiveUpMessage)msg;
        int result = info.Result;
        // A nonzero result is a failure. It is only logged in debug builds, and the local state is
        // not touched.
        if (result != 0)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning(string.Format("GiveUp TopArena Failed:{0}", result));
            }
            return;
        }
        OnGiveUp();
    }

    private void OnGiveUp()
    {
        List<TopArenaOpponentCharacterInfo> teams = _opponentInfo.GetOpponentCharacterInfos();
        for (int i = 0; i < teams.Count; i++)
        {
            TopArenaOpponentCharacterInfo teamInfo = teams[i];
            // Every team still Undecided is marked Lose, and decided results are kept. HasOpponent
            // and the selected team are left unchanged.
            if(teamInfo.FightResult == (int)FightResult.Undecided)
            {
                teamInfo.FightResult = (int)FightResult.Lose;
            }
        }
        if(GiveUpEvent != null)
        {
            GiveUpEvent();
        }
    }

    private void ResOneTopArenaOpponent(Message msg)
    {
        ResOneTopArenaOpponentMessage info = (ResOneTopArenaOpponentMessage)msg;
        // The message's int type and result are stored as they are, without range checks.
        UpdateOpponentInfo((CharacterRarity)info.Type, info.Result);
    }

    private void UpdateOpponentInfo(CharacterRarity characterRarity, int fightResult)
    {
        List<TopArenaOpponentCharacterInfo> teams = _opponentInfo.GetOpponentCharacterInfos();
        for (int i = 0; i < teams.Count; i++)
        {
            TopArenaOpponentCharacterInfo teamInfo = teams[i];
            // Only the first team with a matching type is updated; if none matches, nothing
            // changes and nothing is logged.
            if (teamInfo.Type == (int)characterRarity)
            {
                teams[i].FightResult = fightResult;
                break;
            }
        }
    }

    private void ResStartTopArenaBattle(Message msg)
    {
        ResStartTopArenaBattleMessage info = (ResStartTopArenaBattleMessage)msg;
        int result = info.Result;
        // A result of 0 means the server accepted the start request. IsInBattle then takes
        // StartBattle's return value, so a local failure to start clears the flag and unlocks
        // BattleMgr.
        if (result == 0)
        {
            TopArenaSetting setting = GetTopArenaSetting();
            IsInBattle = Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.TopArena, setting.UseLevel, SelfCharacterList, setting.TimeLimit, null, int.MaxValue);
        }
        else
        {
            IsInBattle = false;
        }
    }

    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        // If the start request times out without a reply, the flag is cleared so the player is not
        // left locked out of battles.
        if(lockMsgInfo.MsgType == typeof(ReqStartTopArenaBattleMessage))
        {
            IsInBattle = false;
        }
    }

    private void ResEndTopArenaBattle(Message msg)
    {
        // Ignores end results that arrive while no arena battle is pending.
        if(!IsInBattle)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("TopArena not in Battle!");
            }
            return;
        }

        ResEndTopArenaBattleMessage info = (ResEndTopArenaBattleMessage)msg;
        // A result of 0 counts as a win. Setting the confirmed flag and then trying to finish lets
        // either arrival order complete the battle.
        _isBattleSuccess = info.Result == 0;
        _isResultConfirmed = true;
        OnFinishedAndConfirmed();
    }
    #endregion RecvMessage

    #region SendMessage

    /// <summary>
    /// 消息发送清求: 获取每日总连胜次数的奖励
    /// </summary>
    private void ReqTotalWinTimesReward()
    {
        ReqTopArenaWinRewardMessage msgInfo = new ReqTopArenaWinRewardMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msgInfo, false);
    }
    public void RequestTotalWinTimesReward()
    {
        // Sends only when today's wins reach AwardCondition and the reward is unclaimed; for
        // example, with a condition of 5, four wins send nothing.
        if(TotalWinTimes < GetTopArenaSetting().AwardCondition || IsReceivedTotalWinTimesReward)
        {
            return;
        }
        ReqTotalWinTimesReward();
    }

    private void ReqTopArenaOpponent()
    {
        ReqTopArenaOpponentMessage msgInfo = new ReqTopArenaOpponentMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msgInfo, false);
    }

    private void ReqGiveUp()
    {
        ReqTopArenaGiveUpMessage msgInfo = new ReqTopArenaGiveUpMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msgInfo, false);
    }

    private void ReqStartTopArena()
    {
        ReqStartTopArenaBattleMessage msgInfo = new ReqStartTopArenaBattleMessage();
        // Sends the selected opponent team's rarity as an int, together with the current lineup.
        msgInfo.Type = (int)CurOpponentTeam;
        msgInfo.SetCharacterIds(_selfCharacterList);
        Singleton<UnityNetWork>.Instance.SendMessage(msgInfo, false);
    }

    #endregion SendMessage

    // 战斗结果
    public bool IsBattleSuccess
    {
        get { return _isBattleSuccess; }
    }

    #region Battle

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
            // Mirrors the flag into BattleMgr.IsBattleLocked, so other systems see a battle lock
            // while the arena battle is pending.
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    public StartTopArenaResult CanStartBattle()
    {
        // Checks run in a fixed order, and the first failure is the result.
        if (!_isSystemUnlock)
        {
            return StartTopArenaResult.SystemLocked;
        }
        // Rejects the start if any battle holds the lock, not just an arena battle.
        if (Singleton<GameManager>.Instance.Battle.IsBattleLocked || IsInBattle)
        {
            return StartTopArenaResult.InBattle;
        }
        // The size is checked separately so a wrong count reports InvalidFighterCount rather than
        // InvalidFightCharacter.
        if (_selfCharacterList.Count != MAX_TEAM_COUNT)
        {
            return StartTopArenaResult.InvalidFighterCount;
        }
        if (!IsValidFightCharacterList(_selfCharacterList))
        {
            return StartTopArenaResult.InvalidFightCharacter;
        }
        if (!HasOpponent)
        {
            return StartTopArenaResult.InvalidOpponent;
        }
        CharacterRarity curOwnTeam = CurOpponentTeam;
        if(curOwnTeam == CharacterRarity.None)
        {
            return StartTopArenaResult.InvalidOpponentTeam;
        }
        // A team that already has a Win or Lose result cannot be fought again.
        if(HasFightWithOpponentTeam(curOwnTeam))
        {
            return StartTopArenaResult.AlreadyFighted;
        }

        return StartTopArenaResult.Success;
    }

    public StartTopArenaResult StartBattle()
    {
        StartTopArenaResult result = CanStartBattle();
        if (result == StartTopArenaResult.Success)
        {
            // The flag is set before the request is sent, so a second call is rejected with
            // InBattle. The two completion flags are cleared so stale values cannot fire the
            // finished event.
            IsInBattle = true;
            _isResultConfirmed = false;
            _isBattleFinish = false;
            ReqStartTopArena();
        }
        return result;
    }

    private void OnBattleStart(bool isSuccess)
    {
        // BattleMgr raises this for every battle; it only matters while an arena battle is
        // pending.
        if(!IsInBattle)
        {
            return;
        }
        // A failed start clears the flag and releases the battle lock.
        IsInBattle = isSuccess;
    }

    private void OnBattleFinished(bool isSuccess)
    {
        if(!IsInBattle)
        {
            return;
        }
        // Local half of completion; the event fires only if the server result is already
        // confirmed.
        _isBattleFinish = true;
        OnFinishedAndConfirmed();
    }

    private void OnBattleEnd()
    {
        if(!IsInBattle)
        {
            return;
        }
        // Clears all flags without raising any event.
        IsInBattle = false;
        _isResultConfirmed = false;
        _isBattleFinish = false;
    }

    private void OnFinishedAndConfirmed()
    {
        // Requires both halves. Whichever of the local finish and the server result arrives second
        // raises the event.
        if(!_isResultConfirmed || !_isBattleFinish)
        {
            return;
        }
        if(TopArenaFinishedEvent != null)
        {
            TopArenaFinishedEvent(_isBattleSuccess);
        }
    }
    #endregion Battle

    #region FightCharacterList

    /// <summary>
    /// 更新Character战斗数据列表
    /// </summary>
    private void UpdateCharacterExtraInfoList()
    {
        _characterExtraInfoList.Clear();
        List<int> characterUsedList = UsedCharacterList;
        for (int i = 0; i < characterUsedList.Count; i++)
        {
            int characterId = characterUsedList[i];
            CharacterExtra info;
            // Every used character gets isUsed true, hp 1f and state None.
            info.isUsed = true;
            info.charId = characterId;
            info.hp = 1f;
            info.state = CharacterExtraState.None;
            _characterExtraInfoList.Add(info);
        }
    }

    /// <summary>
    /// 更新出战角色列表
    /// </summary>
    private void UpdateFightCharacterList()
    {
        List<int> characterIdList = _topArenaCacheInfo.fightCharacter;
        // The cached lineup is restored only when an opponent exists and the lineup passes the
        // full check, including the size of three. Otherwise the cache's own list is cleared,
        // which also wipes the stored lineup.
        if(!HasOpponent || !IsValidFightCharacterList(characterIdList))
        {
            characterIdList.Clear();
        }
        // An empty list passes the setter's check because size is not checked there, so the
        // current lineup becomes empty.
        SelfCharacterList = characterIdList;
    }
    #endregion FightCharacterList

    #region CharacterList

    /// <summary>
    /// 角色是否可以作为参战角色
    /// </summary>
    private bool IsFightableCharacter(List<int> characterList, Character character)
    {
        int characterId = character.Info.CharId;
        // Locked characters and characters already used are never fightable.
        if (!character.IsUnlocked || UsedCharacterList.Contains(characterId))
        {
            return false;
        }

        // The character config's GrowthLevel is read as the rarity.
        CharacterRarity rarity = (CharacterRarity)Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId).GrowthLevel;
        int count = GetCharacterCountByCharacterRarity(characterList, rarity);
        // A character fits only if its rarity's current count is below the limit; with a limit of
        // 1 and one such character already picked, the result is false.
        return count < GetMaxCharacterCountByCharacterRarity(rarity);
    }

    private static int GetCharacterCountByCharacterRarity(List<int> characterList, CharacterRarity characterRarity)
    {
        int count = 0;
        CharacterConfigs characterManager = Singleton<ConfigManager>.Instance.Character;
        for (int i = 0; i < characterList.Count; i++)
        {
            CharacterConfig characterInfo = characterManager.GetConfigById(characterList[i]);
            CharacterRarity rarity = (CharacterRarity)characterInfo.GrowthLevel;
            // SuperCaptain counts every character at or above it, while other rarities count exact
            // matches; rarities Common, SuperCaptain and a higher one give a SuperCaptain count of
            // 2.
            if(characterRarity == CharacterRarity.SuperCaptain)
            {
                if(rarity >= characterRarity)
                {
                    count ++;
                }
            }
            else if(rarity == characterRarity)
            {
                count ++;
            }
        }
        return count;
    }

    /// <summary>
    /// 根据角色类型获取可以拥有的角色数量
    /// </summary>
    /// <param name="rarity"></param>
    /// <returns></returns>
    public int GetMaxCharacterCountByCharacterRarity(CharacterRarity rarity)
    {
        TopArenaRule ruleInfo = GetTopArenaSetting().TopArenaRule;
        // Any rarity other than Common and Captain uses maxSuperCaptain.
        if (rarity == CharacterRarity.Common)
        {
            return ruleInfo.maxCommon;
        }
        if (rarity == CharacterRarity.Captain)
        {
            return ruleInfo.maxCaptain;
        }
        return ruleInfo.maxSuperCaptain;
    }

    #endregion CharacterList

    #region Opponent


    /// <summary>
    /// 开战前检查是否挑战过该对手阵营
    /// </summary>
    public bool HasFightWithOpponentTeam(CharacterRarity characterRarity)
    {
        List<TopArenaOpponentCharacterInfo> teams = _opponentInfo.GetOpponentCharacterInfos();
        for (int i = 0; i < teams.Count; i++)
        {
            TopArenaOpponentCharacterInfo teamInfo = teams[i];
            if(teamInfo.Type == (int)characterRarity)
            {
                // True for Win or Lose, meaning any result other than Undecided.
                return teamInfo.FightResult != (int)FightResult.Undecided;
            }
        }

        if(Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find CharacterType:{0}", characterRarity));
        }
        // A team type that is not found counts as not fought, with a warning in debug builds.
        return false;
    }

    /// <summary>
    /// 获取当前战斗胜负次数
    /// </summary>
    /// <returns></returns>
    public BattleTimes GetCurBattleTimes()
    {
        BattleTimes battleTime = new BattleTimes();
        List<TopArenaOpponentCharacterInfo> teams = _opponentInfo.GetOpponentCharacterInfos();
        for (int i = 0; i < teams.Count; i++)
        {
            TopArenaOpponentCharacterInfo teamInfo = teams[i];
            FightResult result = (FightResult)teamInfo.FightResult;
            // Results outside the three enum values are not counted in any field.
            if (result == FightResult.Undecided)
            {
                battleTime.undecided ++;
            }
            else if (result == FightResult.Win)
            {
                battleTime.win ++;
            }
            else if (result == FightResult.Lose)
            {
                battleTime.lose ++;
            }
        }
        return battleTime;
    }

    #endregion Opponent

    #region GiveUp

    public GiveUpResult CanGiveUp()
    {
        if (!_isSystemUnlock)
        {
            return GiveUpResult.SystemLocked;
        }
        if (!HasOpponent)
        {
            return GiveUpResult.NoOpponent;
        }
        return GiveUpResult.Success;
    }

    public GiveUpResult RequestGiveUp()
    {
        GiveUpResult result = CanGiveUp();
        if (result == GiveUpResult.Success)
        {
            // This only sends the request; the teams are marked as lost when ResTopArenaGiveUp
            // reports success.
            ReqGiveUp();
        }
        return result;
    }

    #endregion GiveUp

    #region RequestOpponent

    public RequestOpponentResult CanRequestOpponent()
    {
        if (!_isSystemUnlock)
        {
            return RequestOpponentResult.SystemLocked;
        }
        int unlockCount = Singleton<GameManager>.Instance.MainPlayer.GetUnlockCharacterCount();
        // Counts all unlocked characters against MIN_CHARACTER_COUNT.
        if (unlockCount < MIN_CHARACTER_COUNT)
        {
            return RequestOpponentResult.CharacterNotEnough;
        }
        if (HasOpponent)
        {
            return RequestOpponentResult.AlreadyHasValidOpponent;
        }
        return RequestOpponentResult.Success;
    }

    public RequestOpponentResult RequestOpponent()
    {
        RequestOpponentResult result = CanRequestOpponent();
        if (result == RequestOpponentResult.Success)
        {
            ReqTopArenaOpponent();
        }
        return result;
    }

    /// <summary>
    /// 选择要挑战的对手阵营
    /// </summary>
    public bool SelectOpponentTeam(CharacterRarity characterRarity)
    {
        if (!HasOpponent)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("no opponent!");
            }
            return false;
        }
        // Any rarity is accepted here, including None; CanStartBattle later rejects None and teams
        // already fought.
        CurOpponentTeam = characterRarity;
        return true;
    }

    #endregion RequestOpponent

    #region OpponentFighterGroup

    /// <summary>
    /// 获取某个阵营的对手信息
    /// </summary>
    /// <param name="characterRarity"></param>
    /// <returns></returns>
    private TopArenaOpponentCharacterInfo GetOpponentTeamByCharacterRarity(CharacterRarity characterRarity)
    {
        List<TopArenaOpponentCharacterInfo> teams = _opponentInfo.GetOpponentCharacterInfos();
        for (int i = 0; i < teams.Count; i++)
        {
            TopArenaOpponentCharacterInfo teamInfo = teams[i];
            if(teamInfo.Type == (int)characterRarity)
            {
                // Returns the first team whose Type matches; a missing team returns null, with a
                // debug warning.
                return  teamInfo;
            }
        }
        if(Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find characterRarity:{0} in opponentCharacterInfos", characterRarity));
        }
        return null;
    }

    public static TopArenaOpponentCharacterInfo GetOpponentTeam(List<TopArenaOpponentCharacterInfo> infoList, CharacterRarity rarity)
    {
        for(int i = 0; i < infoList.Count; i++)
        {
            TopArenaOpponentCharacterInfo info = infoList[i];
            if(info.Type == (int)rarity)
            {
                return info;
            }
        }
        if(Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find TopArenaOpponentCharacterInfo :{0}", rarity));
        }
        return null;
    }

    /// <summary>
    /// Same search as GetOpponentTeam, but silent when nothing matches.
    /// </summary>
    public static TopArenaOpponentCharacterInfo FindOpponentTeam(List<TopArenaOpponentCharacterInfo> infoList, CharacterRarity rarity)
    {
        for(int i = 0; i < infoList.Count; i++)
        {
            TopArenaOpponentCharacterInfo info = infoList[i];
            if(info.Type == (int)rarity)
            {
                return info;
            }
        }
        return null;
    }

    public static int GetFightAbility(List<ArenaFightCharacterInfo> characterInfos)
    {
        // A null list gives 0 instead of throwing.
        if(characterInfos == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("characterInfos is null");
            }
            return 0;
        }
        int annexationFightAbility = 0;
        for(int i = 0; i < characterInfos.Count; i++)
        {
            // The group's fight ability is the sum of each character's Fighting value.
            annexationFightAbility += characterInfos[i].Fighting;
        }
        return annexationFightAbility;
    }
    /// <summary>
    /// 更新敌方阵容信息
    /// </summary>
    private void UpdateOpponentFighterGroup()
    {
        TopArenaOpponentCharacterInfo teamInfo = GetOpponentTeamByCharacterRarity(CurOpponentTeam);
        List<ArenaFightCharacterInfo> characterInfoList = teamInfo.GetOppoCharacters();

        List<FighterMin> fighterMins = _opponetFightGroup.FighterList;
        // A group larger than the new team is cleared and rebuilt. Otherwise entries are reused by
        // index and missing ones are appended: three old entries with a two-member team are
        // cleared and rebuilt with two, while two old entries with a three-member team reuse two
        // and add one.
        if (fighterMins.Count > characterInfoList.Count)
        {
            fighterMins.Clear();
        }
        for (int i = 0; i < characterInfoList.Count; i++)
        {
            FighterMin fighterSetting;
            if(i < fighterMins.Count)
            {
                fighterSetting = fighterMins[i];
            }
            else
            {
                fighterSetting = new FighterMin();
                fighterMins.Add(fighterSetting);
            }
            ArenaFightCharacterInfo info = characterInfoList[i];
            List<FightSkillInfo> soulSkillList = info.GetAssistSkills();

            int skillId = 0;
            int skillLevel = 0;
            // Exactly one assist skill is expected; any other count leaves skill id and level at 0
            // and logs in debug builds.
            if (soulSkillList.Count != 1)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("SoulSkillList is empty.");
                }
            }
            else
            {
                skillId = soulSkillList[0].SkillId;
                skillLevel = soulSkillList[0].SkillLevel;
            }
            fighterSetting.Set(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel, info.Fighting, skillId, skillLevel);
            // Writing the entry back keeps the list correct whether FighterMin is a struct or a
            // class.
            fighterMins[i] = fighterSetting;
        }
        // Player-level data and the team's resonance skills are applied after the fighters.
        _opponetFightGroup.SetFigherInfo(_opponentInfo.PlayerLevel, _opponentInfo.PlayerName, _opponentInfo.SkeletonStage);
        _opponetFightGroup.SetSoulResonanceList(teamInfo.GetResonanceSkills());
    }

    #endregion OpponentFighterGroup

    #region Cache

    /// <summary>
    /// 读取本地缓存
    /// </summary>
    private void LoadLocalCache()
    {
        string content = ResourceManager.LoadTextFile(TOP_ARENA_CACHE_FILE_NAME, FILE_TYPE);
        _topArenaInfoDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<long, TopArenaCacheInfo>>(content);
        // If deserialization yields null, an empty dictionary is used so later lookups and adds
        // work.
        if (_topArenaInfoDict == null)
        {
            _topArenaInfoDict = new Dictionary<long, TopArenaCacheInfo>();
        }
    }

    private void InitTopArenaCacheByPlayerId()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        // A player with no entry gets a new one, added to the dictionary so Save persists it.
        if (!_topArenaInfoDict.TryGetValue(playerId, out _topArenaCacheInfo))
        {
            _topArenaCacheInfo = new TopArenaCacheInfo();
            _topArenaInfoDict.Add(playerId, _topArenaCacheInfo);
        }
    }

    public override void Save()
    {
        // Skipped while the system is locked. Otherwise the whole dictionary for all players is
        // written.
        if(!_isSystemUnlock)
        {
            return;
        }

        string content = Newtonsoft.Json.JsonConvert.SerializeObject(_topArenaInfoDict, Newtonsoft.Json.Formatting.None);
        ResourceManager.SaveTextFile(TOP_ARENA_CACHE_FILE_NAME, content, FILE_TYPE);
    }
    #endregion Cache

    #region TopArenaConfig

    public static TopArenaSetting GetTopArenaSetting()
    {
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        // All settings come from the single TopArenaSetting config with id 1.
        return configManager.TopArenaSetting.GetConfigById(1);
    }

    /// <summary>
    /// 根据id获取低段位配置
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static TopArenaConfig GetTopArenaConfig(int id)
    {
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        return configManager.TopArenaConfig.GetConfigById(id);
    }

    /// <summary>
    /// 根据积分找到对应等级
    /// </summary>
    /// <param name="score"></param>
    /// <returns></returns>
    public static int GetGrandingByScore(int score)
    {
        List<TopArenaConfig> configList = Singleton<ConfigManager>.Instance.TopArenaConfig.ConfigList;
        for (int i = 0; i < configList.Count; i++)
        {
            TopArenaConfig info = configList[i];
            // Ranges are inclusive on both ends, and the first match wins; with ranges 0–999 for
            // level 1 and 1000–1999 for level 2, a score of 1000 gives level 2.
            if (score >= info.MinPoints && score <= info.MaxPoints)
            {
                return info.Level;
            }
        }
        if(Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Invalid score:{0}", score));
        }
        // A score outside every range falls back to the last config's level, with a debug warning.
        return configList[configList.Count - 1].Level;
    }

    public BattleScore GetMaxChangeScore()
    {
        // 胜利/失败情况下，当前积分的预计变更
        int diff = CurScore - OpponentInfo.Score;
        // Computes the Elo expected score 1 / (1 + 10^(-diff / 400)); diff is an int, but dividing
        // by the float rate keeps fractions.
        float rate = 400f;
        float pow = Mathf.Pow(10, -diff / rate);
        float fraction = 1f / (1f + pow);
        int times = 1;                          // 次数
        int k = GetTopArenaConfig(Granding).RatioK;
        // For example, own score 1200 against 1000 gives diff 200 and fraction ≈ 0.760. With K =
        // 32, the win gain is round(32 × 0.240) = 8, times 3 = 24.
        int winScore = Mathf.RoundToInt(k * (times - fraction));
        // A win is worth at least 1 before the factor of 3.
        winScore = Mathf.Max(1, winScore);
        int changeValue = winScore * 3;
        int newScore = CurScore + changeValue;

        List<TopArenaConfig> configList = Singleton<ConfigManager>.Instance.TopArenaConfig.ConfigList;
        int maxScore = configList[configList.Count - 1].MaxPoints;
        // The new score is capped at the last config's MaxPoints, so the reported gain shrinks
        // near the top and can reach 0 at the maximum.
        if (newScore > maxScore)
        {
            newScore = maxScore;
        }
        BattleScore type;
        type.winScore = newScore - CurScore;

        times = 0;
        // With the same example, the loss is round(32 × −0.760) = −24, times 3 = −72.
        int loseScore = Mathf.RoundToInt(k * (times - fraction));
        loseScore = Mathf.Min(-1, loseScore);
        changeValue = loseScore * 3;
        newScore = CurScore + changeValue;
        // The score never drops below 0, so a player with 50 points shows a loss of −50 at most.
        if (newScore < 0)
        {
            newScore = 0;
        }
        type.loseScore = newScore - CurScore;
        return type;
    }
    #endregion TopArenaConfig
}
