/*
 * Holds the game's data tables in one shared manager. Two config objects are fetched by name
 * through ResourcesManager, and LoadConfigFromScriptableObject copies their members into private
 * fields. A read-only property exposes each field to the rest of the game. Loading comes in
 * separate steps: PreloadConfigAsset fetches the resource-path table and the string table, and
 * either LoadConfigAsset or the coroutine LoadConfigAssetAsyn fills the remaining tables once. The
 * random-name table loads lazily on first read, and conversation templates load through their own
 * object on request. Any table whose step has not run stays unset, so its getter returns the
 * field's default value.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// The base class supplies coroutine support, because LoadConversationConfigAsync calls
/// base.StartCoroutine. LoadConfigAssetAsyn is different: this class does not start it, but returns
/// it to the caller as an IEnumerator.
/// </summary>
public class ConfigManager : Singleton<ConfigManager>
{
    /// <summary>
    /// Asset name of the first config object. LoadConfigAsset and LoadConfigAssetAsyn load it as
    /// ConfigObject and later unload it by this same name. It feeds most of the table fields below.
    /// </summary>
    public const string CONFIG_OBJECT = "ConfigObj";
    /// <summary>
    /// Asset name of the second config object, loaded as ConfigObject2. In
    /// LoadConfigFromScriptableObject it is the source of only the skill and monster tables.
    /// </summary>
    public const string CONFIG_OBJECT2 = "ConfigObj2";
    public const string RESOURCE_PATH_OBJECT_PATH = "Prefabs/Config/ResourcePath/";
    /// <summary>
    /// Name that PreloadConfigAsset passes to LoadAsset for the resource-path table and then to
    /// UnloadAsset.
    /// </summary>
    public const string RESOURCE_PATH_OBJECT = "ResourcePathConfigObj";
    public const string RESOURCE_PATH_OBJECT_AB = "ResourcePath";

    /// <summary>
    /// Name that PreloadConfigAsset loads as LanUtil; the LanUtil property exposes the result.
    /// </summary>
    public const string GLOBAL_STRING_OBJECT = "GlobalStringObj";

    /// <summary>
    /// Name used by both random-name loaders. The asynchronous callback unloads whatever name
    /// ResourcesManager hands back to it, while the synchronous path does not unload at all.
    /// </summary>
    public const string RANDOM_NAME_OBJECT = "RandomNamesObj";
    public const string RANDOM_NAME_CONFIG = "Config/RandomName";

    /// <summary>
    /// These Config/ strings are public constants. C# copies const values into every assembly that
    /// reads them, so a changed path only takes effect in another assembly after that assembly is
    /// rebuilt.
    /// </summary>
    public const string GLOBAL_STRING_CONFIG = "Config/GlobalString";
    public const string CHARACTER_CONFIG = "Config/CharacterConfig";
    public const string CHARACTER_RANK_CONFIG = "Config/CharacterRankupConfig";
    public const string FRIENDSHIP_CONFIG = "Config/FriendshipConfig";
    public const string FRIENDSHIP_LEVEL_CONFIG = "Config/FriendshipLevelConfig";
    public const string SCENE_CONFIG = "Config/SceneConfig";
    public const string LEVEL_CONFIG = "Config/LevelConfig";
    public const string LEVEL_SETTING = "Config/LevelSetting";
    public const string LEVEL_DIFFICULTY_CONFIG = "Config/LevelDifficultyConfig";
    public const string ITEM_CONFIG = "Config/ItemConfig";
    public const string EQUIP_RANK_CONFIG = "Config/EquipmentRankupConfig";
    public const string EQUIP_BREACH_CONFIG = "Config/EquipmentBreachConfig";
    public const string EQUIP_UPGRADE_CONFIG = "Config/EquipmentUpgradeConfig";
    public const string GLOBAL_CONFIG = "Config/GlobalSetting";
    public const string SPRING_SETTING = "Config/SpringSetting";
    public const string SPRING_CONFIG = "Config/SpringConfig";
    public const string SPRING_CHARACTER = "Config/SpringCharacterConfig";
    public const string BUFF_CONFIG = "Config/SystemBuffConfig";
    public const string SOUL_TRIAL_CONFIG = "Config/SoulTrialConfig";
    public const string SOUL_TRIAL_SETTING = "Config/SoulTrialSetting";
    public const string STORE_SETTING = "Config/StoreSetting";
	public const string STORE_TYPE_CONFIG = "Config/StoreTypeConfig";
    public const string STORE_LEVEL_CONFIG = "Config/StoreLevelConfig";
    public const string PLAYER_LEVEL_CONFIG = "Config/PlayerLevelConfig";
    public const string MILLION_SETTING = "Config/MillionSetting";
    public const string DESTINY_FIGHT_CONFIG = "Config/DestinyFightConfig";
    public const string DESTINY_FIGHT_SETTING = "Config/DestinyFightSetting";
    public const string COOKING_CONFIG = "Config/CookingConfig";
    public const string COOKING_SETTING = "Config/CookingSetting";
    public const string DISCOVERY_CONFIG = "Config/DiscoveryConfig";
    public const string DISCOVERY_SETTING = "Config/DiscoverySetting";
    public const string MONSTER_CONFIG = "Config/MonsterConfig";
    public const string NPC_CONFIG = "Config/NpcConfig";
    public const string AREBA_CONFIG = "Config/ArenaConfig";
    public const string AREBA_SETTING = "Config/ArenaSetting";
    public const string EXCHANGE_CONFIG = "Config/ExchangeConfig";
    public const string EXCHANGE_SETTING = "Config/ExchangeSetting";
    public const string SKILL_CONFIG = "Config/SkillConfig";
    public const string GIRL_CONFIG = "Config/GirlConfig";
    public const string GIRL_SETTING = "Config/GirlSetting";
    public const string GIRL_FASHION = "Config/GirlFashionConfig";
    public const string GIRL_MOOD_CONFIG = "Config/GirlMoodConfig";
    public const string SOUL_ABILITY_CONFIG = "Config/SoulAbilityConfig";
    public const string BUTTERFLY_SETTING = "Config/ButterflySetting";
    public const string ICON_CONFIG = "Config/IconConfig";
    public const string SIGN_CONFIG = "Config/SignInConfig";
    public const string SIGN_SETTING = "Config/SignInSetting";
	public const string ACHIEVEMENT_CONFIG = "Config/AchievementConfig";
    public const string LOTTERY_SETTING = "Config/LotterySetting";
    public const string ASSIST_SKILL_CONFIG = "Config/AssistSkillConfig";
    public const string CHARACTER_SETTING = "Config/CharacterSetting";
    public const string TIPS_CONFIG = "Config/TipsConfig";
    public const string SOUL_ABILITY_SETTING = "Config/SoulAbilitySetting";
    public const string LOTTERY_CHARACTER_CONFIG = "Config/LotteryCharacterConfig";
    public const string HIT_SOUND_CONFIG = "Config/HitSoundConfig";
    public const string GANG_SETTING = "Config/GangSetting";
    public const string GANG_INSTANCE_CONFIG = "Config/GangInstanceConfig";
    public const string MONSTER_IN_LEVEL_CONFIG = "Config/MonsterInLevelConfig";
    public const string DAILY_CONFIG = "Config/DailyConfig";
    public const string DAILY_SETTING = "Config/DailySetting";
    public const string SYSTEM_GLOBAL_CONFIG = "Config/SystemGlobalConfig";
    public const string COOKING_LEVEL_CONFIG = "Config/CookingLevelConfig";
    public const string COOKING_ITEM_CONFIG = "Config/CookingItemConfig";
    public const string COOKING_LIVE2D_CONFIG = "Config/CookingLive2DConfig";
    public const string RESULT_CONFIG = "Config/ResultConfig";
    public const string DEATH_POWER_CONFIG = "Config/DeathPowerConfig";
    public const string DEATH_POWER_SETTING = "Config/DeathPowerSetting";
    public const string SPECIAL_TRAINING_SETTING = "Config/SpecialTrainingSetting";
    public const string GANGBAG_CONFIG = "Config/GangBagConfig";
    public const string ANNOUNCEMENT_CONFIG = "Config/AnnouncementConfig";
    public const string PRIVILEGE_TYPE_CONFIG = "Config/PrivilegeTypeConfig";
    public const string VIP_LEVEL_CONFIG = "Config/VipLevelConfig";
    public const string STRATEGY_CONFIG = "Config/StrategyConfig";
    public const string FAQ_CONFIG = "Config/FAQConfig";
    public const string FAQ_TYPE_CONFIG = "Config/FAQTypeConfig";
    public const string FUNC_OPEN_NOTICE_CONFIG = "Config/FuncOpenNoticeConfig";
    public const string LOGIN_REWARD_CONFIG = "Config/LoginRewardConfig";
    public const string LIMITARENA_CONFIG = "Config/LimitArenaConfig";
    public const string LIMITARENA_REWARD_SETTING = "Config/LimitArenaRewardSetting";
    public const string LIMITARENA_SETTING = "Config/LimitArenaSetting";
    public const string RECHARGE_GROWTH_CARD_CONFIG = "Config/RechargeGrowthCardConfig";
    public const string MONTH_CARD_CONFIG = "Config/MonthCardConfig";
    public const string RECHARGE_ACTIVITY_CONFIG = "Config/RechargeActivityConfig";
    public const string RANKING_SETTING = "Config/RankingSetting";
    public const string RANKING_AWARD = "Config/RankingAward";
    public const string LIMIT_TIME_CHALLENGE_CONFIG = "Config/LimitTimeChallengeConfig";
    public const string ITEM_CHANGE_SETTING = "Config/ItemChangeSetting";
    public const string MEMORY_ROAD_REWARD_CONFIG = "Config/MemoryRoadRewardConfig";
    public const string MEMORY_ROAD_SETTING = "Config/MemoryRoadSetting";
    public const string MEMORY_ROAD_STAGE_CONFIG = "Config/MemoryRoadStageConfig";
    public const string SPRING_COMBINATION_CONFIG = "Config/SpringCombinationConfig";
    public const string VIDEO_RECORDING_SETTING = "Config/VideoRecordingSetting";
    public const string SHARE_CONFIG = "Config/ShareConfig";
    public const string SOUL_RESONANCE_CONFIG = "Config/SoulResonanceConfig";
    public const string SOUL_RESONANCE_GROUP_CONFIG = "Config/SoulResonanceGroupConfig";
    public const string SOUL_RESONANCE_LEVEL_CONFIG = "Config/SoulResonanceLevelConfig";
    public const string SOUL_RESONANCE_SETTING = "Config/SoulResonanceSetting";
    public const string UNLIMITFIGHT_CONFIG = "Config/UnlimitFightConfig";
    public const string UNLIMITFIGHT_SETTING = "Config/UnlimitFightSetting";
    public const string GANG_LEVEL_CONFIG = "Config/GangLevelConfig";
    public const string GANG_BUILD_CONFIG = "Config/GangBuildConfig";
    public const string GANG_BUILD_LEVEL_CONFIG = "Config/GangBuildLevelConfig";
    public const string MILLIONS_FORTUNE_SETTING = "Config/MillionsFortuneSetting";
    public const string GANG_LOG_CONFIG = "Config/GangLogConfig";
    public const string ITEM_COMPOSE_CONFIG = "Config/ItemComposeConfig";
    public const string ITEM_DECOMPOSE_CONFIG = "Config/ItemDecomposeConfig";
    public const string GANG_BATTLE_SETTING = "Config/GangBattleSetting";
    public const string GANG_BATTLE_AWARD_CONFIG = "Config/GangBattleAwardConfig";
    public const string EXCEED_GROWTH_CONFIG = "Config/ExceedGrowthConfig";
    public const string EXCEED_GROWTH_SETTING = "Config/ExceedGrowthSetting";
    public const string TOP_ARENA_CONFIG = "Config/TopArenaConfig";
    public const string TOP_ARENA_SETTING = "Config/TopArenaSetting";
    public const string STORE_PREMIUM_CONFIG = "Config/StorePremiumConfig";
    public const string RECHARGE_COMMODITY_SETTING = "Config/RechargeCommoditySetting";
    public const string ADVANCETRIAL_LEVE_LCONFIG = "Config/AdvanceTrialLevelConfig";
    public const string ADVANCETRIAL_BOSS_CONFIG = "Config/AdvanceTrialBossConfig";
    public const string ADVANCETRIAL_SETTING = "Config/AdvanceTrialSetting";
    public const string SPECIAL_SOTRE_SETTING = "Config/SpecialStoreSetting";
    public const string SOUL_PRESS_CONFIG = "Config/SoulSuppressConfig";
    public const string SOUL_PRESS_SETTING = "Config/SoulSuppressSetting";
    public const string EXAMTEXT_CONFIG = "Config/ExamTextConfig";
    public const string EXAM_SETTING = "Config/ExamSetting";
    public const string THROUGH_BOUNDED_SETTING = "Config/ThroughBoundedSetting";
    public const string RESOURCE_UPDATE_SETTING = "Config/ResourceUpdateSetting";
    public const string WORLD_BOSS_CONFIG = "Config/WorldBossSetting";
    public const string SOUL_SKELETON_SKILL = "Config/SpiritSkeletonSkillsConfig";
    public const string SOUL_SKELETON_CONFIG = "Config/SkeletonRighteousnessConfig";
    public const string SOUL_SKELETON_SETTING = "Config/SpiritSkeletonSetting";
    //战神争霸
    public const string WARRIORS_SETTING = "Config/WarriorsSetting";
    public const string WARRIORS_RATIOK_CONFIG = "Config/WarriorsRatioKConfig";
    public const string STATIC_BLOOD_CONFIG = "Config/StaticBloodConfig";
    //一护试炼
    public const string ICHIGO_TRIAL_SETTING = "Config/IchigoTrialSetting";
    public const string ICHIGO_TRIAL_SPHERE_CONFIG = "Config/IchigoTrialSphereConfig";
    //副本任务
    public const string MISSION_CONFIG = "Config/MissionConfig";
    public const string MISSION_SETTING = "Config/MissionSetting";
    public const string MISSION_LEVEL_CONFIG = "Config/MissionLevelConfig";
    //技能
    public const string ROLE_SCHEMA = "Config/RoleSchema";
    public const string ROLE_SCHEMA_GRADE = "Config/RoleSchemaGrade";
    public const string ROLE_SCHEMA_LOTTERY_CONFIG = "Config/RoleSchemaLotteryConfig";
    public const string ROLE_SCHEMA_SETTING = "Config/RoleSchemaSetting";
    //经脉
    public const string MERIDIANS_CONFIG = "Config/MeridiansConfig";
    public const string MERIDIANS_SETTING = "Config/MeridiansSetting";
    public const string ACTIVITY_INSTANCE_CONFIG = "Config/ActivityInstanceConfig";
    public const string ACTIVITY_INSTANCE_SETTING = "Config/ActivityInstanceSetting";
    public const string DAILY_ACTIVE_REWARD_CONFIG = "Config/DailyActiveRewardConfig";

    public const string FRIEND_SETTING = "Config/FriendSetting";

    public const string CHAT_SETTING = "Config/ChatSetting";
    public const string STAMINA_CONFIG = "Config/StaminaConfig";
    public const string STAMINA_SETTING = "Config/StaminaSetting";
    public const string LEVEL_CHAPTER_CONFIG = "Config/LevelChapterConfig";
    public const string SCENCE_STAR_REWARD_CONFIG = "Config/ScenceStarRewardConfig";
    //Status
    bool _isLoading = false;
    /// <summary>
    /// Set once either load path has copied the tables. From then on, LoadConfigAsset and
    /// LoadConfigAssetAsyn both return without loading again.
    /// </summary>
    bool _isLoaded = false;
    bool _isPreloading = false;
    /// <summary>
    /// Makes PreloadConfigAsset do its loading only on the first call that reaches the end of that
    /// method.
    /// </summary>
    bool _isPreloaded = false;

    //Configs
    LanUtil _lanUtil;
    ResourcePathConfig _resourcePathConfig;
    /// <summary>
    /// Loaded lazily and independently of _isLoaded. Null means the table has not been obtained
    /// yet, and both random-name loaders fetch only while it is null.
    /// </summary>
    RandomNamesConfig _randomNameConfig;
    /// <summary>
    /// From here down, LoadConfigFromScriptableObject sets each field from a member of
    /// ConfigObject. The two exceptions are _skillConfig and _monsterConfig, which come from
    /// ConfigObject2.
    /// </summary>
    CharacterConfigs _characterConfig;
    CharacterRankupConfigs _characterStageConfigs;
    FriendshipConfigs _friendShipConfig;
    FriendshipLevelConfigs _friendShipLevelConfig;
    SceneConfigs _sceneConfig;
    LevelConfigs _levelConfig;
    LevelSettings _levelSetting;
    LevelDifficultyConfigs _levelDifficultyConfig;
    ItemConfigs _itemConfig;
    EquipmentRankupConfigs _equipStageConfig;
    EquipmentBreachConfigs _equipBreachConfig;
    EquipmentUpgradeConfigs _equipUpgradeConfig;
    GlobalSettings _globalSetting;
    SpringSettings _springSetting;
    SpringConfigs _springConfig;
    SpringCharacterConfigs _springCharacter;
    SystemBuffConfigs _systemBuff;
    SoulTrialConfigs _soulTrial;
    SoulTrialSettings _soulTrialSetting;
    StoreSettings _storeSetting;
    StoreTypeConfigs _storeTypecConfig;
    StoreLevelConfigs _storeLevelConfig;
    PlayerLevelConfigs _playerLevelConfig;
    DestinyFightConfigs _destinyFight;
    DestinyFightSettings _destinySetting;
    CookingConfigs _cookingConfig;
    CookingSettings _cookingSetting;
    DiscoveryConfigs _discoveryConfig;
    MonsterConfigs _monsterConfig;
    NpcConfigs _npcConfig;
    ArenaConfigs _arenaConfig;
    ArenaSettings _arenaSetting;
    ExchangeConfigs _exchangeConfig;
    ExchangeSettings _exchangeSettings;
    SkillConfigs _skillConfig;
    GirlConfigs _girlConfig;
    GirlSettings _girlSetting;
    GirlFashionConfigs _girlFashionConfigs;
	GirlMoodConfigs  _girlMoodConfigs;
	SoulAbilityConfigs _soulAbilityConfigs;
    IconConfigs _iconConfigs;
    ButterflySettings _butterflySettings;
    SignInConfigs _signConfigs;
    SignInSettings _signSettings;
    AchievementConfigs _achievementConfigs;
    LotterySettings _lotterySettings;
    AssistSkillConfigs _assistConfigs;
    DiscoverySettings _discoverySetting;
    CharacterSettings _characterSetting;
    TipsConfigs _tipsConfigs;
    SoulAbilitySettings _soulAbilitySetting;
    LotteryCharacterConfigs _lotteryCharacterConfigs;
    HitSoundConfigs _hitSoundConfigs;
    GangSettings _gangSettings;
    GangInstanceConfigs _gangInstancesConfigs;
    DailyConfigs _dailyConfig;
    DailySettings _dailySetting;
    SystemGlobalConfigs _systemGlobalConfig;
    CookingLevelConfigs _cookingLevelConfig;
    CookingItemConfigs _cookingItemConfig;
    CookingLive2DConfigs _cookingLive2dConfig;
    ResultConfigs _resultConfig;
    DeathPowerConfigs _deathPowerConfig;
    DeathPowerSettings _deathPowerSetting;
    SpecialTrainingSettings _specialTrainingSetting;
    GangBagConfigs _gangBagConfig;
    AnnouncementConfigs _announcementConfig;
    PrivilegeTypeConfigs _privilegeTypeConfig;
    VipLevelConfigs _vipLevelConfig;
    LimitArenaConfigs _limitArenaConfigs;
    LimitArenaRewardSettings _limitArenaRewardSettings;
    LimitArenaSettings _limitArenaSettings;
    StrategyConfigs _strategyConfig;
    FAQConfigs _fAQConfig;
    FAQTypeConfigs _fAQTypeConfig;
    FuncOpenNoticeConfigs _funcOpenNoticeConfig;
    RechargeGrowthCardConfigs _rechargeGrowthCardConfig;
    MonthCardConfigs _monthCardConfig;
    RechargeActivityConfigs _rechargeActivityConfig;
    RankingSettings _rankingSetting;
    RankingAwards _rankingAward;
    LimitTimeChallengeConfigs _limitTimeChallengeConfig;
    ItemChangeSettings _itemChangeSetting;
    MemoryRoadRewardConfigs _memoryRoadRewardConfig;
    MemoryRoadSettings _memoryRoadSetting;
    MemoryRoadStageConfigs _memoryRoadStageConfig;
    SpringCombinationConfigs _springCombinationConfig;
    VideoRecordingSettings _videoRecordingSetting;
    ShareConfigs _shareConfig;
    SoulResonanceConfigs _soulResonanceConfig;
    SoulResonanceGroupConfigs _soulResonanceGroupConfig;
    SoulResonanceLevelConfigs _soulResonanceLevelConfig;
    SoulResonanceSettings _soulResonanceSetting;
    UnlimitFightConfigs _unlimitFightConfig;
    UnlimitFightSettings _unlimitFightSetting;
    GangLevelConfigs _gangLevelConfig;
    GangBuildConfigs _gangBuildConfig;
    GangBuildLevelConfigs _gangBuildLevelConfig;
    MillionsFortuneSettings _millionsFortuneSetting;
    GangLogConfigs _gangLogConfig;
    ItemComposeConfigs _itemComposeConfig;
    ItemDecomposeConfigs _itemDecomposeConfig;
    GangBattleSettings _gangBattleSetting;
    GangBattleAwardConfigs _gangBattleAwardConfig;
    ExceedGrowthConfigs _exceedGrowthConfig;
    ExceedGrowthSettings _exceedGrowthSetting;
    TopArenaConfigs _topArenaConfig;
    TopArenaSettings _topArenaSetting;
    StorePremiumConfigs _storePremiumConfig;
    RechargeCommoditySettings _rechargeCommoditySetting;
    AdvanceTrialLevelConfigs _advanceTrialLevelConfig;
    AdvanceTrialBossConfigs _advanceTrialBossConfig;
    AdvanceTrialSettings _advanceTrialSetting;
    SpecialStoreSettings _specialStoreSetting;
    SoulSuppressConfigs _soulPressConfig;
    SoulSuppressSettings _soulPressSetting;
    ExamTextConfigs _examTextsConfig;
    ExamSettings _examSetting;
    ThroughBoundedSettings _throughBoundedSetting;
    ResourceUpdateSettings _resouceUpdateSetting;
    WorldBossSettings _worldBossSetting;
    SpiritSkeletonSkillsConfigs _skeletonSkillsConfig;
    SkeletonRighteousnessConfigs _skeletonConfig;
    SpiritSkeletonSettings _skeletonSetting;
    //战神争霸
    WarriorsSettings _warriorsSetting;
    WarriorsRatioKConfigs _warriorsRatioKConfig;
    StaticBloodConfigs _staticBloodConfig;
    //一护试炼
    IchigoTrialSettings _ichigoTrialSetting;
    IchigoTrialSphereConfigs _ichigoTrialSphereConfig;
    //副本任务
    MissionConfigs _missionConfig;
    MissionSettings _missionSetting;
    MissionLevelConfigs _missionLevelConfig;
    //技能
    RoleSchemas _roleSchema;
    RoleSchemaGrades _roleSchemaGrade;
    RoleSchemaLotteryConfigs _roleSchemaLotteryConfig;
    RoleSchemaSettings _roleSchemaSetting;
    //经脉
    MeridiansConfigs _meridiansConfig;
    MeridiansSettings _meridiansSetting;
    ActivityInstanceConfigs _activityInstanceConfig;
    ActivityInstanceSettings _activityInstanceSetting;
    DailyActiveRewardConfigs _dailyActiveRewardConfig;
    FriendSettings _friendSetting;
    ChatSettings _chatSetting;
      StaminaConfigs _staminaConfig;
    StaminaSettings _staminaSetting;
    ScenceStarRewardConfigs _scenceStarRewardConfig;

    /// <summary>
    /// Created together with the manager and never reassigned in this class, so Conversation always
    /// hands out this same instance. Loading its templates is left to LoadConversationConfig or
    /// LoadConversationConfigAsync.
    /// </summary>
    ConversationConfigs _conversationConfigs = new ConversationConfigs();

    /// <summary>
    /// Reports whether one of the two table loaders has finished. It says nothing about
    /// PreloadConfigAsset, the random names or the conversation templates, each of which has its
    /// own loading step.
    /// </summary>
    public bool IsLoaded
    {
        get
        {
            return this._isLoaded;
        }
    }

    /// <summary>
    /// Loads the two tables kept apart from the main config objects: the resource-path table and
    /// the string table. Calls after the first completed one return immediately. _isPreloaded is
    /// set even if LoadAsset returned null for either name, so that null is kept and the load is
    /// not attempted again.
    /// </summary>
    public void PreloadConfigAsset()
    {
        if (this._isPreloaded)
        {
            return;
        }
        // Both loads here are synchronous, so each field holds its value as soon as LoadAsset
        // returns. The names are unloaded only after both fields are assigned.
        ResourcesManager resourceMgr = Singleton<ResourcesManager>.Instance;
        this._resourcePathConfig = resourceMgr.LoadAsset<ResourcePathConfig>(RESOURCE_PATH_OBJECT);
        this._lanUtil = resourceMgr.LoadAsset<LanUtil>(GLOBAL_STRING_OBJECT);
        //Unload the asset from memory
        resourceMgr.UnloadAsset(RESOURCE_PATH_OBJECT);
        resourceMgr.UnloadAsset(GLOBAL_STRING_OBJECT);
        this._isPreloaded = true;
    }

    /// <summary>
    /// Synchronous counterpart of LoadConfigAssetAsyn. It loads both config objects by name, copies
    /// their tables into the fields, unloads both names and sets _isLoaded, all before returning.
    /// Callers that need the tables within the same frame can use it.
    /// </summary>
    public void LoadConfigAsset()
    {
        if (this._isLoaded)
        {
            return;
        }
        ResourcesManager resourceMgr = Singleton<ResourcesManager>.Instance;
        ConfigObject configObj = resourceMgr.LoadAsset<ConfigObject>(CONFIG_OBJECT);
        ConfigObject2 configObj2 = resourceMgr.LoadAsset<ConfigObject2>(CONFIG_OBJECT2);
        // The tables are read out of both objects here, before their names are unloaded below. The
        // fields keep what was read.
        this.LoadConfigFromScriptableObject(configObj, configObj2);
        //Unload the asset from memory
        resourceMgr.UnloadAsset(CONFIG_OBJECT);
        resourceMgr.UnloadAsset(CONFIG_OBJECT2);
        // Set even when either object came back null; the fields fed by that object then keep
        // their previous values. Later calls return early and do not try again.
        this._isLoaded = true;
    }

    /// <summary>
    /// Synchronous lazy loader that RandomNames calls on every read. The null check means it does
    /// nothing once a non-null table is held. Unlike OnFinishLoadRandomNameConfig, this path does
    /// not unload the asset name afterwards.
    /// </summary>
    public void LoadRandomNameConfigAsset()
    {
        if (this._randomNameConfig == null)
        {
            // A null result leaves the field null, so the next RandomNames read tries this load
            // again.
            this._randomNameConfig = Singleton<ResourcesManager>.Instance.LoadAsset<RandomNamesConfig>(RANDOM_NAME_OBJECT);
        }
    }

    /// <summary>
    /// Synchronously asks the shared ConversationConfigs to load its templates. This class keeps no
    /// flag for it, so what happens on a repeat call is decided by LoadTemplate.
    /// </summary>
    public void LoadConversationConfig()
    {
        this._conversationConfigs.LoadTemplate();
    }

    /// <summary>
    /// Starts the conversation template load as a coroutine and returns at once. This method gives
    /// the caller no way to wait for completion.
    /// </summary>
    public void LoadConversationConfigAsync()
    {
        // Unity stops a coroutine started on a behaviour when that behaviour's GameObject is
        // deactivated or destroyed, so the template load only runs to its end while this manager
        // stays active.
        base.StartCoroutine(this._conversationConfigs.LoadTemplateAsync());
    }

    /// <summary>
    /// Coroutine version of LoadConfigAsset. The caller must run it with StartCoroutine or yield on
    /// it, because an iterator method runs none of its body until it is enumerated. It starts both
    /// loads together, waits one frame at a time until ResourcesManager reports both finished, then
    /// copies the tables, unloads both names and updates the flags.
    /// </summary>
    public IEnumerator LoadConfigAssetAsyn()
    {
        // Checks for a finished load and for one already waiting, so a second call made during the
        // wait ends immediately instead of starting duplicate loads.
        if (this._isLoaded || this._isLoading)
        {
            if (Global.DEBUG)
            {
                // The warning appears only when Global.DEBUG is set; otherwise the early exit is
                // silent.
                Debug.LogWarning("Config manager is already loaded/in loading!");
            }
            yield break;
        }
        // Set before the first yield so that a call arriving during the wait sees it. It is
        // cleared only at the end of this method, so if the wait below never ends, later calls to
        // this coroutine keep exiting early.
        this._isLoading = true;
        ResourcesManager resourcesMgr = Singleton<ResourcesManager>.Instance;

        // realtimeSinceStartup keeps counting regardless of Time.timeScale, so the logged figure
        // is wall-clock time. For example, a start of 12.5 and a finish of 13.25 logs 0.75
        // seconds.
        float startTime = Time.realtimeSinceStartup;

        // The load callbacks write into this local and configObj2 through closures. If a callback
        // delivers null, the local stays null, and LoadConfigFromScriptableObject then skips that
        // object.
        ConfigObject configObj = null;
        // The two requests are issued one after the other without waiting in between, so both can
        // be in progress at once. The callbacks ignore the assetName and param arguments.
        resourcesMgr.LoadAssetAsyn<ConfigObject>(CONFIG_OBJECT, (string assetName, ConfigObject asset, object param) =>
        {
            configObj = asset;
        });
        ConfigObject2 configObj2 = null;
        resourcesMgr.LoadAssetAsyn<ConfigObject2>(CONFIG_OBJECT2, (string assetName, ConfigObject2 asset, object param) =>
        {
            configObj2 = asset;
        });
        // Completion is judged by IsFinishLoad on each name rather than by the locals, so a load
        // that finishes with a null asset still ends the wait. The loop exits only when both names
        // report finished.
        while (!(resourcesMgr.IsFinishLoad(CONFIG_OBJECT) && resourcesMgr.IsFinishLoad(CONFIG_OBJECT2)))
        {
            // yield return null resumes on the next frame, so the finish check runs once per
            // frame.
            yield return null;
        }
        // Same copy step as in LoadConfigAsset. It runs before the two names are unloaded below.
        this.LoadConfigFromScriptableObject(configObj, configObj2);
        //Unload the asset from memory
        resourcesMgr.UnloadAsset(CONFIG_OBJECT);
        resourcesMgr.UnloadAsset(CONFIG_OBJECT2);

        // Both flags change together right after the copy and unload. Code polling IsLoaded
        // therefore sees true only after this path has assigned the fields.
        this._isLoading = false;
        this._isLoaded = true;

        // Elapsed time is logged only when Global.LOG is set.
        if (Global.LOG)
        {
            Debug.Log(String.Format("Finish load system config, elapsed: {0}", Time.realtimeSinceStartup - startTime));
        }
    }

    /// <summary>
    /// Starts a background load of the random-name table when none is held. The result arrives in
    /// OnFinishLoadRandomNameConfig. A RandomNames read made before then falls back to the
    /// synchronous loader.
    /// </summary>
    public void LoadRandomNameConfigAsync()
    {
        if (this._randomNameConfig == null)
        {
            Singleton<ResourcesManager>.Instance.LoadAssetAsyn<RandomNamesConfig>(RANDOM_NAME_OBJECT, OnFinishLoadRandomNameConfig);
        }
    }

    /// <summary>
    /// Callback for LoadRandomNameConfigAsync. The as cast leaves _randomNameConfig null if the
    /// asset is null or of another type, and a later RandomNames read then retries through the
    /// synchronous loader.
    /// </summary>
    void OnFinishLoadRandomNameConfig(string assetName, UnityEngine.Object asset, object param)
    {
        this._randomNameConfig = asset as RandomNamesConfig;
        // The name is unloaded right after the table is taken, using the assetName passed into
        // this callback.
        Singleton<ResourcesManager>.Instance.UnloadAsset(assetName);
    }

    /// <summary>
    /// Copies the tables out of the two config objects into this manager's fields. Each object is
    /// checked on its own. A null configObj leaves all of its fields as they were, which means
    /// unset on a first load. A null configObj2 leaves only the skill and monster tables unset. A
    /// partial load is therefore possible even though the caller still sets _isLoaded.
    /// </summary>
    void LoadConfigFromScriptableObject(ConfigObject configObj, ConfigObject2 configObj2)
    {
        // Each assignment in this block takes one ConfigObject member. A few member names differ
        // from the field they fill: privilegeConfig fills _privilegeTypeConfig, examTextConfig
        // fills _examTextsConfig and resourceUpdateSetting fills _resouceUpdateSetting. When
        // adding or tracing a table, search by both names.
        if (configObj != null)
        {
            this._characterConfig = configObj.characterConfig;
            this._characterStageConfigs = configObj.characterStageConfigs;
            this._friendShipConfig = configObj.friendShipConfig;
            this._friendShipLevelConfig = configObj.friendShipLevelConfig;
            this._sceneConfig = configObj.sceneConfig;
            this._levelConfig = configObj.levelConfig;
            this._levelSetting = configObj.levelSetting;
            this._levelDifficultyConfig = configObj.levelDifficultyConfig;
            this._itemConfig = configObj.itemConfig;
            this._equipStageConfig = configObj.equipStageConfig;
            this._equipBreachConfig = configObj.equipBreachConfig;
            this._equipUpgradeConfig = configObj.equipUpgradeConfig;
            this._globalSetting = configObj.globalSetting;
            this._springSetting = configObj.springSetting;
            this._springConfig = configObj.springConfig;
            this._springCharacter = configObj.springCharacter;
            this._systemBuff = configObj.systemBuff;
            this._soulTrial = configObj.soulTrial;
            this._soulTrialSetting = configObj.soulTrialSetting;
            this._storeSetting = configObj.storeSetting;
			this._storeTypecConfig = configObj.storeTypecConfig;
            this._storeLevelConfig = configObj.storeLevelConfig;
            this._playerLevelConfig = configObj.playerLevelConfig;
            this._destinyFight = configObj.destinyFight;
            this._destinySetting = configObj.destinySetting;
            this._npcConfig = configObj.npcConfig;
            this._cookingConfig = configObj.cookingConfig;
            this._cookingSetting = configObj.cookingSetting;
            this._discoveryConfig = configObj.discoveryConfig;
            this._exchangeConfig = configObj.exchangeConfig;
            this._exchangeSettings = configObj.exchangeSettings;
            this._arenaConfig = configObj.arenaConfig;
            this._arenaSetting = configObj.arenaSetting;
            this._girlConfig = configObj.girlConfig;
            this._girlSetting = configObj.girlSetting;
            this._girlFashionConfigs = configObj.girlFashionConfigs;
            this._girlMoodConfigs = configObj.girlMoodConfigs;
            this._soulAbilityConfigs = configObj.soulAbilityConfigs;
            this._butterflySettings = configObj.butterflySettings;
            this._signConfigs = configObj.signConfigs;
            this._signSettings = configObj.signSettings;
            this._lotterySettings = configObj.lotterySettings;
            this._iconConfigs = configObj.iconConfigs;
            this._achievementConfigs = configObj.achievementConfigs;
            this._assistConfigs = configObj.assistConfigs;
            this._discoverySetting = configObj.discoverySetting;
            this._characterSetting = configObj.characterSetting;
            this._tipsConfigs = configObj.tipsConfigs;
            this._soulAbilitySetting = configObj.soulAbilitySetting;
            this._lotteryCharacterConfigs = configObj.lotteryCharacterConfigs;
            this._hitSoundConfigs = configObj.hitSoundConfigs;
            this._gangSettings = configObj.gangSettings;
            this._gangInstancesConfigs = configObj.gangInstancesConfigs;
            this._dailyConfig = configObj.dailyConfig;
            this._dailySetting = configObj.dailySetting;
            this._systemGlobalConfig = configObj.systemGlobalConfig;
            this._cookingLevelConfig = configObj.cookingLevelConfig;
            this._cookingItemConfig = configObj.cookingItemConfig;
            this._cookingLive2dConfig = configObj.cookingLive2dConfig;
            this._resultConfig = configObj.resultConfig;
            this._deathPowerConfig = configObj.deathPowerConfig;
            this._deathPowerSetting = configObj.deathPowerSetting;
            this._specialTrainingSetting = configObj.specialTrainingSetting;
            this._gangBagConfig = configObj.gangBagConfig;
            this._announcementConfig = configObj.announcementConfig;
            this._privilegeTypeConfig = configObj.privilegeConfig;
            this._vipLevelConfig = configObj.vipLevelConfig;
            this._strategyConfig = configObj.strategyConfig;
            this._fAQConfig = configObj.fAQConfig;
            this._fAQTypeConfig = configObj.fAQTypeConfig;
            this._funcOpenNoticeConfig = configObj.funcOpenNoticeConfig;
            this._limitArenaConfigs = configObj.limitArenaConfig;
            this._limitArenaRewardSettings = configObj.limitArenaRewardSetting;
            this._limitArenaSettings = configObj.limitArenaSetting;
            this._rechargeGrowthCardConfig = configObj.rechargeGrowthCardConfig;
            this._monthCardConfig = configObj.monthCardConfig;
            this._rechargeActivityConfig = configObj.rechargeActivityConfig;
            this._rankingSetting = configObj.rankingSetting;
            this._rankingAward = configObj.rankingAward;
            this._limitTimeChallengeConfig = configObj.limitTimeChallengeConfig;
            this._itemChangeSetting = configObj.itemChangeSetting;
            this._memoryRoadRewardConfig = configObj.memoryRoadRewardConfig;
            this._memoryRoadSetting = configObj.memoryRoadSetting;
            this._memoryRoadStageConfig = configObj.memoryRoadStageConfig;
            this._springCombinationConfig = configObj.springCombinationConfig;
            this._videoRecordingSetting = configObj.videoRecordingSetting;
            this._shareConfig = configObj.shareConfig;
            this._soulResonanceConfig = configObj.soulResonanceConfig;
            this._soulResonanceGroupConfig = configObj.soulResonanceGroupConfig;
            this._soulResonanceLevelConfig = configObj.soulResonanceLevelConfig;
            this._soulResonanceSetting = configObj.soulResonanceSetting;
            this._unlimitFightConfig = configObj.unlimitFightConfig;
            this._unlimitFightSetting = configObj.unlimitFightSetting;
            this._gangLevelConfig = configObj.gangLevelConfig;
            this._gangBuildConfig = configObj.gangBuildConfig;
            this._gangBuildLevelConfig = configObj.gangBuildLevelConfig;
            this._millionsFortuneSetting = configObj.millionsFortuneSetting;
            this._gangLogConfig = configObj.gangLogConfig;
            this._itemComposeConfig = configObj.itemComposeConfig;
            this._itemDecomposeConfig = configObj.itemDecomposeConfig;
            this._gangBattleSetting = configObj.gangBattleSetting;
            this._gangBattleAwardConfig = configObj.gangBattleAwardConfig;
            this._exceedGrowthConfig = configObj.exceedGrowthConfig;
            this._exceedGrowthSetting = configObj.exceedGrowthSetting;
            this._topArenaConfig = configObj.topArenaConfig;
            this._topArenaSetting = configObj.topArenaSetting;
            this._storePremiumConfig = configObj.storePremiumConfig;
            this._rechargeCommoditySetting = configObj.rechargeCommoditySetting;
            this._advanceTrialLevelConfig = configObj.advanceTrialLevelConfig;
            this._advanceTrialBossConfig = configObj.advanceTrialBossConfig;
            this._advanceTrialSetting = configObj.advanceTrialSetting;
            this._specialStoreSetting = configObj.specialStoreSetting;
            this._soulPressConfig = configObj.soulPressConfig;
            this._soulPressSetting = configObj.soulPressSetting;
            this._examTextsConfig = configObj.examTextConfig;
            this._examSetting = configObj.examSetting;
            this._throughBoundedSetting = configObj.throughBoundedSetting;
            this._resouceUpdateSetting = configObj.resourceUpdateSetting;
            this._worldBossSetting = configObj.worldBossSetting;
            // These three ConfigObject members begin with a capital letter, unlike the rest of the
            // block, while the fields they fill keep lowercase names.
            this._skeletonSkillsConfig = configObj.SkeletonSkillsConfig;
            this._skeletonConfig = configObj.SkeletonRighteousnessConfig;
            this._skeletonSetting = configObj.SpiritSkeletonSetting;
            this._warriorsSetting = configObj.warriorsSetting;
            this._warriorsRatioKConfig = configObj.warriorsRatioKConfig;
            this._staticBloodConfig = configObj.staticBloodConfig;
            this._ichigoTrialSetting = configObj.ichigoTrialSetting;
            this._ichigoTrialSphereConfig = configObj.ichigoTrialSphereConfig;
            this._missionSetting = configObj.missionSetting;
            this._missionLevelConfig = configObj.missionLevelConfig;
            this._missionConfig = configObj.missionConfig;
            this._roleSchema = configObj.roleSchema;
            this._roleSchemaGrade = configObj.roleSchemaGrade;
            this._roleSchemaLotteryConfig = configObj.roleSchemaLotteryConfig;
            this._roleSchemaSetting = configObj.roleSchemaSetting;
            this._meridiansConfig = configObj.meridiansConfig;
            this._meridiansSetting = configObj.meridiansSetting;
            this._activityInstanceConfig = configObj.activityInstanceConfig;
            this._activityInstanceSetting = configObj.activityInstanceSetting;
            this._dailyActiveRewardConfig = configObj.dailyActiveRewardConfig;
            this._friendSetting = configObj.friendSetting;
            this._chatSetting = configObj.chatSetting;
            this._staminaConfig = configObj.staminaConfig;
            this._staminaSetting = configObj.staminaSetting;
            this._scenceStarRewardConfig = configObj.scenceStarRewardConfig;
        }

        // ConfigObject2 supplies only these two tables. The Skill and MonsterConfig getters are
        // therefore the ones left unset when only the first object loads.
        if (configObj2 != null)
        {
            this._skillConfig = configObj2.skillConfig;
            this._monsterConfig = configObj2.monsterConfig;
        }
    }

    /// <summary>
    /// Set only by PreloadConfigAsset, so it stays unset until that method has run, whatever
    /// IsLoaded reports.
    /// </summary>
    public LanUtil LanUtil
    {
        get
        {
            return this._lanUtil;
        }
    }

    /// <summary>
    /// Also set only by PreloadConfigAsset; neither LoadConfigAsset nor LoadConfigAssetAsyn assigns
    /// it.
    /// </summary>
    public ResourcePathConfig ResourcePath
    {
        get
        {
            return this._resourcePathConfig;
        }
    }

    /// <summary>
    /// The only table getter with a side effect: each read calls LoadRandomNameConfigAsset. That
    /// call loads the table synchronously when none is held and does nothing once one is.
    /// </summary>
    public RandomNamesConfig RandomNames
    {
        get
        {
            this.LoadRandomNameConfigAsset();
            return this._randomNameConfig;
        }
    }

    /// <summary>
    /// Returns the shared instance whether or not a LoadConversation method has been called, so a
    /// non-null result does not mean the templates are loaded.
    /// </summary>
    public ConversationConfigs Conversation
    {
        get
        {
            return this._conversationConfigs;
        }
    }

    /// <summary>
    /// Unset until LoadConfigAsset or LoadConfigAssetAsyn has copied configObj.characterConfig.
    /// Check IsLoaded before reading early in startup.
    /// </summary>
    public CharacterConfigs Character
    {
        get
        {
            return this._characterConfig;
        }
    }

    /// <summary>
    /// Returns the CharacterRankupConfigs table, which is set from configObj.characterStageConfigs.
    /// </summary>
    public CharacterRankupConfigs CharacterStage
    {
        get
        {
            return this._characterStageConfigs;
        }
    }

    /// <summary>
    /// Friendship and FriendshipLevel come from configObj.friendShipConfig and
    /// configObj.friendShipLevelConfig.
    /// </summary>
    public FriendshipConfigs Friendship
    {
        get
        {
            return this._friendShipConfig;
        }
    }

    public FriendshipLevelConfigs FriendshipLevel
    {
        get
        {
            return this._friendShipLevelConfig;
        }
    }

    public SceneConfigs Scene
    {
        get
        {
            return this._sceneConfig;
        }
    }

    public LevelConfigs Level
    {
        get
        {
            return this._levelConfig;
        }
    }

    /// <summary>
    /// LevelSetting and LevelDifficulty come from the same ConfigObject as Level, so all three are
    /// assigned together or not at all.
    /// </summary>
    public LevelSettings LevelSetting
    {
        get
        {
            return this._levelSetting;
        }
    }

    public LevelDifficultyConfigs LevelDifficulty
    {
        get
        {
            return this._levelDifficultyConfig;
        }
    }

    public ItemConfigs Item
    {
        get
        {
            return this._itemConfig;
        }
    }

    /// <summary>
    /// Returns the EquipmentRankupConfigs table, set from configObj.equipStageConfig. The breach
    /// and upgrade tables below are separate members.
    /// </summary>
    public EquipmentRankupConfigs EquipStage
    {
        get
        {
            return this._equipStageConfig;
        }
    }

    public EquipmentBreachConfigs EquipBreach
    {
        get
        {
            return this._equipBreachConfig;
        }
    }

    public EquipmentUpgradeConfigs EquipUpgrade
    {
        get
        {
            return this._equipUpgradeConfig;
        }
    }

    /// <summary>
    /// Returns GlobalSettings from configObj.globalSetting. SystemGlobalConfig further down is a
    /// different table, SystemGlobalConfigs, read from its own member.
    /// </summary>
    public GlobalSettings GlobalSetting
    {
        get
        {
            return this._globalSetting;
        }
    }

    /// <summary>
    /// The spring setting, config and character tables are three separate ConfigObject members.
    /// SpringCombinationConfig further down is a fourth.
    /// </summary>
    public SpringSettings SpringSetting
    {
        get
        {
            return this._springSetting;
        }
    }

    public SpringConfigs SpringConfig
    {
        get
        {
            return this._springConfig;
        }
    }

    public SpringCharacterConfigs SpringCharacter
    {
        get
        {
            return this._springCharacter;
        }
    }

    /// <summary>
    /// Returns the SystemBuffConfigs table set from configObj.systemBuff.
    /// </summary>
    public SystemBuffConfigs SystemBuff
    {
        get
        {
            return this._systemBuff;
        }
    }

    /// <summary>
    /// SoulTrial returns SoulTrialConfigs from configObj.soulTrial; SoulTrialSetting below reads
    /// configObj.soulTrialSetting.
    /// </summary>
    public SoulTrialConfigs SoulTrial
    {
        get
        {
            return this._soulTrial;
        }
    }

    public SoulTrialSettings SoulTrialSetting
    {
        get
        {
            return this._soulTrialSetting;
        }
    }

    public StoreSettings StoreSetting
    {
        get
        {
            return this._storeSetting;
        }
    }

	/// <summary>
	/// Reads _storeTypecConfig, which is set from the ConfigObject member storeTypecConfig.
	/// </summary>
	public StoreTypeConfigs StoreTypeConfig
	{
		get
		{
			return this._storeTypecConfig;
		}
	}

    public StoreLevelConfigs StoreLevelConfig
    {
        get
        {
            return this._storeLevelConfig;
        }
    }

    /// <summary>
    /// Cooking and CookSetting return the cooking config and settings tables. The level, item and
    /// Live2D cooking tables have their own getters further down.
    /// </summary>
    public CookingConfigs Cooking
    {
        get
        {
            return this._cookingConfig;
        }
    }

    public CookingSettings CookSetting
    {
        get
        {
            return this._cookingSetting;
        }
    }

    /// <summary>
    /// Returns the PlayerLevelConfigs table (_playerLevelConfig), not _levelConfig, which is
    /// exposed by the Level getter. Choose between them by return type.
    /// </summary>
    public PlayerLevelConfigs LevelConfig
    {
        get
        {
            return this._playerLevelConfig;
        }
    }
    /// <summary>
    /// DestinyFightSettings and DestinyFightConfigs are named after their types. They read
    /// _destinySetting and _destinyFight respectively.
    /// </summary>
    public DestinyFightSettings DestinyFightSettings
    {
        get
        {
            return this._destinySetting;
        }
    }
    public DestinyFightConfigs DestinyFightConfigs
    {
        get
        {
            return this._destinyFight;
        }
    }
    /// <summary>
    /// Comes from ConfigObject2, unlike the getters around it. It can therefore be set while
    /// ConfigObject-based getters are not, and the other way round.
    /// </summary>
    public MonsterConfigs MonsterConfig
    {
        get
        {
            return this._monsterConfig;
        }
    }

    /// <summary>
    /// Returns configObj.discoveryConfig. The matching settings table is exposed by
    /// DiscoverySetting further down.
    /// </summary>
    public DiscoveryConfigs DiscoveryConfigs
    {
        get
        {
            return this._discoveryConfig;
        }
    }

    public NpcConfigs NpcConfig
    {
        get
        {
            return this._npcConfig;
        }
    }
    /// <summary>
    /// ExchangeConfig and ExchangeSetting read configObj.exchangeConfig and
    /// configObj.exchangeSettings.
    /// </summary>
    public ExchangeConfigs ExchangeConfig
    {
        get
        {
            return this._exchangeConfig;
        }
    }

    public ExchangeSettings ExchangeSetting
    {
        get
        {
            return this._exchangeSettings;
        }
    }
    /// <summary>
    /// ArenaConfig and ArenaSetting are filled from configObj.arenaConfig and
    /// configObj.arenaSetting.
    /// </summary>
    public ArenaConfigs ArenaConfig
    {
        get
        {
            return this._arenaConfig;
        }
    }

    public ArenaSettings ArenaSetting
    {
        get
        {
            return this._arenaSetting;
        }
    }

    /// <summary>
    /// Reads configObj2.skillConfig, the second table taken from ConfigObject2.
    /// </summary>
    public SkillConfigs Skill
    {
        get
        {
            return this._skillConfig;
        }
    }

    /// <summary>
    /// The girl config, setting, fashion and mood tables are four separate ConfigObject members,
    /// assigned together in the copy block.
    /// </summary>
    public GirlConfigs GirlConfig
    {
        get
        {
            return this._girlConfig;
        }
    }

    public GirlSettings GirlSetting
    {
        get
        {
            return this._girlSetting;
        }
    }

    public GirlFashionConfigs GirlFashionConfig
    {
        get
        {
            return this._girlFashionConfigs;
        }
    }

	public GirlMoodConfigs GirlMoodConfig
	{
		get
		{
			return this._girlMoodConfigs;
		}
	}

	/// <summary>
	/// Returns SoulAbilityConfigs from configObj.soulAbilityConfigs. SoulAbilitySetting further
	/// down is a separate table.
	/// </summary>
	public SoulAbilityConfigs SoulAbility
	{
		get
		{
			return this._soulAbilityConfigs;
		}
	}

    public ButterflySettings ButterflySetting
    {
        get
        {
            return this._butterflySettings;
        }
    }

    /// <summary>
    /// 签到配置
    /// </summary>
    public SignInConfigs SignConfig
    {
        get
        {
            return this._signConfigs;
        }
    }

    /// <summary>
    /// 签到设置
    /// </summary>
    /// <value>The sign setting.</value>
    public SignInSettings SignSetting
    {
        get
        {
            return this._signSettings;
        }
    }


    public IconConfigs IconConfig
    {
        get
        {
            return this._iconConfigs;
        }
    }

    /// <summary>
    /// 成就
    /// </summary>
    public AchievementConfigs AchievementConfig
    {
        get
        {
            return this._achievementConfigs;
        }
    }

    /// <summary>
    /// Returns LotterySettings from configObj.lotterySettings. LotteryCharacterConfig further down
    /// is a separate table.
    /// </summary>
    public LotterySettings Lottery
    {
        get
        {
            return this._lotterySettings;
        }
    }

    /// <summary>
    /// 好感度辅助技能
    /// </summary>
    public AssistSkillConfigs AssistSkill
    {
        get
        {
            return this._assistConfigs;
        }
    }

    public DiscoverySettings DiscoverySetting
    {
        get
        {
            return this._discoverySetting;
        }
    }

    public CharacterSettings CharacterSetting
    {
        get
        {
            return this._characterSetting;
        }
    }

    public TipsConfigs TipsConfig
    {
        get
        {
            return this._tipsConfigs;
        }
    }

    /// <summary>
    /// 灵魂能力设置
    /// </summary>
    public SoulAbilitySettings SoulAbilitySetting
    {
        get
        {
            return this._soulAbilitySetting;
        }
    }

    public LotteryCharacterConfigs LotteryCharacterConfig
    {
        get
        {
            return this._lotteryCharacterConfigs;
        }
    }

    public HitSoundConfigs HitSoundConfig
    {
        get
        {
            return this._hitSoundConfigs;
        }
    }

    /// <summary>
    /// Returns the whole GangSettings table. The GangSetting getter below picks a single entry out
    /// of it.
    /// </summary>
    public GangSettings GangSettings {
        get{
            return _gangSettings;
        }
    }

    /// <summary>
    /// Calls GetConfigById(1) on _gangSettings at every read and returns that entry. Unlike the
    /// plain getters, it depends on the gang settings table having been loaded. What it returns
    /// when that id is absent is decided by GetConfigById.
    /// </summary>
    public GangSetting GangSetting
    {
        get
        {
            return _gangSettings.GetConfigById(1);
        }
    }

    /// <summary>
    /// 帮派任务
    /// </summary>
    /// <value>The gang instances config.</value>
    public GangInstanceConfigs GangInstancesConfig
    {
        get
        {
            return this._gangInstancesConfigs;
        }
    }

    public DailyConfigs DailyConfig
    {
        get
        {
            return this._dailyConfig;
        }
    }

    public DailySettings DailySetting
    {
        get
        {
            return this._dailySetting;
        }
    }

    /// <summary>
    /// Distinct from GlobalSetting above; each getter reads its own ConfigObject member.
    /// </summary>
    public SystemGlobalConfigs SystemGlobalConfig
    {
        get
        {
            return this._systemGlobalConfig;
        }
    }

    public CookingLevelConfigs CookingLevelConfig
    {
        get
        {
            return this._cookingLevelConfig;
        }
    }

    public CookingItemConfigs CookingItemConfig
    {
        get
        {
            return this._cookingItemConfig;
        }
    }

    /// <summary>
    /// The getter's casing (CookingLive2dConfig) differs from its type's (CookingLive2DConfigs).
    /// Search for both spellings when tracing uses.
    /// </summary>
    public CookingLive2DConfigs CookingLive2dConfig
    {
        get
        {
            return this._cookingLive2dConfig;
        }
    }
    /// <summary>
    /// 战斗结算
    /// </summary>
    public ResultConfigs ResultConfig
    {
        get
        {
            return this._resultConfig;
        }
    }

    /// <summary>
    /// DeathPowerConfig and DeathPowerSetting come from configObj.deathPowerConfig and
    /// configObj.deathPowerSetting.
    /// </summary>
    public DeathPowerConfigs DeathPowerConfig
    {
        get
        {
            return this._deathPowerConfig;
        }
    }

    public DeathPowerSettings DeathPowerSetting
    {
        get
        {
            return this._deathPowerSetting;
        }
    }
    /// <summary>
    /// 养成专业训练
    /// </summary>
    /// <value>The special training setting.</value>
    public SpecialTrainingSettings SpecialTrainingSetting
    {
        get
        {
            return this._specialTrainingSetting;
        }
    }

    public GangBagConfigs GangBagConfig
    {
        get
        {
            return this._gangBagConfig;
        }
    }

    public AnnouncementConfigs AnnouncementConfig
    {
        get
        {
            return this._announcementConfig;
        }
    }

    /// <summary>
    /// 特权配置
    /// </summary>
    public PrivilegeTypeConfigs PrivilegeConfig
    {
        get
        {
            return this._privilegeTypeConfig;
        }
    }
    /// <summary>
    /// 玩家VIP等级
    /// </summary>
    /// <value>The VIP level config.</value>
    public VipLevelConfigs VipLevelConfig
    {
        get
        {
            return this._vipLevelConfig;
        }
    }
	/// <summary>
	/// 攻略
	/// </summary>
	/// <value>The strategy config.</value>
	public StrategyConfigs StrategyConfig
	{
		get
		{
			return this._strategyConfig;
		}
	}
	/// <summary>
	///常见问题 
	/// </summary>
	/// <value>The FAQ config.</value>
	public FAQConfigs FaqConfig
	{
		// The FAQ getters use Faq casing, while their fields and ConfigObject members use fAQ.
		get
		{
			return this._fAQConfig;
		}
	}
	/// <summary>
	/// 常见问题类型
	/// </summary>
	/// <value>The FAQ type config.</value>
	public FAQTypeConfigs FaqTypeConfig
	{
		get
		{
			return this._fAQTypeConfig;
		}
	}
	/// <summary>
	/// 功能开放公告
	/// </summary>
	/// <value>The func open notice config.</value>
	public FuncOpenNoticeConfigs FuncOpenNoticeConfig
	{
		get
		{
			return this._funcOpenNoticeConfig;
		}
	}
	/// <summary>
	/// 巅峰对决
	/// </summary>
	/// <value>The limit arena config.</value>
	public LimitArenaConfigs LimitArenaConfig
	{
		// The limit-arena data is split over three getters, LimitArenaConfig,
		// LimitArenaRewardSetting and LimitArenaSetting, all filled from ConfigObject in the same
		// block.
		get
		{
			return this._limitArenaConfigs;
		}
	}
	public LimitArenaRewardSettings LimitArenaRewardSetting
	{
		get
		{
			return this._limitArenaRewardSettings;
		}
	}
	public LimitArenaSettings LimitArenaSetting
	{
		get
		{
			return this._limitArenaSettings;
		}
	}
	/// <summary>
	/// 充值成长卡
	/// </summary>
	/// <value>The recharge growth card config.</value>
	public RechargeGrowthCardConfigs RechargeGrowthCardConfig
	{
		get
		{
			return this._rechargeGrowthCardConfig;
		}
	}
	/// <summary>
	/// 月卡管理
	/// </summary>
	/// <value>The month card config.</value>
	public MonthCardConfigs MonthCardConfig
	{
		get
		{
			return this._monthCardConfig;
		}
	}
	/// <summary>
	/// 充值活动
	/// </summary>
	/// <value>The recharge activity config.</value>
	public RechargeActivityConfigs RechargeActivityConfig
	{
		get
		{
			return this._rechargeActivityConfig;
		}
	}

	/// <summary>
	/// RankingSetting and RankingAward read configObj.rankingSetting and configObj.rankingAward.
	/// </summary>
	public RankingSettings RankingSetting
	{
		get{
			return this._rankingSetting;
		}
	}
	public RankingAwards RankingAward
	{
		get{
			return this._rankingAward;
		}
	}
	public LimitTimeChallengeConfigs LimitTimeChallengeConfig
	{
		get{
			return this._limitTimeChallengeConfig;
		}
	}
    public ItemChangeSettings ItemChangeSetting
    {
        get
        {
            return this._itemChangeSetting;
        }
    }
    /// <summary>
    /// The memory-road data comes from three members: memoryRoadSetting, memoryRoadStageConfig and
    /// memoryRoadRewardConfig.
    /// </summary>
    public MemoryRoadSettings MemoryRoadSetting
    {
        get
        {
            return this._memoryRoadSetting;
        }
    }

    public MemoryRoadStageConfigs MemoryRoadStageConfig
    {
        get {
            return _memoryRoadStageConfig;
        }
    }

    public MemoryRoadRewardConfigs MemoryRoadRewardConfig
    {
        get 
        {
			return this._memoryRoadRewardConfig;
		}
    }

	/// <summary>
	/// 温泉组合公式
	/// </summary>
	/// <value>The spring combination config.</value>
	public SpringCombinationConfigs SpringCombinationConfig
	{
		get
		{
			return this._springCombinationConfig;
		}
	}

	public VideoRecordingSettings VideoRecordingSetting
	{
		get
		{
			return this._videoRecordingSetting;
		}
	}
	/// <summary>
	/// 分享配置表
	/// </summary>
	/// <value>The share config.</value>
	public ShareConfigs ShareConfig
	{
		get
		{
			return this._shareConfig;
		}
	}
	/// <summary>
	/// 灵魂共鸣，魂珠配置
	/// </summary>
	/// <value>The soul resonance config.</value>
	public SoulResonanceConfigs SoulResonanceConfig
	{
		// The four soul-resonance getters read configObj.soulResonanceConfig,
		// soulResonanceGroupConfig, soulResonanceLevelConfig and soulResonanceSetting.
		get
		{
			return this._soulResonanceConfig;
		}
	}
	/// <summary>
	/// 灵魂共鸣，魂珠组合配置
	/// </summary>
	/// <value>The soul resonance group config.</value>
	public SoulResonanceGroupConfigs SoulResonanceGroupConfig
	{
		get
		{
			return this._soulResonanceGroupConfig;
		}
	}
	/// <summary>
	/// 灵魂共鸣，魂珠升级所需配置
	/// </summary>
	/// <value>The soul resonance level config.</value>
	public SoulResonanceLevelConfigs SoulResonanceLevelConfig
	{
		get
		{
			return this._soulResonanceLevelConfig;
		}
	}

	public SoulResonanceSettings SoulResonanceSetting
	{
		get
		{
			return this._soulResonanceSetting;
		}
	}

	/// <summary>
	/// 挑战副本
	/// </summary>
	/// <value>The unlimit fight config.</value>
	public UnlimitFightConfigs UnlimitFightConfig
	{
		// UnlimitFightConfig and UnlimitFightSetting read configObj.unlimitFightConfig and
		// configObj.unlimitFightSetting.
		get
		{
			return this._unlimitFightConfig;
		}
	}

	public UnlimitFightSettings UnlimitFightSetting
	{
		get
		{
			return this._unlimitFightSetting;
		}
	}
	/// <summary>
	/// 帮派的等级表
	/// </summary>
	/// <value>The gang level config.</value>
	public GangLevelConfigs GangLevelConfig
	{
		// The gang level, build and build-level tables are three separate ConfigObject members;
		// GangSettings and GangLogConfig are further ones.
		get
		{
			return this._gangLevelConfig;
		}
	}

	/// <summary>
	/// 帮派建设表
	/// </summary>
	/// <value>The gang build config.</value>
	public GangBuildConfigs GangBuildConfig
	{
		get
		{
			return this._gangBuildConfig;
		}
	}

	public GangBuildLevelConfigs GangBuildLevelConfig
	{
		get
		{
			return this._gangBuildLevelConfig;
		}
	}

	/// <summary>
	/// 活动数据
	/// </summary>
	/// <value>The millions fortune setting.</value>
	public MillionsFortuneSettings MillionsFortuneSetting
	{
		get
		{
			return this._millionsFortuneSetting;
		}
	}

	/// <summary>
	/// 帮派日志
	/// </summary>
	/// <value>The gang log config.</value>
	public GangLogConfigs GangLogConfig
	{
		get
		{
			return this._gangLogConfig;
		}
	}

	/// <summary>
	/// 道具合成
	/// </summary>
	/// <value>The item compose config.</value>
	public ItemComposeConfigs ItemComposeConfig
	{
		get
		{
			// ItemComposeConfig and ItemDecomposeConfig come from configObj.itemComposeConfig and
			// configObj.itemDecomposeConfig.
			return this._itemComposeConfig;
		}
	}
	/// <summary>
	/// 道具分解
	/// </summary>
	/// <value>The item decompose config.</value>
	public ItemDecomposeConfigs ItemDecomposeConfig
	{
		get
		{
			return this._itemDecomposeConfig;
		}
	}

	/// <summary>
	/// Both gang battle getters come from ConfigObject: gangBattleAwardConfig and
	/// gangBattleSetting.
	/// </summary>
	public GangBattleAwardConfigs GangBattleAwardConfig
	{
		get
		{
			return _gangBattleAwardConfig;
		}
	}

	public GangBattleSettings GangBattleSetting
	{
		get
		{
			return this._gangBattleSetting;
		}
	}
	/// <summary>
	/// 超武成长
	/// </summary>
	/// <value>The exceed growth config.</value>
	public ExceedGrowthConfigs ExceedGrowthConfig
	{
		get
		{
			// ExceedGrowthConfig and ExceedGrowthSetting read configObj.exceedGrowthConfig and
			// configObj.exceedGrowthSetting.
			return this._exceedGrowthConfig;
		}
	}
	public ExceedGrowthSettings ExceedGrowthSetting{
		get{
			return this._exceedGrowthSetting;
		}
	}
	/// <summary>
	/// 竞技场
	/// </summary>
	/// <value>The top arena config.</value>
	public TopArenaConfigs TopArenaConfig
	{
		// TopArenaConfig and TopArenaSetting are separate from the ArenaConfig and ArenaSetting
		// tables higher up; each reads its own ConfigObject member.
		get
		{
			return this._topArenaConfig;
		}
	}
	public TopArenaSettings TopArenaSetting
	{
		get
		{
			return this._topArenaSetting;
		}
	}
	/// <summary>
	/// 充值配置
	/// </summary>
	/// <value>The store premium config.</value>
	public StorePremiumConfigs StorePremiumConfig
	{
		get
		{
			return this._storePremiumConfig;
		}
	}

	/// <summary>
	/// 充值商品设置
	/// </summary>
	/// <value>The recharge commodity setting.</value>
	public RechargeCommoditySettings RechargeCommoditySetting
	{
		get
		{
			return this._rechargeCommoditySetting;
		}
	}
	/// <summary>
	/// 灵玦试炼
	/// </summary>
	/// <value>The advance trial level config.</value>
	public AdvanceTrialLevelConfigs AdvanceTrialLevelConfig
	{
		get
		{
			// The three advance-trial getters read configObj.advanceTrialLevelConfig,
			// advanceTrialBossConfig and advanceTrialSetting.
			return this._advanceTrialLevelConfig;
		}
	}
	/// <summary>
	/// 秘宝配置
	/// </summary>
	/// <value>The advance trial boss config.</value>
	public AdvanceTrialBossConfigs AdvanceTrialBossConfig
	{
		get
		{
			return this._advanceTrialBossConfig;
		}
	}
	/// <summary>
	/// 灵玦试炼配置
	/// </summary>
	/// <value>The advance trial setting.</value>
	public AdvanceTrialSettings AdvanceTrialSetting
	{
		get
		{
			return this._advanceTrialSetting;
		}
	}

    /// <summary>
    /// 特惠礼包
    /// </summary>
	public SpecialStoreSettings SpecialStoreSetting
    {
        get
        {
            return this._specialStoreSetting;
        }
    }
    /// <summary>
    /// 魂压活动
    /// </summary>
    /// <value>The soul press config.</value>
	public SoulSuppressConfigs SoulPressConfig
    {
        get
        {
            return this._soulPressConfig;
        }
    }

    public SoulSuppressSettings SoulPressSetting
    {
        get
        {
            return this._soulPressSetting;
        }
    }

    /// <summary>
    /// Returns _examTextsConfig, which is filled from the ConfigObject member examTextConfig.
    /// </summary>
    public ExamTextConfigs ExamTextsConfig
    {
        get
        {
            return this._examTextsConfig;
        }
    }

    public ExamSettings ExamSetting
    {
        get
        {
            return this._examSetting;
        }
    }
    public ThroughBoundedSettings ThroughBoundedSetting
    {
        get
        {
            return this._throughBoundedSetting;
        }
    }

    /// <summary>
    /// Reads _resouceUpdateSetting, which is set from configObj.resourceUpdateSetting.
    /// </summary>
    public ResourceUpdateSettings ResourceUpdateSetting
    {
        get
        {
            return this._resouceUpdateSetting;
        }
    }

    /// <summary>
    /// Returns the WorldBossSettings table from configObj.worldBossSetting. Its path constant is
    /// named WORLD_BOSS_CONFIG.
    /// </summary>
    public WorldBossSettings WorldBossSetting
    {
        get
        {
            return this._worldBossSetting;
        }
    }

    public SpiritSkeletonSkillsConfigs SkeletonSkillsConfig
    {
        get
        {
            return this._skeletonSkillsConfig;
        }
    }

    /// <summary>
    /// Returns SkeletonRighteousnessConfigs from configObj.SkeletonRighteousnessConfig.
    /// SkeletonSkillsConfig and SkeletonSetting read the other two capitalised members.
    /// </summary>
    public SkeletonRighteousnessConfigs SkeletonConfig
    {
        get
        {
            return this._skeletonConfig;
        }
    }

    public SpiritSkeletonSettings SkeletonSetting
    {
        get
        {
            return this._skeletonSetting;
        }
    }

    /// <summary>
    /// WarriorsSetting, WarriorsRatioKConfig and StaticBloodConfig are assigned one after another
    /// in the copy block.
    /// </summary>
    public WarriorsSettings WarriorsSetting
    {
        get
        {
            return this._warriorsSetting;
        }
    }

    public WarriorsRatioKConfigs WarriorsRatioKConfig
    {
        get
        {
            return this._warriorsRatioKConfig;
        }
    }

    public StaticBloodConfigs StaticBloodConfig
    {
        get
        {
            return this._staticBloodConfig;
        }
    }

    /// <summary>
    /// IchigoTrialSetting and IchigoTrialSphereConfig read configObj.ichigoTrialSetting and
    /// configObj.ichigoTrialSphereConfig.
    /// </summary>
    public IchigoTrialSettings IchigoTrialSetting
    {
        get
        {
            return this._ichigoTrialSetting;
        }
    }

    public IchigoTrialSphereConfigs IchigoTrialSphereConfig
    {
        get
        {
            return this._ichigoTrialSphereConfig;
        }
    }

    /// <summary>
    /// The three mission getters read configObj.missionConfig, missionSetting and
    /// missionLevelConfig.
    /// </summary>
    public MissionConfigs MissionConfig
    {
        get
        {
            return this._missionConfig;
        }
    }
    public MissionSettings MissionSetting
    {
        get
        {
            return this._missionSetting;
        }
    }
    public MissionLevelConfigs MissionLevelConfig
    {
        get
        {
            return this._missionLevelConfig;
        }
    }
    /// <summary>
    /// The four role-schema getters read configObj.roleSchema, roleSchemaGrade,
    /// roleSchemaLotteryConfig and roleSchemaSetting.
    /// </summary>
    public RoleSchemas RoleSchema
    {
        get
        {
            return this._roleSchema;
        }
    }
    public RoleSchemaGrades RoleSchemaGrade
    {
        get
        {
            return this._roleSchemaGrade;
        }
    }
    public RoleSchemaLotteryConfigs RoleSchemaLotteryConfig
    {
        get
        {
            return this._roleSchemaLotteryConfig;
        }
    }
    public RoleSchemaSettings RoleSchemaSetting
    {
        get
        {
            return this._roleSchemaSetting;
        }
    }
    /// <summary>
    /// MeridiansSetting and MeridiansConfig read configObj.meridiansSetting and
    /// configObj.meridiansConfig.
    /// </summary>
    public MeridiansSettings MeridiansSetting
    {
        get
        {
            return this._meridiansSetting;
        }
    }
    public MeridiansConfigs MeridiansConfig
    {
        get
        {
            return this._meridiansConfig;
        }
    }
    /// <summary>
    /// ActivityInstanceConfig and ActivityInstanceSetting come from
    /// configObj.activityInstanceConfig and configObj.activityInstanceSetting.
    /// </summary>
    public ActivityInstanceConfigs ActivityInstanceConfig
    {
        get
        {
            return this._activityInstanceConfig;
        }
    }

    public ActivityInstanceSettings ActivityInstanceSetting
    {
        get
        {
            return this._activityInstanceSetting;
        }
    }

    public DailyActiveRewardConfigs DailyActiveRewardConfig
    {
        get
        {
            return this._dailyActiveRewardConfig;
        }
    }

    /// <summary>
    /// The friend, chat, stamina and scene-star getters below are fed by the last assignments in
    /// the ConfigObject block. Like the rest, they stay unset when configObj was null.
    /// </summary>
    public FriendSettings FriendSetting
    {
        get
        {
            return this._friendSetting;
        }
    }
    public ChatSettings ChatSetting
    {
        get {
            return this._chatSetting;
        }
    }

    public StaminaConfigs StaminaConfig
    {
        get {
            return this._staminaConfig;
        }
    }

    public StaminaSettings StaminaSetting
    {
        get {
            return this._staminaSetting;
        }
    }

    /// <summary>
    /// Reads _scenceStarRewardConfig, the final field the copy block assigns from
    /// configObj.scenceStarRewardConfig.
    /// </summary>
    public ScenceStarRewardConfigs ScenceStarRewardConfig
    {
        get {
            return this._scenceStarRewardConfig;
        }
    }
}
