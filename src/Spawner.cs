/*
 * Spawns waves of actors for one camp from a configured list. Awake turns the inspector entries
 * into _spawnList, resolving index-based entries to real character ids and dropping any entry
 * without a prefab. StartSpawn schedules SpawnPrivate with InvokeRepeating. Each call creates one
 * actor per list entry at this object's position, loading prefabs in coroutines where needed,
 * until spawnWave waves are done. Every created actor is initialised in InitInstance, counted in
 * _spawnedCount and watched through its dying event, which lowers _remaining. LevelManager
 * skeleton spawns can add extra actors for the same camp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spawner : MonoBehaviour {

    /// <summary>
    /// A value type: a copy taken from a list must be written back, as OnLevelFinished and
    /// SpawnPrivate do, or changes such as spawnCoroutine are lost.
    /// </summary>
    [System.Serializable]
    public struct Spawn {
        public int id;
        public int stage;
        public int soulPressStage;
        public ActorMiscType miscType;
        /// <summary>
        /// Holds the last preload coroutine started for this entry, so OnLevelFinished can stop it.
        /// </summary>
        public System.Collections.IEnumerator spawnCoroutine;
        private string _prefab;
        private ActorType _actorType;

        #region Properties

        public string Prefab {
            get {
                return _prefab;
            }
            set {
                _prefab = value;
            }
        }

        public ActorType ActorType {
            get {
                return _actorType;
            }
            set {
                _actorType = value;
            }
        }

        #endregion // Properties
    }

    public enum SpawnType {
        PVE1 = 0,
        PVP3 = 1,
    }

    public Camp camp = Camp.Enemy;
    public bool spawnByIndex;
    /// <summary>
    /// Seconds between waves, used as the InvokeRepeating rate; spawnDelay is the wait before the
    /// first wave.
    /// </summary>
    public float spawnTime = 1f;
    public float spawnDelay;
    public int spawnWave = 1;
    public Spawn[] spawnList;
    public bool isFacingRight;
    /// <summary>
    /// Offset along x from this object to the assembly point given to each spawned actor.
    /// </summary>
    public float assemblyPointOffset;
    public ActorAppearanceType appearanceType;
    public SpawnType spawnType;

    private int _curWave;
    private int _spawnedCount;
    /// <summary>
    /// Actors still expected alive. It is set to Count on start, lowered by each death, raised by
    /// each skeleton spawn and zeroed by StopSpawn.
    /// </summary>
    private int _remaining;
    private bool _isSpawning;
    private Transform _cachedTransform;
    /// <summary>
    /// Resolved entries built in Awake. Because Spawn is copied, the inspector array spawnList
    /// keeps its unresolved values.
    /// </summary>
    private List<Spawn> _spawnList = new List<Spawn>();

    #region Properties

    public List<Spawn> SpawnList {
        get {
            return _spawnList;
        }
    }

    public int SpawnWave {
        get { return spawnWave; }
    }

    public int Count {
        // Total actors a full run spawns; for example, 3 waves of 2 entries give 6.
        get { return spawnWave * _spawnList.Count; }
    }

    public int SpawnedCount {
        get { return _spawnedCount; }
    }

    public int Remaining {
        get { return _remaining; }
    }

    public bool IsSpawning {
        get { return _isSpawning; }
    }

    #endregion // Properties

    #region MonoBehaviour callbacks

    void Awake() {
        _cachedTransform = transform;
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        // read spawn list
        for (int i = 0; i < spawnList.Length; ++i) {
            Spawn sp = spawnList[i];
            // For an index-based entry that is not Normal, id is an index into the camp's
            // character list. It is replaced by that character's id, stage and soul press stage,
            // and an index with no character drops the entry.
            if (spawnByIndex && sp.miscType != ActorMiscType.Normal) {
                CharacterAttributeInfo playerAttr = battleMgr.GetCharacterAttributeByIndex(camp, sp.id);
                if (playerAttr == null) {
                    continue;
                }
                sp.id = playerAttr.CharacterId;
                sp.stage = playerAttr.Stage;
                sp.soulPressStage = playerAttr.SoulPressStage;
            }
            ActorType actorType;
            string prefab = SpawnManager.GetCharacterPrefab(sp.id, sp.stage, out actorType);
            // Entries without a prefab are left out, so Count reflects only spawnable entries.
            if (string.IsNullOrEmpty(prefab)) {
                if (Global.DEBUG) {
                    Debug.LogWarning("Invalid actor id: " + sp.id);
                }
                continue;
            }
            sp.Prefab = prefab;
            sp.ActorType = actorType;
            _spawnList.Add(sp);
        }

        Singleton<SpawnManager>.Instance.RegistSpawner(this);

        // events
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.SkeletonSpawnEvent += OnSkeletonSpawn;
        levelMgr.LevelFinishedEvent += OnLevelFinished;
    }

    /// <summary>
    /// Returns the character id of the first index-based, non-Normal entry that resolves in the
    /// camp's list, or 0 when none does. It reads the raw spawnList, so ids are resolved again on
    /// every call. More than one entry is logged as unexpected.
    /// </summary>
    private int GetDefaultSpawerCharId() {

        int charId = 0;

        int numSpawnClouds = spawnList.Length;
        if (numSpawnClouds > 1) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Invalid spawnList count:{0} 3v3 Spawer", numSpawnClouds));
            }
        }
        for (int i = 0; i < numSpawnClouds; ++i) {
            Spawn sp = spawnList[i];
            if (spawnByIndex && sp.miscType != ActorMiscType.Normal) {
                CharacterAttributeInfo playerAttr = Singleton<GameManager>.Instance.Battle.GetCharacterAttributeByIndex(camp, sp.id);
                if (playerAttr != null) {
                    charId = playerAttr.CharacterId;
                    break;
                }
            }
        }
        if (charId ==0 ) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Can't find default 3v3 Spawer charId"));
            }
        }

        return charId;
    }

    /// <summary>
    /// Acts only on a skeleton spawn in this camp whose actor id equals the default character id.
    /// It looks up that actor's attributes in the matching camp list, then spawns the same
    /// character and stage at the actor's x and z with y set to 0. The new actor has no soul press,
    /// takes the actor's misc type and uses Skeleton form.
    /// </summary>
    private void OnSkeletonSpawn(Camp cp, ActorBasicState actorBasic) {
        int charId = GetDefaultSpawerCharId();


        int actorId = actorBasic.Id;
        if (cp != camp || charId != actorId) {
            return;
        }
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        CharacterAttributeInfo attr = null;
        if (cp == Camp.Player) {
            attr = battleMgr.GetPlayerAttribute(actorId);
        } else {
            attr = battleMgr.GetEnemyAttribute(actorId);
        }
        if (attr == null) {
            return;
        }

        // spawn client actor
        Spawn newSpawn = new Spawn();
        newSpawn.id = attr.CharacterId;
        newSpawn.stage = attr.Stage;
        newSpawn.soulPressStage = 0;

        ActorType actorType;
        string prefab = SpawnManager.GetCharacterPrefab(newSpawn.id, newSpawn.stage, out actorType);
        if (string.IsNullOrEmpty(prefab)) {
            if (Global.DEBUG) {
                Debug.LogWarning("Invalid actor id: " + newSpawn.id);
            }
            return;
        }
        newSpawn.Prefab = prefab;
        newSpawn.ActorType = actorType;
        newSpawn.miscType = actorBasic.MiscType;

        Vector3 pos = actorBasic.CachedTransform.position;
        Vector3 spawnPos = new Vector3(pos.x, 0f, pos.z);
        OnSpawn(newSpawn, spawnPos, FormType.Skeleton);

        // Counts the extra actor; its death lowers _remaining again through the OnDead handler
        // that InitInstance subscribes.
        _remaining++;
    }

    void OnDestroy() {
        SpawnManager spawnMgr = Singleton<SpawnManager>.Instance;
        if (spawnMgr != null) {
            spawnMgr.UnregistSpawner(this);
        }

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null) {
            levelMgr.SkeletonSpawnEvent -= OnSkeletonSpawn;
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
        }
    }

    #endregion // MonoBehaviour callbacks

    #region Events

    /// <summary>
    /// Stops pending prefab loads so their actors are not created after the level ends. Each
    /// cleared handle is written back because Spawn is a struct.
    /// </summary>
    private void OnLevelFinished() {
        for (int i = 0; i < _spawnList.Count; ++i) {
            Spawn sp = _spawnList[i];
            if (sp.spawnCoroutine != null) {
                StopCoroutine(sp.spawnCoroutine);
                sp.spawnCoroutine = null;
                _spawnList[i] = sp;
            }
        }
    }

    #endregion // Events

    #region Public methods

    public void StartSpawn() {
        if (!gameObject.activeInHierarchy) {
            if (Global.DEBUG) {
                Debug.LogWarning("Spawner not active!");
            }
            return;
        }
        if (spawnWave <= 0 || _spawnList.Count == 0) { // Prologue Spawner && Empty Spawner
            return;
        }
        // A second call while a run is active is ignored, leaving the current counters as they
        // are.
        if (_isSpawning) {
            if (Global.DEBUG) {
                Debug.LogWarning("Spawner is already running!");
            }
            return;
        }
        _isSpawning = true;
        _curWave = 0;
        _remaining = Count;
        _spawnedCount = 0;
        // SpawnPrivate is called by name, first after spawnDelay seconds and then every spawnTime
        // seconds. With a delay of 0.5 and a time of 1, waves come at 0.5, 1.5 and 2.5 seconds.
        InvokeRepeating("SpawnPrivate", spawnDelay, spawnTime);
    }

    /// <summary>
    /// Resets the counters and cancels pending wave calls; coroutines already loading a prefab are
    /// not stopped here.
    /// </summary>
    public void StopSpawn() {
        if (!_isSpawning) {
            return;
        }
        _isSpawning = false;
        _curWave = 0;
        _remaining = 0;
        _spawnedCount = 0;
        CancelInvoke();
    }

    /// <summary>
    /// Reached only with an explicit FormType, as from OnSkeletonSpawn. Two-argument calls bind to
    /// the other OnSpawn, because C# prefers the overload that needs no default arguments. Unlike
    /// that overload, this one calls ActorResourceManager.Spawn without a third argument.
    /// </summary>
    private void OnSpawn(Spawn spawn, Vector3 position, FormType formType = FormType.Entity) {
        ActorResourceManager actorResourceMgr = Singleton<ActorResourceManager>.Instance;
        Transform instance = actorResourceMgr.Spawn(spawn.Prefab, position);
        if (instance != null) {
            InitInstance(spawn, instance, position, formType);

            int soulPressStage = spawn.soulPressStage;
            if (soulPressStage != 0) {
                ActorController ac = instance.GetComponent<ActorController>();
                ac.UpdateActorEffect(soulPressStage, ActorEffectUpdateMode.Add, "EffectFront");
            }
        }
    }

    #endregion // Public methods

    #region Private methods

    private void SpawnPrivate() {
        // Ends the run and clears IsSpawning when the object is inactive or the level has not
        // started.
        if (!gameObject.activeInHierarchy) {
            if (Global.DEBUG) {
                Debug.LogWarning("SpawnPrivate not active!");
            }
            _isSpawning = false;
            CancelInvoke();
            return;
        }
        if (!Singleton<LevelManager>.Instance.IsStart) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Level is not start, skip spawn actor!"));
            }
            _isSpawning = false;
            CancelInvoke();
            return;
        }
        ActorResourceManager actorResourceMgr = Singleton<ActorResourceManager>.Instance;
        Vector3 pos = _cachedTransform.position;
        for (int i = 0; i < _spawnList.Count; ++i) {
            Spawn spawn = _spawnList[i];
            // An unloaded prefab spawns later from a coroutine, after this wave has already been
            // counted; the handle is stored back in the list entry.
            if (!actorResourceMgr.IsPrefabLoaded(spawn.Prefab)) {
                spawn.spawnCoroutine = PreloadAndSpawn(spawn, pos);
                StartCoroutine(spawn.spawnCoroutine);
                _spawnList[i] = spawn;
            } else {
                OnSpawn(spawn, pos);
            }
        }
        // One wave is counted per call, so after spawnWave calls the invoke is cancelled and
        // IsSpawning turns false.
        _curWave++;
        if (_curWave >= spawnWave) {
            _isSpawning = false;
            CancelInvoke();
        }
    }

    /// <summary>
    /// Polls each frame until the prefab is loaded, then spawns through the two-argument OnSpawn.
    /// </summary>
    private IEnumerator PreloadAndSpawn(Spawn spawn, Vector3 position) {
        ActorResourceManager actorResourceMgr = Singleton<ActorResourceManager>.Instance;
        actorResourceMgr.LoadPrefabAsync(spawn.Prefab);
        while (!actorResourceMgr.IsPrefabLoaded(spawn.Prefab)) {
            yield return null;
        }
        OnSpawn(spawn, position);
    }

    private void OnSpawn(Spawn spawn, Vector3 position) {
        ActorResourceManager actorResourceMgr = Singleton<ActorResourceManager>.Instance;
        // Passes false as the third argument, unlike the skeleton path.
        Transform instance = actorResourceMgr.Spawn(spawn.Prefab, position, false);
        if (instance != null) {
            InitInstance(spawn, instance, position);

            int soulPressStage = spawn.soulPressStage;
            if (soulPressStage != 0) {
                ActorController ac = instance.GetComponent<ActorController>();
                ac.UpdateActorEffect(soulPressStage, ActorEffectUpdateMode.Add, "EffectFront");
            }
        }
    }

    /// <summary>
    /// When an ActorInitializer is present, it applies camp, type, id, stage, misc type, facing and
    /// restrain. A missing ActorBasicState returns before anything is counted or subscribed.
    /// </summary>
    private void InitInstance(Spawn spawn, Transform instance, Vector3 position, FormType formType = FormType.Entity) {
        ActorBasicState actorBasic = instance.GetComponent<ActorBasicState>();
        if (actorBasic == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("No ActorBasicState found!");
            }
            return;
        }
        ActorInitializer actorInitializer = instance.GetComponent<ActorInitializer>();
        if (actorInitializer != null) {
            Restrain restrain = Restrain.None;
            // Restrain comes from the character or monster config, depending on ActorType, and
            // stays None when there is no config.
            if (spawn.ActorType == ActorType.Character) {
                CharacterConfig config = Singleton<ConfigManager>.Instance.Character.FindConfigById(spawn.id);
                if (config != null) {
                    restrain = (Restrain)config.Restrain;
                }
            } else {
                MonsterConfig config = Singleton<ConfigManager>.Instance.MonsterConfig.FindConfigById(spawn.id);
                if (config != null) {
                    restrain = (Restrain)config.Restrain;
                }
            }
            actorInitializer.Init(camp, spawn.ActorType, spawn.id, spawn.stage, spawn.miscType, isFacingRight, restrain, formType);
        }
        actorBasic.AttachPoint.FixPosition(position);
        // World x of the assembly point, which is spawner x plus assemblyPointOffset;
        // OnDrawGizmosSelected draws the same point.
        actorBasic.AssemblyPoint = _cachedTransform.position.x + assemblyPointOffset;
        actorBasic.AppearanceType = appearanceType;
        // events
        actorBasic.OnDyingEvent += OnDead;

        // Counted even when no ActorInitializer was found.
        _spawnedCount++;
    }

    private void OnDead(ActorBasicState actor) {
        // Unsubscribes first, so one actor lowers _remaining at most once through this handler.
        actor.OnDyingEvent -= OnDead;
        _remaining--;
    }

    /// <summary>
    /// In the editor, marks the assembly point with a small blue sphere while the object is
    /// selected.
    /// </summary>
    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position + new Vector3(assemblyPointOffset, 0f, 0f), 0.1f);
    }

    #endregion // Private methods
}
