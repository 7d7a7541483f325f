/*
 * Owns the game's feature managers: it builds them in Awake, then passes each lifecycle step to
 * them in a fixed order and raises a matching event for outside listeners once they have run. The
 * init step starts from GameInitializer's GameInitEvent. Login, start and logout are driven by
 * callers of the public OnGameLogin, OnGameStart and OnGameLogout methods. The current GameState
 * and the reconnect flag are the shared state, and logout only proceeds from the Login or Start
 * state. Save runs on pause, logout and quit, and QuitGame sends shutdown through PlatformUtil
 * when that is enabled.
 */
using UnityEngine;

/// <summary>
/// Derives from Singleton&lt;GameManager&gt;. Awake and OnDestroy override the base versions and
/// call them, Awake first and OnDestroy last. Base setup therefore comes before manager
/// construction, and base teardown comes after the managers' Destroy calls.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Public, so Unity serializes it and a value set in the inspector replaces this initializer.
    /// GameVersion exposes it read-only, but the field itself stays writable from other code.
    /// </summary>
    public string gameVersion = "1.00.0000";
    /// <summary>
    /// Public and serialized, so the value in effect is whatever Unity loads into the component.
    /// Awake copies it into PlatformUtil.rechargeCallBackUrl once, so later changes to this field
    /// are not passed on.
    /// </summary>
    public string rechargeCallBackURL = "http://203.0.113.10:8083/interface-ss/recharge";

    /// <summary>
    /// The lifecycle phase last entered: Init, Login, Start, Logout or Unit. It is set in the
    /// matching method before any manager is called, so a manager reading CurGameState during a
    /// phase already sees that phase. OnGameLogout reads it as its guard.
    /// </summary>
    private GameState _curGameState;
    /// <summary>
    /// Written from the caller's argument in OnGameLogin and OnGameLogout, and reset to false in
    /// OnGameStart after the managers' OnStart calls. Managers can read it through IsReconnectLogin
    /// during both login and start.
    /// </summary>
    private bool _isReconnectLogin;

    #region 管理类实例化

    /// <summary>
    /// One instance per feature, created in Awake and never reassigned in this class. The
    /// properties below therefore hand out the same object across repeated logins and logouts.
    /// </summary>
    private SystemUnlockMgr _systemUnLockMgr;
    private MainPlayer _mainPlayer;
    private BattleMgr _battleMgr;
    private MissionMgr _missionMgr;
    private EquipMgr _equipMgr;
    private SkillManger _skillMgr;
    private GlobalBuffManager _buffMgr;
    private HotSpringMgr _hotSpringMgr;
    private SoulTrialMgr _soulTrialMgr;
    private ShopMgr _shopMgr;
    private MillionLuckMgr _millionLuckMgr;
    private DestinyMgr _destinyMgr;
    private DiscoveryMgr _discoveryMgr;
    private CookMgr _cookMgr;
    private SelectCharacterMgr _selectCharacterMgr;
    private MainSceneMgr _mainSceneMgr;
    private ArenaMgr _arenaMgr;
    private ExchangeMgr _exchangeMgr;
    private GirlMgr _girlMgr;
    private SoulAbilityMgr _soulAbilityMgr;
    private ButterflyMgr _butterflyMgr;
    private SignMgr _signMgr;
    private MailMgr _mailMgr;
    private AchievementMgr _achievementMgr;
    private LotteryMgr _lotteryMgr;
    private AssistSkillMgr _assistMgr;
    private TaskMgr _taskMgr;
    private TipsMgr _tipsMgr;
    private ErrorMgr _errorMgr;
    private ItemManager _itemMgr;
    private GangManager _gangMgr;
    private GangActivityMgr _gangActivityMgr;
    private ChatMgr _chatMgr;
    private DailyMgr _dailyMgr;
    private AssistCharacterMgr _assistCharacterMgr;
    private BattlePrepareMgr _battlePrepareMgr;
    private DeathPowerMgr _deathPowerMgr;
    private SpecialTrainingMgr _specialTrainingMgr;
    private RechargeMgr _rechargeMgr;
    private VipMgr _vipMgr;
    private LoginRewardMgr _loginRewardMgr;
    private LimitArenaMgr _limitArenaMgr;
    private StrategyMgr _strategyMgr;
    private GameSettingMgr _gameSettingMgr;
    private MonthCardMgr _monthCardMgr;
    private GrowthCardMgr _growthCardMgr;
    private CharacterRankMgr _characterRankMgr;
    private LimitTimeChallengeManager _limitTimeChallengeMgr;
    private MemoryRoadMgr _memoryRoadMgr;
    private ReactorMgr _reactorMgr;
    private SoulResonanceMgr _soulResonanceMgr;
    private UnlimitMgr _unlimitMgr;
    private VipWelfareMgr _vipWelfareMgr;
    private GangLevelMgr _gangLevelMgr;
    private GangBuildMgr _gangBuildMgr;
    private GangBattleMgr _gangBattleMgr;
    private SelectSoulResonanceMgr _selectSoulResonanceMgr;
    private ExceedGrowthMgr _exceedGrowthMgr;
    private TopArenaMgr _topArenaMgr;
    private AdvanceTrialMgr _advanceTrialMgr;
    private SpecialShopMgr _specialShopMgr;
    private CampMgr _campMgr;
    private FunAskMgr _answerMgr;
    private SoulPressMgr _soulPressMgr;
    private GMMgr _gMMgr;
    private EscortMgr _escortMgr;
    private RetrieveMgr _retrieveMgr;
    private MobilePhoneMgr _mobilePhoneMgr;
    private SmallGameMgr _smallGameMgr;
    private GangWishMgr _gangWishMgr;
    private WorldBossMgr _worldBossMgr;
    private SoulSkeletonMgr _soulSkeletonMgr;
    private CrushMgr _crushMgr;
    private RechargeRankMgr _rechargeRankMgr;
    private WarriorsMgr _warriorsMgr;
    private CampSpecialMgr _campSpecialMgr;
    private StaticBloodMgr _staticBloodMgr;
    private TrialMgr _trialMgr;
    private HongBaoMgr _hongBaoMgr;
    private ChrageActiveMgr _chrageActiveMgr;
    private ExplorationMissionMgr _explorationMissionMgr;
    private RoleSchemaMgr _roleSchemaMgr;
    private MeridiansMgr _meridiansMgr;
    private ActivityInstanceMgr _activityInstanceMgr;
    private FriendShipMgr _friendShipMgr;
    private StaminaManager _staminaManager;
    private ViewPlayerMgr _viewPlayerMgr;
    #endregion

    #region 全局事件

    /// <summary>
    /// Relays GameInitializer's loaded event. OnGameLoaded raises it without touching any manager
    /// or the game state.
    /// </summary>
    public event Callback GameLoadedEvent;
    /// <summary>
    /// Raised at the end of OnGameInit, after the managers' Init calls, so handlers can use
    /// initialized managers.
    /// </summary>
    public event Callback GameInitEvent;
    /// <summary>
    /// Raised last in OnGameLogin and passes along the isInit value that method received.
    /// </summary>
    public event Callback<bool> GameLoginEvent;
    /// <summary>
    /// Raised last in OnGameStart with isInit, after the reconnect flag has been reset, so handlers
    /// see IsReconnectLogin as false.
    /// </summary>
    public event Callback<bool> GameStartEvent;
    /// <summary>
    /// Raised last in OnGameLogout, and only when the state guard lets the logout go ahead. A
    /// repeated logout, or one made before login, raises nothing.
    /// </summary>
    public event Callback GameLogoutEvent;
    /// <summary>
    /// Raised at the end of Save, after the managers' Save calls. Save runs on pause, logout and
    /// quit, so a handler can receive it several times in one session.
    /// </summary>
    public event Callback GameSaveEvent;

    #endregion

    #region 属性

    /// <summary>
    /// Spelled WorlBossMgr and returns the WorldBossMgr instance. Every property in this region
    /// only returns a field, so each one yields null if read before Awake has run.
    /// </summary>
    public WorldBossMgr WorlBossMgr
    {
        get { return _worldBossMgr; }
    }

    /// <summary>
    /// Returns the serialized gameVersion, so a value set in the inspector takes precedence over
    /// the literal in code.
    /// </summary>
    public string GameVersion
    {
        get { return gameVersion; }
    }

    /// <summary>
    /// Read-only view of _curGameState. Only the lifecycle methods in this class change it.
    /// </summary>
    public GameState CurGameState
    {
        get { return _curGameState; }
    }

    /// <summary>
    /// True after a login or logout called with isReconnectLogin true, and stays true until
    /// OnGameStart finishes its manager calls.
    /// </summary>
    public bool IsReconnectLogin
    {
        get { return _isReconnectLogin; }
    }

    public MainSceneMgr MainSceneMgr
    {
        get { return _mainSceneMgr; }
    }

    public MainPlayer MainPlayer
    {
        get { return _mainPlayer; }
    }

    /// <summary>
    /// Named after the feature rather than its type. Mission, Equipment, Shop, Exchange, Sign and
    /// Lottery follow the same short style.
    /// </summary>
    public BattleMgr Battle
    {
        get { return _battleMgr; }
    }

    public MissionMgr Mission
    {
        get { return _missionMgr; }
    }

    public EquipMgr Equipment
    {
        get { return _equipMgr; }
    }

    public SkillManger SkillMgr
    {
        get { return _skillMgr; }
    }

    public GlobalBuffManager BuffMgr
    {
        get { return _buffMgr; }
    }

    public HotSpringMgr HotSpringMgr
    {
        get { return _hotSpringMgr; }
    }

    public SoulTrialMgr SoulTrialMgr
    {
        get { return _soulTrialMgr; }
    }

    public ShopMgr Shop
    {
        get { return _shopMgr; }
    }

    public MillionLuckMgr MillionLuckMgr
    {
        get { return _millionLuckMgr; }
    }

    public DestinyMgr DestinyMgr
    {
        get { return _destinyMgr; }
    }

    public GirlMgr GirlMgr
    {
        get { return _girlMgr; }
    }

    public DiscoveryMgr DiscoveryMgr
    {
        get { return _discoveryMgr; }
    }

    public CookMgr CookMgr
    {
        get { return _cookMgr; }
    }

    public SelectCharacterMgr SelectCharacterMgr
    {
        get { return _selectCharacterMgr; }
    }

    public ArenaMgr ArenaMgr
    {
        get { return _arenaMgr; }
    }

    public ExchangeMgr Exchange
    {
        get { return _exchangeMgr; }
    }

    public SoulAbilityMgr SoulAbilityMgr
    {
        get { return _soulAbilityMgr; }
    }

    public ButterflyMgr ButterflyMgr
    {
        get { return _butterflyMgr; }
    }

    public SignMgr Sign
    {
        get { return _signMgr; }
    }

    public MailMgr MailMgr
    {
        get { return _mailMgr; }
    }

    public AchievementMgr AchievementMgr
    {
        get { return _achievementMgr; }
    }

    public LotteryMgr Lottery
    {
        get { return _lotteryMgr; }
    }

    /// <summary>
    /// Returns the AssistSkillMgr. The AssistCharacterMgr has its own property further down.
    /// </summary>
    public AssistSkillMgr Assist
    {
        get { return _assistMgr; }
    }

    public TaskMgr TaskMgr
    {
        get { return _taskMgr; }
    }

    public TipsMgr TipsMgr
    {
        get
        {
            return _tipsMgr;
        }
    }

    public ErrorMgr ErrorMgr
    {
        get
        {
            return _errorMgr;
        }
    }

    public ItemManager ItemMgr
    {
        get { return _itemMgr; }
    }

    public GangManager GangMgr
    {
        get { return _gangMgr; }
    }

    public GangActivityMgr GangActivityMgr
    {
        get { return _gangActivityMgr; }
    }

    /// <summary>
    /// The property spells UnLock with a capital L, unlike its type SystemUnlockMgr.
    /// </summary>
    public SystemUnlockMgr SystemUnLockMgr
    {
        get { return _systemUnLockMgr; }
    }

    public ChatMgr ChatMgr
    {
        get { return _chatMgr; }
    }

    public DailyMgr DailyMgr
    {
        get { return _dailyMgr; }
    }

    public AssistCharacterMgr AssistCharacterMgr
    {
        get { return _assistCharacterMgr; }
    }

    public BattlePrepareMgr BattlePrepareMgr
    {
        get { return _battlePrepareMgr; }
    }

    public DeathPowerMgr DeathPowerMgr
    {
        get { return _deathPowerMgr; }
    }

    public SpecialTrainingMgr SpecialTrainingMgr
    {
        get { return _specialTrainingMgr; }
    }

    public RechargeMgr RechargeMgr
    {
        get { return _rechargeMgr; }
    }

    public VipMgr VipMgr
    {
        get { return _vipMgr; }
    }

    public LoginRewardMgr LoginRewardMgr
    {
        get { return _loginRewardMgr; }
    }

    public LimitArenaMgr LimitArenaMgr
    {
        get { return _limitArenaMgr; }
    }

    public StrategyMgr StrategyMgr
    {
        get { return _strategyMgr; }
    }

    public GameSettingMgr GameSettingMgr
    {
        get { return _gameSettingMgr; }
    }

    public MonthCardMgr MonthCardMgr
    {
        get { return _monthCardMgr; }
    }

    public GrowthCardMgr GrowthCardMgr
    {
        get { return _growthCardMgr; }
    }

    public CharacterRankMgr CharacterRankMgr
    {
        get { return _characterRankMgr; }
    }

    public LimitTimeChallengeManager LimitTimeChallengeMgr
    {
        get { return _limitTimeChallengeMgr; }
    }

    public MemoryRoadMgr MemoryRoadMgr
    {
        get { return _memoryRoadMgr; }
    }

    public ReactorMgr ReactorMgr
    {
        get { return _reactorMgr; }
    }

    public SoulResonanceMgr SoulResonanceMgr
    {
        get { return _soulResonanceMgr; }
    }

    public UnlimitMgr UnlimitMgr
    {
        get { return _unlimitMgr; }
    }

    public VipWelfareMgr VipWelfareMgr
    {
        get { return _vipWelfareMgr; }
    }

    public GangLevelMgr GangLevelMgr
    {
        get { return _gangLevelMgr; }
    }

    public GangBuildMgr GangBuildMgr
    {
        get { return _gangBuildMgr; }
    }

    public GangBattleMgr GangBattleMgr
    {
        get { return _gangBattleMgr; }
    }

    public SelectSoulResonanceMgr SelectSoulResonanceMgr
    {
        get { return _selectSoulResonanceMgr; }
    }

    public ExceedGrowthMgr ExceedGrowthMgr
    {
        get { return _exceedGrowthMgr; }
    }

    public TopArenaMgr TopArenaMgr
    {
        get { return _topArenaMgr; }
    }

    public AdvanceTrialMgr AdvanceTrialMgr
    {
        get { return _advanceTrialMgr; }
    }

    public SpecialShopMgr SpecialShopMgr
    {
        get { return _specialShopMgr; }
    }

    public CampMgr CampMgr
    {
        get { return _campMgr; }
    }

    /// <summary>
    /// Backed by _answerMgr, the field that holds the FunAskMgr instance.
    /// </summary>
    public FunAskMgr FunAskMgr
    {
        get { return _answerMgr; }
    }

    public SoulPressMgr SoulPressMgr
    {
        get { return _soulPressMgr; }
    }

    public GMMgr GMMgr
    {
        get { return _gMMgr; }
    }

    public EscortMgr EscortMgr
    {
        get { return _escortMgr; }
    }

    public RetrieveMgr RetrieveMgr
    {
        get { return _retrieveMgr; }
    }

    public MobilePhoneMgr MobilePhoneMgr
    {
        get { return _mobilePhoneMgr; }
    }

    public SmallGameMgr SmallGameMgr
    {
        get { return _smallGameMgr; }
    }

    public GangWishMgr GangWishMgr
    {
        get { return _gangWishMgr; }
    }

    public SoulSkeletonMgr SoulSkeletonMgr
    {
        get { return _soulSkeletonMgr; }
    }

    public CrushMgr CrushMgr
    {
        get { return _crushMgr; }
    }

    public WarriorsMgr WarriorsMgr
    {
        get { return _warriorsMgr; }
    }

    public RechargeRankMgr RechargeRankMgr
    {
        get { return _rechargeRankMgr; }
    }

    public CampSpecialMgr CampSpecialMgr
    {
        get { return _campSpecialMgr; }
    }

    public TrialMgr TrialMgr
    {
        get { return _trialMgr; }
    }

    public StaticBloodMgr StaticBloodMgr
    {
        get { return _staticBloodMgr; }
    }

    public HongBaoMgr HongBaoMgr
    {
        get { return _hongBaoMgr; }
    }

    /// <summary>
    /// Starts with a lowercase letter, unlike its neighbours, so callers must write chrageActiveMgr
    /// exactly.
    /// </summary>
    public ChrageActiveMgr chrageActiveMgr
    {
        get { return _chrageActiveMgr; }
    }

    public ExplorationMissionMgr ExplorationMissionMgr
    {
        get { return _explorationMissionMgr; }
    }

    public RoleSchemaMgr RoleSchemaMgr
    {
        get { return _roleSchemaMgr; }
    }

    public MeridiansMgr MeridiansMgr
    {
        get { return _meridiansMgr; }
    }

    public ActivityInstanceMgr ActivityInstanceMgr
    {
        get { return _activityInstanceMgr; }
    }

    public FriendShipMgr FriendShipMgr
    {
        get { return _friendShipMgr; }
    }

    public StaminaManager StaminaManager
    {
        get { return _staminaManager; }
    }

    public ViewPlayerMgr ViewPlayerMgr
    {
        get { return _viewPlayerMgr; }
    }
    #endregion

    #region MonoBehaviour接口

    /// <summary>
    /// Unity calls Awake once when the component loads. The order is: base setup, then subscribing
    /// to GameInitializer, then building the managers, then initializing PlatformUtil.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Only the loaded and init steps come from GameInitializer. Login, start and logout come
        // from callers of the public methods below.
        GameInitializer initializer = Singleton<GameInitializer>.Instance;
        initializer.GameLoadedEvent += OnGameLoaded;
        initializer.GameInitEvent += OnGameInit;

        // Construction only. No manager's Init has run yet; those calls happen later in
        // OnGameInit. The construction order differs from the lifecycle order: _campMgr is built
        // fifth here but initialized near the end of OnGameInit.
        _systemUnLockMgr = new SystemUnlockMgr();
        _itemMgr = new ItemManager();
        _mainPlayer = new MainPlayer();
        _vipMgr = new VipMgr();
        _campMgr = new CampMgr();
        _battleMgr = new BattleMgr();
        _missionMgr = new MissionMgr();
        _soulTrialMgr = new SoulTrialMgr();
        _destinyMgr = new DestinyMgr();
        _limitArenaMgr = new LimitArenaMgr();
        _memoryRoadMgr = new MemoryRoadMgr();
        _arenaMgr = new ArenaMgr();
        _butterflyMgr = new ButterflyMgr();
        _unlimitMgr = new UnlimitMgr();
        _advanceTrialMgr = new AdvanceTrialMgr();
        _equipMgr = new EquipMgr();
        _skillMgr = new SkillManger();
        _buffMgr = new GlobalBuffManager();
        _hotSpringMgr = new HotSpringMgr();
        _shopMgr = new ShopMgr();
        _millionLuckMgr = new MillionLuckMgr();
        _cookMgr = new CookMgr();
        _discoveryMgr = new DiscoveryMgr();
        _selectCharacterMgr = new SelectCharacterMgr();
        _mainSceneMgr = new MainSceneMgr();
        _exchangeMgr = new ExchangeMgr();
        _girlMgr = new GirlMgr();
        _soulAbilityMgr = new SoulAbilityMgr();
        _signMgr = new SignMgr();
        _mailMgr = new MailMgr();
        _achievementMgr = new AchievementMgr();
        _lotteryMgr = new LotteryMgr();
        _assistMgr = new AssistSkillMgr();
        _taskMgr = new TaskMgr();
        _tipsMgr = new TipsMgr();
        _errorMgr = new ErrorMgr();
        _gangMgr = new GangManager();
        _gangActivityMgr = new GangActivityMgr();
        _chatMgr = new ChatMgr();
        _dailyMgr = new DailyMgr();
        _activityInstanceMgr = new ActivityInstanceMgr();
        _assistCharacterMgr = new AssistCharacterMgr();
        _battlePrepareMgr = new BattlePrepareMgr();
        _deathPowerMgr = new DeathPowerMgr();
        _specialTrainingMgr = new SpecialTrainingMgr();
        _rechargeMgr = new RechargeMgr();
        _loginRewardMgr = new LoginRewardMgr();
        _strategyMgr = new StrategyMgr();
        _gameSettingMgr = new GameSettingMgr();
        _monthCardMgr = new MonthCardMgr();
        _growthCardMgr = new GrowthCardMgr();
        _characterRankMgr = new CharacterRankMgr();
        _limitTimeChallengeMgr = new LimitTimeChallengeManager();
        _reactorMgr = new ReactorMgr();
        _soulResonanceMgr = new SoulResonanceMgr();
        _vipWelfareMgr = new VipWelfareMgr();
        _gangLevelMgr = new GangLevelMgr();
        _gangBuildMgr = new GangBuildMgr();
        _gangBattleMgr = new GangBattleMgr();
        _selectSoulResonanceMgr = new SelectSoulResonanceMgr();
        _exceedGrowthMgr = new ExceedGrowthMgr();
        _topArenaMgr=new TopArenaMgr();
        _specialShopMgr=new SpecialShopMgr();
        _answerMgr = new FunAskMgr();
        _soulPressMgr = new SoulPressMgr();
        _gMMgr = new GMMgr();
        _escortMgr = new EscortMgr();
        _retrieveMgr = new RetrieveMgr();
        _mobilePhoneMgr = new MobilePhoneMgr();
        _smallGameMgr = new SmallGameMgr();
	    _gangWishMgr = new GangWishMgr();
        _worldBossMgr=new WorldBossMgr();
        _soulSkeletonMgr=new SoulSkeletonMgr();
	    _rechargeRankMgr=new RechargeRankMgr();
        _crushMgr = new CrushMgr();
	    _warriorsMgr=new WarriorsMgr();
	    _campSpecialMgr=new CampSpecialMgr();
	    _staticBloodMgr=new StaticBloodMgr();
	    _trialMgr=new TrialMgr();
	    _hongBaoMgr=new HongBaoMgr();
        _chrageActiveMgr=new ChrageActiveMgr();
	    _explorationMissionMgr=new ExplorationMissionMgr();
	    _roleSchemaMgr=new RoleSchemaMgr();
	    _meridiansMgr=new MeridiansMgr();
	    _friendShipMgr=new FriendShipMgr();
	    _staminaManager=new StaminaManager();
	    // Last manager construction, so PlatformUtil is set up only after all these manager
	    // objects exist.
	    _viewPlayerMgr=new ViewPlayerMgr();

        // Copied just before PlatformUtil.Init, so the serialized value is already set when the
        // platform layer initializes.
        PlatformUtil.rechargeCallBackUrl = rechargeCallBackURL;
        PlatformUtil.Init();
    }

    #endregion

    #region Game Event

    /// <summary>
    /// Handler for GameInitializer.GameLoadedEvent that forwards to this class's subscribers. The
    /// null check prevents the NullReferenceException that invoking an event with no subscribers
    /// would throw.
    /// </summary>
    private void OnGameLoaded()
    {
        if (GameLoadedEvent != null)
        {
            GameLoadedEvent();
        }
    }

    #endregion

    #region Game Level Event

    /// <summary>
    /// Handler for GameInitializer.GameInitEvent. It sets the state to Init, calls Init on the
    /// listed managers, then raises GameInitEvent. It leaves _isReconnectLogin unchanged.
    /// </summary>
    private void OnGameInit()
    {
        _curGameState = GameState.Init;

        // Calls run top to bottom. A manager that uses another during Init finds it initialized
        // only if that one appears above it in this list.
        _systemUnLockMgr.Init();
        _itemMgr.Init();
        _mainPlayer.Init();
        _vipMgr.Init();
        _battleMgr.Init();
        _missionMgr.Init();
        _equipMgr.Init();
        _skillMgr.Init();
        _buffMgr.Init();
        _hotSpringMgr.Init();
        _soulTrialMgr.Init();
        _shopMgr.Init();
        _destinyMgr.Init();
        _millionLuckMgr.Init();
        _cookMgr.Init();
        _discoveryMgr.Init();
        _selectCharacterMgr.Init();
        _mainSceneMgr.Init();
        _arenaMgr.Init();
        _exchangeMgr.Init();
        _girlMgr.Init();
        _soulAbilityMgr.Init();
        _butterflyMgr.Init();
        _signMgr.Init();
        _mailMgr.Init();
        _achievementMgr.Init();
        _lotteryMgr.Init();
        _assistMgr.Init();
        _taskMgr.Init();
        _tipsMgr.Init();
        _errorMgr.Init();
        _gangMgr.Init();
        _gangActivityMgr.Init();
        _chatMgr.Init();
        _dailyMgr.Init();
        _assistCharacterMgr.Init();
        _battlePrepareMgr.Init();
        _deathPowerMgr.Init();
        _specialTrainingMgr.Init();
        _rechargeMgr.Init();
        _loginRewardMgr.Init();
        _limitArenaMgr.Init();
        _strategyMgr.Init();
        _gameSettingMgr.Init();
        _monthCardMgr.Init();
        _growthCardMgr.Init();
        _characterRankMgr.Init();
        _limitTimeChallengeMgr.Init();
        _memoryRoadMgr.Init();
        _reactorMgr.Init();
        _soulResonanceMgr.Init();
        _unlimitMgr.Init();
        _vipWelfareMgr.Init();
        _gangLevelMgr.Init();
        _gangBuildMgr.Init();
        _gangBattleMgr.Init();
        _selectSoulResonanceMgr.Init();
        _exceedGrowthMgr.Init();
        _topArenaMgr.Init();
        _advanceTrialMgr.Init();
        _specialShopMgr.Init();
        _campMgr.Init();
        _answerMgr.Init();
        _soulPressMgr.Init();
        _gMMgr.Init();
        _escortMgr.Init();
        _retrieveMgr.Init();
        _mobilePhoneMgr.Init();
        _smallGameMgr.Init();
	    _gangWishMgr.Init();
        _worldBossMgr.Init();
	    _soulSkeletonMgr.Init();
	    _rechargeRankMgr.Init();
        _warriorsMgr.Init();
	    _campSpecialMgr.Init();
        _staticBloodMgr.Init();
	    _trialMgr.Init();
	    _hongBaoMgr.Init();
        _chrageActiveMgr.Init();
	    _explorationMissionMgr.Init();
	    _roleSchemaMgr.Init();
	    _meridiansMgr.Init();
	    _activityInstanceMgr.Init();
	    _friendShipMgr.Init();
	    _staminaManager.Init();
	    _viewPlayerMgr.Init();

        if (GameInitEvent != null)
        {
            GameInitEvent();
        }
    }

    /// <summary>
    /// Public entry for a login. isInit goes unchanged to each listed manager's OnLogin and then to
    /// GameLoginEvent; this class never reads it. There is no state check, so a login is accepted
    /// from any phase.
    /// </summary>
    public void OnGameLogin(bool isInit, bool isReconnectLogin)
    {
        // The state and the reconnect flag are both set before any OnLogin call, so the managers
        // see the new values.
        _curGameState = GameState.Login;
        _isReconnectLogin = isReconnectLogin;

        // OnLogin runs in the same order as the Init calls above. A manager depending on another's
        // login work relies on that order.
        _systemUnLockMgr.OnLogin(isInit);
        _itemMgr.OnLogin(isInit);
        _mainPlayer.OnLogin(isInit);
        _vipMgr.OnLogin(isInit);
        _battleMgr.OnLogin(isInit);
        _missionMgr.OnLogin(isInit);
        _equipMgr.OnLogin(isInit);
        _skillMgr.OnLogin(isInit);
        _buffMgr.OnLogin(isInit);
        _hotSpringMgr.OnLogin(isInit);
        _soulTrialMgr.OnLogin(isInit);
        _shopMgr.OnLogin(isInit);
        _destinyMgr.OnLogin(isInit);
        _millionLuckMgr.OnLogin(isInit);
        _cookMgr.OnLogin(isInit);
        _discoveryMgr.OnLogin(isInit);
        _selectCharacterMgr.OnLogin(isInit);
        _mainSceneMgr.OnLogin(isInit);
        _arenaMgr.OnLogin(isInit);
        _exchangeMgr.OnLogin(isInit);
        _girlMgr.OnLogin(isInit);
        _soulAbilityMgr.OnLogin(isInit);
        _butterflyMgr.OnLogin(isInit);
        _signMgr.OnLogin(isInit);
        _mailMgr.OnLogin(isInit);
        _achievementMgr.OnLogin(isInit);
        _lotteryMgr.OnLogin(isInit);
        _assistMgr.OnLogin(isInit);
        _taskMgr.OnLogin(isInit);
        _tipsMgr.OnLogin(isInit);
        _errorMgr.OnLogin(isInit);
        _gangMgr.OnLogin(isInit);
        _gangActivityMgr.OnLogin(isInit);
        _chatMgr.OnLogin(isInit);
        _dailyMgr.OnLogin(isInit);
        _assistCharacterMgr.OnLogin(isInit);
        _battlePrepareMgr.OnLogin(isInit);
        _deathPowerMgr.OnLogin(isInit);
        _specialTrainingMgr.OnLogin(isInit);
        _rechargeMgr.OnLogin(isInit);
        _loginRewardMgr.OnLogin(isInit);
        _limitArenaMgr.OnLogin(isInit);
        _strategyMgr.OnLogin(isInit);
        _gameSettingMgr.OnLogin(isInit);
        _monthCardMgr.OnLogin(isInit);
        _growthCardMgr.OnLogin(isInit);
        _characterRankMgr.OnLogin(isInit);
        _limitTimeChallengeMgr.OnLogin(isInit);
        _memoryRoadMgr.OnLogin(isInit);
        _reactorMgr.OnLogin(isInit);
        _soulResonanceMgr.OnLogin(isInit);
        _unlimitMgr.OnLogin(isInit);
        _vipWelfareMgr.OnLogin(isInit);
        _gangLevelMgr.OnLogin(isInit);
        _gangBuildMgr.OnLogin(isInit);
        _gangBattleMgr.OnLogin(isInit);
        _selectSoulResonanceMgr.OnLogin(isInit);
        _exceedGrowthMgr.OnLogin(isInit);
        _topArenaMgr.OnLogin(isInit);
        _advanceTrialMgr.OnLogin(isInit);
        _specialShopMgr.OnLogin(isInit);
        _campMgr.OnLogin(isInit);
        _answerMgr.OnLogin(isInit);
        _soulPressMgr.OnLogin(isInit);
        _gMMgr.OnLogin(isInit);
        _escortMgr.OnLogin(isInit);
        _retrieveMgr.OnLogin(isInit);
        _mobilePhoneMgr.OnLogin(isInit);
        _smallGameMgr.OnLogin(isInit);
	    _gangWishMgr.OnLogin(isInit);
        _worldBossMgr.OnLogin(isInit);
        _soulSkeletonMgr.OnLogin(isInit);
	    _warriorsMgr.OnLogin(isInit);
	    _rechargeRankMgr.OnLogin(isInit);
        _crushMgr.OnLogin(isInit);
	    _campSpecialMgr.OnLogin(isInit);
	    _staticBloodMgr.OnLogin(isInit);
	    _trialMgr.OnLogin(isInit);
	    _hongBaoMgr.OnLogin(isInit);
        _chrageActiveMgr.OnLogin(isInit);
	    _explorationMissionMgr.OnLogin(isInit);
	    _roleSchemaMgr.OnLogin(isInit);
	    _meridiansMgr.OnLogin(isInit);
	    _activityInstanceMgr.OnLogin(isInit);
	    _friendShipMgr.OnLogin(isInit);
	    _staminaManager.OnLogin(isInit);
	    _viewPlayerMgr.OnLogin(isInit);

        if (GameLoginEvent != null)
        {
            GameLoginEvent(isInit);
        }
    }

    /// <summary>
    /// Sets Start, calls OnStart on the listed managers with isInit, resets the reconnect flag,
    /// then raises GameStartEvent. Like login, it does not check the previous phase.
    /// </summary>
    public void OnGameStart(bool isInit)
    {
        _curGameState = GameState.Start;

        // isInit arrives as a parameter rather than from a field. The login and start steps agree
        // on it only if the caller passes the same value to both.
        _systemUnLockMgr.OnStart(isInit);
        _itemMgr.OnStart(isInit);
        _mainPlayer.OnStart(isInit);
        _vipMgr.OnStart(isInit);
        _battleMgr.OnStart(isInit);
        _missionMgr.OnStart(isInit);
        _equipMgr.OnStart(isInit);
        _skillMgr.OnStart(isInit);
        _buffMgr.OnStart(isInit);
        _hotSpringMgr.OnStart(isInit);
        _soulTrialMgr.OnStart(isInit);
        _shopMgr.OnStart(isInit);
        _destinyMgr.OnStart(isInit);
        _millionLuckMgr.OnStart(isInit);
        _cookMgr.OnStart(isInit);
        _discoveryMgr.OnStart(isInit);
        _selectCharacterMgr.OnStart(isInit);
        _mainSceneMgr.OnStart(isInit);
        _arenaMgr.OnStart(isInit);
        _exchangeMgr.OnStart(isInit);
        _girlMgr.OnStart(isInit);
        _soulAbilityMgr.OnStart(isInit);
        _butterflyMgr.OnStart(isInit);
        _signMgr.OnStart(isInit);
        _mailMgr.OnStart(isInit);
        _achievementMgr.OnStart(isInit);
        _lotteryMgr.OnStart(isInit);
        _assistMgr.OnStart(isInit);
        _taskMgr.OnStart(isInit);
        _tipsMgr.OnStart(isInit);
        _errorMgr.OnStart(isInit);
        _gangMgr.OnStart(isInit);
        _gangActivityMgr.OnStart(isInit);
        _chatMgr.OnStart(isInit);
        _dailyMgr.OnStart(isInit);
        _assistCharacterMgr.OnStart(isInit);
        _battlePrepareMgr.OnStart(isInit);
        _deathPowerMgr.OnStart(isInit);
        _specialTrainingMgr.OnStart(isInit);
        _rechargeMgr.OnStart(isInit);
        _loginRewardMgr.OnStart(isInit);
        _limitArenaMgr.OnStart(isInit);
        _strategyMgr.OnStart(isInit);
        _gameSettingMgr.OnStart(isInit);
        _monthCardMgr.OnStart(isInit);
        _growthCardMgr.OnStart(isInit);
        _characterRankMgr.OnStart(isInit);
        _limitTimeChallengeMgr.OnStart(isInit);
        _memoryRoadMgr.OnStart(isInit);
        _reactorMgr.OnStart(isInit);
        _soulResonanceMgr.OnStart(isInit);
        _unlimitMgr.OnStart(isInit);
        _vipWelfareMgr.OnStart(isInit);
        _gangLevelMgr.OnStart(isInit);
        _gangBuildMgr.OnStart(isInit);
        _gangBattleMgr.OnStart(isInit);
        _selectSoulResonanceMgr.OnStart(isInit);
        _exceedGrowthMgr.OnStart(isInit);
        _topArenaMgr.OnStart(isInit);
        _advanceTrialMgr.OnStart(isInit);
        _specialShopMgr.OnStart(isInit);
        _campMgr.OnStart(isInit);
        _answerMgr.OnStart(isInit);
        _soulPressMgr.OnStart(isInit);
        _gMMgr.OnStart(isInit);
        _escortMgr.OnStart(isInit);
        _retrieveMgr.OnStart(isInit);
        _mobilePhoneMgr.OnStart(isInit);
        _smallGameMgr.OnStart(isInit);
	    _gangWishMgr.OnStart(isInit);
        _worldBossMgr.OnStart(isInit);
        _soulSkeletonMgr.OnStart(isInit);
	    _warriorsMgr.OnStart(isInit);
	    _rechargeRankMgr.OnStart(isInit);
	    _campSpecialMgr.OnStart(isInit);
	    _staticBloodMgr.OnStart(isInit);
	    _trialMgr.OnStart(isInit);
	    _hongBaoMgr.OnStart(isInit);
        _chrageActiveMgr.OnStart(isInit);
	    _explorationMissionMgr.OnStart(isInit);
	    _roleSchemaMgr.OnStart(isInit);
	    _meridiansMgr.OnStart(isInit);
	    _activityInstanceMgr.OnStart(isInit);
	    _friendShipMgr.OnStart(isInit);
	    _staminaManager.OnStart(isInit);
	    _viewPlayerMgr.OnStart(isInit);

        // Reset only after the OnStart calls. Example: OnGameLogin(false, true) followed by
        // OnGameStart(false) leaves IsReconnectLogin true during both manager passes and false for
        // GameStartEvent handlers and everything after.
        _isReconnectLogin = false;

        if (GameStartEvent != null)
        {
            GameStartEvent(isInit);
        }
    }

    /// <summary>
    /// Ends a session, but returns at once unless the state is Start or Login. Example: after
    /// OnGameStart the state is Start, so OnGameLogout(false) proceeds and sets Logout. A repeat
    /// call then sees Logout and returns without saving, calling OnLogout or raising
    /// GameLogoutEvent.
    /// </summary>
    public void OnGameLogout(bool isReconnectLogin)
    {
        if ((_curGameState != GameState.Start) && (_curGameState != GameState.Login))
        {
            return;
        }

        // Set before Save and the OnLogout calls, so any manager checking CurGameState during them
        // sees Logout.
        _curGameState = GameState.Logout;
        _isReconnectLogin = isReconnectLogin;

        // Save runs before the managers' OnLogout, so the save pass works on session data before
        // any logout handling. For the same reason GameSaveEvent fires before GameLogoutEvent.
        Save();

        // OnLogout takes no arguments. Managers can still read IsReconnectLogin, which was set
        // just above for this logout.
        _systemUnLockMgr.OnLogout();
        _itemMgr.OnLogout();
        _mainPlayer.OnLogout();
        _vipMgr.OnLogout();
        _battleMgr.OnLogout();
        _missionMgr.OnLogout();
        _equipMgr.OnLogout();
        _skillMgr.OnLogout();
        _buffMgr.OnLogout();
        _hotSpringMgr.OnLogout();
        _soulTrialMgr.OnLogout();
        _shopMgr.OnLogout();
        _destinyMgr.OnLogout();
        _millionLuckMgr.OnLogout();
        _cookMgr.OnLogout();
        _discoveryMgr.OnLogout();
        _selectCharacterMgr.OnLogout();
        _mainSceneMgr.OnLogout();
        _arenaMgr.OnLogout();
        _exchangeMgr.OnLogout();
        _girlMgr.OnLogout();
        _soulAbilityMgr.OnLogout();
        _butterflyMgr.OnLogout();
        _signMgr.OnLogout();
        _mailMgr.OnLogout();
        _achievementMgr.OnLogout();
        _lotteryMgr.OnLogout();
        _assistMgr.OnLogout();
        _taskMgr.OnLogout();
        _tipsMgr.OnLogout();
        _errorMgr.OnLogout();
        _gangMgr.OnLogout();
        _gangActivityMgr.OnLogout();
        _chatMgr.OnLogout();
        _dailyMgr.OnLogout();
        _assistCharacterMgr.OnLogout();
        _battlePrepareMgr.OnLogout();
        _deathPowerMgr.OnLogout();
        _specialTrainingMgr.OnLogout();
        _rechargeMgr.OnLogout();
        _loginRewardMgr.OnLogout();
        _limitArenaMgr.OnLogout();
        _strategyMgr.OnLogout();
        _gameSettingMgr.OnLogout();
        _monthCardMgr.OnLogout();
        _growthCardMgr.OnLogout();
        _characterRankMgr.OnLogout();
        _limitTimeChallengeMgr.OnLogout();
        _memoryRoadMgr.OnLogout();
        _reactorMgr.OnLogout();
        _soulResonanceMgr.OnLogout();
        _unlimitMgr.OnLogout();
        _vipWelfareMgr.OnLogout();
        _gangLevelMgr.OnLogout();
        _gangBuildMgr.OnLogout();
        _gangBattleMgr.OnLogout();
        _selectSoulResonanceMgr.OnLogout();
        _exceedGrowthMgr.OnLogout();
        _topArenaMgr.OnLogout();
        _advanceTrialMgr.OnLogout();
        _specialShopMgr.OnLogout();
        _campMgr.OnLogout();
        _answerMgr.OnLogout();
        _soulPressMgr.OnLogout();
        _gMMgr.OnLogout();
        _escortMgr.OnLogout();
        _retrieveMgr.OnLogout();
        _mobilePhoneMgr.OnLogout();
        _smallGameMgr.OnLogout();
	    _gangWishMgr.OnLogout();
        _worldBossMgr.OnLogout();
        _soulSkeletonMgr.OnLogout();
	    _warriorsMgr.OnLogout();
	    _rechargeRankMgr.OnLogout();
	    _campSpecialMgr.OnLogout();
	    _staticBloodMgr.OnLogout();
	    _trialMgr.OnLogout();
	    _hongBaoMgr.OnLogout();
        _chrageActiveMgr.OnLogout();
	    _explorationMissionMgr.OnLogout();
	    _roleSchemaMgr.OnLogout();
	    _meridiansMgr.OnLogout();
	    _activityInstanceMgr.OnLogout();
	    _friendShipMgr.OnLogout();
	    _staminaManager.OnLogout();
	    _viewPlayerMgr.OnLogout();

        if (GameLogoutEvent != null)
        {
            GameLogoutEvent();
        }
    }

    /// <summary>
    /// Unity calls this before quitting, ahead of OnDestroy during a quit. It sets Unit, saves,
    /// then calls Unit on the listed managers. It has no state check, so it saves even if no login
    /// happened.
    /// </summary>
    private void OnApplicationQuit()
    {
        // Global.LOG gates every log line in this class.
        if(Global.LOG)
            Debug.Log("Game unit.");
        // Set before Save, so managers and GameSaveEvent handlers can tell a quit-time save from a
        // pause or logout save by reading CurGameState.
        _curGameState = GameState.Unit;

        Save();

        // The Unit calls follow Save, so each listed manager has saved before any of them tears
        // down.
        _systemUnLockMgr.Unit();
        _itemMgr.Unit();
        _mainPlayer.Unit();
        _vipMgr.Unit();
        _battleMgr.Unit();
        _missionMgr.Unit();
        _equipMgr.Unit();
        _skillMgr.Unit();
        _buffMgr.Unit();
        _hotSpringMgr.Unit();
        _soulTrialMgr.Unit();
        _shopMgr.Unit();
        _destinyMgr.Unit();
        _millionLuckMgr.Unit();
        _cookMgr.Unit();
        _discoveryMgr.Unit();
        _selectCharacterMgr.Unit();
        _mainSceneMgr.Unit();
        _arenaMgr.Unit();
        _exchangeMgr.Unit();
        _girlMgr.Unit();
        _soulAbilityMgr.Unit();
        _butterflyMgr.Unit();
        _signMgr.Unit();
        _mailMgr.Unit();
        _achievementMgr.Unit();
        _lotteryMgr.Unit();
        _assistMgr.Unit();
        _taskMgr.Unit();
        _tipsMgr.Unit();
        _errorMgr.Unit();
        _gangMgr.Unit();
        _gangActivityMgr.Unit();
        _chatMgr.Unit();
        _dailyMgr.Unit();
        _assistCharacterMgr.Unit();
        _battlePrepareMgr.Unit();
        _deathPowerMgr.Unit();
        _specialTrainingMgr.Unit();
        _rechargeMgr.Unit();
        _loginRewardMgr.Unit();
        _limitArenaMgr.Unit();
        _strategyMgr.Unit();
        _gameSettingMgr.Unit();
        _monthCardMgr.Unit();
        _growthCardMgr.Unit();
        _characterRankMgr.Unit();
        _limitTimeChallengeMgr.Unit();
        _memoryRoadMgr.Unit();
        _reactorMgr.Unit();
        _soulResonanceMgr.Unit();
        _unlimitMgr.Unit();
        _vipWelfareMgr.Unit();
        _gangLevelMgr.Unit();
        _gangBuildMgr.Unit();
        _gangBattleMgr.Unit();
        _selectSoulResonanceMgr.Unit();
        _exceedGrowthMgr.Unit();
        _topArenaMgr.Unit();
        _advanceTrialMgr.Unit();
        _specialShopMgr.Unit();
        _campMgr.Unit();
        _answerMgr.Unit();
        _soulPressMgr.Unit();
        _gMMgr.Unit();
        _escortMgr.Unit();
        _retrieveMgr.Unit();
        _mobilePhoneMgr.Unit();
        _smallGameMgr.Unit();
	    _gangWishMgr.Unit();
        _worldBossMgr.Unit();
	    _soulSkeletonMgr.Unit();
	    _warriorsMgr.Unit();
	    _rechargeRankMgr.Unit();
	    _campSpecialMgr.Unit();
	    _staticBloodMgr.Unit();
	    _trialMgr.Unit();
	    _hongBaoMgr.Unit();
        _chrageActiveMgr.Unit();
	    _explorationMissionMgr.Unit();
	    _roleSchemaMgr.Unit();
	    _meridiansMgr.Unit();
	    _activityInstanceMgr.Unit();
	    _friendShipMgr.Unit();
	    _staminaManager.Unit();
	    _viewPlayerMgr.Unit();
    }

    /// <summary>
    /// Unity calls this when the component is destroyed. It detaches from GameInitializer, calls
    /// Destroy on the listed managers, and calls base.OnDestroy last.
    /// </summary>
    protected override void OnDestroy()
    {
        // Instance is looked up again here. The null check skips unsubscribing when no
        // GameInitializer instance is returned.
        GameInitializer initializer = Singleton<GameInitializer>.Instance;
        if (initializer != null)
        {
            initializer.GameLoadedEvent -= OnGameLoaded;
            initializer.GameInitEvent -= OnGameInit;
        }

        // No state check is made. On an application quit these calls follow the Unit pass from
        // OnApplicationQuit, so managers see Unit and then Destroy.
        _systemUnLockMgr.Destroy();
        _itemMgr.Destroy();
        _mainPlayer.Destroy();
        _vipMgr.Destroy();
        _battleMgr.Destroy();
        _missionMgr.Destroy();
        _equipMgr.Destroy();
        _skillMgr.Destroy();
        _buffMgr.Destroy();
        _hotSpringMgr.Destroy();
        _soulTrialMgr.Destroy();
        _shopMgr.Destroy();
        _destinyMgr.Destroy();
        _millionLuckMgr.Destroy();
        _cookMgr.Destroy();
        _discoveryMgr.Destroy();
        _selectCharacterMgr.Destroy();
        _mainSceneMgr.Destroy();
        _arenaMgr.Destroy();
        _exchangeMgr.Destroy();
        _girlMgr.Destroy();
        _soulAbilityMgr.Destroy();
        _butterflyMgr.Destroy();
        _signMgr.Destroy();
        _mailMgr.Destroy();
        _achievementMgr.Destroy();
        _lotteryMgr.Destroy();
        _assistMgr.Destroy();
        _taskMgr.Destroy();
        _tipsMgr.Destroy();
        _errorMgr.Destroy();
        _gangMgr.Destroy();
        _gangActivityMgr.Destroy();
        _chatMgr.Destroy();
        _dailyMgr.Destroy();
        _assistCharacterMgr.Destroy();
        _battlePrepareMgr.Destroy();
        _deathPowerMgr.Destroy();
        _specialTrainingMgr.Destroy();
        _rechargeMgr.Destroy();
        _loginRewardMgr.Destroy();
        _limitArenaMgr.Destroy();
        _strategyMgr.Destroy();
        _gameSettingMgr.Destroy();
        _monthCardMgr.Destroy();
        _growthCardMgr.Destroy();
        _characterRankMgr.Destroy();
        _limitTimeChallengeMgr.Destroy();
        _memoryRoadMgr.Destroy();
        _reactorMgr.Destroy();
        _soulResonanceMgr.Destroy();
        _unlimitMgr.Destroy();
        _vipWelfareMgr.Destroy();
        _gangLevelMgr.Destroy();
        _gangBuildMgr.Destroy();
        _gangBattleMgr.Destroy();
        _selectSoulResonanceMgr.Destroy();
        _exceedGrowthMgr.Destroy();
        _topArenaMgr.Destroy();
        _advanceTrialMgr.Destroy();
        _specialShopMgr.Destroy();
        _campMgr.Destroy();
        _answerMgr.Destroy();
        _soulPressMgr.Destroy();
        _gMMgr.Destroy();
        _escortMgr.Destroy();
        _retrieveMgr.Destroy();
        _mobilePhoneMgr.Destroy();
        _smallGameMgr.Destroy();
	    _gangWishMgr.Destroy();
        _worldBossMgr.Destroy();
        _soulSkeletonMgr.Destroy();
	    _warriorsMgr.Destroy();
	    _rechargeRankMgr.Destroy();
        _crushMgr.Destroy();
	    _campSpecialMgr.Destroy();
	    _staticBloodMgr.Destroy();
	    _trialMgr.Destroy();
	    _hongBaoMgr.Destroy();
        _chrageActiveMgr.Destroy();
	    _explorationMissionMgr.Destroy();
	    _roleSchemaMgr.Destroy();
	    _meridiansMgr.Destroy();
	    _activityInstanceMgr.Destroy();
	    _friendShipMgr.Destroy();
	    _staminaManager.Destroy();
	    _viewPlayerMgr.Destroy();

        base.OnDestroy();
    }

    /// <summary>
    /// Unity calls this with true when the application pauses and false when it resumes. Only a
    /// pause triggers a save, and there is no state check, so pausing before login still runs the
    /// full save pass.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Save();
        }
    }
    #endregion

    #region Mono Behaviour

    /// <summary>
    /// Calls Save on the listed managers in a fixed order, then raises GameSaveEvent. It is called
    /// from OnGameLogout, OnApplicationQuit and OnApplicationPause, and has no guard, so each of
    /// those calls runs a complete pass.
    /// </summary>
    private void Save()
    {
        if(Global.LOG)
            Debug.Log("Game save.");
        _systemUnLockMgr.Save();
        _itemMgr.Save();
        _mainPlayer.Save();
        _vipMgr.Save();
        _battleMgr.Save();
        _missionMgr.Save();
        _equipMgr.Save();
        _skillMgr.Save();
        _buffMgr.Save();
        _hotSpringMgr.Save();
        _soulTrialMgr.Save();
        _shopMgr.Save();
        _destinyMgr.Save();
        _millionLuckMgr.Save();
        _cookMgr.Save();
        _discoveryMgr.Save();
        _selectCharacterMgr.Save();
        _mainSceneMgr.Save();
        _arenaMgr.Save();
        _exchangeMgr.Save();
        _girlMgr.Save();
        _soulAbilityMgr.Save();
        _butterflyMgr.Save();
        _signMgr.Save();
        _mailMgr.Save();
        _achievementMgr.Save();
        _lotteryMgr.Save();
        _assistMgr.Save();
        _taskMgr.Save();
        _tipsMgr.Save();
        _errorMgr.Save();
        _gangMgr.Save();
        _gangActivityMgr.Save();
        _chatMgr.Save();
        _dailyMgr.Save();
        _assistCharacterMgr.Save();
        _battlePrepareMgr.Save();
        _deathPowerMgr.Save();
        _specialTrainingMgr.Save();
        _rechargeMgr.Save();
        _loginRewardMgr.Save();
        _limitArenaMgr.Save();
        _strategyMgr.Save();
        _gameSettingMgr.Save();
        _monthCardMgr.Save();
        _growthCardMgr.Save();
        _characterRankMgr.Save();
        _limitTimeChallengeMgr.Save();
        _memoryRoadMgr.Save();
        _reactorMgr.Save();
        _soulResonanceMgr.Save();
        _unlimitMgr.Save();
        _vipWelfareMgr.Save();
        _gangLevelMgr.Save();
        _gangBuildMgr.Save();
        _gangBattleMgr.Save();
        _selectSoulResonanceMgr.Save();
        _exceedGrowthMgr.Save();
        _topArenaMgr.Save();
        _advanceTrialMgr.Save();
        _specialShopMgr.Save();
        _campMgr.Save();
        _answerMgr.Save();
        _soulPressMgr.Save();
        _gMMgr.Save();
        _escortMgr.Save();
        _retrieveMgr.Save();
        _mobilePhoneMgr.Save();
        _smallGameMgr.Save();
        _gangWishMgr.Save();
        _worldBossMgr.Save();
        _soulSkeletonMgr.Save();
        _warriorsMgr.Save();
        _rechargeRankMgr.Save();
        _campSpecialMgr.Save();
        _staticBloodMgr.Save();
        _trialMgr.Save();
        _hongBaoMgr.Save();
        _chrageActiveMgr.Save();
        _explorationMissionMgr.Save();
        _roleSchemaMgr.Save();
        _meridiansMgr.Save();
        _activityInstanceMgr.Save();
        _friendShipMgr.Save();
        _staminaManager.Save();
        _viewPlayerMgr.Save();

        if (GameSaveEvent != null)
        {
            GameSaveEvent();
        }
    }

    /// <summary>
    /// Shutdown entry point. When PlatformUtil reports it is enabled, the quit goes to
    /// PlatformUtil.QuitGame, and this method calls neither OnQuitGame nor Application.Quit itself.
    /// Otherwise it quits directly through OnQuitGame.
    /// </summary>
    public void QuitGame()
    {
        if (PlatformUtil.IsEnabled())
        {
            if (Global.LOG)
                Debug.Log("do quit platform game");
            PlatformUtil.QuitGame();
        }
        else
        {
            OnQuitGame();   
        }
    }

    /// <summary>
    /// Public and unconditional: both branches of the platform check end at Application.Quit. The
    /// check only adds a log line.
    /// </summary>
    public void OnQuitGame()
    {
        if (PlatformUtil.IsEnabled())
        {
            if (Global.LOG)
                Debug.Log("do release platform game");
        }

        if (Global.LOG)
            Debug.Log("end do quit platform game");
        // In a player build, Unity answers this by calling OnApplicationQuit, which saves and runs
        // the managers' Unit calls. In the editor, Application.Quit is ignored.
        Application.Quit();
    }

    #endregion
}
