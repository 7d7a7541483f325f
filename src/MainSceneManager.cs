/*
 * Keeps the home scene's actors and camera in step with the game state: it spawns the local player
 * and the synced other players, moves the camera between scenes and battle scenes, and shows the
 * soul-press aura on actors. LevelManager events bound in Awake drive the cycle: unloading the
 * main level deactivates it and drops actor references, loading subscribes to GameManager events
 * and resets the battle scene id, and starting spawns the players. MoveToScene picks a
 * CameraPanning and marks a transition, and the transition is cleared when that panning's
 * onFinished callback runs. The two UpdateSoulPressEffect overloads, and every spawn and despawn
 * path, attach or detach the aura.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainSceneManager : SceneSingleton<MainSceneManager>
{
    /// <summary>
    /// Passed to LevelManager.AdvanceSortingOrder for an other player's renderer, but only when the
    /// prefab has no ActorBasicStateLite.
    /// </summary>
    const int OTHER_PLAYER_SORTING_ORDER = 1;
    /// <summary>
    /// Passed to the main player's PlayerBinder.SetCharacter in the same slot where other players
    /// get 1 + their list index.
    /// </summary>
    const int PLAYER_SORTING_ORDER = 1000;
    /// <summary>
    /// In this class it is used only as the radius of the gizmo spheres drawn in
    /// OnDrawGizmosSelected.
    /// </summary>
    const float TICK_INTERVAL = 0.1f;    
    /// <summary>
    /// Together with rightBorder, this sets the range for Random.Range, which picks each other
    /// player's spawn x.
    /// </summary>
    public float leftBorder;
    public float rightBorder;
    /// <summary>
    /// The y coordinate of every other player's spawn position, which uses z = 0.
    /// </summary>
    public float otherPlayerY = 1.0f;
    /// <summary>
    /// The main player's spawn position, the x that PlayerMoveToTarget runs to and the point
    /// PlayerTeleport moves to (keeping the current y).
    /// </summary>
    public Vector3 playerLocation;
    public float cameraPanningDelay = 1.0f;
    /// <summary>
    /// Indexed by (int)SceneType in MoveToScene, so the order must follow the enum; null entries
    /// are skipped when binding listeners and end the transition at once.
    /// </summary>
    public CameraPanning[] sceneCameraPanning;
    /// <summary>
    /// Chapter n uses index (n-1)*2 for the panning reached by a non-teleport move and (n-1)*2+1
    /// for its battle-scene panning; every entry gets OnBattleScenePanningFinished.
    /// </summary>
    public CameraPanning[] battleScenePanning;
    public CameraPanning firstBattleScenePanning;
    public event Callback<bool> OnSceneChangedEvent;
    public event Callback OnBattleSceneChangedEvent;
    public event Callback<PlayerCommandType> OnPlayerDoCommandEvent;
    public event Callback FirstBattleScenePanningFinishedEvent;
    /// <summary>
    /// Starts at 1 and is replaced from the mission's current level in OnLevelLoaded.
    /// </summary>
    private int _curBattleSceneId = 1;
    /// <summary>
    /// Starts at 1, which is odd, so IsBattleScene is true before any battle move has run.
    /// </summary>
    private int _curBattleScenePanningIndex = 1;
    private SceneType _curSceneType;
    private SceneType _preSceneType;
    private bool _isMovingForward;
    private bool _isInTransition;
    /// <summary>
    /// Null between levels and after a failed spawn; every use of it checks for null first.
    /// </summary>
    private Transform _mainPlayer;
    private List<Transform> _otherPlayerList = new List<Transform>();
    private List<NpcBinder> _npcList = new List<NpcBinder>();
    private int _spawnIndex = 0;
    private Dictionary<string, int> _safePrefabDic = new Dictionary<string, int>();
    /// <summary>
    /// The setter raises OnSceneChangedEvent only when the value really changes, so setting the
    /// same value twice notifies only once.
    /// </summary>
    public bool IsInTransition
    {
        get { return _isInTransition; }
        private set
        {
            if (_isInTransition == value)
            {
                return;
            }
            _isInTransition = value;
            if (OnSceneChangedEvent != null)
            {
                OnSceneChangedEvent(_isInTransition);
            }
        }
    }
    public bool IsMovingForward
    {
        get { return _isMovingForward; }
    }
    /// <summary>
    /// True for odd panning indices, which are the ones MoveToBattleScene chooses on a teleport or
    /// when the current index is even.
    /// </summary>
    public bool IsBattleScene
    {
        // 1 3 5 7 9
        get { return _curBattleScenePanningIndex % 2 == 1; }
    }

    public int CurBattleSceneId
    {
        get { return _curBattleSceneId; }
    }
    /// <summary>
    /// PreSceneType is written only when the scene type actually changes, so it always holds the
    /// scene that was last left.
    /// </summary>
    public SceneType CurSceneType
    {
        get { return _curSceneType; }
        private set
        {
            if (_curSceneType == value)
            {
                return;
            }
            PreSceneType = _curSceneType;
            _curSceneType = value;
        }
    }

    public SceneType PreSceneType
    {
        get { return _preSceneType; }
        private set { _preSceneType = value; }
    }

    public SceneType PlayerSceneType
    {
        get { return CurSceneType == SceneType.Home ? CurSceneType : SceneType.Home; }
    }
    /// <summary>
    /// Sets up the LevelManager subscriptions and the panning listeners; these last for this
    /// object's whole life and are removed in OnDestroy.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //检查场景索引
        if ((Global.DEBUG && sceneCameraPanning.Length < 4) || firstBattleScenePanning == null)
        {
            Debug.LogWarning("Invalid scene camera panning!");
        }
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelUnload;
        levelMgr.LevelLoadedEvent += OnLevelLoaded;
        levelMgr.LevelStartEvent += OnLevelStart;
        AddListener();
    }

    /// <summary>
    /// Removes the level, GameManager and panning subscriptions; GameManager may already be gone
    /// during teardown, which is why it is null-checked.
    /// </summary>
    protected override void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
            levelMgr.LevelLoadedEvent -= OnLevelLoaded;
            levelMgr.LevelStartEvent -= OnLevelStart;
        }
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            mgr.Mission.OnFightingCharacterChangedEvent -= OnFightingCharacterChanged;
            mgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            mgr.SoulPressMgr.OnSoulPressChangeEvent -= OnOnSoulPressChange;
            mgr.SoulPressMgr.OnSoulPressInfoEvent -= OnSoulPressInfo;
            mgr.SoulPressMgr.EffectStageEchangedEvent -= OnEffectStageEchanged;
            mgr.MainSceneMgr.OtherPlayerInfoChangedEvent -= SpawnOtherPlayer;
        }
        RemoveListener();
        base.OnDestroy();
    }
    /// <summary>
    /// Sends each panning's onFinished to a handler that depends on the group it belongs to: battle
    /// pannings, per-scene pannings, or the first battle panning.
    /// </summary>
    void AddListener()
    {
        for (int i = 0; i < battleScenePanning.Length; i++)
        {
            CameraPanning panning = battleScenePanning[i];
            EventDelegate.Add(panning.onFinished, OnBattleScenePanningFinished);
        }
        for (int i = 0; i < sceneCameraPanning.Length; i++)
        {
            CameraPanning panning = sceneCameraPanning[i];
            if (panning == null)
            {
                continue;
            }
            EventDelegate.Add(panning.onFinished, OnSceneCameraPanningFinished);
        }

        EventDelegate.Add(firstBattleScenePanning.onFinished, OnFristBattleScenePanningFinished);
    }
    void RemoveListener()
    {
        for (int i = 0; i < battleScenePanning.Length; i++)
        {
            CameraPanning panning = battleScenePanning[i];
            EventDelegate.Remove(panning.onFinished, OnBattleScenePanningFinished);
        }
        for (int i = 0; i < sceneCameraPanning.Length; i++)
        {
            CameraPanning panning = sceneCameraPanning[i];
            if (panning == null)
            {
                continue;
            }
            EventDelegate.Remove(panning.onFinished, OnSceneCameraPanningFinished);
        }
        EventDelegate.Remove(firstBattleScenePanning.onFinished, OnFristBattleScenePanningFinished);
    }
    /// <summary>
    /// Runs when a level starts loading; it is named for newLevel, the level about to load, while
    /// IsMainLevel still describes the level being left.
    /// </summary>
    void OnLevelUnload(string newLevel)
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        //如果场景切换到主场景，自动start主场景
        if (newLevel == levelMgr.MainLevel)
        {
            gameObject.SetActive(true);
        }
        // Only when the main level is being left does it go inactive, drop its GameManager
        // subscriptions and forget its actors; those actors belong to the level that is unloading.
        if (!levelMgr.IsMainLevel)
        {
            return;
        }
        gameObject.SetActive(false);
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            mgr.Mission.OnFightingCharacterChangedEvent -= OnFightingCharacterChanged;
            mgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            mgr.SoulPressMgr.OnSoulPressChangeEvent -= OnOnSoulPressChange;
            mgr.SoulPressMgr.OnSoulPressInfoEvent -= OnSoulPressInfo;
            mgr.SoulPressMgr.EffectStageEchangedEvent -= OnEffectStageEchanged;
            mgr.MainSceneMgr.OtherPlayerInfoChangedEvent -= SpawnOtherPlayer;
        }
        _mainPlayer = null;
        _otherPlayerList.Clear();
        _npcList.Clear();
    }

    /// <summary>
    /// GameManager subscriptions are made only while the main level is loaded and are removed again
    /// in OnLevelUnload.
    /// </summary>
    void OnLevelLoaded()
    {
        if (!Singleton<LevelManager>.Instance.IsMainLevel)
        {
            return;
        }
        GameManager mgr = Singleton<GameManager>.Instance;
        mgr.Mission.OnFightingCharacterChangedEvent += OnFightingCharacterChanged;
        mgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        mgr.SoulPressMgr.OnSoulPressChangeEvent += OnOnSoulPressChange;
        mgr.SoulPressMgr.OnSoulPressInfoEvent += OnSoulPressInfo;
        mgr.SoulPressMgr.EffectStageEchangedEvent += OnEffectStageEchanged;
        mgr.MainSceneMgr.OtherPlayerInfoChangedEvent += SpawnOtherPlayer;
        InitBattleSceneId();
        // Assigning Home also stores the previous type in PreSceneType; if the type was already
        // Home, nothing changes.
        CurSceneType = SceneType.Home;
    }

    /// <summary>
    /// Maps the mission's current level to its battle scene id through LevelConfigs.
    /// </summary>
    void InitBattleSceneId()
    {
        MissionMgr mission = Singleton<GameManager>.Instance.Mission;
        _curBattleSceneId= LevelConfigs.GetSceneIdByLevelId(mission.CurLevel);
    }

    /// <summary>
    /// The main player is spawned on level start; the other players come now if their sync is fresh,
    /// else when the sync asked for here arrives.
    /// </summary>
    void OnLevelStart()
    {
        if (!Singleton<LevelManager>.Instance.IsMainLevel)
        {
            return;
        }
        SpawnPlayer();
        if (Singleton<GameManager>.Instance.MainSceneMgr.GetOtherPlayerInfos())
        {
            SpawnOtherPlayer();
        }
    }

    /// <summary>
    /// The prefab depends on the character's stage, so the player is spawned again only when the
    /// fighting character stages up.
    /// </summary>
    void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        int curCharId = Singleton<GameManager>.Instance.Mission.FightingCharacter;
        if (curCharId != character.Info.CharId || type != CharacterChangedType.StageUp)
        {
            return;
        }
        SpawnPlayer();
    }
    void OnSoulPressInfo()
    {
        //更新主角显示
        UpdateSoulPressEffect(ActorEffectUpdateMode.Add);
    }
    /// <summary>
    /// The aura is only removed here, once the seal has lost its efficacy; adding happens in
    /// OnSoulPressInfo and OnOnSoulPressChange.
    /// </summary>
    void OnEffectStageEchanged()
    {
        bool isLose = Singleton<GameManager>.Instance.SoulPressMgr.IsLoseEfficacy;
        if (isLose)
        {
            //移除
            UpdateSoulPressEffect(ActorEffectUpdateMode.Remove);
        }
    }
    /// <summary>
    /// Only a Breach change re-adds the main player's aura; every other change type is ignored.
    /// </summary>
    void OnOnSoulPressChange(SoulPressChangeType type)
    {
        //更新主角显示
        if (type != SoulPressChangeType.Breach)
            return;
        UpdateSoulPressEffect(ActorEffectUpdateMode.Add);
    }
    /// <summary>
    /// Applies the current soul-press stage to the main player; the aura is drawn one sorting order
    /// above the actor, for example order 1000 becomes 1001.
    /// </summary>
    void UpdateSoulPressEffect(ActorEffectUpdateMode mode)
    {
        SoulPressMgr soulPressMgr = Singleton<GameManager>.Instance.SoulPressMgr;
        if (soulPressMgr.IsLoseEfficacy && mode == ActorEffectUpdateMode.Add)
        {
            //如果封印已经失效,则不显示特效
            return;
        }
        string sortingLayerName = "EffectFront";
        int sortingOrder = 0;
        // With no main player, the defaults are passed, and the Transform overload then returns at
        // once.
        if (_mainPlayer != null)
        {
            ActorBasicStateLite curState = _mainPlayer.GetComponent<ActorBasicStateLite>();
            sortingLayerName = curState.SortingLayerName;
            sortingOrder = curState.SortingOrder + 1;
        }
        UpdateSoulPressEffect(_mainPlayer, mode,
            soulPressMgr.CurStage, sortingLayerName, sortingOrder);
    }

    void OnFightingCharacterChanged(int charId)
    {
        SpawnPlayer();
    }

    void OnPlayerCommandFinish(PlayerCommandType type)
    {
        if (OnPlayerDoCommandEvent != null)
        {
            OnPlayerDoCommandEvent(type);
        }
    }
    /// <summary>
    /// Returns false for SceneType.Max or for a request to stay in the same non-battle scene;
    /// asking for BattleScene again is allowed, so the battle scene id can change while already in
    /// battle.
    /// </summary>
    public bool MoveToScene(SceneType sceneType, bool isTeleport = false, int param1 = 0)
    {
        if (sceneType == SceneType.Max || (_curSceneType == sceneType && sceneType != SceneType.BattleScene))
        {
            return false;
        }

        // The transition flag is raised only when the scene type changes, so a battle-to-battle
        // move does not fire OnSceneChangedEvent again.
        if (_curSceneType != sceneType)
        {
            IsInTransition = true;
        }
        // Must be set before the panning is chosen: IsHomeOrPrepareScene reads PreSceneType, which
        // this assignment fills.
        CurSceneType = sceneType;
        if (_curSceneType == SceneType.BattleScene)
        {
            MoveToBattleScene(param1, isTeleport);
        }
        else
        {
            // For example, moving to Home reads sceneCameraPanning[(int)SceneType.Home].
            CameraPanning panning = sceneCameraPanning[(int)_curSceneType];
            if (panning != null)
            {
                // Gives MainCityDrag the Home camera target's x before the panning starts.
                if(_curSceneType == SceneType.Home && MainCityDrag.Instance != null)
                {
                    MainCityDrag.Instance.SetTargetX(panning.target.x);
                }
                // The camera waits cameraPanningDelay seconds only when the scene being left is
                // Home; otherwise it starts at once.
                float delay = IsHomeOrPrepareScene() ? cameraPanningDelay : 0f;
                panning.StartPanning(isTeleport, delay);
            }
            else
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Failed to get camera panning for scene: " + _curSceneType);
                }
                // With no panning, no onFinished will ever come, so the transition is ended here.
                OnSceneChanged();
            }
        }
        // Runs after the camera panning has started; it moves the player only when the scene being
        // entered is Home.
        OnSceneStartChange(isTeleport);
        return true;
    }

    /// <summary>
    /// Checks only whether the scene just left is Home.
    /// </summary>
    bool IsHomeOrPrepareScene()
    {
        return _preSceneType == SceneType.Home;
    }

    void OnSceneStartChange(bool isTeleport)
    {
        if (_curSceneType != SceneType.Home)
        {
            return;
        }
        if (isTeleport)
        {
            PlayerTeleport();
        }
        else
        {
            PlayerMoveToTarget();
        }
    }

    /// <summary>
    /// Chooses the battle panning for sceneId; an id that ConfigManager rejects ends the transition
    /// without moving the camera.
    /// </summary>
    void MoveToBattleScene(int sceneId, bool isTeleport = false)
    {
        if (!Singleton<ConfigManager>.Instance.Scene.IsValidScene(sceneId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid scene id :{0}", sceneId));
            }
            OnSceneChanged();
            return;
        }
        int preSceneId = _curBattleSceneId;
        // Returning to the same id counts as moving forward.
        _isMovingForward = (sceneId >= preSceneId);
        _curBattleSceneId = sceneId;
        CameraPanning panning = null;
        if (!isTeleport && IsBattleScene)
        {
            // When coming from a battle index without teleporting, the index is even. Example: at
            // id 2 moving to 3 gives (3-1)*2 = 4; moving back from 3 to 2 uses chapter 3 and also
            // gives 4.
            int chapterId = _isMovingForward ? _curBattleSceneId : _curBattleSceneId + 1;
            _curBattleScenePanningIndex = GetBattlePanningIndex(chapterId);
            panning = GetBattleScenePanning(_curBattleScenePanningIndex);
        }
        else
        {
            //武魂关卡没有过场;
            _curBattleScenePanningIndex = GetBattlePanningIndex(_curBattleSceneId) + 1;
            // Example: a teleport to id 3 gives (3-1)*2+1 = 5, which makes IsBattleScene true. The
            // same formula applies whenever the current index is even.
            panning = GetBattleScenePanning(_curBattleScenePanningIndex);
        }
        // An index outside battleScenePanning gives a null panning, so no camera move starts.
        if (panning != null)
        {
            panning.StartPanning(isTeleport, 0f);
        }
    }

    /// <summary>
    /// The finish of this panning is reported through FirstBattleScenePanningFinishedEvent, not
    /// through the scene transition flag.
    /// </summary>
    public void MoveToFirstBattleScene()
    {
        firstBattleScenePanning.StartPanning(false, 0f);
    }

    void OnFristBattleScenePanningFinished()
    {
        if (FirstBattleScenePanningFinishedEvent != null)
        {
            FirstBattleScenePanningFinishedEvent();
        }
    }
    /// <summary>
    /// Maps a one-based chapter id to its even panning index, for example chapter 1 → 0 and chapter
    /// 4 → 6.
    /// </summary>
    static int GetBattlePanningIndex(int charpterId)
    {
        return (charpterId - 1) * 2;
    }
    /// <summary>
    /// Returns null for an index outside the array instead of throwing.
    /// </summary>
    CameraPanning GetBattleScenePanning(int index)
    {
        CameraPanning panning = null;
        if (index >= 0 && index < battleScenePanning.Length)
        {
            panning = battleScenePanning[index];
        }
        return panning;
    }
    /// <summary>
    /// Only x and z are taken from playerLocation; the player's current height is kept.
    /// </summary>
    void PlayerTeleport()
    {
        if (_mainPlayer != null)
        {
            Vector3 pos = GetPlayerPosition();
            pos.y = _mainPlayer.position.y;
            _mainPlayer.position = pos;
        }
    }

    void PlayerMoveToTarget()
    {
        if (_mainPlayer != null)
        {
            // The player's command runs it to playerLocation's x.
            PlayerCommand command = _mainPlayer.GetComponent<PlayerCommand>();
            command.DoCommand(PlayerCommandType.Run, GetPlayerPosition().x);
        }
    }

    /// <summary>
    /// The transition ends only when the panning that finished leaves an odd (battle) index;
    /// OnBattleSceneChangedEvent fires in either case.
    /// </summary>
    void OnBattleScenePanningFinished()
    {
        if (IsBattleScene)
        {
            OnSceneChanged();
        }
        if (OnBattleSceneChangedEvent != null)
        {
            OnBattleSceneChangedEvent();
        }
    }

    void OnSceneCameraPanningFinished()
    {
        OnSceneChanged();
    }

    void OnSceneChanged()
    {
        IsInTransition = false;
    }

    /// <summary>
    /// Removes each live other player's aura before despawning it; entries already destroyed are
    /// skipped, and the list is emptied afterwards.
    /// </summary>
    void DespawnOtherPlayer()
    {
        ActorResourceManager resourceMgr = Singleton<ActorResourceManager>.Instance;
        for (int i = 0; i < _otherPlayerList.Count; i++)
        {
            Transform charTransform = _otherPlayerList[i];
            if (charTransform != null)
            {
                UpdateSoulPressEffect(charTransform, ActorEffectUpdateMode.Remove);
                resourceMgr.DespawnEx(charTransform, 1f);
            }
        }
        _otherPlayerList.Clear();
    }

    /// <summary>
    /// An empty sync list leaves the players already spawned in place; otherwise all of them are
    /// replaced, one for each entry, in list order.
    /// </summary>
    void SpawnOtherPlayer()
    {
        List<SyncPlayer> playerInfoList = Singleton<GameManager>.Instance.MainSceneMgr.OtherPlayerList;
        if (playerInfoList.Count == 0)
        {
            if (Global.LOG)
            {
                Debug.Log("No OtherPlayer Info!");
            }
            return;
        }
        DespawnOtherPlayer();
        for (int i = 0; i < playerInfoList.Count; i++)
        {
            SpawnOtherPlayerImpl(i);
        }
    }

    void SpawnOtherPlayerImpl(int index)
    {
        List<SyncPlayer> playerInfoList = Singleton<GameManager>.Instance.MainSceneMgr.OtherPlayerList;
        SyncPlayer playerInfo = playerInfoList[index];
        CharacterSyncInfo info = playerInfo.character;
        string safePrefabName = GetSafePrefabName(info.CharacterId, info.StageLevel);
        OnSpawn(safePrefabName, index, playerInfo);
    }

    void OnSpawn(string safePrefabName, int index, SyncPlayer playerInfo)
    {
        // Unity's float Random.Range includes both ends, so a player can stand exactly on a
        // border.
        float x = Random.Range(leftBorder, rightBorder);
        float y = otherPlayerY;
        Vector3 pos = new Vector3(x, y, 0);

        ActorResourceManager resourceMgr = Singleton<ActorResourceManager>.Instance;
        Transform charTransform = resourceMgr.SpawnEx(safePrefabName, pos);
        // A failed spawn is skipped and never added to _otherPlayerList, so that list's positions
        // may not match the sync list indices.
        if (charTransform == null)
        {
            return;
        }
        long playerId = playerInfo.player.PlayerId;
        PlayerBinder playerBinder = charTransform.GetComponentInChildren<PlayerBinder>();
        if (playerBinder == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0} PlayerBinder not bind, playerId:{1}!",
                    safePrefabName, playerId));
            }
        }
        else
        {
            // One-based, so the first synced player gets 1.
            int charIndex = 1 + index;
            playerBinder.SetCharacter(Camp.Enemy, charIndex, playerId, playerInfo.character);
        }

        ActorBasicStateLite charState = charTransform.GetComponent<ActorBasicStateLite>();
        if (charState != null)
        {
            charState.InitRendererSortingLayer(Camp.Enemy);
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("actor:{0} not bind ActorBasicStateLite", safePrefabName));
            }

            // Fallback when the prefab lacks ActorBasicStateLite; the aura call below then uses
            // default sorting values.
            Renderer charRenderer = charTransform.GetComponent<Renderer>();
            if (charRenderer != null)
            {
                charRenderer.sortingLayerName = LevelManager.GetSortingLayerByCamp(Camp.Enemy);
                charRenderer.sortingOrder = Singleton<LevelManager>.Instance.AdvanceSortingOrder(
                    Camp.Enemy, OTHER_PLAYER_SORTING_ORDER);
            }
        }
        // Other players run the behavior simulation FSM under manual control instead of player
        // input.
        InitCharacterFsm(charTransform.gameObject, false);
        ActorController ctrl = charTransform.GetComponent<ActorController>();
        ctrl.ControllMode = ControllMode.Manual;
        ActorAttachPoint attachPoint = charTransform.GetComponent<ActorAttachPoint>();
        attachPoint.FixPosition(pos);
        _otherPlayerList.Add(charTransform);

        // The aura uses the synced player's own SoulPressStage and sits one sorting order above
        // the actor, or uses the EffectFront defaults when no ActorBasicStateLite is present.
        UpdateSoulPressEffect(charTransform, ActorEffectUpdateMode.Add,
            playerInfo.player.SoulPressStage,
            charState != null ? charState.SortingLayerName : "EffectFront",
            charState != null ? charState.SortingOrder + 1 : 0);
    }

    /// <summary>
    /// Replaces the local player's actor with the prefab for the fighting character at its current
    /// stage; a missing character counts as stage 0.
    /// </summary>
    void SpawnPlayer()
    {
        GameManager game = Singleton<GameManager>.Instance;
        SoulPressMgr soulMgr = game.SoulPressMgr;
        // This stage is used only by the Remove call below, and the Remove path ignores its stage.
        int stage = soulMgr.IsSystemUnlock ? soulMgr.CurStage : 0;

        ActorResourceManager resourceMgr = Singleton<ActorResourceManager>.Instance;
        if (_mainPlayer != null)
        {
            UpdateSoulPressEffect(_mainPlayer, ActorEffectUpdateMode.Remove, stage);
            resourceMgr.DespawnEx(_mainPlayer, 1f);
        }
        int charId = game.Mission.FightingCharacter;
        int playerStage = 0;
        Character playerChar = game.MainPlayer.FindCharacterById(charId);
        if (playerChar != null)
        {
            playerStage = playerChar.Stage;
        }        
        string safePrefabName = GetSafePrefabName(charId, playerStage);
        Vector3 pos = GetPlayerPosition();
        // A respawn keeps the old actor's x, so a stage-up or character swap happens where the
        // player was standing; y and z still come from playerLocation.
        if (_mainPlayer != null)
        {
            pos.x = _mainPlayer.position.x;
        }
        OnSpawnMyPlayer(safePrefabName, pos);
    }

    void OnSpawnMyPlayer(string safePrefabName, Vector3 position)
    {
        ActorResourceManager resourceMgr = Singleton<ActorResourceManager>.Instance;
        // The field is overwritten with the result even if the spawn fails, so a failed spawn
        // leaves no main player.
        _mainPlayer = resourceMgr.SpawnEx(safePrefabName, position);
        if (_mainPlayer == null)
        {
            return;
        }
        PlayerBinder playerBinder = _mainPlayer.GetComponentInChildren<PlayerBinder>();
        if (playerBinder == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0} PlayerBinder not bind!", safePrefabName));
            }
        }
        else
        {
            // The main player is passed player id 0 and no sync info, unlike other players, which
            // get their synced id and character.
            playerBinder.SetCharacter(Camp.Player, PLAYER_SORTING_ORDER, 0, null);
        }

        ActorBasicStateLite charState = _mainPlayer.GetComponent<ActorBasicStateLite>();
        if (charState != null)
        {
            charState.InitRendererSortingLayer(Camp.Player);
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("actor:{0} not bind ActorBasicStateLite", safePrefabName));
            }
            Renderer charRenderer = _mainPlayer.GetComponent<Renderer>();
            if (charRenderer != null)
            {
                charRenderer.sortingLayerName = LevelManager.GetSortingLayerByCamp(Camp.Player);
                charRenderer.sortingOrder = Singleton<LevelManager>.Instance.AdvanceSortingOrder(Camp.Player, 1);
            }
        }
        // Turns on the command and control FSMs and turns off the behavior simulation FSM.
        InitCharacterFsm(_mainPlayer.gameObject, true);

        // The command's finish is passed on as OnPlayerDoCommandEvent; a pooled actor spawned again
        // is not subscribed twice.
        PlayerCommand command = _mainPlayer.GetComponent<PlayerCommand>();
        if (command != null)
        {
            command.PlayerCommandFinishEvent -= OnPlayerCommandFinish;
            command.PlayerCommandFinishEvent += OnPlayerCommandFinish;
        }

        // The main player takes gesture input and is the level's player controller.
        ActorController ctrl = _mainPlayer.GetComponent<ActorController>();
        ctrl.ControllMode = ControllMode.Gesture;
        Singleton<LevelManager>.Instance.PlayerController = ctrl;
        ActorAttachPoint attachPoint = _mainPlayer.GetComponent<ActorAttachPoint>();
        attachPoint.FixPosition(position);

        // Must run after _mainPlayer is assigned, since that overload reads the main player's
        // sorting values.
        UpdateSoulPressEffect(ActorEffectUpdateMode.Add);
    }

    /// <summary>
    /// Add attaches the texture for the given stage, and Remove detaches with fixed defaults,
    /// whatever stage is passed.
    /// </summary>
    void UpdateSoulPressEffect(Transform actor, ActorEffectUpdateMode mode,
        int stage = 0, string sortingLayerName = "EffectFront", int sortingOrder = 0)
    {
        if (actor == null)
        {
            return;
        }
        ActorController ctrl = actor.GetComponent<ActorController>();
        if (mode == ActorEffectUpdateMode.Add)
        {
            // Stage 0 means no seal, so Add does nothing, and it also does nothing when no config
            // exists for the id.
            if (stage > 0)
            {
                int soulPressId = SoulPressMgr.GetSoulPressId(stage, 0);
                SoulSuppressConfig cfg = SoulPressMgr.GetSoulSuppressConfig(soulPressId);
                if (cfg != null)
                {
                    ctrl.UpdateActorEffect(cfg.Texture, mode, sortingLayerName, sortingOrder);
                }
            }
        }
        else
        {
            ctrl.UpdateActorEffect(0, mode, "EffectFront", 0);
        }
    }

    Vector3 GetPlayerPosition()
    {
        return playerLocation;
    }

    /// <summary>
    /// Each FSM that is found is set for the actor's role, and any FSM the prefab lacks is skipped.
    /// </summary>
    void InitCharacterFsm(GameObject owner, bool isMainPlayer)
    {
        PlayMakerFSM fsm = ActionUtils.GetGameObjectFsm(owner, "PlayerCommandFSM");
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
        }
    }

    /// <summary>
    /// Duplicates are not checked; RemoveNpc takes out the first matching entry, and the list is
    /// cleared on level unload.
    /// </summary>
    public void AddNpc(NpcBinder npc)
    {
        _npcList.Add(npc);
    }

    public void RemoveNpc(NpcBinder npc)
    {
        _npcList.Remove(npc);
    }

    /// <summary>
    /// Returns the first registered NPC with the matching SystemType, or null when there is none.
    /// </summary>
    public NpcBinder FindNpc(SystemType type)
    {
        for (int i = 0; i < _npcList.Count; i++)
        {
            NpcBinder curNpc = _npcList[i];
            if (curNpc.SystemType == type)
            {
                return curNpc;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find npc: " + type);
        }
        return null;
    }

    public void ForceStopMainPlayer(MoveDirection moveDir)
    {
        if (_mainPlayer == null)
        {
            return;
        }
        ActorController ctrl = _mainPlayer.GetComponent<ActorController>();
        ctrl.ForceStop(moveDir);
    }

    public ActorBaseState MainPlayerState
    {
        get
        {
            return ActorBaseState.Idle;
        }
    }

    /// <summary>
    /// Returns string.Empty when either the character config or its resource for that stage is
    /// missing.
    /// </summary>
    static string GetSafePrefabName(int characterId, int stage)
    {
        CharacterConfig nameCfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        if (nameCfg == null)
        {
            return string.Empty;
        }
        CharacterResourceConfig.CharacterResource resCfg = CharacterResourceConfig.GetResource(
            nameCfg.ResourceId, stage);
        if (resCfg != null)
        {
            return resCfg.simplePrefab;
        }
        return string.Empty;
    }

    /// <summary>
    /// Draws the other-player row at x = 1 in blue and the local player's height at x = 0 in red.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        //上排：其他玩家位置
        Vector3 otherPlayerLoc = new Vector3(1f, otherPlayerY, 0f);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(otherPlayerLoc, TICK_INTERVAL);

        //下排：我自己位置
        Vector3 playerLoc = new Vector3(0, playerLocation.y, 0f);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(playerLoc, TICK_INTERVAL);
    }
}

/// <summary>
/// BuffAndRemove has the same value as Add, so it takes every Add branch, including the one in
/// UpdateSoulPressEffect.
/// </summary>
public enum ActorEffectUpdateMode
{ 
    Add,
    Remove,
    BuffAndRemove = Add,
}
