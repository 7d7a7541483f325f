/*
 * Spawns one player character at this object's position, in one of two modes chosen by
 * spawnByIndex. In index mode, playerId is an index into the battle's player list and the spawn
 * follows BattleMgr.OnPlayerSpawnEvent. Otherwise, playerId and stage are a character id and
 * stage, used directly when the level starts and logged as a test spawn. Both paths go through
 * Spawn, which checks that the level is running and the character is not alive, then spawns at
 * once or first loads the prefab in a coroutine. Awake subscriptions are removed in OnDestroy, and
 * level finish stops a pending load.
 */
using UnityEngine;
using System.Collections;

public class PlayerSpawner : MonoBehaviour {

    public int playerId;
    public int stage;
    public bool isMainPlayer;
    public bool isFacingRight;

    /// <summary>
    /// Decides both how playerId is read and which event triggers the spawn; Awake and OnDestroy
    /// test it again to unsubscribe what was subscribed, so it should not change in between.
    /// </summary>
    public bool spawnByIndex = true;

    /// <summary>
    /// Holds only the most recent preload coroutine, so OnLevelFinished can stop it.
    /// </summary>
    private IEnumerator _spawnCoroutine;

    #region Properties

    /// <summary>
    /// Resolves the prefab name the same way Spawn does. In index mode, an unknown index falls back
    /// to character id 0 and stage 0.
    /// </summary>
    public string Prefab {
        get {
            int charId, charStage;
            if (spawnByIndex) {
                BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
                CharacterAttributeInfo player = battleMgr.GetPlayerAttributeByIndex(playerId);
                if (player != null) {
                    charId = player.CharacterId;
                    charStage = player.Stage;
                } else {
                    charId = charStage = 0;
                }
            } else {
                charId = playerId;
                charStage = stage;
            }
            ActorType actorType;
            return SpawnManager.GetCharacterPrefab(charId, charStage, out actorType);
        }
    }

    #endregion // Properties

    #region MonoBehaviour callbacks

    void Awake() {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (spawnByIndex) {
            Singleton<GameManager>.Instance.Battle.OnPlayerSpawnEvent += OnPlayerSpawn;
        } else {
            Singleton<LevelManager>.Instance.LevelStartEvent += OnLevelStart;
        }
        // Registered in both modes, so a pending preload can be stopped either way.
        levelMgr.LevelFinishedEvent += OnLevelFinished;
        Singleton<SpawnManager>.Instance.RegistPlayerSpawner(this);
    }

    void OnDestroy() {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (spawnByIndex) {
            GameManager gm = Singleton<GameManager>.Instance;
            // The null checks let teardown continue when a manager is not available.
            if (gm != null) {
                gm.Battle.OnPlayerSpawnEvent -= OnPlayerSpawn;
            }
        } else {
            if (levelMgr != null) {
                levelMgr.LevelStartEvent -= OnLevelStart;
            }
        }
        if (levelMgr != null) {
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
        }
        SpawnManager spawnMgr = Singleton<SpawnManager>.Instance;
        if (spawnMgr != null) {
            spawnMgr.UnregistPlayerSpawner(this);
        }
    }

    #endregion // MonoBehaviour callbacks

    #region Events

    private void OnLevelStart() {
        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Spawn player: id {0}, stage {1} for test!", playerId, stage));
        }
        Spawn(playerId, stage, 0);
    }

    private void OnPlayerSpawn() {
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        CharacterAttributeInfo player = battleMgr.GetPlayerAttributeByIndex(playerId);
        if (player == null) { // invalid player id
            return;
        }
        int charId = player.CharacterId;
        int charStage = player.Stage;
        // Soul press stage is only known in index mode; the direct mode passes 0, which makes
        // SpawnImpl skip the effect.
        int soulPressStage = player.SoulPressStage;
        Spawn(charId, charStage, soulPressStage);
    }

    private void OnLevelFinished() {
        if (_spawnCoroutine != null) {
            StopCoroutine(_spawnCoroutine);
        }
    }

    #endregion // Events

    #region Private methods

    private void Spawn(int charId, int charStage, int soulPressStage) {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        // Spawning is refused until the level has started, so an event fired earlier spawns
        // nothing.
        if (!levelMgr.IsStart) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Level is not start, skip spawn player {0}!", charId));
            }
            return;
        }
        if (levelMgr.IsPlayerAlive(charId)) { // skip spawned player
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Player {0} is already spawned!", charId));
            }
            return;
        }
        ActorType actorType;
        string prefab = SpawnManager.GetCharacterPrefab(charId, charStage, out actorType);
        if (string.IsNullOrEmpty(prefab)) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Player charId:{0} Prefab Is Empty",charId));
            }
            return;
        }
        ActorResourceManager actorResourceMgr = Singleton<ActorResourceManager>.Instance;
        // An unloaded prefab is loaded asynchronously first; an already loaded one spawns in this
        // same call.
        if (!actorResourceMgr.IsPrefabLoaded(prefab)) {
            _spawnCoroutine = PreloadAndSpawn(prefab, actorType, charId, charStage, soulPressStage);
            StartCoroutine(_spawnCoroutine);
        } else {
            SpawnImpl(prefab, actorType, charId, charStage, soulPressStage);
        }
    }

    private IEnumerator PreloadAndSpawn(string prefab, ActorType actorType, int charId, int charStage = 0, int soulPressStage = 0) {
        ActorResourceManager actorResourceMgr = Singleton<ActorResourceManager>.Instance;
        actorResourceMgr.LoadPrefabAsync(prefab);
        // Polls once per frame. The coroutine ends only when the prefab loads or StopCoroutine is
        // called.
        while (!actorResourceMgr.IsPrefabLoaded(prefab)) {
            yield return null;
        }
        SpawnImpl(prefab, actorType, charId, charStage, soulPressStage);
    }

    private void SpawnImpl(string prefab, ActorType actorType, int charId, int charStage, int soulPressStage = 0) {
        Vector3 pos = transform.position;
        // Placed at the spawner's position, which is applied again to the attach point at the end.
        Transform instance = Singleton<ActorResourceManager>.Instance.Spawn(prefab, pos);
        if (instance == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("Failed to create player: " + prefab);
            }
            return;
        }
        ActorBasicState actorBasic = instance.GetComponent<ActorBasicState>();
        if (actorBasic == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("Player prefab is invalid!");
            }
            return;
        }
        ActorInitializer actorInitializer = instance.GetComponent<ActorInitializer>();
        // A missing initializer is only logged; the spawn continues without Init.
        if (actorInitializer == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("Actor initializer not bind!!!");
            }
        } else {
            Restrain restrain = Restrain.None;
            CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
            if (config != null) {
                // Restrain comes from the character config and stays None when no config exists
                // for charId.
                restrain = (Restrain)config.Restrain;
            }
            // Camp is always Player; isMainPlayer picks MainPlayer over Player as the misc type.
            actorInitializer.Init(Camp.Player, actorType, charId, charStage, isMainPlayer ? ActorMiscType.MainPlayer : ActorMiscType.Player, isFacingRight, restrain);
        }
        // Zero means no effect. Any other stage is passed to UpdateActorEffect with Add mode and
        // the EffectFront name.
        if (soulPressStage != 0) {
            ActorController ac = instance.GetComponent<ActorController>();
            ac.UpdateActorEffect(soulPressStage, ActorEffectUpdateMode.Add, "EffectFront");
        }
        actorBasic.AttachPoint.FixPosition(pos);
    }

    #endregion // Private methods
}
