/*
 * Decides when a battle level ends and whether it is won. SetFinishCondition stores the rules, and
 * each battle level start resets the flags and subscribes only to the boss, player, spawner and
 * statistics events those rules need. A met rule raises LevelMeetFinishConditionEvent and goes
 * through FinishLevelImpl, which finishes at once or, after LevelPreFinishEvent, starts a timer
 * that calls LevelManager.FinishLevel with the win flag. UnInit then drops the subscriptions and
 * the rules, so they must be set again before the next level.
 */
using UnityEngine;

public class LevelFinishManager : Singleton<LevelFinishManager> {

    /// <summary>
    /// A handler returning true stops a player death from ending the level; with several handlers,
    /// the last one's result decides.
    /// </summary>
    public delegate bool PlayerDyingLose();
    public event PlayerDyingLose PlayerDyingLoseEvent;

    public event Callback<LevelFinishType> LevelMeetFinishConditionEvent;

	/// <summary>
	/// Returning true stops FinishLevelImpl from starting its delay timer, so FinishLevel must be
	/// called later to end the level.
	/// </summary>
	public delegate bool LevelPreFinish();
	public event LevelPreFinish LevelPreFinishEvent;

    /// <summary>
    /// True from FinishLevelImpl until FinishLevelImmediately hands off to LevelManager;
    /// CancelLevel and FinishLevel both check it.
    /// </summary>
    private bool _isLevelFinishing;			

	private bool _isWin;

	private bool _isFinalBossDead;

	private bool _isShowSettlement = true;

	private TimerEvent _delayFinishTimer;

    private LevelFinishConditions _condition;

    /// <summary>
    /// Seconds of unscaled time between a met rule and the finish; with 2.5,
    /// LevelManager.FinishLevel runs 2.5 unscaled seconds later.
    /// </summary>
    public float levelPreFinishDelay = 2.5f;

    protected override void Awake() {

        base.Awake();

		LevelManager lm = Singleton<LevelManager>.Instance;
		
		lm.LevelStartEvent += OnLevelStart;

        lm.LevelFinishedEvent += OnLevelFinished;
    }

    protected override void OnDestroy() {

		LevelManager lm = Singleton<LevelManager>.Instance;

		if (lm != null) {

			lm.LevelStartEvent -= OnLevelStart;

            lm.LevelFinishedEvent -= OnLevelFinished;
		}
        UnInit();                       

        base.OnDestroy();
    }


	private void OnLevelStart() {

		if (!Singleton<LevelManager>.Instance.IsBattleLevel) { return; }

        _isLevelFinishing = false;

		_isWin = false;

		_isFinalBossDead = false;

		Init();
	}

	private void Init() {
		
		// Without SetFinishCondition before the level starts, the level runs with no finish rules.
		if (_condition == null) {
			
			Debug.LogWarning("Level finish condition not find!");
			
			return;
		}
		
		LevelManager lm = Singleton<LevelManager>.Instance;

        if (_condition.isKillFinalBossWin || _condition.isKillAllBossWin) { lm.BossDyingEvent += OnBossDying; }
        
        if (_condition.isMainPlayerDeadLose || _condition.isAllPlayerDeadLose) { lm.PlayerDyingEvent += OnPlayerDying; }

        if (_condition.isClearEnemyGroupWin) { Singleton<SpawnManager>.Instance.SpawnerGroupClearedEvent += OnSpawnerGroupCleared; }

		BattleStatisticsManager bm = Singleton<BattleStatisticsManager>.Instance;
		
		if (bm != null) {
			
			if (_condition.isReachKillCountWin) { bm.KillCountChangedEvent += OnKillCountChanged; }

            if (_condition.isAdhereToCertainTimeWin) { bm.CountDownEvent += OnBattleCountDown; }

            if (_condition.isTimeOutLose) { bm.TimeOutEvent += OnBattleTimeOut; }
        }
	}

	private void UnInit() {
		
		if (_condition == null) { return; }
        
		LevelManager lm = Singleton<LevelManager>.Instance;
		
		if (lm != null) {
			
			if (_condition.isKillFinalBossWin || _condition.isKillAllBossWin) { lm.BossDyingEvent -= OnBossDying; }
			
			if (_condition.isMainPlayerDeadLose || _condition.isAllPlayerDeadLose) { lm.PlayerDyingEvent -= OnPlayerDying; }
		}

        if (_condition.isClearEnemyGroupWin) {

            SpawnManager spawnManager = Singleton<SpawnManager>.Instance;

            if (spawnManager != null) { spawnManager.SpawnerGroupClearedEvent -= OnSpawnerGroupCleared; }
        }

		BattleStatisticsManager bm = Singleton<BattleStatisticsManager>.Instance;
		
		if (bm != null) {
			
			if (_condition.isReachKillCountWin) { bm.KillCountChangedEvent -= OnKillCountChanged; }
			
			if (_condition.isAdhereToCertainTimeWin) { bm.CountDownEvent -= OnBattleCountDown; }
			
			if (_condition.isTimeOutLose) { bm.TimeOutEvent -= OnBattleTimeOut; }
		}
        
		// A later Init warns and subscribes nothing until SetFinishCondition is called again.
		_condition = null;
	}

    private void OnLevelFinished() {

        // Stops a pending delayed finish when the level ends by another path.
        if (_delayFinishTimer != null) {

            _delayFinishTimer.Cancel();

            _delayFinishTimer = null;
        }
    }

    public void SetFinishCondition(LevelFinishConditions condition) {

        // A different object first unsubscribes the old rules; the new ones are only subscribed at
        // the next battle level start.
        if (_condition == condition) { return; }

        if (_condition != null) { UnInit(); }

        _condition = condition;
    }

    private void OnSpawnerGroupCleared(int groupId) {

        if (_condition.requiredEnemyGroup != groupId) { return; }

        _isWin = true;

        OnMeetFinishCondition(LevelFinishType.ClearEnemyGroup);
    }

	private void OnBossDying(ActorBasicState actor) {
		
		_isWin = false;
		
		LevelManager lm = Singleton<LevelManager>.Instance;
		
		if (actor == lm.FinalBoss) { _isFinalBossDead = true; }
		
		if (_condition.isKillFinalBossWin) {
			
			_isWin = _isFinalBossDead;
		}
		else if (_condition.isKillAllBossWin) {
			
		    // The final boss's death is remembered from earlier calls, so kill-all wins once it
		    // and every other boss are dead.
		    if (_isFinalBossDead && lm.IsAllBossDead()) { _isWin = true; }
		}

        if (_isWin) OnMeetFinishCondition(_condition.isKillFinalBossWin ? LevelFinishType.KillFinalBoss : LevelFinishType.KillAllBoss);
	}

	private void OnPlayerDying(ActorBasicState actor) {
        
		bool isLose = false;

        LevelManager lm = Singleton<LevelManager>.Instance;

        // When main-player loss is set, the all-players rule is not checked.
        if (_condition.isMainPlayerDeadLose) { if (actor == lm.MainPlayer) { isLose = true; } } else { if (_condition.isAllPlayerDeadLose && lm.IsAllPlayerDead()) { isLose = true; } }
        
		if (isLose) {

			if (LevelMeetFinishConditionEvent != null) LevelMeetFinishConditionEvent(_condition.isMainPlayerDeadLose ? LevelFinishType.MainPlayerDeadLose : LevelFinishType.AllPlayerDeadLose);

        	// A true result keeps the level running, although the met-condition event has already
        	// been raised.
        	if (PlayerDyingLoseEvent != null) { isLose = !PlayerDyingLoseEvent(); }

			_isWin = false;

			// 延时结束, 避免玩家死亡动画会被挡住
            if (isLose) { FinishLevelImpl(false,true); }    
		}
	}

	private void OnKillCountChanged(int killCount) {
		
		// Exact match only: with requiredKillCount 10, only the update reporting 10 wins.
		if (killCount != _condition.requiredKillCount) { return; }
		
		_isWin = true;

		OnMeetFinishCondition(LevelFinishType.ReachKillCount);
	}

	private void OnBattleCountDown(float countDown) {
		
		// Reads elapsed time rather than the passed countdown; with adhereTime 60, elapsed 59.9
		// returns and 60.0 wins.
		float elapsedTime = Singleton<BattleStatisticsManager>.Instance.ElaspedTime;

		if (elapsedTime < _condition.adhereTime) { return; }
		
		_isWin = true;
		
		OnMeetFinishCondition(LevelFinishType.AdhereToCertainTime);
	}

	private void OnBattleTimeOut() {
		
		_isWin = false;

		OnMeetFinishCondition(LevelFinishType.TimeOut);
	}

	public void CancelLevel(bool isShowSettlement = true) {

		if (_isLevelFinishing) {
			
			if (Global.DEBUG) { Debug.LogWarning("Level is already finishing!"); }
			
			return;
		}

		_isWin = false;

		FinishLevelImpl(true, isShowSettlement);
	}

	public void FinishLevel() {

		// Only valid while a finish is pending, such as after a pre-finish handler deferred it.
		if (!_isLevelFinishing) {
			
			if (Global.DEBUG) { Debug.LogWarning("Level is not valid to finish!"); }
			
			return;
		}

		FinishLevelImpl(true);
	}

	private void OnMeetFinishCondition(LevelFinishType finishType) {

        if(LevelMeetFinishConditionEvent != null) LevelMeetFinishConditionEvent(finishType);
        
        FinishLevelImpl();
    }

	private void FinishLevelImpl(bool isFinishImmediately = false, bool isShowSettlement = true) {

		_isLevelFinishing = true;

        // Stays true, scheduling the timer, unless a pre-finish handler returns true; immediate
        // finishes skip the handlers.
        bool isCanceled = true;

        if (!isFinishImmediately) {

            if (LevelPreFinishEvent != null) {

                isCanceled = !LevelPreFinishEvent();
            }
        }

		_isShowSettlement = isShowSettlement;

		if (isFinishImmediately) {
			
			FinishLevelImmediately();
		}
		else {
			
			if (isCanceled) _delayFinishTimer = Singleton<TimerEventMgr>.Instance.Add(levelPreFinishDelay, FinishLevelImmediately, TimeType.Unscaled);
		}

		// Unsubscribing here keeps further events from starting another finish during the delay.
		UnInit();
	}

	private void FinishLevelImmediately() {
		
		_delayFinishTimer = null;

        _isLevelFinishing = false;

		Singleton<LevelManager>.Instance.FinishLevel(_isWin);
	}

	public bool IsShowSettlement { get { return _isShowSettlement; } }

    public LevelFinishConditions Condition { get { return _condition; } }
}
