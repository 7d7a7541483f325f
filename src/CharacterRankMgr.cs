/*
 * Keeps the client's copies of five ranking lists (character win rate, character power, player
 * power, player level and gang battle) and the player's own standing in each. The lists are filled
 * from server messages whose handlers are subscribed in the constructor and removed in Destroy.
 * Init must run before OnLogin or OnStart, because it allocates the per-type request timestamps
 * and self-rank objects and reads the ranking config. The system opens once the main player
 * reaches the configured level, and then requests three lists at once. While a list type is
 * selected through SetCurRankType, a timer re-requests it, spacing requests by the time of the
 * last one. Each server reply stores its data and raises a matching parameterless event.
 */
using System.Collections.Generic;

public class CharacterRankMgr : GameSystem
{
    private List<CharacterRankingBean> _characterWinList = new List<CharacterRankingBean>();
    private List<CharacterFightingRankBean> _characterPowerList = new List<CharacterFightingRankBean>();
    private List<PlayerFightingRankBean> _playerPowerList = new List<PlayerFightingRankBean>();
    private List<PlayerLevelRankBean> _playerLevelList = new List<PlayerLevelRankBean>();
    private List<GangBattleRankBean> _gangBattleList = new List<GangBattleRankBean>();
    private GangBattleRankBean _luckyGangBattle;
    private string _characterWinComment = string.Empty;
    /// <summary>
    /// Time of the last request per rank type, indexed by the type's integer value; 0 means not
    /// requested since Init or the last fresh login, which makes the next selection request at
    /// once.
    /// </summary>
    private float[] _lastReqRankTime;
    /// <summary>
    /// Request timer for the selected type; null when none runs, and ClearTimer cancels it before
    /// any replacement.
    /// </summary>
    private TimerEvent _timer;
    private int _rankRefreshInterval;
    private RankType _curRankType;
    /// <summary>
    /// Character ids in display order: seeded from the configured order in Init, then rebuilt by
    /// SortCharaterByPower on every power-rank reply.
    /// </summary>
    private List<int> _characterListSortByPower = new List<int>();
    private int _characterPowerAwardPoint;
    private int _curRankAwardPoint;
    /// <summary>
    /// How many entries in the character power list belong to the main player; recounted on each
    /// power-rank reply.
    /// </summary>
    private int _selfCountInCharacterPowerRankList;
    private int _curSelfPlayerPowerRank;
    private PlayerFightingRankBean _selfPlayerPowerRankInfo;
    private int _curSelfPlayerLevelRank;
    private PlayerLevelRankBean _selfPlayerLevelRankInfo;
    private int _curSelfGangBattleRank;
    private GangBattleRankBean _selfGangBattleRankInfo;
    /// <summary>
    /// Scratch list reused by SortCharaterByPower for configured characters that have no power
    /// entry.
    /// </summary>
    private List<int> _notExistCharacterList = new List<int>();
    /// <summary>
    /// True when the last gang battle reply named a lucky gang with a non-zero id.
    /// </summary>
    private bool _hasLuckyGangBattle;
    private int _luckyGangContributionPoint;
    private int _luckyGangBuildPoint;
    private bool _hasNewRankAwardPoint;
    private bool _isOpen;

    public event Callback OnCharacterWinRankUpdateEvent;
    public event Callback OnCharacterPowerRankUpdateEvent;
    public event Callback OnPlayerPowerRankUpdateEvent;
    public event Callback OnPlayerLevelRankUpdateEvent;
    public event Callback OnGangBattleRankUpdateEvent;
    public event Callback OnRankAwardPointChangedEvent;
    public event Callback OnHasRankAwardPointChangedEvent;
    public event Callback OnReceiveRankAwardPointEvent;
    public event Callback OnSelfGangBattleRankChangeEvent;

    public CharacterRankMgr()
    {
        // Subscribing here rather than in Init means replies are handled from construction on;
        // Destroy removes exactly these handlers.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResCharacterRankingDataMessage += ResCharacterRankingData;
        protocol.OnResCharacterFightingRankDataMessage += ResCharacterFightingRankData;
        protocol.OnResPlayerFightingRankDataMessage += ResPlayerFightingRankData;
        protocol.OnResPlayerLevelRankDataMessage += ResPlayerLevelRankData;
        protocol.OnResGangBattleRankDataMessage += ResGangBattleRankData;
        protocol.OnResPlayerRankPointMessage += ResPlayerRankPoint;
        protocol.OnResRankRewardMessage += ResRankReward;
        protocol.OnResGangBattleScoreAndRankMessage += ResGangBattleScoreAndRank;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResCharacterRankingDataMessage -= ResCharacterRankingData;
            protocol.OnResCharacterFightingRankDataMessage -= ResCharacterFightingRankData;
            protocol.OnResPlayerFightingRankDataMessage -= ResPlayerFightingRankData;
            protocol.OnResPlayerLevelRankDataMessage -= ResPlayerLevelRankData;
            protocol.OnResGangBattleRankDataMessage -= ResGangBattleRankData;
            protocol.OnResPlayerRankPointMessage -= ResPlayerRankPoint;
            protocol.OnResRankRewardMessage -= ResRankReward;
            protocol.OnResGangBattleScoreAndRankMessage -= ResGangBattleScoreAndRank;
        }

        // Also drops the attribute and quit-gang handlers that Init added.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.GangMgr.OnQuitGangEvent -= OnQuitGang;
        }

        // Resetting to None cancels any running refresh timer.
        SetCurRankType(RankType.None);
    }

    public override void Init()
    {
        InitCharacterRankList();
        InitLuckyGangBattleReward();
        _selfPlayerPowerRankInfo = new PlayerFightingRankBean();
        _selfPlayerLevelRankInfo = new PlayerLevelRankBean();
        _selfGangBattleRankInfo = new GangBattleRankBean();

        // One slot per rank type; ReqRankDataMsg and SetCurRankType index it by the type's integer
        // value, so every requested type must be below 5.
        _lastReqRankTime = new float[5];
        // Config entry 1 supplies the award points shown for the character power rank and the
        // refresh interval, compared against realtimeSinceStartup seconds.
        RankingSetting rankingSetting = Singleton<ConfigManager>.Instance.RankingSetting.GetConfigById(1);
        _characterPowerAwardPoint = rankingSetting.CharacterRankingAward;
        _rankRefreshInterval = rankingSetting.RequestTimeInterval;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.GangMgr.OnQuitGangEvent += OnQuitGang;
    }

    public override void OnLogin(bool isInit)
    {
        // Only a fresh login resets state; on any other call nothing changes.
        if (isInit == false)
        {
            return;
        }
        // Zeroed times make the next SetCurRankType request immediately instead of waiting out an
        // interval from before the login.
        for (int rankType = 0; rankType < _lastReqRankTime.Length; rankType++)
        {
            _lastReqRankTime[rankType] = 0;
        }
        // Setting None also cancels the timer, and because SetCurRankType ignores an unchanged
        // type, this reset lets the next selection of any type start a new timer.
        SetCurRankType(RankType.None);

        _characterWinList.Clear();
        _characterPowerList.Clear();
        _playerPowerList.Clear();
        _playerLevelList.Clear();
        _gangBattleList.Clear();
    }

    public override void OnStart(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }
        // Clearing the flag makes UpdateOpenState recheck the level, which also sends the first
        // requests if the level is already high enough.
        _isOpen = false;
        UpdateOpenState();
    }

    private void InitCharacterRankList()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        RankingSetting rankingSetting = configMgr.RankingSetting.GetConfigById(1);
        for (int i = 0; i < rankingSetting.CharacterOrder.Length; i++)
        {
            int id = rankingSetting.CharacterOrder[i];
            _characterListSortByPower.Add(id);
        }
    }

    private void InitLuckyGangBattleReward()
    {
        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
        GangBattleSetting gangBattleSetting = Singleton<ConfigManager>.Instance.GangBattleSetting.GetConfigById(1);
        // Of the lucky gang rewards, the count of item id 8 becomes the contribution points and
        // the count of the configured gang point item becomes the build points; other items are
        // ignored, and a later duplicate overwrites an earlier one.
        foreach (RewardItem rewardItem in gangBattleSetting.LuckyGangRanking)
        {
            if (rewardItem.itemId == 8)
            {
                _luckyGangContributionPoint = rewardItem.itemCount;
            }
            else if (rewardItem.itemId == gangSetting.GangPointItemID)
            {
                _luckyGangBuildPoint = rewardItem.itemCount;
            }
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Only level changes matter, and only while closed, so after opening, level changes no
        // longer trigger requests.
        if (type != PlayerAttributeType.PlayerLevel||_isOpen)
        {
            return;
        }
        UpdateOpenState();
    }

    private void UpdateOpenState()
    {
        RankingSetting rankingSetting = Singleton<ConfigManager>.Instance.RankingSetting.GetConfigById(1);
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Opens once the level reaches the configured minimum. Example: with 20 needed, level 20
        // opens and level 19 waits for the next level change.
        if (rankingSetting.RoleRankingNeedLevel <= gameMgr.MainPlayer.PlayerInfo.PlayerLevel)
        {
            _isOpen = true;
            RefreshRankData();
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Ranking, true);
        }
    }

    private void OnQuitGang(long gangId)
    {
        // Clears the player's gang score and rank, so own-gang displays show nothing until a new
        // score message arrives.
        _selfGangBattleRankInfo.GangScore = 0;
        _curSelfGangBattleRank = 0;
        if (OnSelfGangBattleRankChangeEvent != null)
        {
            OnSelfGangBattleRankChangeEvent();
        }
    }
    #region net
    private void ResCharacterRankingData(Message message)
    {
        ResCharacterRankingDataMessage netMsg = (ResCharacterRankingDataMessage)message;
        List<CharacterRankingBean> characterWinList = netMsg.GetCharacterRankingData();

        _characterWinList.Clear();
        CharacterConfigs characterConfigs = Singleton<ConfigManager>.Instance.Character;
        for (int i = 0; i < characterWinList.Count; i++)
        {
            CharacterRankingBean characterRankingBean = characterWinList[i];
            CharacterConfig characterConfig = characterConfigs.GetConfigById(characterRankingBean.CharacterId);
            // Entries whose character has no config, or whose config has IsHide1 set, are dropped
            // before sorting.
            if (characterConfig != null && characterConfig.IsHide1 == false)
            {
                _characterWinList.Add(characterRankingBean);
            }
        }
        _characterWinList.Sort(SortCharacerWinRateRank);
        _characterWinComment = netMsg.WeekComment;
        if (OnCharacterWinRankUpdateEvent != null)
        {
            OnCharacterWinRankUpdateEvent();
        }
    }

    private void ResCharacterFightingRankData(Message message)
    {
        ResCharacterFightingRankDataMessage netMsg = (ResCharacterFightingRankDataMessage)message;
        List<CharacterFightingRankBean> characterPowerList = netMsg.GetCharacterFightingRankBean();

        // Only when Global.DEBUG is set, this warns if the server sends more entries than the
        // configured character order has; the data is still kept.
        if (Global.DEBUG)
        {
            RankingSetting rankingSetting = Singleton<ConfigManager>.Instance.RankingSetting.GetConfigById(1);
            int[] characterIdSort = rankingSetting.CharacterOrder;
            if (characterPowerList.Count > characterIdSort.Length)
            {
                UnityEngine.Debug.LogWarning(string.Format("Character fighting rank count {0} is greater than ranking setting {1}!", characterPowerList.Count, characterIdSort.Length));
            }
        }

        _characterPowerList.Clear();
        // Copies into the existing list rather than replacing it, so a reference taken earlier
        // from CharacterPowerList stays current.
        _characterPowerList.AddRange(characterPowerList);
        // Sorting must follow the copy, because SortCharaterByPower looks up each id in
        // _characterPowerList.
        SortCharaterByPower();

        UpdateSelfCountInCharacterPowerRankList();
        if (OnCharacterPowerRankUpdateEvent != null)
        {
            OnCharacterPowerRankUpdateEvent();
        }
    }

    private void ResPlayerFightingRankData(Message message)
    {
        ResPlayerFightingRankDataMessage netMsg = (ResPlayerFightingRankDataMessage)message;
        // Here the list reference itself is replaced, so a list taken earlier from PlayerPowerList
        // keeps the old entries.
        _playerPowerList = netMsg.GetPlayerFightingRankBean();
        _curSelfPlayerPowerRank = netMsg.Rank;
        if (OnPlayerPowerRankUpdateEvent != null)
        {
            OnPlayerPowerRankUpdateEvent();
        }
    }

    private void ResPlayerLevelRankData(Message message)
    {
        ResPlayerLevelRankDataMessage netMsg = (ResPlayerLevelRankDataMessage)message;
        _playerLevelList = netMsg.GetPlayerLevelRankBean();
        _curSelfPlayerLevelRank = netMsg.Rank;
        // The rank is also stored on the cached self entry that GetSelfPlayerLevelRankingInfo
        // returns.
        _selfPlayerLevelRankInfo.Rank = netMsg.Rank;
        if (OnPlayerLevelRankUpdateEvent != null)
        {
            OnPlayerLevelRankUpdateEvent();
        }
    }

    private void ResGangBattleRankData(Message message)
    {
        ResGangBattleRankDataMessage netMsg = (ResGangBattleRankDataMessage)message;
        _gangBattleList = netMsg.GetGangBattleRankBean();
        _luckyGangBattle = netMsg.LuckyGang;
        // A lucky gang id of 0 means there is none, so HasLuckyGangBattle becomes false.
        _hasLuckyGangBattle = !(_luckyGangBattle.GangId == 0);
        // Score goes on the cached self entry read by GetSelfGangBattleRankingInfo, and rank goes
        // to CurSelfGangBattleRank.
        _selfGangBattleRankInfo.GangScore = netMsg.Score;
        _curSelfGangBattleRank = netMsg.Rank;
        if (OnGangBattleRankUpdateEvent != null)
        {
            OnGangBattleRankUpdateEvent();
        }
    }

    private void ResPlayerRankPoint(Message message)
    {
        ResPlayerRankPointMessage netMsg = (ResPlayerRankPointMessage)message;
        _curRankAwardPoint = netMsg.Point;
        // The has-points flag is updated first, so listeners of the points event already see the
        // new flag.
        UpdateHasNewRankAwardPoint();
        if (OnRankAwardPointChangedEvent != null)
        {
            OnRankAwardPointChangedEvent();
        }
    }

    /// <summary>
    /// Reads nothing from the message; it only tells listeners that the reward request was
    /// answered.
    /// </summary>
    private void ResRankReward(Message message)
    {
        if (OnReceiveRankAwardPointEvent != null)
        {
            OnReceiveRankAwardPointEvent();
        }
    }

    private void ResGangBattleScoreAndRank(Message message)
    {
        ResGangBattleScoreAndRankMessage netMsg = (ResGangBattleScoreAndRankMessage)message;
        // Updates only the player's own gang score and rank and leaves the gang battle list
        // untouched.
        _selfGangBattleRankInfo.GangScore = netMsg.Score;
        _curSelfGangBattleRank = netMsg.Rank;
        if (OnSelfGangBattleRankChangeEvent != null)
        {
            OnSelfGangBattleRankChangeEvent();
        }
    }
    #endregion

    private static int SortCharacter(CharacterSyncInfo left, CharacterSyncInfo right)
    {
        return (left.Fighting > right.Fighting) ? -1 : 1;
    }

    public void ReqGetRankAwardPoint()
    {
        ReqRankRewardMessage message = new ReqRankRewardMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    private void ReqRankDataMsg(RankType type)
    {
        // Win-rate and gang battle lists are never requested here, matching SetCurRankType, which
        // runs no timer for them; None sends nothing.
        if (type == RankType.CharacterWin || type == RankType.GangBattle || type == RankType.None)
        {
            return;
        }
        // The timestamp is recorded before sending, so a later SetCurRankType can delay its first
        // request.
        _lastReqRankTime[(int)type] = UnityEngine.Time.realtimeSinceStartup;
        ReqRankingDataMessage message = new ReqRankingDataMessage();
        message.Type = (int)type;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// Linear search of the current level list; returns the first match, or null when the player is
    /// not in it.
    /// </summary>
    public PlayerLevelRankBean FindPlayerLevelRankInfo(long playerId)
    {
        for (int i = 0; i < _playerLevelList.Count; i++)
        {
            PlayerLevelRankBean playerLevelRankInfo = _playerLevelList[i];
            if (playerLevelRankInfo.PlayerId == playerId)
            {
                return playerLevelRankInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search over the power list; returns the first match or null.
    /// </summary>
    public PlayerFightingRankBean FindPlayerPowerRankInfo(long playerId)
    {
        for (int i = 0; i < _playerPowerList.Count; i++)
        {
            PlayerFightingRankBean playerPowerRankInfo = _playerPowerList[i];
            if (playerPowerRankInfo.PlayerId == playerId)
            {
                return playerPowerRankInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Orders by WinRatio descending, then FightTime descending, then CharacterId ascending.
    /// Example: ratios 0.6, 0.6 and 0.5, with FightTime 10 and 20 on the first two, sort as the 20
    /// entry, the 10 entry, then the 0.5 entry.
    /// </summary>
    private static int SortCharacerWinRateRank(CharacterRankingBean a, CharacterRankingBean b)
    {
        if (a.WinRatio == b.WinRatio)
        {
            if (a.FightTime == b.FightTime)
            {
                return a.CharacterId.CompareTo(b.CharacterId);
            }
            return b.FightTime.CompareTo(a.FightTime);
        }
        return b.WinRatio.CompareTo(a.WinRatio);
    }

    /// <summary>
    /// Returns the first entry with the id, or null; SortCharaterByPower uses null to mark
    /// characters without power data.
    /// </summary>
    public CharacterFightingRankBean GetCharacterPowerRankingInfo(int characterId)
    {
        for (int i = 0; i < _characterPowerList.Count; i++)
        {
            if (_characterPowerList[i].CharacterId == characterId)
            {
                return _characterPowerList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the fighting points of the first config whose inclusive MinRank to MaxRank range
    /// holds the rank, or 0 when none does. Example: with brackets 1-3 and 4-10, rank 7 matches the
    /// second.
    /// </summary>
    public int GetPlayerPowerRankingAward(int rankId)
    {
        List<RankingAward> rankingAwardConfigs = Singleton<ConfigManager>.Instance.RankingAward.ConfigList;
        for (int i = 0; i < rankingAwardConfigs.Count; i++)
        {
            RankingAward rankingAward = rankingAwardConfigs[i];
            if (rankId >= rankingAward.MinRank && rankId <= rankingAward.MaxRank)
            {
                return rankingAward.FightingRankingPoint;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same bracket lookup as GetPlayerPowerRankingAward, but returns the level points.
    /// </summary>
    public int GetPlayerLevelRankingAward(int rankId)
    {
        List<RankingAward> rankingAwardConfigs = Singleton<ConfigManager>.Instance.RankingAward.ConfigList;
        for (int i = 0; i < rankingAwardConfigs.Count; i++)
        {
            RankingAward rankingAward = rankingAwardConfigs[i];
            if (rankId >= rankingAward.MinRank && rankId <= rankingAward.MaxRank)
            {
                return rankingAward.LevelRankingPoint;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the first config whose inclusive range holds the rank, and the last config for a
    /// rank that no range covers, such as one past the final bracket.
    /// </summary>
    public static GangBattleAwardConfig GetGangBattleRankingAward(int rankId)
    {
        List<GangBattleAwardConfig> gangBattleAwardConfigs = Singleton<ConfigManager>.Instance.GangBattleAwardConfig.ConfigList();
        int length = gangBattleAwardConfigs.Count;
        for (int i = 0; i < length; i++)
        {
            GangBattleAwardConfig gangBattleAward = gangBattleAwardConfigs[i];
            if (rankId >= gangBattleAward.MinRank && rankId <= gangBattleAward.MaxRank)
            {
                return gangBattleAward;
            }
        }
        //返回最后一个
        return gangBattleAwardConfigs[length - 1];
    }

    public void SetCurRankType(RankType type)
    {
        // An unchanged type returns early, so the running timer continues and no extra request is
        // sent.
        if (_curRankType == type)
        {
            return;
        }

        _curRankType = type;
        // No timer runs for the types that ReqRankDataMsg does not request.
        if (_curRankType == RankType.CharacterWin || _curRankType == RankType.GangBattle || _curRankType == RankType.None)
        {
            ClearTimer();
        }
        else
        {
            float lastReqRankTime = _lastReqRankTime[(int)type];
            float durationFromLastReq = UnityEngine.Time.realtimeSinceStartup - lastReqRankTime;
            float firstDelayTime = 0.0f;
            // Requests at once when the type was never requested or the interval has passed;
            // otherwise it waits for the remainder. Example: with an interval of 30 and the last
            // request 12 seconds ago, the first request comes after 18 seconds.
            if (lastReqRankTime == 0 || durationFromLastReq >= _rankRefreshInterval)
            {
                firstDelayTime = 0.0f;
            }
            else
            {
                firstDelayTime = _rankRefreshInterval - durationFromLastReq;
            }

            RefreshCurRankData(firstDelayTime);
        }
    }

    private void ClearTimer()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    private void RefreshCurRankData(float firstDelaySecond)
    {
        // Cancels any earlier timer first, so switching types never leaves two running.
        ClearTimer();
        // Schedules TickRefreshCurRankData with the first delay and the refresh interval, counted
        // in unscaled time.
        _timer = Singleton<TimerEventMgr>.Instance.Add(firstDelaySecond, TickRefreshCurRankData, 0, _rankRefreshInterval, TimeType.Unscaled);
    }

    private void TickRefreshCurRankData()
    {
        // Reads the current type at tick time, so each tick requests whatever type is selected
        // then.
        ReqRankDataMsg(_curRankType);
    }

    private void UpdateSelfCountInCharacterPowerRankList()
    {
        // Counts instead of just checking, because the main player may appear in several entries.
        _selfCountInCharacterPowerRankList = 0;
        long myPlayerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        for (int i = 0; i < _characterPowerList.Count; i++)
        {
            if (_characterPowerList[i].PlayerId == myPlayerId)
            {
                _selfCountInCharacterPowerRankList++;
            }
        }
    }

    public PlayerFightingRankBean GetSelfPlayerPowerRankingInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Fills the single cached entry from live data rather than the server list, so every call
        // returns the same object with its fields overwritten; the character shown is the one with
        // the highest fight ability.
        Character maxChar = gameMgr.MainPlayer.GetMaxFightAbilityCharacter();
        _selfPlayerPowerRankInfo.CharacterId = maxChar.Info.CharId;
        _selfPlayerPowerRankInfo.StageLevel = maxChar.Info.StageLevel;
        _selfPlayerPowerRankInfo.GrowthLevel = maxChar.Info.GrowthLevel;
        _selfPlayerPowerRankInfo.PlayerName = gameMgr.MainPlayer.PlayerInfo.PlayerName;
        _selfPlayerPowerRankInfo.PlayerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;
        if (!gameMgr.GangMgr.HasGang)
        {
            // Without a gang, the name comes from a language string.
            _selfPlayerPowerRankInfo.GangName = LanUtil.GetLanStr(6809);
        }
        else
        {
            _selfPlayerPowerRankInfo.GangName = gameMgr.GangMgr.GangDetail.Info.Name;
        }
        _selfPlayerPowerRankInfo.VipLevel = gameMgr.VipMgr.CurVipLv;
        // Fight ability is rounded to an integer.
        _selfPlayerPowerRankInfo.Fighting = MathUtil.RoundToInt(gameMgr.MainPlayer.FightAbility);

        return _selfPlayerPowerRankInfo;
    }

    public PlayerLevelRankBean GetSelfPlayerLevelRankingInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Uses the same caching as GetSelfPlayerPowerRankingInfo but sets the player level; the
        // rank was stored earlier by ResPlayerLevelRankData.
        Character maxChar = gameMgr.MainPlayer.GetMaxFightAbilityCharacter();
        _selfPlayerLevelRankInfo.CharacterId = maxChar.Info.CharId;
        _selfPlayerLevelRankInfo.StageLevel = maxChar.Info.StageLevel;
        _selfPlayerLevelRankInfo.GrowthLevel = maxChar.Info.GrowthLevel;
        _selfPlayerLevelRankInfo.PlayerName = gameMgr.MainPlayer.PlayerInfo.PlayerName;
        _selfPlayerLevelRankInfo.PlayerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;
        if (!gameMgr.GangMgr.HasGang)
        {
            _selfPlayerLevelRankInfo.GangName = LanUtil.GetLanStr(6809);
        }
        else
        {
            _selfPlayerLevelRankInfo.GangName = gameMgr.GangMgr.GangDetail.Info.Name;
        }
        _selfPlayerLevelRankInfo.VipLevel = gameMgr.VipMgr.CurVipLv;
        _selfPlayerLevelRankInfo.PlayerLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;

        return _selfPlayerLevelRankInfo;
    }

    public GangBattleRankBean GetSelfGangBattleRankingInfo()
    {
        // Merges the gang's current details into the cached entry whose score came from the
        // server; the rank stays separately in _curSelfGangBattleRank.
        GangInfo selfGangInfo = Singleton<GameManager>.Instance.GangMgr.GangDetail.Info;
        _selfGangBattleRankInfo.GangName = selfGangInfo.Name;
        _selfGangBattleRankInfo.GangFlag = selfGangInfo.Flag;
        _selfGangBattleRankInfo.LeaderName = selfGangInfo.CaptainName;
        _selfGangBattleRankInfo.GangLevel = selfGangInfo.GangLevel;
        _selfGangBattleRankInfo.GangId = selfGangInfo.GangId;

        return _selfGangBattleRankInfo;
    }

    public bool SeflIsLuckyGangBattle()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // Returns false unless the player has a gang and the last reply named a lucky gang;
        // otherwise it compares gang ids.
        if (!gangMgr.HasGang || !HasLuckyGangBattle)
        {
            return false;
        }
        return gangMgr.GangDetail.Info.GangId == _luckyGangBattle.GangId;
    }
    
    private void UpdateHasNewRankAwardPoint()
    {
        // Raises its event only when the any-points state flips. Example: 0 to 5 points fires, 5
        // to 3 does not, and 3 to 0 fires.
        bool hasNewRankAwardPoint = _curRankAwardPoint > 0;
        if (hasNewRankAwardPoint != _hasNewRankAwardPoint)
        {
            _hasNewRankAwardPoint = hasNewRankAwardPoint;
            if (OnHasRankAwardPointChangedEvent != null)
            {
                OnHasRankAwardPointChangedEvent();
            }
        }
    }

    private void RefreshRankData()
    {
        // Requests the three timed list types and stamps each request time, so a type selected
        // soon after waits out the rest of its interval.
        ReqRankDataMsg(RankType.CharacterPower);
        ReqRankDataMsg(RankType.PlayerPower);
        ReqRankDataMsg(RankType.PlayerLevel);
    }

    /// <summary>
    /// Characters with power data come first and characters without it after them, each group in
    /// the configured character order.
    /// </summary>
    private void SortCharaterByPower()
    {
        _characterListSortByPower.Clear();
        RankingSetting rankingSetting = Singleton<ConfigManager>.Instance.RankingSetting.GetConfigById(1);
        int[] characterIdSort = rankingSetting.CharacterOrder;
        _notExistCharacterList.Clear();
        for (int i = 0; i < characterIdSort.Length; i++)
        {
            int characterId = characterIdSort[i];
            CharacterFightingRankBean rankInfo = GetCharacterPowerRankingInfo(characterId);
            if (rankInfo != null)
            {
                _characterListSortByPower.Add(characterId);
            }
            else
            {
                _notExistCharacterList.Add(characterId);
            }
        }
        // Example: with order 3, 1, 2 and power data for 2 and 3 only, the result is 3, 2, 1.
        _characterListSortByPower.AddRange(_notExistCharacterList);
    }

    public List<CharacterRankingBean> CharacterWinList
    {
        get { return _characterWinList; }
    }

    public List<CharacterFightingRankBean> CharacterPowerList
    {
        get { return _characterPowerList; }
    }

    public List<PlayerFightingRankBean> PlayerPowerList
    {
        get { return _playerPowerList; }
    }

    public List<PlayerLevelRankBean> PlayerLevelList
    {
        get { return _playerLevelList; }
    }

    public List<GangBattleRankBean> GangBattleList
    {
        get { return _gangBattleList; }
    }

    public List<int> CharacterListSortByPower
    {
        get { return _characterListSortByPower; }
    }

    public int CharacterPowerAwardPoint
    {
        get { return _characterPowerAwardPoint; }
    }

    public int CurRankAwardPoint
    {
        get { return _curRankAwardPoint; }
    }

    public int SelfCountInCharacterPowerRankList
    {
        get { return _selfCountInCharacterPowerRankList; }
    }

    public int CurSelfPlayerPowerRank
    {
        get { return _curSelfPlayerPowerRank; }
    }

    public int CurSelfPlayerLevelRank
    {
        get { return _curSelfPlayerLevelRank; }
    }

    public int CurSelfGangBattleRank
    {
        get { return _curSelfGangBattleRank; }
    }

    public bool HasNewRankAwardPoint
    {
        get { return _hasNewRankAwardPoint; }
    }

    public RankType CurRankType
    {
        get { return _curRankType; }
    }

    public bool HasLuckyGangBattle
    {
        get { return _hasLuckyGangBattle; }
    }

    public GangBattleRankBean LuckyGangBattle
    {
        get { return _luckyGangBattle; }
    }

    public int LuckyGangContributionPoint
    {
        get { return _luckyGangContributionPoint; }
    }

    public int LuckyGangBuildPoint
    {
        get { return _luckyGangBuildPoint; }
    }

    public string CharacterWinComment
    {
        get { return _characterWinComment; }
    }
}
