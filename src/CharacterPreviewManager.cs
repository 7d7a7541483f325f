/*
 * Loads, spawns and tears down a single preview actor for a character's skill or soul-press
 * display. Callers preload a character and optionally a skill, then call Preview or
 * PreviewCharacter, and end with ClosePreview. Prefab loads and unloads are not done directly.
 * They are queued as ActorLoadTask entries in one list, and Tick, driven by TimerEventMgr,
 * advances a few of them at a time. The requested ids (_characterId, _stage) are kept apart from
 * the ids of the actor actually spawned (_curCharacterId, _curStage), and previews refuse to run
 * when the two disagree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterPreviewManager : SceneSingleton<CharacterPreviewManager>
{
    private const float DEFAULT_UNLOAD_DELAY = 1.0f;
    /// <summary>
    /// Zero delay, used wherever old resources are released at once: level change, closing, and
    /// switching character or skill.
    /// </summary>
    private const float CLOSE_UNLOAD_DELAY = 0.0f;
    /// <summary>
    /// Upper bound on unfinished tasks that Tick advances in one pass; tasks that finish during the
    /// pass don't count toward it.
    /// </summary>
    private const int MAX_ACTOR_LOADING_COUNT = 2;
    public enum PreviewType
    {
        CharacterSkill,
        SoulPress,
    }

    public Transform middleSpawnPosition;
    public Transform leftSpawnPosition;
    public Transform soulPressSpawnPosition;
    public Transform soulPressCollider;

    public event Callback SkillFinishedEvent;

    /// <summary>
    /// Character id, stage and soul-press stage requested by PreloadCharacter. An id of zero means
    /// nothing is requested, which IsPrepared, Preview and PreviewCharacter all test.
    /// </summary>
    private int _characterId;
    private int _stage;
    private int _soulPressStage;
    /// <summary>
    /// Set while the shared "Buff" prefab has been requested by PreloadBuffFx, so repeated preloads
    /// issue one load and UnloadBuffFx only releases what was requested.
    /// </summary>
    private bool _isPeloadBuffFx;

    /// <summary>
    /// Skill to preview; GetSpawnPos and SpawnCharacterImpl read it, so Preview sets it before
    /// spawning.
    /// </summary>
    private int _skillId;

    /// <summary>
    /// Ids of the actor actually spawned, copied from the requested ones in SpawnCharacterImpl and
    /// reset to zero when the actor is killed or despawned.
    /// </summary>
    private int _curCharacterId;
    private int _curStage;
    private int _curSoulPressStage;
    private Transform _actorTransform;
    private ActorAttackState _actorAttack;
    private ActorController _actorController;
    /// <summary>
    /// Pending DelayCastSkill run, kept so a new Preview can stop it before starting another.
    /// </summary>
    private Coroutine _castSkillCoroutine;
    private PreviewType _curPreviewType;

    /// <summary>
    /// Base prefab names of the current character and skill; string.Empty stands for none, and the
    /// unload paths test for it before queuing work.
    /// </summary>
    private string _characterPrefab = string.Empty;
    private string _skillPrefab = string.Empty;
    /// <summary>
    /// Skills the spawned actor was initialised with; SpawnCharacter reuses the actor only when the
    /// requested skill is in this list.
    /// </summary>
    private List<Skill> _skillList = new List<Skill>();
    /// <summary>
    /// Holds both load and unload tasks, told apart by IsLoad and found by prefab name.
    /// AddUnloadActorTask keeps at most one unload task per prefab, while load tasks are added
    /// without that check.
    /// </summary>
    private List<ActorLoadTask> _loadTaskList = new List<ActorLoadTask>();

    public int CurCharacter
    {
        get { return _characterId; }
    }
    public int CurStage
    {
        get { return _stage; }
    }

    public string CurCharacterPrefab
    {
        get { return _characterPrefab; }
    }

    protected override void Awake()
    {
        base.Awake();

        // With any spawn point or collider unbound, the manager neither listens for level loads
        // nor registers Tick, so queued tasks would never advance.
        if (middleSpawnPosition == null ||
            leftSpawnPosition == null ||
            soulPressSpawnPosition == null ||
            soulPressCollider == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterPreviewManager bind error");
            }
            return;
        }

        var levelMgr = LevelManager.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelUnload;

        // Tick is registered with TimerEventMgr on TimeType.Unscaled rather than run from Update;
        // it is the only place in this class that calls task.Tick.
        TimerEventMgr.Instance.Add(0,
                                   Tick,
                                   0,
                                   0.1f,
                                   TimeType.Unscaled);
    }

    protected override void OnDestroy()
    {
        // Unsubscribes only when LevelManager.Instance is still non-null.
        var levelMgr = LevelManager.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
        }

        base.OnDestroy();
    }

    private void Tick()
    {
        if (_loadTaskList.Count == 0)
        {
            return;
        }

        // Removed tasks don't advance i, so the pass continues until two unfinished tasks have
        // been ticked or the list ends. E.g. with three tasks where the first finishes, the first
        // is removed and the other two are still ticked in the same pass.
        var loadingCount = Mathf.Min(MAX_ACTOR_LOADING_COUNT, _loadTaskList.Count);
        for (var i = 0; i < loadingCount;)
        {
            // Needed because removals can shrink the list below loadingCount.
            if (i == _loadTaskList.Count)
            {
                break;
            }

            var task = _loadTaskList[i];
            task.Tick();
            if (task.IsFinished)
            {
                _loadTaskList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    private void CancelLoadActorTask(string prefab)
    {
        var index = GetLoadActorTaskIndex(prefab, false);
        if (index == -1)
        {
            return;
        }

        CancelLoadActorTask(index);
    }

    /// <summary>
    /// The caller must pass a valid index; the task is cancelled and then removed, so Tick never
    /// sees it again.
    /// </summary>
    private void CancelLoadActorTask(int index)
    {
        var info = _loadTaskList[index];
        info.Cancel();
        if (Global.LOG)
        {
            Debug.Log(string.Format("Cancel load task: {0}, {1}.", info.Prefab, Time.unscaledTime));
        }
        _loadTaskList.RemoveAt(index);
    }

    /// <summary>
    /// Drops the pending unload task for the prefab, if there is one, so a resource about to be
    /// reused isn't released; with none queued it does nothing.
    /// </summary>
    private void CancelUnloadActorTask(string prefab)
    {
        var index = GetLoadActorTaskIndex(prefab, false);
        if (index == -1)
        {
            return;
        }

        var info = _loadTaskList[index];
        info.Cancel();
        if (Global.LOG)
        {
            Debug.Log(string.Format("Cancel unload task: {0}, {1}.", info.Prefab, Time.unscaledTime));
        }
        _loadTaskList.RemoveAt(index);
    }

    /// <summary>
    /// Runs after the old character's unload tasks are queued and before the new load is added.
    /// Idle load tasks are dropped and unload tasks are made immediate. An idle unload whose prefab
    /// has no running load and is reported not loaded is dropped instead.
    /// </summary>
    private void UpdateLoadActorTaskList()
    {
        var actorResourceMgr = ActorResourceManager.Instance;
        for (var i = 0; i < _loadTaskList.Count;)
        {
            var task = _loadTaskList[i];

            if (!task.IsRunning)
            {
                if (task.IsLoad)
                {
                    if (Global.LOG)
                    {
                        Debug.Log(string.Format("Cancel loading task: {0}, isLoad {1}, {2}.", task.Prefab, task.IsLoad, Time.unscaledTime));
                    }
                    _loadTaskList.RemoveAt(i);
                    continue;
                }

                // An unload is kept when its prefab still has a running load task or
                // IsPrefabLoaded reports it loaded.
                var loadTaskIndex = GetLoadActorTaskIndex(task.Prefab, true);
                if (loadTaskIndex == -1 || !_loadTaskList[loadTaskIndex].IsRunning)
                {
                    if (!actorResourceMgr.IsPrefabLoaded(task.Prefab, true, false))
                    {
                        if (Global.LOG)
                        {
                            Debug.Log(string.Format("Cancel loading task: {0}, isLoad {1}, {2}.", task.Prefab, task.IsLoad, Time.unscaledTime));
                        }
                        _loadTaskList.RemoveAt(i);
                        continue;
                    }
                }

                if (Global.LOG)
                {
                    Debug.Log(string.Format("Clear unload task {0} delay time, {1}.", task.Prefab, Time.unscaledTime));
                }
                // Re-initialised with the arguments AddUnloadActorTask uses but with zero delay,
                // so the release no longer waits.
                task.Init(task.Prefab,
                          false,
                          true,
                          ResourcePriority.Normal,
                          0.0f);
            }
            else if (!task.IsLoad)
            {
                if (Global.LOG)
                {
                    Debug.Log(string.Format("Clear unload task {0} delay time, {1}.", task.Prefab, Time.unscaledTime));
                }
                task.Cancel();
                task.Init(task.Prefab,
                          false,
                          true,
                          ResourcePriority.Normal,
                          0.0f);
            }
            ++i;
        }
    }

    /// <summary>
    /// If an unload for the prefab is already queued it keeps its original delay, and the new delay
    /// is ignored.
    /// </summary>
    private void AddUnloadActorTask(string prefab, float delay)
    {
        var index = GetLoadActorTaskIndex(prefab, false);
        if (index == -1)
        {
            if (Global.LOG)
            {
                Debug.Log(string.Format("Add unload actor task: {0}, {1}, {2}.", prefab, delay, Time.unscaledTime));
            }
            _loadTaskList.Add(new ActorLoadTask(prefab,
                                                false,
                                                true,
                                                ResourcePriority.Normal,
                                                delay));
        }
    }

    /// <summary>
    /// Load tasks start with zero delay; both callers cancel any pending unload of the same prefab
    /// before adding one.
    /// </summary>
    private void AddLoadActorTask(string prefab, bool isForceLoad, ResourcePriority priority = ResourcePriority.High)
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("Add load actor task: {0}, {1}, {2}, {3}.", prefab, isForceLoad, priority, Time.unscaledTime));
        }
        _loadTaskList.Add(new ActorLoadTask(prefab,
                                            true,
                                            isForceLoad,
                                            priority,
                                            0.0f));
    }

    /// <summary>
    /// Returns the first task that matches both the prefab and the kind (load or unload), or -1.
    /// </summary>
    private int GetLoadActorTaskIndex(string prefab, bool isLoad)
    {
        for (int i = 0, count = _loadTaskList.Count; i < count; i++)
        {
            var info = _loadTaskList[i];
            if (info.IsLoad == isLoad && info.Prefab == prefab)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Releases the preview, then empties the task list, including the unload tasks just queued by
    /// UnloadCharacter.
    /// </summary>
    private void OnLevelUnload(string newLevel)
    {
        UnloadCharacter(CLOSE_UNLOAD_DELAY);
        _loadTaskList.Clear();
    }

    /// <summary>
    /// A different base prefab triggers a full switch. Repeated calls for the same prefab can only
    /// strengthen the queued load's priority or force flag.
    /// </summary>
    public void PreloadCharacter(int characterId, int stage, int soulPressId = 0, bool isForceLoad = true, ResourcePriority priority = ResourcePriority.High, PreviewType previewType = PreviewType.CharacterSkill)
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("Preload character {0}, stage {1}, is force load {2}, priority {3}.", characterId, stage, isForceLoad, priority));
        }

        _curPreviewType = previewType;
        // The soul-press collider is shown only for SoulPress previews.
        soulPressCollider.gameObject.SetActive(_curPreviewType == PreviewType.SoulPress);

        var actorResourceMgr = ActorResourceManager.Instance;
        var isLoadNewCharacter = false;
        // Different ids or stages can resolve to the same base prefab; then only the ids change
        // and the loaded resources stay.
        if (_characterId != characterId || _stage != stage)
        {
            var resourceConfig = CharacterResourceConfig.GetResourceConfigByCharacterId(characterId, stage);
            var newPrefab = actorResourceMgr.GetBasePrefabName(resourceConfig.prefab);
            if (_characterPrefab != newPrefab)
            {
                isLoadNewCharacter = true;
                // The old character is released at once and pending tasks are flushed before the
                // new load is queued, so UpdateLoadActorTaskList can't drop the new load task. The
                // ids it zeroes are set again just below.
                UnloadCharacterImpl(CLOSE_UNLOAD_DELAY);
                _characterPrefab = newPrefab;
                UpdateLoadActorTaskList();
                LoadCharacter(isForceLoad, priority);
                PreloadBuffFx();
            }
            _characterId = characterId;
            _stage = stage;
            // The soul-press stage is only taken when the id or stage changes.
            _soulPressStage = soulPressId;
        }

        // Same prefab: decide whether the queued or finished load must be redone with stronger
        // parameters.
        if (!isLoadNewCharacter)
        {
            var needUpdateLoadParam = false;
            var characterLoadTaskIndex = GetLoadActorTaskIndex(_characterPrefab, true);
            if (characterLoadTaskIndex != -1)
            {
                // 预览资源处于加载过程中，需要判断是否更新属性
                ActorLoadTask characterLoadTask = _loadTaskList[characterLoadTaskIndex];
                // Priorities are compared as enum values, so a request whose priority value is
                // higher than the queued task's forces a requeue.
                if (characterLoadTask.Priority < priority)
                {
                    needUpdateLoadParam = true;
                }
            }

            // Force is only ever upgraded. A forced request requeues a non-forced task, or queues
            // a new load when none is queued and the character isn't loaded. A non-forced request
            // for an unloaded character with no task queues nothing.
            if (!needUpdateLoadParam && isForceLoad)
            {
                // 判断是否需要更新isForce标识
                if (characterLoadTaskIndex != -1)
                {
                    var characterLoadTask = _loadTaskList[characterLoadTaskIndex];
                    if (!characterLoadTask.IsForceLoad)
                    {
                        needUpdateLoadParam = true;
                    }
                }
                else
                {
                    if (!IsCharacterLoaded)
                    {
                        needUpdateLoadParam = true;
                    }
                }
            }

            if (needUpdateLoadParam)
            {
                if (Global.LOG)
                {
                    Debug.Log("Update load task param: " + _characterPrefab);
                }

                // The old task is cancelled first, so one load task for the prefab remains.
                if (characterLoadTaskIndex != -1)
                {
                    CancelLoadActorTask(characterLoadTaskIndex);
                }
                LoadCharacter(isForceLoad, priority);
            }
        }
    }

    /// <summary>
    /// Cancels pending unloads of the character and of its shared actors not flagged isOnlyResource
    /// before queuing the load, so an earlier delayed unload can't release what is being loaded
    /// again.
    /// </summary>
    private void LoadCharacter(bool isForceLoad, ResourcePriority priority)
    {
        CancelUnloadActorTask(_characterPrefab);

        var actorResourceMgr = ActorResourceManager.Instance;
        var resourceList = actorResourceMgr.GetSharedResourceList(_characterPrefab);
        for (var i = 0; i < resourceList.Count; ++i)
        {
            var sharedResource = resourceList[i];
            if (sharedResource.isOnlyResource)
            {
                continue;
            }
            CancelUnloadActorTask(sharedResource.actor);
        }

        AddLoadActorTask(_characterPrefab,
                         isForceLoad,
                         priority);
    }

    /// <summary>
    /// The skill is always released at once; only the character and buff delays follow the
    /// argument.
    /// </summary>
    public void UnloadCharacter(float delay)
    {
        UnloadCharacterImpl(delay);
        UnloadBuffFx(delay);
        UnloadSkill(CLOSE_UNLOAD_DELAY);
    }

    /// <summary>
    /// Kills the actor, queues unloads with the given delay for the prefab and its shared actors
    /// not flagged isOnlyResource, and zeroes the requested ids. The skill and buff are left to the
    /// caller.
    /// </summary>
    private void UnloadCharacterImpl(float delay)
    {
        KillCharacter();

        if (_characterPrefab != string.Empty)
        {
            AddUnloadActorTask(_characterPrefab, delay);

            var actorResourceMgr = ActorResourceManager.Instance;
            if (actorResourceMgr != null)
            {
                var resourceList = actorResourceMgr.GetSharedResourceList(_characterPrefab);
                for (var i = 0; i < resourceList.Count; ++i)
                {
                    var sharedResource = resourceList[i];
                    if (sharedResource.isOnlyResource)
                    {
                        continue;
                    }
                    AddUnloadActorTask(sharedResource.actor, delay);
                }
            }
            _characterPrefab = string.Empty;
        }
        _characterId = 0;
        _stage = 0;
        _soulPressStage = 0;
    }

    public bool IsCharacterLoaded
    {
        get
        {
            var actorResourceMgr = ActorResourceManager.Instance;
            return actorResourceMgr.IsPrefabLoaded(_characterPrefab, true, true);
        }
    }

    public bool IsSkillLoaded
    {
        get
        {
            // No skill prefab counts as loaded, so a skill without prefab config doesn't block
            // IsPrepared.
            if (_skillPrefab == string.Empty)
            {
                return true;
            }
            var actorResourceMgr = ActorResourceManager.Instance;
            return actorResourceMgr.IsPrefabLoaded(_skillPrefab, true, true);
        }
    }

    public bool IsPrepared
    {
        get
        {
            // Preview and PreviewCharacter don't check this; they only compare the ids.
            return _characterId != 0 && IsCharacterLoaded && IsSkillLoaded && IsBuffFxLoaded;
        }
    }

    public void PreloadSkill(int skillId)
    {
        // The same id returns early, so the prefab config isn't looked up again.
        if (_skillId == skillId)
        {
            return;
        }

        // Only the first prefab of the first group is used. A missing config, no groups or no
        // prefabs all leave newPrefab empty, meaning no skill prefab.
        var newPrefab = string.Empty;
        var prefabCfg = SkillPrefabConfig.Instance.FindPrefabConfig(skillId);
        if (prefabCfg != null)
        {
            var groupList = prefabCfg.prefabGroupList;
            if (groupList.Length == 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Empty prefab group of assist skill: " + skillId);
                }
            }
            else
            {
                var prefabs = groupList[0].prefabList;
                if (prefabs.Length == 0)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("Empty prefab of assist skill: " + skillId);
                    }
                }
                else
                {
                    var newFullPrefab = prefabs[0];
                    newPrefab = ActorResourceManager.Instance.GetBasePrefabName(newFullPrefab);
                }
            }
        }

        if (_skillPrefab != newPrefab)
        {
            // A new skill prefab kills the spawned actor and frees the old skill at once, then
            // loads the new one forced at the default High priority.
            KillCharacter();
            UnloadSkill(CLOSE_UNLOAD_DELAY);
            _skillPrefab = newPrefab;
            if (_skillPrefab != string.Empty)
            {
                CancelUnloadActorTask(_skillPrefab);
                AddLoadActorTask(_skillPrefab, true);
            }
        }
        // Set after UnloadSkill, which zeroes _skillId.
        _skillId = skillId;
    }

    private void UnloadSkill(float delay)
    {
        _skillId = 0;
        if (_skillPrefab != string.Empty)
        {
            // Spawned instances are despawned before the unload is queued.
            ActorResourceManager.Instance.DespawnAllInstance(_skillPrefab);
            AddUnloadActorTask(_skillPrefab, delay);
            _skillPrefab = string.Empty;
        }
    }

    private void PreloadBuffFx()
    {
        if (_isPeloadBuffFx)
        {
            return;
        }
        _isPeloadBuffFx = true;
        var resMgr = ActorResourceManager.Instance;
        var name = "Buff";
        // Cancels a pending unload of "Buff" before loading it, so an earlier delayed UnloadBuffFx
        // doesn't release it.
        resMgr.CancelUnloadPrefab(name);
        resMgr.LoadPrefabAsync(name, false);
    }

    private void UnloadBuffFx(float delay = 0)
    {
        if (!_isPeloadBuffFx)
        {
            return;
        }
        _isPeloadBuffFx = false;
        ActorResourceManager.Instance.UnloadPrefab("Buff", delay, true);
    }

    private bool IsBuffFxLoaded
    {
        get
        {
            return ActorResourceManager.Instance.IsPrefabLoaded("Buff", true, false);
        }
    }

    public void PreviewCharacter()
    {
        // Refuses when nothing is requested or when a character other than the requested one is
        // still spawned. Otherwise it always replaces the actor with a fresh one.
        if (_characterId == 0 || (_curCharacterId != 0 && _curCharacterId != _characterId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Is not prepared for preview, preload character {0}, spawned character {1}!", _characterId, _curCharacterId));
            }
            return;
        }
        DespawnCharacter();
        SpawnCharacterImpl();
    }

    public void Preview(int skillId)
    {
        if (_characterId == 0 || (_curCharacterId != 0 && _curCharacterId != _characterId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Is not prepared for preview, preload character {0}, spawned character {1}!", _characterId, _curCharacterId));
            }
            return;
        }

        if (Global.LOG)
        {
            Debug.Log(string.Format(string.Format("Preview skill: preload {0}, spawned {1}, skill {2}!", _characterId, _curCharacterId, skillId)));
        }

        // Set before spawning because the skill list and spawn position both read it.
        _skillId = skillId;
        var isReborn = SpawnCharacter();
        // A freshly spawned actor casts two frames later through DelayCastSkill, which replaces
        // any pending delayed cast; a reused actor casts at once.
        if (isReborn)
        {
            if (_castSkillCoroutine != null)
            {
                StopCoroutine(_castSkillCoroutine);
            }
            _castSkillCoroutine = StartCoroutine(DelayCastSkill(_skillId));
        }
        else
        {
            _actorController.CastSkill(skillId, Orientation.None);
        }
    }

    private IEnumerator DelayCastSkill(int skillId)
    {
        yield return null;
        yield return null;
        // The actor may be killed or despawned during the wait, and both clear the controller.
        if (_actorController != null)
        {
            _actorController.CastSkill(skillId, Orientation.None);
        }
        _castSkillCoroutine = null;
    }

    public void ClosePreview()
    {
        UnloadCharacter(CLOSE_UNLOAD_DELAY);
    }

    private bool SpawnCharacter()
    {
        // Returns true when a new actor was spawned and false when the existing one was reused.
        // E.g. an actor spawned with skills 101 and 102 that previews 102 is only moved to that
        // skill's spawn point; previewing 205 despawns it and spawns a new actor with 205
        // appended.
        var isReborn = true;
        if (_curCharacterId != 0)
        {
            if (!IsContainsSkill(_skillList, _skillId))
            {
                DespawnCharacter();
                SpawnCharacterImpl();
            }
            else
            {
                _actorAttack.Actor.AttachPoint.FixPosition(GetSpawnPos());
                isReborn = false;
            }
        }
        else
        {
            SpawnCharacterImpl();
        }
        return isReborn;
    }

    private static bool IsContainsSkill(List<Skill> skillList, int id)
    {
        for (var i = 0; i < skillList.Count; ++i)
        {
            if (skillList[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    public void UpdateActorEffect(int soulPressStage, ActorEffectUpdateMode mode)
    {
        if (_actorController == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("cur actor not spawned!");
            }
            return;
        }
        // Applies the soul-press effect to the spawned actor under "EffectFront"; with no actor it
        // only logs.
        _actorController.UpdateActorEffect(soulPressStage, mode, "EffectFront", 0);
    }

    private void SpawnCharacterImpl()
    {
        // The spawned ids are copied first, so they are already set if a later step returns early.
        _curCharacterId = _characterId;
        _curStage = _stage;
        _curSoulPressStage = _soulPressStage;
        var pos = GetSpawnPos();
        _actorTransform = ActorResourceManager.Instance.Spawn(_characterPrefab, pos, true);
        if (_actorTransform == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to create character: " + _characterPrefab);
            }
            return;
        }

        _actorAttack = _actorTransform.GetComponent<ActorAttackState>();
        if (_actorAttack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} attack not bind!!!", _characterPrefab));
            }
            return;
        }
        _actorController = _actorAttack.Actor.Controller;
        if (_actorController == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} controller not bind!!!", _characterPrefab));
            }
            return;
        }
        // 监听技能结束事件
        _actorAttack.OnSkillFinishedEvent += OnSkillFinished;

        // Pins the actor to the spawn point and limits it to the ShowCharacter actions.
        _actorAttack.Actor.AttachPoint.FixPosition(pos);
        _actorController.SetAllowedActions((int)ActionAllow.ShowCharacter);
        var initializer = _actorAttack.Actor.Initializer;
        if (initializer == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} initializer not bind!!!", _characterPrefab));
            }
            return;
        }

        var configMgr = ConfigManager.Instance;
        var configId = CharacterRankupConfig.GetConfigId(_curCharacterId, _curStage);
        CharacterRankupConfig config = configMgr.CharacterStage.GetConfigById(configId);
        // Skills come from the rankup config for the spawned id and stage. The preview skill is
        // appended when absent and non-zero, so SpawnCharacter can reuse this actor for it next
        // time.
        var skillList = config.SkillList;
        _skillList.Clear();
        for (var i = 0; i < skillList.Length; ++i)
        {
            _skillList.Add(new Skill(skillList[i], 1.0f));
        }

        if (!IsContainsSkill(_skillList, _skillId) && _skillId != 0)
        {
            _skillList.Add(new Skill(_skillId, 1.0f));
        }

        // The soul-press effect is added at spawn only for skill previews.
        if (_curPreviewType != PreviewType.SoulPress)
        {
            UpdateActorEffect(_curSoulPressStage, ActorEffectUpdateMode.Add);
        }
        initializer.InitForPreview(_curCharacterId, _curStage, _skillList, 0);
    }

    /// <summary>
    /// Returns the actor to ActorResourceManager at once, unlike KillCharacter, which calls
    /// Actor.Dead and defers effect cleanup by a frame.
    /// </summary>
    private void DespawnCharacter()
    {
        if (_actorTransform == null)
        {
            return;
        }

        var actorResourceMgr = ActorResourceManager.Instance;
        if (actorResourceMgr != null)
        {
            actorResourceMgr.Despawn(_actorTransform);
        }
        _actorTransform = null;

        _actorController.SetForbidenActions((int)ActionAllow.All);
        // Must run before _actorController is cleared, because UpdateActorEffect needs the
        // controller; the same holds in KillCharacter.
        UpdateActorEffect(_curSoulPressStage, ActorEffectUpdateMode.Remove);
        _actorController = null;

        _actorAttack.OnSkillFinishedEvent -= OnSkillFinished;
        _actorAttack = null;

        _curCharacterId = 0;
        _curStage = 0;
        _curSoulPressStage = 0;
    }

    private void KillCharacter()
    {
        if (_actorTransform == null)
        {
            return;
        }

        _actorAttack.Actor.Dead();
        _actorTransform = null;

        _actorController.SetForbidenActions((int)ActionAllow.All);
        UpdateActorEffect(_curSoulPressStage, ActorEffectUpdateMode.Remove);
        _actorController = null;

        _actorAttack.OnSkillFinishedEvent -= OnSkillFinished;
        _actorAttack = null;

        _curCharacterId = 0;
        _curStage = 0;
        _curSoulPressStage = 0;

        // The prefab name is passed now because UnloadCharacterImpl clears _characterPrefab right
        // after this call returns.
        StartCoroutine(DespawnFxInstance(_characterPrefab));
    }

    /// <summary>
    /// Waits one frame, then despawns the effect instances of the prefab and of its shared actors
    /// not flagged isOnlyResource; it is skipped if the manager is gone.
    /// </summary>
    private static IEnumerator DespawnFxInstance(string characterPrefab)
    {
        yield return null;
        var actorResourceMgr = ActorResourceManager.Instance;
        if (actorResourceMgr != null)
        {
            actorResourceMgr.DespawnFxInstance(characterPrefab);
            var sharedList = actorResourceMgr.GetSharedResourceList(characterPrefab);
            for (var i = 0; i < sharedList.Count; ++i)
            {
                var sharedInfo = sharedList[i];
                if (sharedInfo.isOnlyResource)
                {
                    continue;
                }
                actorResourceMgr.DespawnFxInstance(sharedInfo.actor);
            }
        }
    }

    private void OnSkillFinished()
    {
        if (SkillFinishedEvent != null)
        {
            SkillFinishedEvent();
        }
    }

    private Vector3 GetSpawnPos()
    {
        // Skill previews use the spawn point configured for the skill, left or middle; soul-press
        // previews always use their own point.
        if (_curPreviewType == PreviewType.CharacterSkill)
        {
            var cfg = SkillAnimationConfig.Instance.GetConfig(_skillId);
            if (cfg.previewPos == SkillPreviewSpawnPos.Left)
            {
                return leftSpawnPosition.position;
            }
            return middleSpawnPosition.position;
        }
        return soulPressSpawnPosition.position;
    }
}
