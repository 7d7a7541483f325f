/*
 * Runs the local side of a shared world boss fight. It reports the local player's boss damage,
 * health and stats to the server, applies the boss HP the server sends back, and spawns
 * lightweight copies of the other synced players. Awake subscribes to level, network and world
 * boss events. OnBossAppear binds the boss's hurt event and starts an unscaled DamageTick timer,
 * which sends the accumulated damage or, when there is none, reports a change in the player's
 * health. Player spawn and death swap the tracked actor, and any unsent damage is sent before the
 * old actor is dropped.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using HutongGames.PlayMaker;

public class WorldBossSyncManager : SceneSingleton<WorldBossSyncManager>
{
    /// <summary>
    /// Sorting order offset passed to AdvanceSortingOrder for other players whose prefab lacks
    /// ActorBasicStateLite.
    /// </summary>
    const int OTHER_PLAYER_SORTING_ORDER = 1;
    const int PLAYER_SORTING_ORDER = 1000;
    const float TICK_INTERVAL = 0.1f;

    /// <summary>
    /// Horizontal range from which each other player's spawn x is drawn; y comes from otherPlayerY
    /// and z is 0.
    /// </summary>
    public float leftBorder;
    public float rightBorder;
    public float otherPlayerY = 1;
    /// <summary>
    /// Name and value pairs matched by FSM float variable name to seed the behaviour simulation FSM
    /// of other players.
    /// </summary>
    public List<PlayerPosData> playerPosDataList;
    /// <summary>
    /// Only x is used: when the fight is about to start, the player is moved to this x and keeps
    /// its own y and z.
    /// </summary>
    public Vector3 playerGroundPos;
    /// <summary>
    /// Executed at level start, before the other players are spawned.
    /// </summary>
    public List<EventDelegate> onLevelStart;

    [Serializable]
    public struct PlayerPosData
    {
        public string name;
        public float value;
    }

    private ActorAIType _bossAi;
    private ActorBasicState _player;
    private ActorBasicState _boss;
    /// <summary>
    /// Boss damage accumulated from the boss's hurt event since the last send. It is rounded up
    /// when sent and then reset to zero.
    /// </summary>
    private float _hitDamage;
    /// <summary>
    /// Last health reported to the server. The PlayerActorHealth setter compares against it so that
    /// a health report goes out only on change.
    /// </summary>
    private int _playerActorHealth;

    /// <summary>
    /// Scratch map from prefab name to instance count; PreSpawnPlayer fills it and clears it again.
    /// </summary>
    private Dictionary<string, int> _safePrefabDic = new Dictionary<string, int>();
    /// <summary>
    /// Damage report timer. It is replaced on every boss appearance, dropped when the boss
    /// disappears and cancelled on destroy.
    /// </summary>
    private TimerEvent _damageTEvent;

    /// <summary>
    /// Spawned other-player transforms, all despawned together by DespawnOtherPlayer.
    /// </summary>
    private List<Transform> _otherPlayerList = new List<Transform>();

    protected override void Awake()
    {
        base.Awake();
        UnityNetWork unNetWork = UnityNetWork.Instance;
        unNetWork.Protocol.OnResWorldBossHPLeftMessage += ResWorldBossHPLeft;
        LevelManager levelMgr = LevelManager.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
        levelMgr.LevelLoadedEvent += OnLevelLoaded;
        levelMgr.PlayerSpawnEvent += OnPlayerSpawn;
        levelMgr.PlayerDyingEvent += OnPlayerDie;
        levelMgr.BossAppearEvent += OnBossAppear;

        WorldBossMgr worldBossMgr = GameManager.Instance.WorlBossMgr;
        worldBossMgr.FightStartStateChangedEvent += OnFightStart;
        worldBossMgr.FightAboutToStartEvent += OnFightAboutToStart;
        worldBossMgr.BuffLevelChangedEvent += OnBuffLevelChanged;
    }

    /// <summary>
    /// Unsubscribes only from sources that still exist, then cancels the damage timer.
    /// </summary>
    protected override void OnDestroy()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
            levelMgr.LevelLoadedEvent -= OnLevelLoaded;
            levelMgr.PlayerSpawnEvent -= OnPlayerSpawn;
            levelMgr.PlayerDyingEvent -= OnPlayerDie;
            levelMgr.BossAppearEvent -= OnBossAppear;
        }

        UnityNetWork unNetWork = UnityNetWork.Instance;
        if (unNetWork != null)
        {
            unNetWork.Protocol.OnResWorldBossHPLeftMessage -= ResWorldBossHPLeft;
        }

        var gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            WorldBossMgr worldBossMgr = gameMgr.WorlBossMgr;
            worldBossMgr.FightStartStateChangedEvent -= OnFightStart;
            worldBossMgr.FightAboutToStartEvent -= OnFightAboutToStart;
            worldBossMgr.BuffLevelChangedEvent -= OnBuffLevelChanged;
        }

        ClearTimer();
        base.OnDestroy();
    }

    private void OnBuffLevelChanged()
    {
        if (_player == null)
        {
            return;
        }

        AddOrUpdateBuffLv();
    }

    /// <summary>
    /// A buff level of 0 adds nothing. Otherwise every buff id in WorldBossMgr.BuffIds is added or
    /// updated on the player at that level. Requires _player to be set.
    /// </summary>
    private void AddOrUpdateBuffLv()
    {
        WorldBossMgr worldBossMgr = GameManager.Instance.WorlBossMgr;
        int buffLv = worldBossMgr.Info.buffLevel;
        if (buffLv == 0)
        {
            return;
        }

        for (int i = 0; i < worldBossMgr.BuffIds.Count; ++i)
        {
            _player.Attack.AddOrUpdateBuff(worldBossMgr.BuffIds[i], 1, buffLv);
        }
    }

    /// <summary>
    /// This and the other level handlers do nothing while this object is inactive in the hierarchy.
    /// </summary>
    private void OnPlayerSpawn(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        InitActor(actor);
    }

    private void OnPlayerDie(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Passing null through SetActor sends the dying player's pending damage and stops tracking
        // it.
        SetActor(null);
    }

    private void SetActor(ActorBasicState actor)
    {
        if (_player != null)
        {
            UnInitActor();
        }

        if (actor == null)
        {
            return;
        }

        InitActor(actor);
    }

    /// <summary>
    /// Pending damage is rounded up and sent before the player is dropped. Example: 12.3
    /// accumulated damage sends 13.
    /// </summary>
    private void UnInitActor()
    {
        if (_player != null)
        {
            int damage = Mathf.CeilToInt(_hitDamage);
            _hitDamage = 0f;
            // Written to the field rather than the property so that no extra health report is
            // sent. Zeroing it means the next player's health counts as a change.
            _playerActorHealth = 0;
            // Must run before _player is cleared, because SendDamage reads the player's stats.
            SendDamage(damage);
            _player = null;
        }
    }

    /// <summary>
    /// Before the fight opens, the controller is held in rest state until OnFightStart releases it.
    /// A player spawning after the fight has opened is made invincible instead.
    /// </summary>
    private void InitActor(ActorBasicState actor)
    {
        _player = actor;
        bool open = GameManager.Instance.WorlBossMgr.IsFightStart;
        if (!open)
        {
            LevelManager.Instance.PlayerController.SetRestState(true);
        }
        else
        {
            _player.SetInvincible(true, 1f);
        }
        // Assigning through the property sends a health report when the rounded health differs
        // from the stored value.
        PlayerActorHealth = Mathf.CeilToInt(_player.Health);
        AddOrUpdateBuffLv();
    }

    /// <summary>
    /// The previous boss is unhooked before the new one is bound, so only the current boss feeds
    /// _hitDamage. Passing null just unbinds.
    /// </summary>
    private void InitBoss(ActorBasicState actor)
    {
        if (_boss != null)
        {
            _boss.OnWorldBossHurtHealthChangedEvent -= OnHitBossDamage;
            _boss = null;
        }

        if (actor == null)
        {
            return;
        }
        _boss = actor;
        _boss.OnWorldBossHurtHealthChangedEvent += OnHitBossDamage;
    }

    /// <summary>
    /// Any boss appearance or disappearance despawns the other players and cancels the old timer; a
    /// new DamageTick timer is added only when the boss appears.
    /// </summary>
    private void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        DespawnOtherPlayer();
        ActorBasicState boss = isAppear ? actor : null;
        InitBoss(boss);

        ClearTimer();
        if (isAppear)
        {
            _damageTEvent = TimerEventMgr.Instance.Add(0f, DamageTick, 0, 0.5f, TimeType.Unscaled);
        }
    }

    private void ClearTimer()
    {
        if (_damageTEvent != null)
        {
            _damageTEvent.Cancel();
            _damageTEvent = null;
        }
    }

    private void OnHitBossDamage(float damage)
    {
        _hitDamage += damage;
    }

    /// <summary>
    /// The setter sends a zero-damage message, which still carries the player's current health and
    /// stats.
    /// </summary>
    private int PlayerActorHealth
    {
        get
        {
            return _playerActorHealth;
        }
        set
        {
            if (_playerActorHealth == value)
            {
                return;
            }
            _playerActorHealth = value;
            SendDamage(0);
        }
    }

    /// <summary>
    /// Each tick sends either the accumulated damage or, when there is none, a health update if the
    /// rounded health changed. Example: 0.4 accumulated damage sends 1.
    /// </summary>
    private void DamageTick()
    {
        if (_player == null)
        {
            return;
        }

        if (_hitDamage > 0)
        {
            SendDamage(Mathf.CeilToInt(_hitDamage));
            _hitDamage = 0f;
        }
        else
        {
            PlayerActorHealth = Mathf.CeilToInt(_player.Health);
        }
    }

    /// <summary>
    /// Messages outside a world boss battle are dropped, with a warning only when Global.DEBUG is
    /// set. Requires _player to be set, because every field of the message is read from it.
    /// </summary>
    private void SendDamage(int damage)
    {
        WorldBossMgr worldBossMgr = GameManager.Instance.WorlBossMgr;
        if (!worldBossMgr.IsInBattle)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("not in worldBoss battle");
            }
            return;
        }

        ReqCharatorDamageMessage res = new ReqCharatorDamageMessage();
        res.BossHurt = damage;
        int atk = Mathf.CeilToInt(_player.Attack.BaseAtk);
        int def = Mathf.CeilToInt(_player.BaseDefence);
        int sta = Mathf.CeilToInt(_player.MaxStamina);
        // Crit is sent scaled by 10000 and rounded up, so 0.25 is sent as 2500. The other stats
        // are rounded up to integers.
        int crit = Mathf.CeilToInt(_player.Attack.BaseAbilityCrit * 10000);

        res.CharatorId = _player.Id;
        res.HpLeft = Mathf.CeilToInt(_player.Health);
        res.Atk = atk;
        res.Def = def;
        res.Sta = sta;
        res.Crit = crit;
        UnityNetWork.Instance.SendMessage(res, false);
    }

    /// <summary>
    /// While no player is tracked, the handler stays subscribed and can run again. After one
    /// successful run it unsubscribes itself, moves the player to playerGroundPos.x facing right,
    /// and clears the other players.
    /// </summary>
    private void OnFightAboutToStart()
    {
        if (_player == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("worldBoss curActor is null");
            }
            return;
        }

        var gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.WorlBossMgr.FightAboutToStartEvent -= OnFightAboutToStart;
        }

        Vector3 pos = _player.transform.position;
        _player.transform.position = new Vector3(playerGroundPos.x, pos.y, pos.z);
        _player.Orienter.IsFacingRight = true;
        DespawnOtherPlayer();
    }

    /// <summary>
    /// Checks IsFightStart because the event reports a change in fight start state; rest state is
    /// lifted only when the fight is open.
    /// </summary>
    private void OnFightStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        bool open = GameManager.Instance.WorlBossMgr.IsFightStart;
        if (!open)
        {
            return;
        }

        LevelManager levelMgr = LevelManager.Instance;
        levelMgr.PlayerController.SetRestState(false);
    }

    private void OnLevelLoaded()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }

    private void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // The onLevelStart delegates run before the other players spawn.
        EventDelegate.Execute(onLevelStart);
        SpawnOtherPlayer();
    }

    /// <summary>
    /// Counts one instance of the local fighter's simplified prefab plus one per synced player that
    /// uses the same prefab, then preloads each prefab with its count. Example: the local fighter
    /// and two synced players on prefab A, plus one on B, preload 3 of A and 1 of B. Dictionary.Add
    /// throws on an existing key, so the map must be empty on entry.
    /// </summary>
    private void PreSpawnPlayer()
    {
        GameManager gameMgr = GameManager.Instance;
        int characterId = gameMgr.Mission.FightingCharacter;
        int stage = 0;
        Character character = gameMgr.MainPlayer.FindCharacterById(characterId);
        if (character != null)
        {
            // A fighter id that is not found among the main player's characters falls back to
            // stage 0.
            stage = character.Stage;
        }
        string prefabName = GetSafePrefabName(characterId, stage);

        _safePrefabDic.Add(prefabName, 1);

        List<SyncPlayer> syncInfos = SyncPlayerInfo;
        for (int i = 0; i < syncInfos.Count; ++i)
        {
            SyncPlayer syncInfo = syncInfos[i];
            CharacterSyncInfo info = syncInfo.character;
            prefabName = GetSafePrefabName(info.CharacterId, info.StageLevel);

            if (prefabName == null)
            {
                continue;
            }

            int existCount;
            if (_safePrefabDic.TryGetValue(prefabName, out existCount))
            {
                _safePrefabDic[prefabName] = ++existCount;
            }
            else
            {
                _safePrefabDic.Add(prefabName, 1);
            }
        }

        ActorResourceManager manager = Singleton<ActorResourceManager>.Instance;
        foreach (KeyValuePair<string, int> pair in _safePrefabDic)
        {
            manager.PreSpawn(pair.Key, pair.Value, true, true);
        }

        _safePrefabDic.Clear();
    }

    private void SpawnOtherPlayer()
    {
        // With no synced players, the early return leaves any existing other players in place.
        List<SyncPlayer> syncInfoList = SyncPlayerInfo;
        if (syncInfoList.Count == 0)
        {
            if (Global.LOG)
            {
                Debug.Log("No OtherPlayer Info!");
            }

            return;
        }

        DespawnOtherPlayer();
        for (int i = 0; i < syncInfoList.Count; ++i)
        {
            // The index is passed instead of the entry so that the implementation can derive the
            // binder's character index as index + 1.
            SpawnOtherPlayerImpl(i);
        }
    }

    /// <summary>
    /// Each live transform has its soul press effect removed before it is despawned. Destroyed
    /// entries are skipped, and the list is emptied either way.
    /// </summary>
    private void DespawnOtherPlayer()
    {
        ActorResourceManager manager = Singleton<ActorResourceManager>.Instance;
        for (int i = 0; i < _otherPlayerList.Count; ++i)
        {
            Transform actor = _otherPlayerList[i];
            if (actor != null)
            {
                UpdateSoulPressEffect(actor, ActorEffectUpdateMode.Remove);
                manager.DespawnEx(actor, 1f);
            }
        }

        _otherPlayerList.Clear();
    }

    private List<SyncPlayer> SyncPlayerInfo
    {
        get
        {
            return GameManager.Instance.WorlBossMgr.SyncPlayerInfo;
        }
    }

    private void SpawnOtherPlayerImpl(int index)
    {
        List<SyncPlayer> syncInfoList = SyncPlayerInfo;
        SyncPlayer syncInfo = syncInfoList[index];
        CharacterSyncInfo info = syncInfo.character;
        string prefabName = GetSafePrefabName(info.CharacterId, info.StageLevel);
        // A fresh random x is drawn for every spawn, so positions change each time other players
        // are respawned.
        float x = UnityEngine.Random.Range(leftBorder, rightBorder);
        Vector3 pos = new Vector3(x, otherPlayerY, 0);

        ActorResourceManager manager = Singleton<ActorResourceManager>.Instance;
        // A failed spawn returns early and is not added to _otherPlayerList.
        Transform actor = manager.SpawnEx(prefabName, pos);
        if (actor == null)
        {
            return;
        }

        long playerId = syncInfo.player.PlayerId;

        PlayerBinder binder = actor.GetComponentInChildren<PlayerBinder>();
        if (binder == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(
                    string.Format("{0} PlayerBinder not bind, playerId:{1}!", prefabName, playerId)
                    );
            }
        }
        else
        {
            // init character
            int charIndex = 1 + index;
            binder.SetCharacterEx(charIndex, playerId, info);
        }

        // set sortingOrder
        ActorBasicStateLite actorBasicState = actor.GetComponent<ActorBasicStateLite>();
        // Prefabs without ActorBasicStateLite fall back to setting the Enemy camp's sorting layer
        // and an advanced order on the root Renderer.
        if (actorBasicState != null)
        {
            actorBasicState.InitRendererSortingLayer(Camp.Enemy);
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogError(
                    string.Format("actor:{0} not bind ActorBasicStateLite", prefabName)
                );
            }

            Renderer renderer = actor.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.sortingLayerName = LevelManager.GetSortingLayerByCamp(Camp.Enemy);
                renderer.sortingOrder = LevelManager.Instance.AdvanceSortingOrder(Camp.Enemy, OTHER_PLAYER_SORTING_ORDER);
            }
        }

        // Other players get the behaviour simulation FSM rather than the command and control FSMs,
        // and their controller is switched to manual mode.
        InitCharacterFsm(actor.gameObject, false);

        ActorController actorCtrl = actor.GetComponent<ActorController>();
        actorCtrl.ControllMode = ControllMode.Manual;

        // fix pos
        ActorAttachPoint attchPoint = actor.GetComponent<ActorAttachPoint>();
        attchPoint.FixPosition(pos);

        _otherPlayerList.Add(actor);

        // The soul press effect is drawn one order above the actor. When the actor has no
        // ActorBasicStateLite, it goes on EffectFront at order 0.
        UpdateSoulPressEffect(actor, ActorEffectUpdateMode.Add, syncInfo.player.SoulPressStage
            , actorBasicState != null ? actorBasicState.SortingLayerName : "EffectFront"
            , actorBasicState != null ? actorBasicState.SortingOrder + 1 : 0);
    }

    /// <summary>
    /// In Add mode, the soul suppression texture is shown only for a stage above 0 that has a
    /// config. Any other mode removes the effect and ignores the stage and sorting arguments.
    /// </summary>
    private void UpdateSoulPressEffect(Transform actor, ActorEffectUpdateMode mode
        , int stage = 0, string sortingLayerName = "EffectFront", int sortingOrder = 0)
    {
        if (actor == null)
        {
            return;
        }

        ActorController actorCtrl = actor.GetComponent<ActorController>();
        if (mode == ActorEffectUpdateMode.Add)
        {
            if (stage > 0)
            {
                int suppressId = SoulPressMgr.GetSoulPressId(stage, 0);
                var skillSuppessConfig = SoulPressMgr.GetSoulSuppressConfig(suppressId);
                if (skillSuppessConfig != null)
                {
                    actorCtrl.UpdateActorEffect(skillSuppessConfig.Texture, mode, sortingLayerName, sortingOrder);
                }
            }
        }
        else
        {
            actorCtrl.UpdateActorEffect(0, mode, "EffectFront", 0);
        }
    }

    /// <summary>
    /// The command and control FSMs are enabled only for the main player, and the behaviour
    /// simulation FSM only for everyone else. Each FSM is looked up by name and skipped if missing.
    /// </summary>
    private void InitCharacterFsm(GameObject owner, bool isMainPlayer)
    {
        PlayMakerFSM fsm = null;
        fsm = ActionUtils.GetGameObjectFsm(owner, "PlayerCommandFSM");
        if (fsm != null)
        {
            fsm.enabled = isMainPlayer;
        }

        fsm = ActionUtils.GetGameObjectFsm(owner, "PlayerControllFsm");
        if (fsm != null)
        {
            fsm.enabled = isMainPlayer;
        }

        fsm = ActionUtils.GetGameObjectFsm(owner, "PlayerBehaviorSimulateFSM");
        if (fsm != null)
        {
            fsm.enabled = !isMainPlayer;

            if (!isMainPlayer)
            {
                foreach (FsmFloat fsmFloat in fsm.FsmVariables.FloatVariables)
                {
                    // A 0 from FindFloatVariablesData is treated as no entry, so an explicit 0 in
                    // playerPosDataList cannot override the FSM's value.
                    float value = FindFloatVariablesData(fsmFloat.Name);
                    if (value == 0)
                    {
                        continue;
                    }
                    fsmFloat.Value = value;
                }
            }
        }
    }

    /// <summary>
    /// The first entry whose name matches wins; 0 is returned when nothing matches.
    /// </summary>
    private float FindFloatVariablesData(string variableName)
    {
        for (int i = 0; i < playerPosDataList.Count; ++i)
        {
            PlayerPosData data = playerPosDataList[i];
            if (data.name == variableName)
            {
                return data.value;
            }
        }

        return 0f;
    }

    /// <summary>
    /// Returns the stage's simplified prefab. Ids that are not in the character table, such as
    /// monster ids, return string.Empty.
    /// </summary>
    private static string GetSafePrefabName(int characterId, int stage)
    {
        var configMgr = Singleton<ConfigManager>.Instance;
        var characterCfg = configMgr.Character.GetConfigById(characterId);
        if (characterCfg == null)
        {
            return string.Empty;
        }

        CharacterResourceConfig.CharacterResource resource =
            CharacterResourceConfig.GetResource(characterCfg.ResourceId, stage);

        return resource.simplePrefab;
    }

    /// <summary>
    /// Server HP is ignored when no living boss is bound. Negative values are clamped to 0 before
    /// being applied.
    /// </summary>
    private void ResWorldBossHPLeft(Message arg)
    {
        ResWorldBossHPLeftMessage message = arg as ResWorldBossHPLeftMessage;

        int hp = message.HpLeft;

        if (_boss == null || !_boss.IsAlive)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("WorldBoss already die or not exist");
            }
            return;
        }

        if (hp < 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("WorldBoss leftHp:{0} is invalid", hp));
            }
            hp = 0;
        }

        _boss.WorldBossSetHp(hp);
    }
}
