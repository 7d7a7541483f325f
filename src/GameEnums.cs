/// <summary>
/// Shared enums for the game: result codes for server requests such as lottery, training, shop and
/// relationship actions, plus state and category values for scenes, skills, UI groups and systems.
/// Many enums add aliases that reuse an earlier member's value, so the two names compare equal and
/// a switch cannot list both. Several start at 1 or skip numbers, so default(T) or an unlisted
/// integer cast to them names no member.
/// </summary>
public enum RankType
{
    CharacterWinRate,
    CharacterPower,
    PlayerPower,
    PlayerLevel,
    GangBattle,
    /// <summary>
    /// None is 5, not 0, so a zero-initialized RankType reads as CharacterWinRate rather than no
    /// rank.
    /// </summary>
    None,
    /// <summary>
    /// CharacterWin shares value 0 with CharacterWinRate, so Enum.ToString may print either name
    /// for it.
    /// </summary>
    CharacterWin = CharacterWinRate,
}

public enum RankUpStage
{
    None,
    Start,
    ChangeBody,
}

public enum ReceiveStanimaReslut
{
    Received,
    CantReceive,
    NotEnoughCost,
    NotFindInfo,
    Success,
}

public enum RefreshDestinyResult
{
    Success,
    NotOpen,
    NotEnoughSoulRefresh,
    NotEnoughTimesRefresh,
}

public enum RefreshShopType
{
    None,
    Soul,
    Item,
}

public enum RelationControlType
{
    Del,
    Add,
}

public enum RelationPlayerInfoChange
{
    /// <summary>
    /// Values start at 1, so 0 matches no change kind.
    /// </summary>
    CharacterId = 1,
    CharacterStage = 2,
    CharacterGrowth = 3,
    PlayerLevel = 4,
    OfflineTime = 5,
    PlayerVIP = 6,
    GiftSend = 7,
    AreanRank = 8,
}

public enum RelationshipCheckReslut
{
    AreReadyInFriendList,
    NotInFriendList,
    AreReadyInApplyList,
    NotInApplyList,
    AreReadyInBlackList,
    NotBlackList,
    NotInSearchList,
    NoPlayer,
    MaxFriendCount,
    MaxBlackCount,
    Received,
    Gived,
    Self,
    Success,
}

public enum RelationshipType
{
    FriendsList,
    BlackList,
    RecentContact,
    ApplyFriend,
    SearchList,
}

public enum RemoveBombType
{
    /// <summary>
    /// No member has value 0, so default(RemoveBombType) is not a defined type.
    /// </summary>
    Replacement = 1,
    Soul = 2,
}

public enum RemoveRelationshipResult
{
    Success,
    NotExist,
    InvalidList,
    InvalidOperation,
}

public enum ReqFightReslut
{
    NotEnoughSoul,
    NotEnoughFightCount,
    NotPassed,
    CountDown,
    NotOpen,
    Success,
}

public enum ResourcePriority
{
    Low,
    Normal,
    High,
    /// <summary>
    /// MaxCount is 3, the number of priority levels before it, not a priority itself.
    /// </summary>
    MaxCount,
}

public enum RestartOneKeyTrainingResult
{
    Success,
    InsufficientGold,
    InsufficientSoul,
    CanNotFinish,
    MaxTraining,
    InvalidState,
    /// <summary>
    /// Sucess equals Success, so both spellings pass the same equality check.
    /// </summary>
    Sucess = Success,
}

public enum Restrain
{
    None,
    Human,
    Hun,
    XuQuan,
}

public enum RoleSchemaTrainResultType
{
    NotEnoughConsum,
    NotEnoughTimes,
    NotHaveChar,
    Success,
}

public enum SceneType
{
    Home,
    BattleScene,
    Arena,
    Butterfly,
    MemoryRoad,
    GangBattle,
    TopArena,
    Escort,
    Warriors,
    /// <summary>
    /// Max is 9, the count of scene types before it.
    /// </summary>
    Max,
    /// <summary>
    /// Loading shares 0 with Home, so code that tests for Home also matches Loading.
    /// </summary>
    Loading = Home,
}

public enum ScreenLandscapeDirectory
{
    LandscapeRight = 3,
    LandscapeLeft = 4,
}

public enum SelectCharacterShowType
{
    ShowAllHideUsedLimit,
    ShowUnlockHideUsedLimit,
    ShowUnlockUsedHideLimit,
    ShowUnlockUsedLimit,
    /// <summary>
    /// These four names reuse the first three values: Normal and ShowUnlockNoLimit are 0,
    /// ShowUnlock is 1 and SoulTrial is 2, while ShowUnlockUsedLimit (3) has no alias.
    /// </summary>
    Normal = ShowAllHideUsedLimit,
    ShowUnlock = ShowUnlockHideUsedLimit,
    ShowUnlockNoLimit = ShowAllHideUsedLimit,
    SoulTrial = ShowUnlockUsedHideLimit,
}

public enum SelectState
{
    UnSelect,
    Select,
    Limit,
}

public enum SellItemResult
{
    Success,
    InvalidItemId,
    SellAmountTooLarge,
    SellAmountTooSmall,
    ExceedMaxGold,
    NotCanUse,
    NotCanUseMulty,
}

public enum ServerGroupType
{
    Recommend,
    Common,
    SpecialVersion,
    /// <summary>
    /// New is 0 like Recommend and Test is 2 like SpecialVersion, so only three groups exist.
    /// </summary>
    New = Recommend,
    Test = SpecialVersion,
}

public enum ServerState
{
    Normal,
    Busy,
    VeryBusy,
    Stop,
}

public enum SexType
{
    Man,
    Woman,
}

public enum ShopType
{
    PuyuanShop = 1,
    ArenaShop = 2,
    GangShop = 3,
    SoulTrialShop = 4,
    RankingShop = 5,
    /// <summary>
    /// No member uses 0 or 6, and None is 8, so default(ShopType) names neither a shop nor None.
    /// </summary>
    WorldBossShop = 7,
    None = 8,
}

public enum SkillDirection
{
    None,
    Left,
    Right,
    Up,
    Down,
}

public enum SkillPhaseFinishCondition
{
    AnimatorIsEnd,
    TimeOut,
    IsHit,
    IsHitExcludeSubHit,
    IsHurt,
    IsHitAndAnimatorIsEnd,
    IsHitExcludeSubHitAndAnimatorIsEnd,
    /// <summary>
    /// None is 7, the last value, so the default condition is AnimatorIsEnd.
    /// </summary>
    None,
}

public enum SkillState
{
    Ready,
    Cooling,
    NotEnoughMp,
}

public enum SkillStyle
{
    /// <summary>
    /// Styles start at 1, so a zeroed SkillStyle matches no member.
    /// </summary>
    LRSlide = 1,
    UpSlide = 2,
    DownSlide = 3,
    Assist = 4,
}

public enum SkillTipsType
{
    PassiveSkill,
    SoulResonance,
    SkeletonSkill,
}

public enum SoulAbilityChange
{
    None,
    Active,
    LevelUp,
    LimitChange,
}

public enum SoulAbilityEffectType
{
    Buff = 1,
    PassiveSkill = 2,
    AssistPassiveSkill = 3,
}

public enum SoulResonanceState
{
    Disable,
    Enable,
}

public enum SoulTrialFailType
{
    Success,
    Invalid,
    InSoulTrial,
    HpNotEnough,
    InvalidSoulTrialType,
    /// <summary>
    /// None equals Success (0), so "no failure" and a success compare equal.
    /// </summary>
    None = Success,
}

public enum SoulTrialGlobalState
{
    Invalid,
    Initial,
    InTrial,
    PassAll,
}

public enum SpeakerType
{
    System,
    Self,
    OtherPlayer,
    AnnouncementPrefix = System,
}

public enum StaminaState
{
    CantReceive,
    CanReceive,
    Received,
    Overdue,
}

public enum StartAdvanceTrialResult
{
    Success,
    SystemLocked,
    InAdvanceTrialIgnored,
    NoTimes,
    InvalidBoss,
    BossLocked,
    BossPassed,
}

public enum StartDestinyResult
{
    Success,
    NotOpen,
    HealthNotEnough,
    LevelNotEnough,
    CharacterLock,
    IsFinished,
    InFighting,
    DifficultyIsLocked,
    DifficultyNotPassed,
    VipNotEnough,
    Successful = Success,
}

public enum StartGangActivityResult
{
    Success,
    ActivityNotOpen,
    ActivityAlreadyFinished,
    NotEnoughChanllengeChance,
    ActivityInCD,
    OtherInBattle,
    AlreadyInBattle,
    InJoinGangProtectionTime,
}

public enum StartLevelResult
{
    Success,
    NoStamina,
    InMissionIgnored,
    InvalidLevel,
    LevelLocked,
    Ok = Success,
}

public enum StartLotteryResult
{
    Success,
    Free,
    NotGold,
    NotSoul,
    NotOpen,
    SpecialNotOpen,
    TodayTimesLimit,
    Ok = Success,
    /// <summary>
    /// CurrencyNotEnough and SoulNotEnough alias NotGold (2) and NotSoul (3), so a switch can list
    /// only one name of each pair.
    /// </summary>
    CurrencyNotEnough = NotGold,
    SoulNotEnough = NotSoul,
}

public enum StartManyTrainingResult
{
    Success,
    NoVIPPrivilege,
    NoPrivilegeCard,
    InsufficientGold,
    InsufficientSoul,
    Training,
    OtherCharacterTraining,
    InvalidState,
    Successful = Success,
    Sucess = Success,
}

public enum StartMemoryRoadResult
{
    Success,
    NoTimes,
    InMemoryRoadIgnored,
    InvalidMemoryRoad,
    MemoryRoadLocked,
}

public enum StartOneKeyTraningResult
{
    Success,
    OneKeyTrainingNotOpen,
    NotStartTraining,
    Training,
    InsufficientSoul,
}

public enum StartTrainingResult
{
    Success,
    SystemNotOpen,
    InsufficientGold,
    OtherTraining,
    Training,
    MaxTraining,
    InvalidState,
    /// <summary>
    /// InTraining equals Training (4) while TrainingInProgress equals OtherTraining (3), so the two
    /// similar names carry different codes.
    /// </summary>
    InTraining = Training,
    TrainingInProgress = OtherTraining,
}

public enum StartUnlimitResult
{
    Success,
    InUnlimitIgnored,
    InvalidUnlimit,
    CostItemNotEnougn,
}

public enum SupportCharacterChangeType
{
    None,
    Remove,
    Update,
    Add,
}

public enum SupportOperationResult
{
    Supporting,
    NotSupporting,
    InSupportCD,
    Success,
    /// <summary>
    /// SupportUsing equals Supporting (0), the first member, not Success (3).
    /// </summary>
    SupportUsing = Supporting,
}

public enum SweepResult
{
    Success,
    SweepTicketNotEnough,
    SoulNotEnough,
    VipLvLess,
}

public enum SystemBuffType
{
    GroundHotSpring = 1,
    SkyHotSpring = 2,
    PassiveSkill = 3,
    RoleSchema = 4,
    DeathPower = 5,
    SpecialTraining = 6,
    SoulResonance = 7,
}

public enum SystemOperationType
{
    NONE,
    GirlMeet,
    GirlLink,
    Shopping,
    Lottery,
    Sign,
    MillionLuck,
    MAX,
}

public enum SystemType
{
    /// <summary>
    /// Codes are explicit and sparse: 45, 52 to 54, 56, 57, 62, 75 to 149 and 168 to 204 are
    /// unused, so casting an arbitrary int may give an unnamed value.
    /// </summary>
    None = 0,
    Destiny = 1,
    Soultrial = 2,
    Discovery = 3,
    Levels = 4,
    Achievement = 5,
    Gm = 6,
    Lottery = 7,
    HotSpring = 8,
    PuyuanShop = 9,
    Mail = 10,
    Sign = 11,
    Character = 12,
    Cook = 13,
    Girls = 14,
    Train = 15,
    Equip = 16,
    GangInstance = 17,
    Arena = 18,
    Butterfly = 19,
    Exchange = 20,
    Million = 21,
    SoulAbility = 22,
    DailyTask = 23,
    Gang = 24,
    Chat = 25,
    Camp = 26,
    Login = 27,
    DeathPower = 28,
    Items = 29,
    SpecialTraining = 30,
    LoginReward = 31,
    LimitArena = 32,
    Recharge = 33,
    Ranking = 34,
    Vip = 35,
    LimitTimeChallenge = 36,
    MemoryRoad = 37,
    Reactor = 38,
    SoulResonance = 39,
    Unlimit = 40,
    VipWelfare = 41,
    GangBattle = 42,
    ExceedGrowth = 43,
    TopArena = 44,
    AdvanceTrial = 46,
    SpecialShop = 47,
    FunAsk = 48,
    SoulPress = 49,
    Escort = 50,
    /// <summary>
    /// StaticBlood (55) is declared before Retrieve (51), so declaration order does not follow
    /// value, and Enum.GetValues returns them sorted by value.
    /// </summary>
    StaticBlood = 55,
    Retrieve = 51,
    WorldBoss = 58,
    SoulSkeleton = 59,
    RechargeRank = 60,
    Crush = 61,
    Warriors = 63,
    Trial = 64,
    HongBao = 65,
    ExplorationMission = 66,
    RoleSchema = 67,
    Meridians = 68,
    ActivityInstance = 69,
    DailyMission = 70,
    Friendship = 71,
    ItemUse = 72,
    Stamina = 73,
    ChapterReward = 74,
    Challenge = 150,
    Bag = 151,
    AssistSkill = 152,
    GameSetting = 153,
    GangBag = 154,
    Strategy = 155,
    MonthCardMgr = 156,
    GrowthCardMgr = 157,
    Develop = 158,
    Share = 159,
    FriendRelationship = 160,
    MobilePhone = 161,
    OldPlayerCamp = 162,
    /// <summary>
    /// ChrageActivve is 167 but is placed before None1 to None4, whose values 163 to 166 come below
    /// it.
    /// </summary>
    ChrageActivve = 167,
    None1 = 163,
    None2 = 164,
    None3 = 165,
    None4 = 166,
    WarriorsSuperStart = 205,
    TrialShop = 206,
    OnLineActivity = 207,
    LevelChapter = 208,
    AllShop = 209,
    /// <summary>
    /// The names from here down are aliases that each equal an earlier member, for example Raid
    /// equals Items (29) and Shop equals AllShop (209).
    /// </summary>
    DailyMissionActive = DailyMission,
    Default = None,
    EquipmentConsume = Equip,
    JumpToHonorShop = AllShop,
    NULLTYPE = None,
    Pop = Crush,
    Raid = Items,
    Shop = AllShop,
}

public enum TimePrecision
{
    Day,
    Hour,
    Minute,
    UseLowestPrecision,
}

public enum TimeType
{
    Unscaled,
    Scaled,
    Fixed,
}

public enum TrainingBoxType
{
    None,
    Bomb,
    Multiple,
    Level,
}

public enum UIGroupType
{
    Main,
    Battle,
    PVP3,
    GlobalShared,
    BattleShared,
    Login,
    WorldBoss,
    IchigoTrial,
    /// <summary>
    /// Count is 8, the number of groups before it.
    /// </summary>
    Count,
}

public enum UISceneType
{
    Login,
    Main,
    Battle,
    /// <summary>
    /// Max is 3, the count of UI scene types before it.
    /// </summary>
    Max,
}

public enum UnCompressState
{
    None,
    Staring,
    Error,
    Compressing,
    Done,
}

public enum ValueChangeType
{
    Absolute,
    Relative,
}

public enum ViewPlayerType
{
    Self,
    GangMember,
    PlayerLevelRank,
    PlayerPowerRank,
    Contact,
    Stranger,
}

public enum WeaponType
{
    Silence,
    Sword,
    Unarmed,
    /// <summary>
    /// None equals Silence (0), so an unset weapon reads as Silence.
    /// </summary>
    None = Silence,
}

public enum WorshipOpertaionResult
{
    NoWorshipTime,
    AlreadyWorshiped,
    JobHigherThanPlayer,
    InvalidMember,
    Success,
    /// <summary>
    /// Failed equals NoWorshipTime (0), so a generic failure and a missed worship time cannot be
    /// told apart.
    /// </summary>
    Failed = NoWorshipTime,
}
