/*
 * Runs all Spawner components under this object as one encounter and reports when it has been
 * spawned and when it is cleared. StartSpawn, called directly or on level start when spawnType
 * asks for it, starts every child spawner now or after spawnDelay. A timer drives Tick, which
 * watches the children. Once none is spawning, Tick fires OnSpawnedEvent; it then sums their
 * spawned and remaining counts and, when remaining reaches zero, fires OnClearedEvent and
 * SpawnerGroupClearedEvent with id. StopSpawn, also run when the level finishes, cancels the delay
 * and stops the children.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnerGroup : MonoBehaviour {

    public enum AutoSpawnType {
        Disabled,
        Disabled1,
        SpawnOnLevelStart,
    }

    public int id;
    public float spawnDelay;
    public AutoSpawnType spawnType;

    /// <summary>
    /// Executed through EventDelegate.Execute when, during a run, all child spawners have finished
    /// their waves.
    /// </summary>
    public List<EventDelegate> OnSpawnedEvent = new List<EventDelegate>();
    public List<EventDelegate> OnClearedEvent = new List<EventDelegate>();

    /// <summary>
    /// True from StartSpawn until the group is cleared or stopped. It blocks a second start and
    /// gates Tick.
    /// </summary>
    private bool _isUpdating;
    /// <summary>
    /// True while child spawners are running; Tick turns it into _isSpawned once none is.
    /// </summary>
    private bool _isSpawning;
    private bool _isSpawned;
    private int _count;
    private int _spawnedCount;
    private int _remainingCount;
    private Spawner[] _spawners;
    private TimerEvent _delaySpawnTimer;
    private TimerEvent _tickTimer;

    public event Callback<int> SpawnerGroupClearedEvent;

    #region Properties

    private bool IsSpawning {
        get {
            return _isSpawning;
        }
    }

    private bool IsSpawned {
        get {
            return _isSpawned;
        }
    }

    /// <summary>
    /// Cleared only after spawning has ended and the summed remaining count is zero.
    /// </summary>
    private bool IsCleared() {
        return _isSpawned && _remainingCount == 0;
    }

    #endregion // Properties

    #region MonoBehaviour callbacks

    void Awake() {
        Singleton<SpawnManager>.Instance.RegistSpawnerGroup(this);
        // The tick timer is created once here and lives until OnDestroy cancels it.
        _tickTimer = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 0.2f);

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        // Only SpawnOnLevelStart starts the group automatically; other values leave it to a
        // StartSpawn call. OnDestroy repeats this test to unsubscribe.
        if (spawnType == AutoSpawnType.SpawnOnLevelStart) {
            levelMgr.LevelStartEvent += OnLevelStart;
        }
        levelMgr.LevelFinishedEvent += OnLevelFinished;
    }

    void OnDestroy() {
        if (_tickTimer != null) {
            _tickTimer.Cancel();
            _tickTimer = null;
        }
        if (_delaySpawnTimer != null) {
            _delaySpawnTimer.Cancel();
            _delaySpawnTimer = null;
        }
        SpawnManager spawnMgr = Singleton<SpawnManager>.Instance;
        if (spawnMgr != null) {
            spawnMgr.UnregistSpawnerGroup(this);
        }

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null) {
            if (spawnType == AutoSpawnType.SpawnOnLevelStart) {
                levelMgr.LevelStartEvent -= OnLevelStart;
            }
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
        }
    }

    void Start() {
        // Children are collected in Start, so StartSpawn, StopSpawn and Tick rely on Start having
        // run. By default this call skips children on inactive objects.
        _spawners = this.GetComponentsInChildren<Spawner>();
        _count = 0;
        for (int i = 0; i < _spawners.Length; ++i) {
            Spawner spawner = _spawners[i];
            // Sums each child's waves times entries; for example, spawners with Count 6 and 2 give
            // 8.
            _count += spawner.Count;
        }
    }

    #endregion // MonoBehaviour callbacks

    #region Events

    private void OnLevelStart() {
        StartSpawn();
    }

    private void OnLevelFinished() {
        StopSpawn();
    }

    #endregion // Events

    #region Public methods

    public void StartSpawn() {
        if (!gameObject.activeInHierarchy) {
            if (Global.DEBUG) {
                Debug.LogWarning("SpawnerGroup not active!");
            }
            return;
        }
        if (!Singleton<LevelManager>.Instance.IsStart) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Level is not start, skip spawner group: {0}!", id));
            }
            return;
        }
        if (_isUpdating) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Spawner group {0} is already running!", id));
            }
            return;
        }
        _isUpdating = true;
        _isSpawning = false;
        _isSpawned = false;
        _spawnedCount = 0;
        _remainingCount = 0;

        // A zero delay starts the children in this call. Any other value defers StartSpawnImpl
        // through a TimerEventMgr timer that StopSpawn can cancel.
        if (spawnDelay == 0f) {
            StartSpawnImpl();
        } else {
            _delaySpawnTimer = Singleton<TimerEventMgr>.Instance.Add(spawnDelay, StartSpawnImpl);
        }
    }

    private void StartSpawnImpl() {
        // The delay, if there was one, has fired, so the handle is dropped.
        _delaySpawnTimer = null;
        _isSpawning = true;
        for (int i = 0; i < _spawners.Length; ++i) {
            Spawner spawner = _spawners[i];
            spawner.StartSpawn();
        }
    }

    public void StopSpawn() {
        if (_delaySpawnTimer != null) {
            _delaySpawnTimer.Cancel();
            _delaySpawnTimer = null;
        }
        // Children are stopped only while still spawning; after that, their actors stay in the
        // scene.
        if (_isSpawning) {
            _isSpawning = false;
            for (int i = 0; i < _spawners.Length; ++i) {
                _spawners[i].StopSpawn();
            }
        }
        _spawnedCount = 0;
        _remainingCount = 0;
        _isUpdating = false;
    }

    #endregion // Public methods

    #region Private methods

    /// <summary>
    /// Runs on every timer call while updating. Example: children with Remaining 2 and 1 sum to 3;
    /// after three deaths the sum is 0, the group is cleared and stops updating, so each event
    /// fires once per run. A child that never started reports IsSpawning false, so a group of such
    /// children is marked spawned and cleared in the same tick.
    /// </summary>
    private void Tick() {
        if (!_isUpdating) {
            return;
        }
        if (_isSpawning) {
            bool isAnySpawning = false;
            for (int i = 0; i < _spawners.Length; ++i) {
                if (_spawners[i].IsSpawning) {
                    isAnySpawning = true;
                    break;
                }
            }
            if (!isAnySpawning) {
                _isSpawning = false;
                _isSpawned = true;
                EventDelegate.Execute(OnSpawnedEvent);
            }
        }
        if (_isSpawned) {
            // Recomputed from the children every tick rather than accumulated.
            _spawnedCount = 0;
            _remainingCount = 0;
            for (int i = 0; i < _spawners.Length; ++i) {
                Spawner spawner = _spawners[i];
                _spawnedCount += spawner.SpawnedCount;
                _remainingCount += spawner.Remaining;
            }
            if (IsCleared()) {
                _isUpdating = false;
                EventDelegate.Execute(OnClearedEvent);
                if (SpawnerGroupClearedEvent != null) {
                    SpawnerGroupClearedEvent(id);
                }
            }
        }
    }

    #endregion // Private methods
}
