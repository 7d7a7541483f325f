/*
 * Collects the level's monster spawners, player spawners and spawner groups as they register. Once
 * a battle level loads, it preloads the actor, effect, assist skill and buff resources those
 * spawners will need. OnLevelLoaded schedules PreSpawn on a zero-delay unscaled timer. PreSpawn
 * builds one task list with a single entry per prefab name, tallies enemy and boss totals from
 * spawn waves, passes every task to ActorResourceManager.PreSpawn and then empties the list. Clear
 * notifications from spawner groups are relayed outward through SpawnerGroupClearedEvent. Static
 * helpers resolve a character or monster id to its prefab for a given stage.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 继续采用隐式资源加载，不要显示的外部=》参数变化=》影响所有的脚本
/// </summary>
public class SpawnManager : Singleton<SpawnManager>
{
    /// <summary>
    /// Raised with the group id whenever a registered SpawnerGroup reports it was cleared;
    /// OnSpawnerGroupCleared does the relaying.
    /// </summary>
    public event Callback<int> SpawnerGroupClearedEvent;

    /// <summary>
    /// Both totals are recomputed only by PreSpawn, so they read zero until the first battle level
    /// has loaded.
    /// </summary>
    private int _totalEnermyCount;
    private int _totalBossCount;

    public int TotalEnermyCount
    {
        get
        {
            return _totalEnermyCount;
        }
    }

    public int TotalBossCount
    {
        get
        {
            return _totalBossCount;
        }
    }

    /// <summary>
    /// Hooks level loads so that preloading runs for each battle level. OnDestroy removes the
    /// handler only if LevelManager still exists.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        var levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelLoadedEvent += OnLevelLoaded;
    }

    protected override void OnDestroy()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelLoadedEvent -= OnLevelLoaded;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Linear search by exact prefab name that returns the index or -1. Both places that add tasks
    /// check for -1 first, so each prefab appears in the list at most once.
    /// </summary>
    private int FindPreSpawnTask(string prefab)
    {
        for (int i = 0, count = _preSpawnList.Count; i < count; ++i)
        {
            SpawnTask task = _preSpawnList[i];
            if (task.prefab == prefab)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Non-battle levels skip preloading, and the enemy and boss totals keep the values from the
    /// last battle level.
    /// </summary>
    private void OnLevelLoaded()
    {
        if (!Singleton<LevelManager>.Instance.IsBattleLevel)
        {
            return;
        }

        TimerEventMgr timerEventManager = Singleton<TimerEventMgr>.Instance;
        // 必须在第一帧做预加载
        timerEventManager.Add(0, ActorPreSpawn, TimeType.Unscaled);
    }

    /// <summary>
    /// 预生成资源参见表SpawnActorTable_v2(prefabName, preSpawnCount)
    /// </summary>
    private void ActorPreSpawn()
    {
        PreSpawn();
    }

    /// <summary>
    /// One pending preload: the prefab, a multiplier applied to its configured preloadCount, and
    /// whether it is fully preloaded even when memory optimisation is on.
    /// </summary>
    public struct SpawnTask
    {
        public string prefab;
        public int times;
        public bool isForcePreload;
    }

    /// <summary>
    /// 预生成资源参见表SpawnActorTable_v2(prefabName, preSpawnCount)
    /// </summary>
    private void PreSpawn()
    {
        // Reset here so that totals from an earlier level do not accumulate.
        _totalEnermyCount = 0;
        _totalBossCount = 0;

        PrefabConfig prefabConfig = SceneSingleton<PrefabConfig>.Instance;

        // 预加载玩家角色
        // //////////////////////////////////////////////////////
        for (int i = 0; i < _playerSpawnerList.Count; ++i)
        {
            var spawn = _playerSpawnerList[i];

            string prefab = spawn.Prefab;

            // Player spawners without a prefab are ignored.
            if (string.IsNullOrEmpty(prefab))
            {
                continue;
            }

            int taskIndex = FindPreSpawnTask(prefab);

            // 玩家角色暂时使用1个实例
            if (taskIndex == -1)
            {
                _preSpawnList.Add(new SpawnTask() { prefab = prefab, times = 1, isForcePreload = true });
            }
            else
            {
                // SpawnTask is a struct, so the incremented copy must be written back into the
                // list. Example: two player spawners sharing a prefab whose preloadCount is 2 give
                // times 2, which preloads 4 instances.
                SpawnTask task = _preSpawnList[taskIndex];
                task.times++;
                _preSpawnList[taskIndex] = task;
            }
        }
        // //////////////////////////////////////////////////////

        // 预加载怪物角色
        // //////////////////////////////////////////////////////
        for (int i = 0; i < _spawnerList.Count; ++i)
        {
            Spawner spawner = _spawnerList[i];

            List<Spawner.Spawn> spawnList = spawner.SpawnList;
            for (int j = 0; j < spawnList.Count; ++j)
            {
                Spawner.Spawn spawn = spawnList[j];

                // Every spawn entry counts once per wave of its spawner, bosses included, so
                // TotalBossCount is always a subset of TotalEnermyCount.
                _totalEnermyCount += spawner.SpawnWave;

                // Three misc types count as bosses. Example: a spawner with SpawnWave 3 holding
                // one Boss entry and two ordinary entries adds 9 to the enemy total and 3 to the
                // boss total.
                ActorMiscType miscType = spawn.miscType;
                if (miscType == ActorMiscType.Boss || miscType == ActorMiscType.BossDisableHpBar || miscType == ActorMiscType.FinalBoss)
                {
                    _totalBossCount += spawner.SpawnWave;
                }

                string prefab = spawn.Prefab;
                int taskIndex = FindPreSpawnTask(prefab);

                // A monster prefab seen again is not counted up. Its times stays 1 and
                // isForcePreload stays false, so its instance count comes only from the prefab
                // config.
                if (taskIndex == -1)
                {
                    _preSpawnList.Add(new SpawnTask() { prefab = prefab, times = 1, isForcePreload = false });
                }
            }
        }
        // //////////////////////////////////////////////////////

        // 开始预加载角色资源
        // //////////////////////////////////////////////////////
        ActorResourceManager prefabLoader = Singleton<ActorResourceManager>.Instance;

        // true:enableDestroy 动态生成时禁止销毁资源
        // true:enablefullPreSpawn
        bool enablefullPreSpawn = Singleton<MemoryManager>.Instance.EnableOptimize == false;

        // Full preloading applies to every task when MemoryManager optimisation is off. When it is
        // on, only player prefabs, which have isForcePreload set, get it.
        for (int i = 0; i < _preSpawnList.Count; ++i)
        {
            SpawnTask task = _preSpawnList[i];

            string prefab = task.prefab;

            // 角色使用的预加载数量根据配置表刷新实例个数相关，敌人刷新不同时刻可能会出现动态创建实例
            int instanceCount = prefabConfig.GetConfig(prefab).preloadCount * task.times;
            // Example: preloadCount 3 with times 1 preloads 3 instances of the monster prefab.
            prefabLoader.PreSpawn(prefab, instanceCount, true, (enablefullPreSpawn || task.isForcePreload));
        }

        // Emptied after use so the next level starts with no stale prefabs for FindPreSpawnTask to
        // match.
        _preSpawnList.Clear();
        // //////////////////////////////////////////////////////

        // Effect1: 加载默认的效果。case: 角色死亡、复活、出关
        // true:enableDestroy 动态生成时禁止销毁资源
        // true:enablefullPreSpawn
        prefabLoader.PreSpawn("Battle", 1, true, true);
        // Effect2:
        prefabLoader.PreSpawn("BattleExtra", 1, true, true);


        // 预加载技能
        // //////////////////////////////////////////////////////
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Assist skill prefabs are preloaded only when the global config for the current battle
        // system type has AssistSkill equal to 1.
        SystemGlobalConfig systemConfig = SystemGlobalConfigs.GetSystemGlobalConfig(gameMgr.BattlePrepareMgr.SystemType);
        if (systemConfig.AssistSkill == 1)
        {
            string assistSkillPrefab = string.Empty;

            List<Skill> skillList = gameMgr.Assist.AssistSkills;
            for (int i = 0; i < skillList.Count; i++)
            {
                int skillId = skillList[i].id;

                //预加载技能 Skill图片
                SkillPrefabConfig skillPrefabConfigs = SceneSingleton<SkillPrefabConfig>.Instance;
                SkillPrefabConfig.PrefabConfig skillPrefabConfig = skillPrefabConfigs.GetPrefabConfig(skillId);

                // Skills without a prefab config are skipped and preload nothing.
                if (skillPrefabConfig == null)
                {
                    continue;
                }

                // Only the first prefab of the first group is taken, because both loops break
                // after one pass; one instance of it is preloaded per assist skill.
                SkillPrefabConfig.PrefabGroup[] prefabGroupList = skillPrefabConfig.prefabGroupList;
                for (int j = 0; j < prefabGroupList.Length; j++)
                {
                    SkillPrefabConfig.PrefabGroup prefabGroup = prefabGroupList[j];
                    string[] prefabList = prefabGroup.prefabList;
                    //取第一个
                    for (int k = 0; k < prefabList.Length; k++)
                    {
                        assistSkillPrefab = prefabList[k];
                        break;
                    }
                    break;
                }

                prefabLoader.PreSpawn(assistSkillPrefab, 1, true, enablefullPreSpawn);
            }
        }

        // //////////////////////////////////////////////////////

        prefabLoader.PreSpawn("Buff", 1, true, enablefullPreSpawn);
    }

    /// <summary>
    /// Filled by RegistSpawner and read by PreSpawn; the list is also exposed directly through
    /// SpawnerList.
    /// </summary>
    private List<Spawner> _spawnerList = new List<Spawner>();
    public List<Spawner> SpawnerList
    {
        get
        {
            return _spawnerList;
        }
    }

    public void RegistSpawner(Spawner spawner)
    {
        _spawnerList.Add(spawner);
    }

    public void UnregistSpawner(Spawner spawner)
    {
        _spawnerList.Remove(spawner);
    }

    /// <summary>
    /// Kept in registration order. GetPlayerSpawner returns the first entry, or null when none is
    /// registered.
    /// </summary>
    private List<PlayerSpawner> _playerSpawnerList = new List<PlayerSpawner>();

    public void RegistPlayerSpawner(PlayerSpawner spawner)
    {
        _playerSpawnerList.Add(spawner);
    }

    public PlayerSpawner GetPlayerSpawner()
    {
        if (_playerSpawnerList.Count > 0)
            return _playerSpawnerList[0];
        return null;
    }

    public void UnregistPlayerSpawner(PlayerSpawner spawner)
    {
        _playerSpawnerList.Remove(spawner);
    }

    private List<SpawnerGroup> _spawnerGroupList = new List<SpawnerGroup>();

    private List<SpawnTask> _preSpawnList = new List<SpawnTask>();

    /// <summary>
    /// Each registration adds another subscription, so a group registered twice has each of its
    /// clear events forwarded twice.
    /// </summary>
    public void RegistSpawnerGroup(SpawnerGroup spawnerGroup)
    {
        spawnerGroup.SpawnerGroupClearedEvent += OnSpawnerGroupCleared;
        _spawnerGroupList.Add(spawnerGroup);
    }

    public void UnregistSpawnerGroup(SpawnerGroup spawnerGroup)
    {
        spawnerGroup.SpawnerGroupClearedEvent -= OnSpawnerGroupCleared;
        _spawnerGroupList.Remove(spawnerGroup);
    }

    /// <summary>
    /// Checks for subscribers first, because invoking an event that has no handlers would throw.
    /// </summary>
    private void OnSpawnerGroupCleared(int groupId)
    {
        if (SpawnerGroupClearedEvent != null)
        {
            SpawnerGroupClearedEvent(groupId);
        }
    }

    /// <summary>
    /// Returns string.Empty when no resource exists for that resource id and stage; actorType is
    /// still set by GetResourceId.
    /// </summary>
    public static string GetCharacterPrefab(int charId, int stage, out ActorType actorType)
    {
        int resourceId = GetResourceId(charId, out actorType);
        CharacterResourceConfig.CharacterResource resource = CharacterResourceConfig.GetResource(resourceId, stage);
        if (resource == null)
        {
            return string.Empty;
        }

        return resource.prefab;
    }

    /// <summary>
    /// The character table is tried first and wins if an id exists in both tables; otherwise the id
    /// is treated as a monster. If neither table has it, actorType is Monster and 0 is returned,
    /// with a warning only when Global.DEBUG is set.
    /// </summary>
    private static int GetResourceId(int charId, out ActorType actorType)
    {
        var configMgr = Singleton<ConfigManager>.Instance;
        int resourceId = 0;
        var characterCfg = configMgr.Character.FindConfigById(charId);
        if (characterCfg != null)
        {
            actorType = ActorType.Character;
            resourceId = characterCfg.ResourceId;
        }
        else
        {
            actorType = ActorType.Monster;
            var monsterCfg = configMgr.MonsterConfig.GetConfigById(charId);
            if (monsterCfg != null)
            {
                resourceId = monsterCfg.ResourceId;
            }
            else if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Character id {0} is invalid!", charId));
            }
        }

        return resourceId;
    }
}
