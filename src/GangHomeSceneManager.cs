/*
 * Runs the gang home scene. On level events it opens the gang UI, spawns the local player at
 * _startPos, and spawns other gang members from server sync data at random x positions between
 * leftBorder and rightBorder. Level events are bound once in Awake. When the gang home level
 * finishes loading, it subscribes to the gang manager and requests player sync; the reply spawns
 * the other players, and level start spawns the main player. When loading of another level begins
 * from the gang home, the object is deactivated, the gang subscriptions are dropped and the
 * spawned actors are released. The main player gets the player camp, gesture control and the
 * command FSMs; other players get the enemy camp, manual control and the behavior-simulation FSM,
 * and each gets a soul suppress effect one sorting step above it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 帮会开门场景
/// </summary>
public class GangHomeSceneManager : SceneSingleton<GangHomeSceneManager>
{
    /// <summary>
    /// Sorting order handed to the main player's PlayerBinder.SetCharacter.
    /// </summary>
    private const int PLAYER_SORTING_ORDER = 1000;
    /// <summary>
    /// Order step passed to LevelManager.AdvanceSortingOrder for another player that has no
    /// ActorBasicStateLite and falls back to its own Renderer.
    /// </summary>
    private const int OTHER_PLAYER_SORTING_ORDER = 1;

    /// <summary>
    /// 主玩家
    /// </summary>
    private Transform _mainPlayer;
    /// <summary>
    /// Command component of the current main player. Its finish event is relayed as
    /// OnPlayerDoCommandEvent, and the handler is detached before each respawn and on unload so it
    /// does not stay attached to an old player.
    /// </summary>
    private PlayerCommand _mainPlayerCommand;

    /// <summary>
    /// 其他玩家
    /// </summary>
    private List<Transform> _otherPlayerList = new List<Transform>();
    /// <summary>
    /// 玩家位置信息
    /// </summary>
    private List<PlayerSyncInfo> _playersPos = new List<PlayerSyncInfo>();
    /// <summary>
    /// NPC列表
    /// </summary>
    private List<GangNpcBinder> _npcList = new List<GangNpcBinder>();
    /// <summary>
    /// 可生存的地图左边界和右边界
    /// </summary>
    public float leftBorder = -44;
    public float rightBorder = 44;
    /// <summary>
    /// 初始位置
    /// </summary>
    public float otherPlayerY;
    /// <summary>
    /// Spawn point of the main player; other players reuse its y and z and only get a new x.
    /// </summary>
    public Vector3 _startPos; 

    private Dictionary<string, int> _safePrefabDic = new Dictionary<string, int>();

    /// <summary>
    /// Raised with the type of each command the main player finishes, forwarded from
    /// PlayerCommand.PlayerCommandFinishEvent.
    /// </summary>
    public event Callback<PlayerCommandType> OnPlayerDoCommandEvent;
    /// <summary>
    /// Raised with the main player's transform once camp, FSMs, controller, position and effect are
    /// all set up.
    /// </summary>
    public event Callback<Transform> PlayerSpawnEvent;

    public Transform MainPlayer
    {
        get { return _mainPlayer; }
    }

    /// <summary>
    /// 是否隐藏玩家
    /// </summary>
    public void HideOtherPlayer(bool isHide)
    {
        // Only players currently held in _otherPlayerList are toggled.
        for (int i = 0; i < _otherPlayerList.Count; ++i)
        {
            _otherPlayerList[i].gameObject.SetActive(!isHide);
        }
    }

    /// <summary>
    /// Events are bound once here and stay bound across level loads; OnDestroy unbinds them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        BindEvent();
    }

    private void OnLevelLoaded()
    {
        // The level events are bound for every level, so each handler first filters on
        // IsGangHomeLevel.
        if (!Singleton<LevelManager>.Instance.IsGangHomeLevel)
        {
            return;
        }

        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangPanel, false);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.MainPanel, false);

        // These two subscriptions are made on each gang home load and paired with the removals in
        // OnLevelUnload.
        Singleton<GameManager>.Instance.GangMgr.OnResSyncGangPlayerEvent += OnResSyncGangPlayer;

        Singleton<GameManager>.Instance.GangMgr.OnQuitGangEvent += OnQuitGang;

        // The reply arrives through OnResSyncGangPlayer, which spawns the other players.
        Singleton<GameManager>.Instance.GangMgr.ReqSyncGangPlayerMessage();
    }

    private void OnLevelStart()
    {
        if (!Singleton<LevelManager>.Instance.IsGangHomeLevel)
        {
            return;
        }

        // The main player spawns on level start rather than on load; other players spawn whenever
        // a sync reply arrives.
        SpawnPlayer();
    }

    private void OnLevelUnload(string newLevel)
    {
        LevelManager levelManager = Singleton<LevelManager>.Instance;

        // This runs before the gang home check, because the level events stay bound while the
        // object is inactive. An object deactivated when a previous visit ended is reactivated as
        // GangHome starts loading. If the current level is also the gang home, the deactivation
        // below runs afterwards and takes effect.
        if (newLevel == "GangHome")
        {
            gameObject.SetActive(true);
        }

        if (!levelManager.IsGangHomeLevel)
        {
            return;
        }

        gameObject.SetActive(false);

        // The main player transform is only forgotten here, and its command finish handler is
        // detached.
        _mainPlayer = null;
        if (_mainPlayerCommand != null)
        {
            _mainPlayerCommand.PlayerCommandFinishEvent -= OnPlayerCommandFinish;
            _mainPlayerCommand = null;
        }
        _otherPlayerList.Clear();
        _npcList.Clear();

        if (Singleton<GameManager>.Instance)
        {
            Singleton<GameManager>.Instance.GangMgr.OnResSyncGangPlayerEvent -= OnResSyncGangPlayer;

            Singleton<GameManager>.Instance.GangMgr.OnQuitGangEvent -= OnQuitGang;
        }

        DespawnOtherPlayer();
    }

    private void BindEvent()
    {
        LevelManager levelManager = Singleton<LevelManager>.Instance;

        // LevelStartLoadingEvent drives teardown through OnLevelUnload, which receives the name of
        // the level about to load.
        levelManager.LevelLoadedEvent += OnLevelLoaded;
        levelManager.LevelStartEvent += OnLevelStart;
        levelManager.LevelStartLoadingEvent += OnLevelUnload;
    }

    private void UnBindEvent()
    {
        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if (levelManager != null)
        {
            levelManager.LevelStartLoadingEvent -= OnLevelUnload;
            levelManager.LevelLoadedEvent -= OnLevelLoaded;
            levelManager.LevelStartEvent -= OnLevelStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
        }

        if (_mainPlayerCommand != null)
        {
        }
    }

    public void AddNpc(GangNpcBinder npc)
    {
        _npcList.Add(npc);
    }

    public void RemoveNpc(GangNpcBinder npc)
    {
        _npcList.Remove(npc);
    }

    /// <summary>
    /// Returns the first registered NPC with the given system type, in AddNpc order. When none
    /// matches, it returns null with a debug warning, so callers must check the result.
    /// </summary>
    public GangNpcBinder FindNpc(GangSystemType type)
    {
        for (int i = 0; i < _npcList.Count; ++i)
        {
            GangNpcBinder npc = _npcList[i];
            if (npc.systemType == type)
            {
                return npc;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find npc: " + type);
        }
        return null;
    }

    protected override void OnDestroy()
    {
        UnBindEvent();
        base.OnDestroy();
    }

    private void OnResSyncGangPlayer(List<PlayerSyncInfo> playersPos)
    {
        // The reply's list replaces the stored one. An empty reply leaves existing other players
        // in place, because SpawnOtherPlayer returns before despawning.
        _playersPos = playersPos;

        SpawnOtherPlayer();
    }

    private void OnQuitGang(long playeId)
    {
        Singleton<LevelManager>.Instance.StartLevel("Main", false);
    }

    private void SpawnOtherPlayer()
    {
        if (_playersPos.Count == 0)
        {
            if (Global.LOG)
            {
                Debug.Log("No OtherPlayer Info!");
            }

            return;
        }

        // Existing other players are released first, so a repeated reply replaces the crowd
        // instead of adding to it.
        DespawnOtherPlayer();

        // The loop index also numbers the temporary character ids inside SpawnOtherPlayerImpl.
        for (int i = 0; i < _playersPos.Count; i++)
        {
            SpawnOtherPlayerImpl(i);
        }
    }

    private void DespawnOtherPlayer()
    {
        ActorResourceManager actorResMgr = Singleton<ActorResourceManager>.Instance;
        for (int i = 0; i < _otherPlayerList.Count; i++)
        {
            Transform player = _otherPlayerList[i];
            if (player != null)
            {
                // The soul suppress effect is removed before DespawnEx releases the actor; in
                // Remove mode the stage argument is ignored.
                UpdateSoulPressEffect(player, ActorEffectUpdateMode.Remove, 0);
                actorResMgr.DespawnEx(player, 1F);
            }
        }

        _otherPlayerList.Clear();
    }

    private void SpawnOtherPlayerImpl(int index)
    {
        //其他玩家的位置信息
        PlayerSyncInfo otherPos = _playersPos[index];

        // One entry is drawn at random. Integer Random.Range excludes its upper bound, so with 3
        // entries the index is 0, 1 or 2.
        var frames = otherPos.GetCharacterSyncInfo();
        //现在从frames随机取点，简化为随机取个角色
        CharacterSyncInfo frame = frames[Random.Range(0, frames.Count)];

        //种族对象名
        string safePrefabName = GetSafePrefabName(frame.CharacterId, frame.StageLevel);

        // Unity's float Random.Range includes both bounds, so with the default borders x lies
        // anywhere in [-44, 44].
        float centerX = Random.Range(this.leftBorder, this.rightBorder);
        Vector3 position = new Vector3(centerX, _startPos.y, _startPos.z);

        //创建玩家
        ActorResourceManager actorResMgr = Singleton<ActorResourceManager>.Instance;
        // An actor that fails to spawn is skipped and never added to _otherPlayerList.
        Transform player = actorResMgr.SpawnEx(safePrefabName, position);
        if (player == null)
        {
            return;
        }

        long otherPlayerId = otherPos.PlayerId;

        //临时角色自定义id计算：从1开始依次排列
        int characterCustomId = 1 + index;
        // The binder shows the chosen frame under the temporary id together with the owner's
        // player id. A missing binder only logs in debug builds.
        PlayerBinder pb = player.GetComponentInChildren<PlayerBinder>();
        if (pb == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0} PlayerBinder not bind, playerId:{1}!", safePrefabName, otherPlayerId));   
            }
        }
        else
        {
            //每个frame显示它对应的（临时）角色
            pb.SetCharacterEx(characterCustomId, otherPlayerId, frame);
        }

        ActorBasicStateLite actor = player.GetComponent<ActorBasicStateLite>();
        if (actor != null)
        {
            // Other players are sorted in the enemy camp's layer, the main player in the player
            // camp's.
            actor.InitRendererSortingLayer(Camp.Enemy);
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("actor:{0} not bind ActorBasicStateLite", safePrefabName));
            }
            Renderer renderer = player.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.sortingLayerName = LevelManager.GetSortingLayerByCamp(Camp.Enemy);
                renderer.sortingOrder = Singleton<LevelManager>.Instance.AdvanceSortingOrder(Camp.Enemy, OTHER_PLAYER_SORTING_ORDER);   
            }
        }

        // Passing false enables the behavior-simulation FSM and disables the command and control
        // FSMs.
        InitCharacterFsm(player.gameObject, false);

        //设置AI方式
        ActorController ac = player.GetComponent<ActorController>();
        // Manual mode, whereas the main player is set to Gesture.
        ac.ControllMode = ControllMode.Manual;

        ActorAttachPoint aap = player.GetComponent<ActorAttachPoint>();
        aap.FixPosition(position);
        // Added only after setup, so DespawnOtherPlayer and HideOtherPlayer reach it.
        _otherPlayerList.Add(player);

        // The effect uses the synced soul press stage and is ordered one above the actor; stage 0
        // adds nothing.
        UpdateSoulPressEffect(player, ActorEffectUpdateMode.Add, otherPos.SoulPressStage, actor.SortingLayerName, actor.SortingOrder + 1);
    }


    private void SpawnPlayer()
    {
        // OnSpawnMyPlayer subscribes to the new player's PlayerCommand, so the old handler is
        // removed first. Without this, a respawn would leave the handler on the previous
        // component.
        if (_mainPlayerCommand != null)
        {
            _mainPlayerCommand.PlayerCommandFinishEvent -= OnPlayerCommandFinish;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;

        SoulPressMgr soulPressMgr = gameMgr.SoulPressMgr;
        // A locked soul suppress system yields stage 0. The stage only matters when adding, so it
        // does not change the removal below.
        int soulPressStage = soulPressMgr.IsSystemUnlock ? soulPressMgr.CurStage : 0;
        ActorResourceManager actorResMgr = Singleton<ActorResourceManager>.Instance;
        if (_mainPlayer != null)
        {
            UpdateSoulPressEffect(_mainPlayer, ActorEffectUpdateMode.Remove, soulPressStage);
            actorResMgr.DespawnEx(_mainPlayer, 1F);           
        }

        // The prefab follows the mission's fighting character. Stage stays 0 when the main player
        // does not own that character.
        int characterId = gameMgr.Mission.FightingCharacter;
        int stage = 0;
        var character = gameMgr.MainPlayer.FindCharacterById(characterId);
        if (character != null)
        {
            stage = character.Stage;
        }

        string safePrefabName = GetSafePrefabName(characterId, stage);
        // GetSafePrefabName returns an empty string when a config lookup fails; a name without a
        // resource stops the spawn with a warning.
        if (!ResourceManager.HasResource(safePrefabName))
        {
            Debug.LogWarningFormat("Failed to find :{0} ab ", safePrefabName);
            return;
        }

        OnSpawnMyPlayer(safePrefabName, _startPos);
    }

    private static string GetSafePrefabName(int characterId, int stage)
    {
        // Returns the simple prefab for the character's resource at the given stage, or
        // string.Empty when the character config or the resource entry is missing.
        CharacterConfig cfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        if (cfg == null)
        {
            return string.Empty;
        }

        CharacterResourceConfig.CharacterResource res = CharacterResourceConfig.GetResource(cfg.ResourceId, stage);
        if (res != null)
        {
            return res.simplePrefab;
        }

        return string.Empty;
    }

    private void OnPlayerCommandFinish(PlayerCommandType type)
    {
        if (OnPlayerDoCommandEvent != null)
        {
            OnPlayerDoCommandEvent.Invoke(type);
        }
    }

    /// <summary>
    /// If SpawnEx returns null, no setup runs and PlayerSpawnEvent is not raised.
    /// </summary>
    private void OnSpawnMyPlayer(string safePrefabName, Vector3 position)
    {
        ActorResourceManager actorResMgr = Singleton<ActorResourceManager>.Instance;
        _mainPlayer = actorResMgr.SpawnEx(safePrefabName, position);
        if (_mainPlayer != null)
        {
            PlayerBinder pb = _mainPlayer.GetComponentInChildren<PlayerBinder>();
            if (pb == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("{0} PlayerBinder not bind!", safePrefabName));                    
                }
            }
            else
            {
                pb.SetCharacter(Camp.Player, PLAYER_SORTING_ORDER, 0, null);                
            }

            ActorBasicStateLite actor = _mainPlayer.GetComponent<ActorBasicStateLite>();
            if (actor != null)
            {
                actor.InitRendererSortingLayer(Camp.Player);
            }
            else
            {
                if (Global.DEBUG)
                {
                    Debug.LogError(string.Format("actor:{0} not bind ActorBasicStateLite", safePrefabName));
                }
                Renderer renderer = _mainPlayer.GetComponent<Renderer>();
                if (renderer != null)
                {
                    renderer.sortingLayerName = LevelManager.GetSortingLayerByCamp(Camp.Player);
                    renderer.sortingOrder = Singleton<LevelManager>.Instance.AdvanceSortingOrder(Camp.Player, 1);
                }
            }

            // Passing true enables the command and control FSMs and disables the simulation FSM.
            InitCharacterFsm(_mainPlayer.gameObject, true);

            _mainPlayerCommand = _mainPlayer.GetComponent<PlayerCommand>();
            if (_mainPlayerCommand == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("PlayerCommand not bind!");
                }
            }
            else
            {
                // Paired with the removals in SpawnPlayer and OnLevelUnload.
                _mainPlayerCommand.PlayerCommandFinishEvent += OnPlayerCommandFinish;
            }

            ActorController playerController = _mainPlayer.GetComponent<ActorController>();
            playerController.ControllMode = ControllMode.Gesture;

            // LevelManager is given this controller as its player controller.
            Singleton<LevelManager>.Instance.PlayerController = playerController;

            ActorAttachPoint attachPoint = _mainPlayer.GetComponent<ActorAttachPoint>();
            attachPoint.FixPosition(position);

            // Added after the sorting layer is set, because the effect's layer and order are read
            // from ActorBasicStateLite.
            UpdateSoulPressEffect(ActorEffectUpdateMode.Add);

            // Raised last, so listeners get a fully configured player.
            if (PlayerSpawnEvent != null)
            {
                PlayerSpawnEvent.Invoke(_mainPlayer);
            }
        }
    }

    private void UpdateSoulPressEffect(ActorEffectUpdateMode mode)
    {
        SoulPressMgr soulPressMgr = Singleton<GameManager>.Instance.SoulPressMgr;
        // Adding is skipped once the system has lost efficacy, but removal still proceeds.
        if (soulPressMgr.IsLoseEfficacy && mode == ActorEffectUpdateMode.Add)
        {
            return;
        }

        string sortingLayerName = "EffectFront";
        int sortingOrder = 0;
        // With a main player, the effect goes into the actor's layer one order above it; for
        // example, an actor order of 5 gives 6. Without one the defaults stay, but the overload
        // below then returns on the null actor.
        if (_mainPlayer != null)
        {
            ActorBasicStateLite actor = _mainPlayer.GetComponent<ActorBasicStateLite>();
            sortingLayerName = actor.SortingLayerName;
            sortingOrder = actor.SortingOrder + 1;
        }

        UpdateSoulPressEffect(_mainPlayer, mode, soulPressMgr.CurStage, sortingLayerName, sortingOrder);
    }

    private void UpdateSoulPressEffect(Transform actor, ActorEffectUpdateMode mode, int stage = 0, string sortingLayerName = "EffectFront", int sortingOrder = 0)
    {
        // A null actor does nothing in either mode.
        if (actor == null)
        {
            return;
        }

        ActorController ac = actor.GetComponent<ActorController>();
        if (mode == ActorEffectUpdateMode.Add)
        {
            // Stage 0 or below adds no effect. The config id is built from the stage with a second
            // argument of 0, and a missing config also adds nothing.
            if (stage > 0)
            {
                int id = SoulPressMgr.GetSoulPressId(stage, 0);
                SoulSuppressConfig soulPressConfig = SoulPressMgr.GetSoulSuppressConfig(id);
                if (soulPressConfig != null)
                {
                    ac.UpdateActorEffect(soulPressConfig.Texture, mode, sortingLayerName, sortingOrder);
                }
            }
        }
        else
        {
            // Removal ignores the stage and passes texture 0 with the default layer and order.
            ac.UpdateActorEffect(0, mode, "EffectFront", 0);
        }
    }

    private void InitCharacterFsm(GameObject owner, bool isMainPlayer)
    {
        // Each FSM is looked up by name and skipped when absent.
        PlayMakerFSM commandFsm = ActionUtils.GetGameObjectFsm(owner, "PlayerCommandFSM");
        if (commandFsm != null)
        {
            commandFsm.enabled = isMainPlayer;
        }

        PlayMakerFSM controllFsm = ActionUtils.GetGameObjectFsm(owner, "PlayerControllFsm");
        if (controllFsm != null)
        {
            controllFsm.enabled = isMainPlayer;
        }

        PlayMakerFSM simulateFsm = ActionUtils.GetGameObjectFsm(owner, "PlayerBehaviorSimulateFSM");
        if (simulateFsm != null)
        {
            simulateFsm.enabled = !isMainPlayer;
        }
    }
}
