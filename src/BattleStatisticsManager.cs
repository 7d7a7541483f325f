/*
 * Collects per-level battle statistics at three levels: level-wide counters on a singleton
 * manager, per-actor totals in ActorStatistics, and per-skill records in SkillStatistics. In
 * Awake, the manager subscribes to LevelManager and TimeManager events and registers Tick on
 * unscaled time to expire combos and drive the countdown. OnLevelPreStart resets the counters and
 * starts counting. Finishing a level stops counting, and unloading also releases all tracked
 * statistics to their pools. Each spawned player and each appearing boss gets a pooled
 * ActorStatistics. Its Actor setter hooks that actor's events and creates one SkillStatistics per
 * skill, and setting Actor to null unhooks and resets it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks how often one skill is cast, and records the hit with the largest damage along with both
/// sides' buff ids at that moment. Records are pooled, and the pool resets them with Clear.
/// </summary>
public class SkillStatistics
{
    /// <summary>
    /// Starting value for the last cast time. After only one cast, MinInterval is about now +
    /// 999999; a first cast at 10 s, for example, gives 1000009.
    /// </summary>
    private const int INITIAL_CAST_TIME = -999999;

    private int _id;
    private int _castCount;
    private float _minInterval = float.MaxValue;
    private float _maxDamage;
    private int _maxDamageEnemyId;
    private BetterList<int> _selfBuffList = new BetterList<int>();
    private BetterList<int> _enemyBuffList = new BetterList<int>();

    // runtime
    private float _lastCastTime = INITIAL_CAST_TIME;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int CastCount
    {
        get { return _castCount; }
    }

    public float MinInterval
    {
        get { return _minInterval; }
    }

    public float MaxDamage
    {
        get { return _maxDamage; }
    }

    public int MaxDamageEnemyId
    {
        get { return _maxDamageEnemyId; }
    }

    public BetterList<int> SelfBuffList
    {
        get { return _selfBuffList; }
    }

    public BetterList<int> EnemyBuffList
    {
        get { return _enemyBuffList; }
    }

    public void OnCastSkill()
    {
        float now = TimeManager.Instance.FixedTime;
        // Interval since the previous cast, in TimeManager fixed time. For example, casts at 5 s
        // and 7.5 s leave MinInterval at 2.5.
        float interval = now - _lastCastTime;
        if (_minInterval > interval)
        {
            _minInterval = interval;
        }
        ++_castCount;
        _lastCastTime = now;
    }

    public void OnHit(ActorAttackState attack, ActorAttackState suffererAttack)
    {
        ActorBasicState enemy = suffererAttack.Actor;
        // Damage comes from the sufferer actor's LastInjury, not from the attack itself.
        float injury = enemy.LastInjury;
        // Uses a strict comparison, so a tie keeps the earlier enemy and buff snapshot.
        if (_maxDamage < injury)
        {
            _maxDamage = injury;
            _maxDamageEnemyId = enemy.Id;

            // Both buff lists are id snapshots taken at the record hit. They are replaced together
            // on each new maximum.
            _selfBuffList.Clear();
            ActorAttackState attacker = attack;
            List<Buff> buffsList = attacker.BuffList;
            for (int i = 0; i < buffsList.Count; ++i)
            {
                _selfBuffList.Add(buffsList[i].Id);
            }

            _enemyBuffList.Clear();
            buffsList = suffererAttack.BuffList;
            for (int i = 0; i < buffsList.Count; ++i)
            {
                _enemyBuffList.Add(buffsList[i].Id);
            }
        }
    }

    /// <summary>
    /// Restores the same starting values as the field initializers. Id is left as is, for the next
    /// owner to set.
    /// </summary>
    public void Clear()
    {
        _castCount = 0;
        _minInterval = float.MaxValue;
        _maxDamage = 0f;
        _maxDamageEnemyId = 0;
        _selfBuffList.Clear();
        _enemyBuffList.Clear();
        _lastCastTime = INITIAL_CAST_TIME;
    }
}

/// <summary>
/// Holds per-actor totals fed by the bound actor's health, mana, hit, cast and dying events.
/// Instances are pooled by BattleStatisticsManager and reused across actors through the Actor
/// setter.
/// </summary>
public class ActorStatistics
{
    private ActorBasicState _actor;
    private float _totalInjury;
    private float _totalRecovery;
    private float _totalMpCost;
    private float _totalMpRecovery;
    private float _totalDamage;
    private float _maxDamage;
    private int _maxDamageEnemyId;
    private float _soulPressDamageToOpponent;
    private float _soulPressDamageToSelf;
    private float _liveTime;
    private BetterList<int> _selfBuffList = new BetterList<int>();
    private BetterList<int> _enemyBuffList = new BetterList<int>();

    private List<SkillStatistics> _skillStatisticsList = new List<SkillStatistics>();

    #region 接口

    public List<SkillStatistics> SkillStatisticsList
    {
        get { return _skillStatisticsList; }
    }

    public ActorBasicState Actor
    {
        get { return _actor; }
        // Setting the same value returns early, so events are never subscribed twice. OnUnbind
        // runs only when the value is null, and OnBind only when it is non-null. To move to
        // another actor, set null first so the old handlers are removed and the totals reset.
        set
        {
            if (_actor == value)
            {
                return;
            }

            // Unbinding happens while _actor still refers to the old actor, because OnUnbind
            // unsubscribes from it.
            if (value == null)
            {
                OnUnbind();
            }

            _actor = value;

            if (_actor != null)
            {
                OnBind();
            }
        }
    }

    // 造成的总伤害
    public float TotalDamage
    {
        get { return _totalDamage; }
    }

    // 单次最大伤害
    public float MaxDamage
    {
        get { return _maxDamage; }
    }

    // 产生单次最大伤害的敌人id
    public int MaxDamageEnemyId
    {
        get { return _maxDamageEnemyId; }
    }

    // 受到的总伤害
    public float TotalInjury
    {
        get { return _totalInjury; }
    }

    public float SoulPressDamageToSelf
    {
        get { return _soulPressDamageToSelf; }
    }

    public float SoulPressDamageToOpponent
    {
        get { return _soulPressDamageToOpponent; }
    }

    // 总回复
    public float TotalRecovery
    {
        get { return _totalRecovery; }
    }

    // 累积消耗的气势(mp)
    public float TotalMpCost
    {
        get { return _totalMpCost; }
    }

    // 累积恢复法力值
    public float TotalMpRecovery
    {
        get { return _totalMpRecovery; }
    }

    public BetterList<int> SelfBuffList
    {
        get { return _selfBuffList; }
    }

    public BetterList<int> EnemyBuffList
    {
        get { return _enemyBuffList; }
    }

    public float LiveTime
    {
        get { return _liveTime; }
    }

    #endregion

    #region 功能

    private void OnBind()
    {
        _actor.OnHealthChangedEvent += OnHpChanged;
        _actor.OnManaChangedEvent += OnMpChanged;

        ActorAttackState attack = _actor.Attack;
        attack.OnHitEvent += OnHit;
        attack.OnCastSkillEvent += OnCastSkill;

        _actor.OnDyingEvent += OnDying;

        BattleStatisticsManager bsm = BattleStatisticsManager.Instance;
        // Skill records are built from the skill list as it is at bind time.
        List<SkillInstance> skillInstanceList = attack.SkillList;
        for (int i = 0; i < skillInstanceList.Count; ++i)
        {
            SkillInstance instance = skillInstanceList[i];
            SkillStatistics skillStatistics = bsm.SkillStatisticsPool.Get();
            skillStatistics.Id = instance.Id;
            _skillStatisticsList.Add(skillStatistics);
        }

        // Stores the bind time here; OnDying later turns it into a duration.
        _liveTime = bsm.ElaspedTime;
    }

    /// <summary>
    /// Resets the totals and returns skill records to the pool before unsubscribing; _actor is
    /// still the old actor at this point.
    /// </summary>
    private void OnUnbind()
    {
        _totalInjury = 0f;
        _totalRecovery = 0f;
        _totalMpCost = 0f;
        _totalMpRecovery = 0f;
        _totalDamage = 0f;
        _maxDamage = 0f;
        _maxDamageEnemyId = 0;
        _liveTime = 0f;
        _soulPressDamageToSelf = 0f;
        _soulPressDamageToOpponent = 0f;
        _selfBuffList.Clear();
        _enemyBuffList.Clear();

        BattleStatisticsManager bsm = BattleStatisticsManager.Instance;
        for (int i = 0; i < _skillStatisticsList.Count; ++i)
        {
            SkillStatistics skillStatistics = _skillStatisticsList[i];
            bsm.SkillStatisticsPool.Release(skillStatistics);
        }
        _skillStatisticsList.Clear();

        _actor.OnHealthChangedEvent -= OnHpChanged;
        _actor.OnManaChangedEvent -= OnMpChanged;

        ActorAttackState attack = _actor.Attack;
        attack.OnHitEvent -= OnHit;
        attack.OnCastSkillEvent -= OnCastSkill;

        _actor.OnDyingEvent -= OnDying;
    }

    // variation > 0:恢复, < 0:受伤
    private void OnHpChanged(float variation, ActorBasicState.HpChangeMiscType type)
    {
        // Both totals are kept positive. A change of -30 adds 30 to injury, and +20 adds 20 to
        // recovery. A change of zero goes to recovery but adds nothing.
        if (variation < 0f)
        {
            _totalInjury -= variation;
        }
        else
        {
            _totalRecovery += variation;
        }
    }

    // variation > 0:恢复, < 0:消耗
    private void OnMpChanged(float variation)
    {
        if (variation < 0f) // < 0:减气
        {
            _totalMpCost -= variation;
        }
        else
        {
            _totalMpRecovery += variation;
        }
    }

    private void OnHit(BaseAttackState attack, HitType type)
    {
        // Trigger-type hits are not counted as damage.
        if (type == HitType.Trigger)
        {
            return;
        }

        ActorAttackState sufferAttack = attack.Sufferer as ActorAttackState;
        if (sufferAttack == null)
        {
            return;
        }

        ActorBasicState sufferActor = sufferAttack.Actor;
        // Hits on destructible objects are ignored entirely.
        if (sufferActor.MiscType == ActorMiscType.Destructible)
        {
            return;
        }

        float injury = sufferActor.LastInjury;
        _totalDamage += injury;

        // The sufferer's LastSoulPressInjury is split by camp: hits on the same camp count toward
        // damage to self, and all others toward damage to the opponent.
        if (attack.Camp == sufferAttack.Camp)
        {
            _soulPressDamageToSelf += sufferActor.LastSoulPressInjury;
        }
        else if (attack.Camp != sufferAttack.Camp)
        {
            _soulPressDamageToOpponent += sufferActor.LastSoulPressInjury;
        }

        ActorAttackState self = _actor.Attack;
        int hitSkillId = attack.CurHitSkillId;     
        // A nonzero CurHitSkillId sends the hit only to matching skill records. Skill hits never
        // update the actor's own MaxDamage, although TotalDamage above counts both kinds.
        if (hitSkillId != 0)    // 技能产生的最大伤害
        {
            for (int i = 0; i < _skillStatisticsList.Count; ++i)
            {
                SkillStatistics skillStatistics = _skillStatisticsList[i];
                if (skillStatistics.Id == hitSkillId)
                {
                    skillStatistics.OnHit(self, sufferAttack);
                }
            }
        }
        else if (_maxDamage < injury)   // 单次攻击最大伤害
        {
            _maxDamage = injury;
            _maxDamageEnemyId = sufferActor.Id;

            _selfBuffList.Clear();
            List<Buff> buffsList = self.BuffList;
            for (int i = 0; i < buffsList.Count; ++i)
            {
                _selfBuffList.Add(buffsList[i].Id);
            }

            _enemyBuffList.Clear();
            buffsList = sufferAttack.BuffList;
            for (int i = 0; i < buffsList.Count; ++i)
            {
                _enemyBuffList.Add(buffsList[i].Id);
            }
        }
    }

    private void OnCastSkill(int skillId)
    {
        for (int i = 0; i < _skillStatisticsList.Count; ++i)
        {
            SkillStatistics skillStatistics = _skillStatisticsList[i];
            if (skillStatistics.Id == skillId)
            {
                skillStatistics.OnCastSkill();
            }
        }
    }

    private void OnDying(ActorBasicState actor)
    {
        // Turns the bind time into a lifetime. For example, binding at 12 s of elapsed battle time
        // and dying at 47 s gives 35. If the actor never dies, LiveTime stays at the bind time.
        _liveTime = BattleStatisticsManager.Instance.ElaspedTime - _liveTime;
    }

    #endregion
}

// 关卡数值统计系统
public class BattleStatisticsManager : Singleton<BattleStatisticsManager>
{
    /// <summary>
    /// Seconds allowed between counted hits before the combo restarts.
    /// </summary>
    public float maxComboHitInterval = 3f;
    public event Callback<float> CountDownEvent;
    public event Callback TimeOutEvent;
    public event Callback<int> ComboHitChangedEvent;
    public event Callback<int> KillCountChangedEvent;
    public event Callback<int> KillBossCountChangedEvent;
    /// <summary>
    /// Shared by player and boss statistics. Unlike the skill pool, no reset callback is given
    /// here, so records are reset by setting Actor to null before release.
    /// </summary>
    private ObjectPool<ActorStatistics> _playerStatisticsPool = new ObjectPool<ActorStatistics>(null, null);
    /// <summary>
    /// Records in this pool are reset with Clear through the callback passed here.
    /// </summary>
    private ObjectPool<SkillStatistics> _skillStatisticsPool = new ObjectPool<SkillStatistics>(null, l => l.Clear());

    private float _timeLimit;
    private float _battleStartTime;
    private float _countDownTime;

    private int _comboHitCount;
    private int _maxComboHitCount;
    private float _lastHitTime;
    private float _totalDamage;
    private int _killCount;
    private int _killBossCount;
    private int _totalBossCount;
    private int _totalEnermyCount;
    /// <summary>
    /// Gates hit, kill and countdown updates. It is true only from level pre-start until finishing
    /// or unloading.
    /// </summary>
    private bool _isCounting;

    // 统计数据
    private float _pausedTime;
    /// <summary>
    /// While paused, _pausedTime holds the pause start; after resuming it holds the last pause
    /// length. _battlePausedTime sums those lengths.
    /// </summary>
    private float _battlePausedTime;
    private int _brokeDefenceCount; // 破防次数

    // 不同阵营的战斗角色信息
    private List<ActorStatistics> _playerList = new List<ActorStatistics>();
    private List<ActorStatistics> _bossList = new List<ActorStatistics>();

    #region 接口

    public ObjectPool<SkillStatistics> SkillStatisticsPool
    {
        get { return _skillStatisticsPool; }
    }

    public float TimeLimit
    {
        get { return _timeLimit; }
    }

    public float CountDownTime
    {
        get { return _countDownTime; }
        // Unchanged values raise nothing. Values at or below zero are stored as 0 and raise
        // TimeOutEvent before CountDownEvent, while every other change raises only CountDownEvent.
        private set
        {
            if (_countDownTime == value)
            {
                return;
            }
            _countDownTime = value;
            if (_countDownTime <= 0f)
            {
                _countDownTime = 0f;
                if (TimeOutEvent != null)
                {
                    TimeOutEvent();
                }
            }

            if (CountDownEvent != null)
            {
                CountDownEvent(_countDownTime);
            }
        }
    }

    public float ElaspedTime
    {
        // Time since the last level pre-start, in TimeManager fixed time.
        get { return TimeManager.Instance.FixedTime - _battleStartTime; }
    }

    public int MaxComboHitCount
    {
        get { return _maxComboHitCount; }
    }

    private int ComboHitCount
    {
        get { return _comboHitCount; }
        // Raising the count also raises the maximum, while a reset to 0 leaves the maximum alone.
        // ComboHitChangedEvent fires on every change, including resets.
        set 
        {
            if (_comboHitCount == value)
            {
                return;
            }
            _comboHitCount = value;

            if (_comboHitCount > _maxComboHitCount)
            {
                _maxComboHitCount = _comboHitCount;
            }

            if (ComboHitChangedEvent != null)
            {
                ComboHitChangedEvent(_comboHitCount);
            }
        }
    }

    public float BattlePausedTime
    {
        get { return _battlePausedTime; }
    }

    public float TotalDamage
    {
        get { return _totalDamage; }
    }

    public int KillCount
    {
        get { return _killCount; }
    }

    public int KillBossCount
    {
        get { return _killBossCount; }
    }

    public int TotalBossCount
    {
        get { return _totalBossCount; }
    }

    public int TotalEnermyCount
    {
        get { return _totalEnermyCount; }
    }

    public int BrokeDefenceCount
    {
        get { return _brokeDefenceCount; }
    }

    #endregion

    #region UnityInterface
    protected override void Awake()
    {
        base.Awake();

        LevelManager levelManager = LevelManager.Instance;
        levelManager.LevelPreStartEvent += OnLevelPreStart;
        levelManager.LevelStartLoadingEvent += OnLevelUnload;
        levelManager.LevelFinishingEvent += OnLevelFinishing;
        levelManager.PlayerSpawnEvent += OnPlayerSpawn;
        levelManager.PlayerDyingEvent += OnPlayerDying;
        levelManager.EnemyDyingEvent += OnEnemyDying;
        levelManager.BossAppearEvent += OnBossAppear;
        levelManager.BossDyingEvent += OnBossDying;
        TimeManager.Instance.OnPauseEvent += OnPause;

        // Tick runs on unscaled time through TimerEventMgr and checks for pauses itself.
        TimerEventMgr.Instance.Add(0f, Tick, 0, 0.2f, TimeType.Unscaled);
    }

    protected override void OnDestroy()
    {
        LevelManager levelManager = LevelManager.Instance;
        if (levelManager != null)
        {
            levelManager.LevelPreStartEvent -= OnLevelPreStart;
            levelManager.LevelFinishingEvent -= OnLevelFinishing;
            levelManager.LevelStartLoadingEvent -= OnLevelUnload;
            levelManager.PlayerSpawnEvent -= OnPlayerSpawn;
            levelManager.PlayerDyingEvent -= OnPlayerDying;
            levelManager.EnemyDyingEvent -= OnEnemyDying;
            levelManager.BossAppearEvent -= OnBossAppear;
            levelManager.BossDyingEvent -= OnBossDying;
        }

        TimeManager timeManager = TimeManager.Instance;
        if (timeManager != null)
        {
            timeManager.OnPauseEvent -= OnPause;
        }

        // Unhooks the manager's player handlers and returns player statistics to the pool.
        ClearPlayerList();

        base.OnDestroy();
    }
    #endregion

    #region 功能

    private void OnLevelPreStart()
    {
        float now = TimeManager.Instance.FixedTime;
        _battleStartTime = now;
        _timeLimit = GameManager.Instance.Battle.TimeLimit;
        // Assigned through the setter, so countdown listeners receive the full limit at the start
        // of the level.
        CountDownTime = _timeLimit;
        // The first hit of a level is measured against the level start, so with a 3 s interval a
        // first hit after 4 s still starts the combo at 1.
        _lastHitTime = now;

        SpawnManager spawnManager = SpawnManager.Instance;
        _totalBossCount = spawnManager.TotalBossCount;
        _totalEnermyCount = spawnManager.TotalEnermyCount;

        // Assigned to the field directly rather than through ComboHitCount, so no
        // ComboHitChangedEvent fires for this reset.
        _comboHitCount = 0;
        _maxComboHitCount = 0;
        _totalDamage = 0f;
        _killCount = 0;
        _killBossCount = 0;
        _battlePausedTime = 0f;
        _pausedTime = 0f;
        _brokeDefenceCount = 0;
        _isCounting = true;
    }

    private void OnLevelFinishing(bool isWin)
    {
        _isCounting = false;
    }

    private void OnLevelUnload(string newLevel)
    {
        _isCounting = false;
        // Both lists are emptied on unload, so lookups after unload return null.
        ClearPlayerList();
        ClearBossList();
    }

    private void ClearBossList()
    {
        for (int i = 0; i < _bossList.Count; ++i)
        {
            ActorStatistics bossStatistics = _bossList[i];
            // Setting Actor to null unhooks and resets the record before it goes back to the pool.
            bossStatistics.Actor = null;

            _playerStatisticsPool.Release(bossStatistics);
        }
        _bossList.Clear();
    }

    private void ClearPlayerList()
    {
        for (int i = 0; i < _playerList.Count; ++i)
        {
            ActorStatistics playerStatistics = _playerList[i];
            ActorBasicState player = playerStatistics.Actor;
            // Skips a record whose actor is already unbound, since it has no events to remove.
            if (player != null)
            {
                player.OnDefenceBrokenEvent -= OnDefenceBroken;

                ActorAttackState attack = player.Attack;
                if (attack != null)
                {
                    attack.OnHitEvent -= OnHit;   
                }
            }

            playerStatistics.Actor = null;
            _playerStatisticsPool.Release(playerStatistics);
        }
        _playerList.Clear();
    }

    private void OnPlayerSpawn(ActorBasicState player)
    {
        ActorAttackState attack = player.Attack;
        // These are the manager's own subscriptions, separate from the ones ActorStatistics adds
        // when bound.
        player.OnDefenceBrokenEvent += OnDefenceBroken;
        attack.OnHitEvent += OnHit;

        // Each spawn adds a new record, even for an id already tracked. GetPlayerStatistics
        // returns the first match.
        ActorStatistics playerStatistics = _playerStatisticsPool.Get();
        playerStatistics.Actor = player;
        _playerList.Add(playerStatistics);
    }

    private void OnPlayerDying(ActorBasicState player)
    {
        // Only the manager's handlers are removed. The player's ActorStatistics stays bound until
        // unload, so its data remains readable.
        player.OnDefenceBrokenEvent -= OnDefenceBroken;
        ActorAttackState attack = player.Attack;
        attack.OnHitEvent -= OnHit;
    }

    private void OnDefenceBroken(bool isBroken)
    {
        if (isBroken)
        {
            ++_brokeDefenceCount;
        }
    }

    private void OnHit(BaseAttackState attack, HitType type)
    {
        if (!_isCounting || type == HitType.Trigger)
        {
            return;
        }

        ActorAttackState sufferAttack = attack.Sufferer as ActorAttackState;
        if (sufferAttack == null)
        {
            return;
        }

        ActorBasicState player = sufferAttack.Actor;
        // Every non-trigger hit on an actor adds that actor's LastInjury to the level total, even
        // while counting combos is skipped.
        _totalDamage += player.LastInjury;

        if (type == HitType.Normal)
        {
            // A hit counts as defended when the sufferer is defending and its defence is not
            // broken. Defended hits neither extend nor reset the combo.
            bool isDefend = !player.IsDefenceBroken && player.IsDefending;
            if (!isDefend)
            {
                // check combo interval
                float now = TimeManager.Instance.FixedTime;
                int comboHitCount = ComboHitCount;
                // A gap longer than maxComboHitInterval restarts the count from 1. With an
                // interval of 3, hits at 10 s and 12 s give a combo of 2, and a next hit at 16 s
                // gives 1.
                if (now - _lastHitTime > maxComboHitInterval)
                {
                    comboHitCount = 0;
                }
                _lastHitTime = now;
                // One setter call per hit, so a restart shows up as a single change to 1 rather
                // than 0 and then 1.
                ComboHitCount = comboHitCount + 1;
            }
        }
    }

    private void OnPause(bool isPaused)
    {
        if (isPaused)
        {
            // Uses unscaled time. For example, pausing at 100 s and resuming at 104.5 s adds 4.5
            // to BattlePausedTime.
            _pausedTime = Time.unscaledTime;
        }
        else
        {
            _pausedTime = Time.unscaledTime - _pausedTime;
            _battlePausedTime += _pausedTime;
        }
    }

    private void OnEnemyDying()
    {
        // Kills are counted only between level pre-start and finishing.
        if (!_isCounting)
        {
            return;
        }

        ++_killCount;
        if (KillCountChangedEvent != null)
        {
            KillCountChangedEvent(_killCount);
        }
    }

    private void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        if (!isAppear)
        {
            return;
        }

        // Only appearance creates a record, and a boss that appears again gets another one.
        ActorStatistics bossStatistics = _playerStatisticsPool.Get();
        bossStatistics.Actor = actor;
        _bossList.Add(bossStatistics);
    }

    private void OnBossDying(ActorBasicState actor)
    {
        if (!_isCounting)
        {
            return;
        }

        // The boss's statistics stay in the list after dying, so they remain readable until
        // unload.
        ++_killBossCount;
        if (KillBossCountChangedEvent != null)
        {
            KillBossCountChangedEvent(_killBossCount);
        }
    }

    private void Tick()
    {
        TimeManager timeManager = TimeManager.Instance;
        // Does nothing between levels or while TimeManager is paused.
        if (!_isCounting || timeManager.IsPaused)
        {
            return;
        }

        float now = timeManager.FixedTime;
        // The combo expires here even without a new hit, using the same interval test as OnHit.
        if (ComboHitCount != 0)
        {
            // check hit combo interval
            if (now - _lastHitTime > maxComboHitInterval)
            {
                ComboHitCount = 0;
            }
        }

        if (CountDownTime > 0f)
        {
            // Recomputed from the start time rather than decremented. For example, a limit of 90
            // with a start at 20 s gives 45 at 65 s. Once the value reaches 0, this branch stops
            // running.
            CountDownTime = _timeLimit - (now - _battleStartTime);
        }
    }

    public ActorStatistics GetPlayerStatistics(int id)
    {
        int count = _playerList.Count;
        for (int i = 0; i < count; ++i)
        {
            ActorStatistics playerStatistics = _playerList[i];
            // Every record in the list has a bound Actor. Records lose it only inside the clear
            // loops, which then empty the list.
            if (playerStatistics.Actor.Id == id)
            {
                return playerStatistics;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to get player {0} state!", id));
        }

        // Returns null when no record matches, so callers must check the result.
        return null;
    }

    public ActorStatistics GetBossStatistics(int id)
    {
        int count = _bossList.Count;
        for (int i = 0; i < count; ++i)
        {
            ActorStatistics bossStatistics = _bossList[i];
            if (bossStatistics.Actor.Id == id)
            {
                return bossStatistics;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to get boss {0} state!", id));
        }

        return null;
    }
    #endregion
}
