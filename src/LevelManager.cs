/*
 * Tracks the active scene's level lifecycle and the actors in it, and serves as the event hub
 * other systems subscribe to. Actors register through AddActor and RemoveActor, which key them by
 * transform, sort them into player, enemy and boss lists, hook their dying events and keep
 * MainPlayer and FinalBoss current. A level moves through StartLevel, then OnLevelLoaded,
 * OnLevelStart, FinishLevel and EndLevel; start and finish can each be held back by a pause
 * counter. Scene and actor pauses combine into the shared TimeManager flags. Per-camp flags allow
 * one skeleton spawn per camp, and they are reset on load and on finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LevelManager : Singleton<LevelManager>
{
    #region Public Enum

    /// <summary>
    /// IsPVP3SpawnFinish compares the combined size of the player and enemy lists against this
    /// count, for example 3 players plus 3 enemies.
    /// </summary>
    public const int PVP3_TOTAL_ACTOR_COUNT = 6;

    #endregion

    #region Unity Field
    /// <summary>
    /// Scene names compared against the active scene's name; any other scene counts as a battle
    /// level.
    /// </summary>
    public string initLevel;
    public string loginLevel;
    public string mainLevel;
    #endregion

    #region Public Methods

    #region Callback
    /// <summary>
    /// Public Callback.
    /// </summary>

    public event Callback<string> LevelStartLoadingEvent;
    /// <summary>
    /// Raised once per load by OnLevelLoaded; a second call before StartLevel resets _isLoaded is
    /// ignored.
    /// </summary>
    public event Callback LevelLoadedEvent;
    public event Callback LevelPreStartEvent;
    public event Callback LevelStartEvent;
    /// <summary>
    /// Raised with the win flag before the finish pause counter is checked, so a handler can call
    /// LevelFinishPause to hold completion.
    /// </summary>
    public event Callback<bool> LevelFinishingEvent;
    public event Callback LevelFinishedEvent;
    public event Callback<ActorBasicState>PlayerDyingEvent;
    public event Callback<ActorBasicState> BossDyingEvent;
    public event Callback EnemyDyingEvent;
    public event Callback<bool> TimeStopEvent;
    public event Callback<bool> ActorPauseEvent;
    /// <summary>
    /// Arguments are the new scene pause state and whether a pause panel should be shown.
    /// </summary>
    public event Callback<bool,bool> ScenePauseEvent;
    public delegate bool ApplicationPause(bool isPaused);
    /// <summary>
    /// Invoked from OnApplicationPause; the returned value is discarded there.
    /// </summary>
    public event ApplicationPause ApplicationPauseEvent;
    public event Callback<ActorBasicState> PlayerSpawnEvent;
    /// <summary>
    /// Carries the camp and the dying actor that caused the spawn.
    /// </summary>
    public event Callback<Camp, ActorBasicState> SkeletonSpawnEvent;
    /// <summary>
    /// Raised with true when a non-Normal enemy is registered and with false when it is removed.
    /// </summary>
    public event Callback<ActorBasicState, bool> BossAppearEvent;
    public event Callback<ActorBasicState, bool> SkeletonAppearEvent;
    public event Callback<LevelSceneEventType> LevelSceneEvent;


    #endregion

    #endregion

    #region Properties

    public LevelContext LevelContext
    {
        get { return _levelContext; }
        set { _levelContext = value; }
    }

    public bool IsInitLevel
    {
        get { return CurLevel == InitLevel; }
    }

    public bool IsLoginLevel
    {
        get { return CurLevel == LoginLevel; }
    }

    public bool IsMainLevel
    {
        get { return CurLevel == MainLevel; }
    }
    /// <summary>
    /// Compares against a fixed scene name; IsBattleLevel does not exclude this scene, so it also
    /// counts as a battle level.
    /// </summary>
    public bool IsGangHomeLevel {
        get { return CurLevel == "GangHome"; }
    }

    public bool IsBattleLevel
    {
        // Any scene other than the three configured ones is a battle level; this choice drives the
        // frame rate in OnLevelLoaded and gates IsPVP3.
        get { var cur = CurLevel; return cur != InitLevel && cur != LoginLevel && cur != MainLevel; }
    }

    public bool IsLoaded
    {
        get { return _isLoaded; }
    }

    public float LevelLoadedTime
    {
        get { return _levelLoadedTime; }
    }

    public bool IsStart
    {
        get { return _isStart; }
    }

    public string InitLevel
    {
        get { return initLevel; }
    }

    public string LoginLevel
    {
        get { return loginLevel; }
    }

    public string MainLevel
    {
        get { return mainLevel; }
        set { mainLevel = value; }
    }

    public string CurLevel
    {
        // Reads the active scene's name on every call instead of caching it.
        get { return SceneManager.GetActiveScene().name; }
    }

    public bool IsFinished
    {
        get { return _isFinished; }
    }

    /// <summary>
    /// Returns the internal list itself, so changes made by callers skip the registration logic.
    /// </summary>
    public List<ActorBasicState> BossList
    {
        get { return _livedBossList; }
    }

    public List<ActorBasicState> EnemyList
    {
        get { return _livedEnemyList; }
    }

    public ActorBasicState FinalBoss
    {
        get { return _finalBoss; }
        private set { _finalBoss = value;}
    }

    public ActorController PlayerController
    {
        get
        {
            if (!_playerController && Global.DEBUG) {
                Debug.LogWarning("PlayerController is null!");
            }
            return _playerController;
        }
        // Once a main player is bound, assignments are ignored; the controller then comes only
        // from the MainPlayer setter.
        set
        {
            if (_mainPlayer) {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Main play is already binded!");
                }
                return;
            }

            _playerController = value;
        }
    }

    public ActorBasicState MainPlayer
    {
        get { return _mainPlayer; }
        // Assigning the same value does nothing. Clearing to null keeps the previous
        // _playerController.
        private set {
            if (_mainPlayer == value)
            {
                return;
            }

            _mainPlayer = value;
            _playerController = _mainPlayer ? _mainPlayer.Controller : _playerController;
         }
    }

    public List<ActorBasicState> PlayerList {
        get { return _livedPlayerList; }
    }

    public List<ActorBasicState> GetActorList(Camp camp)
    {
        // Every camp other than Player maps to the enemy list.
        return camp == Camp.Player ? PlayerList : EnemyList;
    }

    /// <summary>
    /// 获取血量最少的角色 包括无法行动的角色
    /// </summary>
    /// <param name="camp"></param>
    /// <returns></returns>
    public ActorBasicState FindFrailestActor(Camp camp) {
        // The strict less-than keeps the earlier actor on ties. Dead actors and Skeleton-form
        // actors are skipped, and null is returned if none qualify.
        var minHealth = float.MaxValue;
        ActorBasicState r = null;
        var list = GetActorList(camp);
        for (var i = 0; i < list.Count; i++) {
            var actor = list[i];
            if (!actor.IsAlive || actor.FormType == FormType.Skeleton) {
                continue;
            }
            if (actor.Health < minHealth) {
                r = actor;
                minHealth = actor.Health;
            }
        }
        return r;
    }

    /// <summary>
    /// Starts a stopwatch that PrintfCostTime reads; the format string there receives {0} as the
    /// elapsed seconds and {1} as the current time.
    /// </summary>
    public void ResetCostTime()
    {
        Debug.LogFormat("----------ResetCostTime startTime:{0}", Time.realtimeSinceStartup);
        _costTime = Time.realtimeSinceStartup;
    }

    public void PrintfCostTime(string stringTemp)
    {
        var costTime =  Time.realtimeSinceStartup - _costTime;
        Debug.LogFormat(stringTemp, costTime, Time.realtimeSinceStartup);
    }
    /// <summary>
    /// The loop never breaks, so the last Skeleton-form actor in list order is returned, or null if
    /// there is none.
    /// </summary>
    public ActorBasicState FindSkeleton(Camp camp) {
        ActorBasicState actor = null;
        var list = GetActorList(camp);
        for (var i = 0; i < list.Count; i++) {
            var member = list[i];
            if (member.FormType == FormType.Skeleton) {
                actor = member;
            }
        }
        return actor;
    }
    /// <summary>
    /// This method is only used by ActorBasicState Awake function.
    /// </summary>
    /// <param name="actor"></param>
    public void AddActor(ActorBasicState actor)
    {
        // The transform is the key for both this cache and GetActorByTransform; a second
        // registration of the same transform is dropped.
        var trans = actor.CachedTransform;
        if (_actorCache.ContainsKey(trans))
        {

            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} already exist!", actor.name));
            }

            return;
        }

        _actorCache.Add(trans, actor);
        // Ghost actors stay in the cache for transform lookup but never enter the camp lists. They
        // raise no spawn or appear events and do not count toward the PVP3 total.
        if (actor.MiscType == ActorMiscType.Ghost)
        {
            return;
        }

        if (actor.Attack.Camp == Camp.Player)
        {
            AddPlayer(actor);
        }
        else
        {
            AddEnemy(actor);
        }
        // Fires on every add once the total reaches the PVP3 count, not only on the add that first
        // reaches it, and it does not check IsPVP3.
        if (IsPVP3SpawnFinish) {
            OnLevelSceneEvent(LevelSceneEventType.SpawnFinish);
        }

        if (actor.FormType == FormType.Skeleton && SkeletonAppearEvent != null) {
            SkeletonAppearEvent(actor, true);
        }
    }

    public bool IsPVP3SpawnFinish {
        get { return _livedPlayerList.Count + _livedEnemyList.Count >= PVP3_TOTAL_ACTOR_COUNT; }
    }

    public bool IsPVP3
    {
        get {
            if (!IsBattleLevel) {
                return false;
            }
            // Looks up the system config for the current battle system type on every read.
            var score = SystemGlobalConfigs.GetSystemGlobalConfig(Singleton<GameManager>.Instance.BattlePrepareMgr.SystemType);
            return score.IsPVP3 == 1;
           
        }
    }

    public void RemoveActor(ActorBasicState actor)
    {
        // An actor that was never cached returns here, so its lists, hooks and events are not
        // touched twice.
        var removed = _actorCache.Remove(actor.CachedTransform);
        if (!removed)
        {
            return;
        }

        if (actor.MiscType == ActorMiscType.Ghost)
        {
            return;
        }

        if (actor.Attack.Camp == Camp.Player)
        {
            RemovePlayer(actor);
        }
        else
        {
            RemoveEnemy(actor);
        }
        if (actor.FormType == FormType.Skeleton && SkeletonAppearEvent != null) {
            SkeletonAppearEvent(actor, false);
        }
    }

    private void AddPlayer(ActorBasicState actor)
    {
        if (_livedPlayerList.Contains(actor)) {
            if (Global.DEBUG) {
                Debug.LogWarning("Player already registered!");
            }

            return;
        }
        // This subscription is paired with the unsubscribe in RemovePlayer, which keeps the
        // handler registered exactly once per registration.
        actor.OnDyingEvent += OnPlayerDying;

        _livedPlayerList.Add(actor);
        // A Skeleton-form actor tagged MainPlayer joins the list but does not replace MainPlayer.
        if (actor.MiscType == ActorMiscType.MainPlayer && actor.FormType != FormType.Skeleton) {
            MainPlayer = actor;
        }
        if (actor.FormType == FormType.Skeleton && Global.LOG) {
            Debug.Log(string.Format("玩家灵骸出现:{0} time:{1}", actor.Id, Singleton<TimeManager>.Instance.SystemTimeInt));
        }
        if (PlayerSpawnEvent != null)
        {
            PlayerSpawnEvent(actor);
        }
    }

    private void RemovePlayer(ActorBasicState actor)
    {
        _livedPlayerList.Remove(actor);
        actor.OnDyingEvent -= OnPlayerDying;

        if (actor.MiscType == ActorMiscType.MainPlayer && MainPlayer == actor)
        {
            MainPlayer = null;
        }

    }

    private void AddEnemy(ActorBasicState actor)
    {
        var miscType = actor.MiscType;
        if (_livedEnemyList.Contains(actor))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Enemy already registered!");
            }

            return;
        }

        // Any MiscType other than Normal counts as a boss. The enemy list add and the dying hook
        // happen before the boss duplicate check, so an actor already in the boss list is still
        // added as an enemy but raises no BossAppearEvent.
        _livedEnemyList.Add(actor);
        actor.OnDyingEvent += OnEnemyDying;
        if (miscType != ActorMiscType.Normal)
        {
            if (_livedBossList.Contains(actor)) {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Boss already registered!");
                }
                
                return;
            }

            _livedBossList.Add(actor);

            // Only a non-Skeleton FinalBoss becomes FinalBoss.
            if (miscType == ActorMiscType.FinalBoss && actor.FormType != FormType.Skeleton) {
                FinalBoss = actor;
            }

            if (actor.FormType == FormType.Skeleton && Global.LOG) {
                Debug.Log(string.Format("敌人灵骸出现:{0} time:{1}", actor.Id, Singleton<TimeManager>.Instance.SystemTimeInt));
            }
            if (BossAppearEvent != null) {
                BossAppearEvent(actor, true);
            }
        }
    }

    public bool IsBattleStart {
        get { return _isBattleStart; }
        // Only the false-to-true change has an effect: it sets the flag and enables skills.
        // Assigning false is ignored, and LevelFinished clears the backing field directly.
        set {
            if (_isBattleStart == value) {
                return;
            }
            if (value) {
                _isBattleStart = value;
                EnablePassiveSkill();
            }
        }
    }

    /// <summary>
    /// Calls EnableSkill on every registered enemy first, then on every player.
    /// </summary>
    private void EnablePassiveSkill() {
        var cnt = _livedEnemyList.Count;
        for (var i = 0; i < cnt; i++) {
            _livedEnemyList[i].Attack.EnableSkill();
        }
        cnt = _livedPlayerList.Count;
        for (var i = 0; i < cnt; i++) {
            _livedPlayerList[i].Attack.EnableSkill();
        }
    }

    private void RemoveEnemy(ActorBasicState actor)
    {
        var miscType = actor.MiscType;

        _livedEnemyList.Remove(actor);
        actor.OnDyingEvent -= OnEnemyDying;
        if (miscType != ActorMiscType.Normal)
        {
            _livedBossList.Remove(actor);
            if (BossAppearEvent != null) {
                BossAppearEvent(actor, false);
            }

            // FinalBoss is cleared whenever any FinalBoss-type enemy is removed, even if that
            // actor was not the one stored.
            if (miscType == ActorMiscType.FinalBoss)
            {
                FinalBoss = null;
            }
        }
        
    }

    public bool ActorTimeStop
    {
        get { return _isActorTimeStop; }
        set
        {
            if (_isActorTimeStop == value)
            {
                return;
            }

            // The stop start time is recorded here, and on resume the stopped span is added to the
            // running total. For example, stopping at 10s and resuming at 13s adds 3 to
            // _timeStopTime.
            _isActorTimeStop = value;
            if (_isActorTimeStop)
            {
                _timeStopStartTime = Time.realtimeSinceStartup;
            }
            else 
            {
                _timeStopTime += Time.realtimeSinceStartup - _timeStopStartTime;
            }
            

            if (TimeStopEvent != null)
            {
                TimeStopEvent(_isActorTimeStop);
            }
        }
    }

    public float TimeStopFixedTime
    {
        // Gives realtime minus the total stopped time, and stays frozen at the stop start while
        // stopped. For example, with 3s stopped earlier, it reads 17 at realtime 20; if a new stop
        // began at 25, it reads 22 until resume.
        get { return _isActorTimeStop ? _timeStopStartTime - _timeStopTime : Time.realtimeSinceStartup - _timeStopTime; }
    }

    public bool IsScenePaused
    {
        get { return _isScenePause; }
    }

    public void ScenePause(bool isPause, bool isShowPausePanel = true, bool isForceSet = false)
    {
        // The force flag skips the started/finished check; StartLevel uses it to clear both pauses
        // before loading.
        if (!isForceSet)
        {
            if (!_isStart || _isFinished) {
                if (Global.DEBUG) {
                    Debug.LogWarning(string.Format("Level is not start or already finished, ignore scene pause: {0}!", isPause));
                }
                return;
            }
        }

        if (_isScenePause == isPause) {
            return;
        }

        _isScenePause = isPause;
        if (Global.LOG) {
            Debug.Log("Scene Paused: " + isPause);
        }

        var timerMgr = Singleton<TimeManager>.Instance;
        // IsStoped follows only the scene pause, while IsPaused is set if either pause is active.
        // Unpausing the scene while actors are paused therefore leaves TimeManager paused.
        timerMgr.IsStoped = _isScenePause;
        timerMgr.IsPaused = _isScenePause || _isActorPause;

        if (ScenePauseEvent != null)
        {
            ScenePauseEvent(_isScenePause,isShowPausePanel);
        }
    }

    public bool IsActorPaused
    {
        get { return _isActorPause; }
    }

    public void ActorPause(bool isPause, bool isForceSet = false)
    {
        if (!isForceSet) {
            if (!_isStart || _isFinished) {
                if (Global.DEBUG) {
                    Debug.LogWarning(string.Format("Level is not start or already finished, ignore actor pause: {0}!",isPause));
                }
                return;
            }
        }
        if (_isActorPause == isPause)
        {
            return;
        }

        _isActorPause = isPause;
        // Combines with the scene pause so that releasing the actor pause does not unpause a
        // paused scene.
        Singleton<TimeManager>.Instance.IsPaused = _isScenePause || _isActorPause;

        if (ActorPauseEvent != null)
        {
            ActorPauseEvent(_isActorPause);
        }

    }

    protected override void OnDestroy()
    {
        // Cleared before ClearActorList so RemovePlayer and RemoveEnemy find nothing to reset.
        MainPlayer = null;                  //Clear the main player.
        FinalBoss = null;                   //Clear final boss.
        ClearActorList();                   //Clear all actor buffer.

        base.OnDestroy();
    }
    /// <summary>
    /// Effect for each level.
    /// </summary>
    public bool IsScreenedEffect {
        get { return _isScreenedEffect; }
        set
        {
            _isScreenedEffect = value;
        }
    }

    /// <summary>
    /// Returns false whenever screening is off. When it is on, names containing FX or Missile are
    /// screened unless they contain one of the two exempt substrings. For example, "Hit_FX" gives
    /// true, "SoulSkeleton_FX" gives false, and "Hero" gives false. The matching is case-sensitive.
    /// </summary>
    public bool ScreenedEffect(string prefabName)
    {
        if (!_isScreenedEffect) {
            return false;
        } 
        var noLoad = false;
        if (prefabName.Contains("FX") || prefabName.Contains("Missile")) {
            noLoad = true;
        }
        if (prefabName.Contains("SoulSkeleton") || prefabName.Contains("Buff-Silence_FX1")){//灵骸特效 沉默禁止特效
            noLoad = false;
        }
        return noLoad;
    }


    #endregion

    #region Private Methods

    private void ClearActorList()
    {
        // Iterates backwards because RemoveActor removes entries from this same list. Each actor
        // is deactivated before it is unregistered.
        for (int i = _livedEnemyList.Count - 1; i >= 0; i--)
        {
            var enemy = _livedEnemyList[i];
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Enemy {0} is still alive!", enemy.Id));
            }

            enemy.gameObject.SetActive(false);
            RemoveActor(enemy);
        }

        for (int i = _livedPlayerList.Count - 1; i >= 0; i--)
        {
            var player = _livedPlayerList[i];
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Player {0} is still alive!", player.Id));
            }

            player.gameObject.SetActive(false);
            RemoveActor(player);
        }
    }

    /// <summary>
    /// Calls Dead on every registered enemy and then every player, with the count fixed before each
    /// loop. The loops do not remove entries themselves.
    /// </summary>
    private void KillAllActor()
    {
        for (int i = 0, imax = _livedEnemyList.Count; i < imax; i++)
        {
            _livedEnemyList[i].Dead();
        }

        for (int i = 0, imax = _livedPlayerList.Count; i < imax; i++)
        {
            _livedPlayerList[i].Dead();
        }
    }
    /// <summary>
    /// 结果已出 将空中的角色强制落地
    /// </summary>
    /// <param name="camp"></param>
    public void SetForceFallDwon(Camp camp) {
        var actors = GetActorList(camp);
        for (var i = 0; i < actors.Count; i++) {
            var actor = actors[i];
            // Only living Normal-form actors that are floating are forced down.
            if (actor.FormType == FormType.Normal && actor.IsAlive && actor.IsFloating) {
                actor.SetForceFallDwon();
            }
        }
    }
    /// <summary>
    /// 获取场上存活的角色数量
    /// </summary>
    /// <param name="camp"></param>
    /// <returns></returns>
    public int GetLiveActorCount(Camp camp) {
        var actors = GetActorList(camp);
        var cnt = 0;
        for (var i = 0; i < actors.Count; i++) {
            var actor = actors[i];
            // Only Normal-form actors are counted; GetLiveAcotrCountEx below counts living actors
            // of every form.
            if (actor.FormType == FormType.Normal && actor.IsAlive) {
                cnt++;
            }
        }
        return cnt;
    }

    public int GetLiveAcotrCountEx(Camp camp) {
        var actors = GetActorList(camp);
        var cnt = 0;
        for (var i = 0; i < actors.Count; i++) {
            var actor = actors[i];
            if (actor.IsAlive) {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Returns false as soon as any Normal-form actor is still registered, without checking
    /// IsAlive. An empty list gives true.
    /// </summary>
    public bool IsAllActorDie(Camp camp) {
        var actors = GetActorList(camp);
        for (var i = 0; i < actors.Count; i++) {
            var actor = actors[i];
            if (actor.FormType == FormType.Normal) {
                return false;
            }
        }
        return true;
    }

    public void OnLevelLoaded()
    {
        if (_isLoaded)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Level {0} is already loaded!", CurLevel));
            }
            
            return;
        }
        // Resets the per-camp sorting counters that AdvanceSortingOrder hands out.
        for (int i = 0, imax = _actorSortingOrder.Length; i < imax; i++)
        {
            _actorSortingOrder[i] = 0;
        }

        _isLoaded = true;
        _levelLoadedTime = Time.unscaledTime;
        // Battle levels run at 60 frames per second, all others at 45.
        Application.targetFrameRate = IsBattleLevel ? 60 : 45;      //帧数
        // Lets each camp spawn a skeleton again in the new level.
        ClearSkeletonState();
        if (LevelLoadedEvent != null)
        {
            LevelLoadedEvent();
        }
    }
    /// <summary>
    /// Each call holds OnLevelStartCoroutine until a matching LevelStartResume. Calls made after
    /// the level has started are ignored.
    /// </summary>
    public void LevelStartPause()
    {
        if (_isStart)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Pause: Level {0} is already start.", CurLevel));
            }
            return;
        }

        _levelStartWaitCount++;
        if (Global.DATA_LOG) {
            Debug.LogFormat(" _levelStartWaitCount++:{0} time:{1}", _levelStartWaitCount, Time.realtimeSinceStartup);
        }
    }

    public void LevelStartResume()
    {
        if (_isStart)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("Resume: Level {0} is already start.", CurLevel);
            }
            return;
        }

        // Unbalanced resumes can make the counter negative, and IsLevelStartPaused then reports
        // not paused.
        _levelStartWaitCount--;
        if (Global.DATA_LOG)
        {
            Debug.LogFormat(" _levelStartWaitCount--:{0} time:{1}", _levelStartWaitCount, Time.realtimeSinceStartup);
        }
    }

    public bool IsLevelStartPaused
    {
        get { return _levelStartWaitCount > 0; }
    }

    public void OnLevelStart()
    {
        if (!_isLoaded)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Level {0} should be loaded before start!", CurLevel));
            }

            return;
        }

        if (Global.DATA_LOG)
        {
            Debug.LogFormat("----OnLevelStart:{0}----", Time.realtimeSinceStartup);
        }
        // The start completes over later frames, so IsStart is still false when this method
        // returns.
        StartCoroutine(OnLevelStartCoroutine());
    }

    private IEnumerator OnLevelStartCoroutine()
    {

        // Waits frame by frame until every LevelStartPause has been matched by a resume.
        while (IsLevelStartPaused)
        {
            yield return null;
        }

        yield return null;

        if (LevelPreStartEvent != null)
        {
            LevelPreStartEvent();
        }

        // The pre-start event and the garbage collection happen in separate frames before _isStart
        // is set.
        MemoryManager.GCCollect();

        yield return null;

        // Setting _isStart here unlocks ScenePause, ActorPause, FinishLevel and skeleton spawning.
        _isStart = true;
        if (Global.DATA_LOG) {
            Debug.LogFormat("LevelStartEvent:{0}", Time.realtimeSinceStartup);
        }

        if(LevelStartEvent != null)
        {
            LevelStartEvent();
        }
    }
    public void OnLevelSceneEvent(LevelSceneEventType eventType) {
        if (LevelSceneEvent != null) {
            LevelSceneEvent(eventType);
        }
    }

    private void OnEnemyDying(ActorBasicState actor)
    {
        if (actor.FormType == FormType.Skeleton) {
            if (Global.LOG) {
                Debug.Log(string.Format("敌人灵骸挂了:{0} time:{1}", actor.Id, Singleton<TimeManager>.Instance.SystemTimeInt));
            }
        } else {
            if (Global.LOG) {
                Debug.Log(string.Format("敌人:{0}挂了 当前敌人阵营灵骸是否已经出生 -> {2} time:{1}", actor.ActorName, Singleton<TimeManager>.Instance.SystemTimeInt, _isEnemySkeletonAppear));
            }
        }
        // Skeleton-form enemies also pass through here; OnSkeletonSpawn rejects them itself.
        OnSkeletonSpawn(Camp.Enemy, actor);
        if (actor.MiscType != ActorMiscType.Normal && BossDyingEvent != null)
        {
            BossDyingEvent(actor);
        }

        if (EnemyDyingEvent != null)
        {
            EnemyDyingEvent();
        }
    }

    bool IsSupportSkeleton() {
        var score = SystemGlobalConfigs.GetSystemGlobalConfig(Singleton<GameManager>.Instance.BattlePrepareMgr.SystemType);
        return score.Skeleton == 1;
    }

    private void OnSkeletonSpawn(Camp camp, ActorBasicState actor) {
        // A spawn needs the skeleton config switch on, a started level, a non-Skeleton actor and a
        // nonzero SkeletonStage.
        if (!IsSupportSkeleton() || !_isStart || actor.FormType == FormType.Skeleton || actor.SkeletonStage == 0) {
            return;
        }
        var isSpawn = false;
        // Each camp spawns at most once until ClearSkeletonState. A player skeleton is refused
        // only when the enemy skeleton has already appeared and every boss is dead.
        if (!_isPlayerSkeletonAppear && camp == Camp.Player) {
            var state = _isEnemySkeletonAppear && IsAllBossDead();
            if (!state) {
                isSpawn = true;
                _isPlayerSkeletonAppear = true;
            } else if (Global.LOG) {
                Debug.LogFormat("player -> {0} die! _isEnemySkeletonAppear -> {1} , IsAllBossDead -> {2} ", actor.ActorName, _isEnemySkeletonAppear, IsAllBossDead());
            }
        }

        // The enemy case mirrors the player case: it is refused only when the player skeleton has
        // already appeared and every player is dead.
        if (!_isEnemySkeletonAppear && camp == Camp.Enemy) {
            var state = _isPlayerSkeletonAppear && IsAllPlayerDead();
            if (!state) {
                isSpawn = true;
                _isEnemySkeletonAppear = true;
            } else if (Global.DEBUG) {
                Debug.LogFormat("enemy -> {0} die! _isEnemySkeletonAppear -> {1} , IsAllBossDead -> {2} ",actor.ActorName, _isPlayerSkeletonAppear, IsAllPlayerDead());
            }
        }

        if (isSpawn) {
            if (Global.LOG) {
                Debug.Log(string.Format("SkeletonSpawnEvent Camp:{0} charId:{1}", camp, actor.Id));
            }

            if (SkeletonSpawnEvent != null) {
                SkeletonSpawnEvent(camp, actor);
            }
        }
    }

    private void OnPlayerDying(ActorBasicState actor)
    {
        if (actor.FormType == FormType.Skeleton) {
            if (Global.LOG) {
                Debug.Log(string.Format("玩家灵骸:{0}挂了 time:{1}", actor.ActorName, Singleton<TimeManager>.Instance.SystemTimeInt));
            }
        } else if(Global.LOG) {
            Debug.Log(string.Format("玩家:{0}挂了 当前玩家阵营灵骸是否已经出生 -> {2} time:{1}", actor.ActorName, Singleton<TimeManager>.Instance.SystemTimeInt, _isPlayerSkeletonAppear));
        }
        OnSkeletonSpawn(Camp.Player, actor);
        if (PlayerDyingEvent != null)
        {
            PlayerDyingEvent(actor);
        }
    }


    /// <summary>
    /// Gives true for an empty boss list, and false as soon as one living boss is found.
    /// </summary>
    public bool IsAllBossDead() {
        var state = true;
        for (var i = 0; i < _livedBossList.Count; i++) {
            var boss = _livedBossList[i];
            if (boss.IsAlive) {
                state = false;
                break;
            }
        }
        return state;
    }
    /// <summary>
    /// Gives true only if a registered player with this Id is alive.
    /// </summary>
    public bool IsPlayerAlive(int charId) {
        bool isAlive = false;
        for (int i = 0; i < _livedPlayerList.Count; i++)
        {
            var player = _livedPlayerList[i];
            if (player.Id == charId && player.IsAlive) {
                isAlive = true;
                break;
            }
        }
        return isAlive;
    }
    /// <summary>
    /// Gives true for an empty player list.
    /// </summary>
    public bool IsAllPlayerDead() {
        bool isAllDead = true;
        for (int i = 0; i < _livedPlayerList.Count; i++) {
            var player = _livedPlayerList[i];
            if (player.IsAlive) {
                isAllDead = false;
                break;
            }
        }
        return isAllDead;
    }
    /// <summary>
    /// Ignored before start, while finishing, or after finishing. Otherwise the level enters the
    /// finishing state, and if no handler paused the finish, it completes immediately.
    /// </summary>
    public void FinishLevel(bool isWin)
    {
        if (!_isStart || _isFinishing || _isFinished)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Level is already finishing!");
            }

            return;
        }
        _isFinishing = true;

        LevelPreFinish(isWin);

        if (!IsLevelFinishPaused) 
        {
            LevelFinished();
        }
    }

    private void LevelPreFinish(bool isWin)
    {
        if (LevelFinishingEvent != null)
        {
            LevelFinishingEvent(isWin);
        }
    }

    /// <summary>
    /// This guard is needed because LevelFinishResume can also call this method.
    /// </summary>
    private void LevelFinished()
    {
        if (!_isFinishing)
        {
            return;
        }

        // _isFinished is still false at this point, so the start/finished check in ScenePause and
        // ActorPause lets both calls take effect.
        ScenePause(false);
        ActorPause(true);
        _isFinishing = false;
        _isFinished = true;
        _isBattleStart = false;
        ClearSkeletonState();

        if (LevelFinishedEvent != null)
        {
            LevelFinishedEvent();
        }
        if (Global.LOG) {
            Debug.LogFormat("playerList count -> {0} , enemyList count -> {1} , bossList count -> {2}", _livedPlayerList.Count, _livedEnemyList.Count,_livedBossList.Count);
        }
    }
    private void ClearSkeletonState() {
        _isEnemySkeletonAppear = false;
        _isPlayerSkeletonAppear = false;
    }

    public bool IsLevelFinishPaused
    {
        get { return _levelFinishWaitCount > 0;}
    }

    /// <summary>
    /// Counts holds only while finishing; calls made outside that window are dropped.
    /// </summary>
    public void LevelFinishPause()
    {
        if (!_isFinishing)
        {
            return;
        }

        _levelFinishWaitCount++;
    }

    public void LevelFinishResume()
    {
        if (!_isFinishing) {
            return;
        }

        _levelFinishWaitCount--;
        // The level completes only when the counter returns exactly to zero.
        if (_levelFinishWaitCount == 0) {
            LevelFinished();
        }
    }

    public bool StartLevel(string levelName, bool isPreShow = false)
    {
        var levelLoader = Singleton<LevelLoader>.Instance;
        // A load request is refused while LevelLoader is loading or the StartLevel coroutine is
        // still waiting.
        if (levelLoader.IsAsyncLoadingLevel || _isWaitLoadingLevel) 
        {
            if (Global.DEBUG) 
            {
                Debug.LogWarning(string.Format("Call attempted to LoadLevel {0} while a level is already in the process of loading; ignoring the load request...", levelName));
            }
            return false;
        }

        _isLoaded = false;
        _isStart = false;
        _newLevel = levelName;
        _levelContext.Clear();
        if (isPreShow) {
            OnLevelSceneEvent(LevelSceneEventType.OpenLoading);
        }
        // Stopping every coroutine also cancels a pending OnLevelStartCoroutine from the previous
        // level.
        StopAllCoroutines();
        StartCoroutine(StartLevel());
        return true;
    }

    private IEnumerator StartLevel()
    {
        if (Global.LOG) {
            Debug.LogFormat("Start wait loading level: {0} ", Time.realtimeSinceStartup);
        }
        _isWaitLoadingLevel = true;

        // Waits two frames before clearing the pauses and announcing the load.
        yield return null;
        yield return null;
        ScenePause(false,false,true);
        ActorPause(false, true);
        if (Global.DATA_LOG)
        {
            Debug.LogFormat("-----------------StartLoading level time: {0}------------------ ", Time.realtimeSinceStartup);
        }
       
        if (LevelStartLoadingEvent != null)
        {
            LevelStartLoadingEvent(_newLevel);
        }

        // Polls LevelLoader every 0.05 seconds until its current load ends.
        while (LevelLoader.IsLoadingLevel)
        {
            yield return _loadingLevelWaitForSecond;
        }
        // Unregisters every remaining actor before the new scene is requested.
        ClearActorList();
        Singleton<LevelLoader>.Instance.LoadLevelAsyncPreview(_newLevel, true);

        _isWaitLoadingLevel = false;

        if (Global.LOG) {
            Debug.Log("Finish wait loading level: " + Time.realtimeSinceStartup);
        }
        
    }

    public void EndLevel()
    {
        // Only a finished level can be ended; the flags reset here allow the next StartLevel
        // cycle.
        if (!_isFinished) 
        {
            if (Global.DEBUG) {
                Debug.LogWarning("Level not finished yet!");
            }
            return;
        }

        _isFinished = false;
        _isStart = false;
        // If time was stopped, this raises TimeStopEvent before both time totals are zeroed.
        ActorTimeStop = false;
        _timeStopTime = 0;
        _timeStopStartTime = 0;

        MainPlayer = null;                  //Clear the main player.
        FinalBoss = null;                   //Clear final boss.
        KillAllActor();

    }

    public int AdvanceSortingOrder(Camp camp, int advance = 1)
    {
        // The camp enum value is used as an index into a two-element array, and the value after
        // the increment is returned. For example, the first call for a camp with the default
        // advance returns 1.
        return _actorSortingOrder[(int)camp] += advance;
    }

    public static string GetSortingLayerByCamp(Camp camp)
    {
        return camp == Camp.Player ? "Player" : "Enemy";
    }

    public ActorBasicState GetActorByTransform(Transform trans)
    {
        ActorBasicState actor = null;
        // Returns null for a transform that was never registered.
        _actorCache.TryGetValue(trans, out actor);

        return actor;
    }

    void OnApplicationPause(bool isPaused) {
        if (ApplicationPauseEvent != null) {
            ApplicationPauseEvent(isPaused);
        }
        if (isPaused) {
            // Collects memory only when the application is pausing, not when it resumes.
            MemoryManager.GCCollect();
        }
    }

    void OnApplicationFocus(bool focusStatus) {
    }

    #endregion

    #region PRIVATE MEMBERS
    private ActorBasicState _mainPlayer;
    private ActorController _playerController;
    private ActorBasicState _finalBoss;
    /// <summary>
    /// Per-camp flags that limit skeleton spawns to one per camp until ClearSkeletonState.
    /// </summary>
    private bool _isPlayerSkeletonAppear = false;
    private bool _isEnemySkeletonAppear = false;
    private LevelContext _levelContext;
    private bool _isWaitLoadingLevel;
    private string _newLevel = string.Empty;
    private bool _isActorTimeStop;
    private float _timeStopStartTime;
    private float _timeStopTime;
    private bool _isScenePause;
    private bool _isActorPause;
    private bool _isLoaded;
    private float _levelLoadedTime;
    private bool _isStart;
    /// <summary>
    /// Count of pending LevelStartPause calls; OnLevelStartCoroutine waits while it is positive.
    /// </summary>
    private int _levelStartWaitCount;

    private bool _isFinishing = false;
    /// <summary>
    /// Count of pending LevelFinishPause calls; LevelFinished runs when it returns to zero.
    /// </summary>
    private int _levelFinishWaitCount;
    private bool _isFinished = false;
    private bool _isBattleStart = false;
    private float _costTime;
    private bool _isScreenedEffect = false;


    /// <summary>
    /// Per-camp sorting order counters, indexed by the Camp value and reset on load.
    /// </summary>
    private int[] _actorSortingOrder = new int[2];
    private List<ActorBasicState> _livedPlayerList = new List<ActorBasicState>();
    private List<ActorBasicState> _livedEnemyList = new List<ActorBasicState>();
    private List<ActorBasicState> _livedBossList = new List<ActorBasicState>();
    /// <summary>
    /// Holds every registered actor, Ghosts included, keyed by its CachedTransform.
    /// </summary>
    private Dictionary<Transform, ActorBasicState> _actorCache = new Dictionary<Transform, ActorBasicState>();

    /// <summary>
    /// A single instance reused for the loading poll in StartLevel.
    /// </summary>
    private WaitForSeconds _loadingLevelWaitForSecond = new WaitForSeconds(0.05f);
    #endregion
}
