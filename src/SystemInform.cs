/*
 * Shows or hides a single notice sprite for one configured game system, based on state held by the
 * managers on GameManager.Instance. Awake subscribes to a set of manager events chosen by
 * systemInformType and, inside each system, by a sub-type field such as gangType or challengeType.
 * Each event handler recomputes a boolean from the managers and writes it through IsShowInform,
 * which toggles the sprite's GameObject. Handlers do nothing while the object is inactive in the
 * hierarchy, so OnEnable calls UpdateInform to recompute everything on return. OnDestroy and the
 * SystemInformType setter remove handlers by the same field values, so the sub-type fields must
 * not change while subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemInform : MonoBehaviour
{
    #region Inner Classes
    /// <summary>
    /// Sub-type used only when systemInformType is Gang; it picks which gang managers are watched
    /// and which flags are combined in UpdateGangInform. Default combines most gang notices,
    /// GangFunction combines the activity, bag and build notices, and every other value watches one
    /// area.
    /// </summary>
    public enum GangType
    {
        Default,
        DealApply,
        Assist,
        Activity,
        GangBag,
        GangBagGet,
        GangBagGetHealth,
        GangBuild,
        GangBattle,
        GangNotice,
        GangWish,
        GangFunction,
    }

    /// <summary>
    /// Bit flags: each value is a distinct power of two, so several can be combined in
    /// characterType and tested with a bitwise AND in the trigger properties. For example
    /// CanStageUp | CanUnLock is 1 | 4 = 5; 5 &amp; CanUnLock is 4, which is non-zero, so unlock
    /// counts, while 5 &amp; CanEquipBreach is 5 &amp; 2 = 0, so equipment breach is ignored.
    /// </summary>
    public enum CharacterInfoType
    {
        CanStageUp = 1 << 0,
        CanEquipBreach = 1 << 1,
        CanUnLock = 1 << 2,
        CanEquipUpgrade = 1 << 3,
        CanUpgradeSoulAbility = 1 << 4,
        NewFriendShip = 1 << 5,
        CanTraining = 1 << 6,
        CanExceedGrowth = 1 << 7,
    }

    /// <summary>
    /// Sub-type used only under SystemType.Girls: Default checks interaction and new fashion,
    /// Fashion checks only whether the manager's selected girl can activate a fashion.
    /// </summary>
    public enum GirlType
    {
        Default,           
        Fashion,            //时装提示
    }

    /// <summary>
    /// Sub-type used only under SystemType.Challenge; it selects both the events subscribed and the
    /// branch taken in UpdateChallengeInform. Default combines several modes into one result, and
    /// every other value checks a single manager.
    /// </summary>
    public enum ChallengeType
    {
        Default,           
        Arena,           
        Butterfly,         
        Discovery,       
        ArenaDefendInfo, 
        ButterflyDefendInfo,
        LimitArena,        
        MemoryRoad, 
        Unlimit,
        AdvanceTrial,
        FunAsk, // 趣味问答
        Escort,
        WorldBoss,
    }

    /// <summary>
    /// Sub-type used only under SystemType.Cook: Default reads CookMgr.IsCanEatFood, Special reads
    /// CookMgr.IsSpecialCanEat.
    /// </summary>
    public enum CookType
    {
        Default,
        Special,
    }

    /// <summary>
    /// Sub-type used only under SystemType.Develop. A value with no branch in UpdateInform, such as
    /// Reactor, hides the icon through that switch case's final else.
    /// </summary>
    public enum DevelopType
    {
        Default,
        DeathPower,
        Reactor,
        SoulResonance,
        SoulPress,
        SoulSkeleton,
    }
    #endregion
    
    /// <summary>
    /// Main selector read by SubscribeEvent, UnsubscribeEvent and UpdateInform. Changing it at
    /// runtime through the SystemInformType property swaps the handlers; writing the field directly
    /// leaves the old handlers attached.
    /// </summary>
    public SystemType systemInformType;
    /// <summary>
    /// Chooses which set of characters UpdateCharacterInform checks under SystemType.Character. It
    /// also decides whether the current-character change event is subscribed, because only the
    /// CurCharacter and AnyCharacterExceptCurCharacter checks depend on which character is current.
    /// </summary>
    public CharacterCombinationType characterExtraType;
    /// <summary>
    /// Under SystemType.PuyuanShop the shop event is subscribed only when this holds PuyuanShop,
    /// which is its default value.
    /// </summary>
    public ShopType shopType = ShopType.PuyuanShop;
    /// <summary>
    /// Combination of CharacterInfoType flags for the Character system. A value of zero makes every
    /// flag-based trigger false, so the character checks return false.
    /// </summary>
    public CharacterInfoType characterType;
    public GirlType girlType;
    public ChallengeType challengeType;
    public GangType gangType;
    public CookType cookType;
    public DevelopType developType;
    /// <summary>
    /// Compared against CampEntranceType.HongBao both when subscribing and in UpdateInform. The
    /// camp handlers also ignore any event whose entrance type differs from this value.
    /// </summary>
    public CampEntranceType campEntranceType = CampEntranceType.Normal;
    /// <summary>
    /// One id shared by the GirlId, CharacterId and UnlimitId setters. The girl check reads 0 as no
    /// particular girl, the Self character check uses it as the character, and the challenge check
    /// passes it to UnlimitMgr.
    /// </summary>
    private int _characterId = 0;
    /// <summary>
    /// The sprite whose GameObject is toggled. When it is unbound, Awake logs a warning in debug
    /// builds and the IsShowInform setter does nothing.
    /// </summary>
    public UISprite systemInformIcon;
    /// <summary>
    /// True between a SubscribeEvent that added handlers and the next UnsubscribeEvent. It stops
    /// handlers from being added twice, which would make each event call a handler twice and need
    /// two removals to detach.
    /// </summary>
    private bool _isRegisterEvent = false;
    /// <summary>
    /// Cached visibility, starting true. The IsShowInform setter compares against it to skip
    /// SetActive calls that would not change anything.
    /// </summary>
    private bool _isShowInform = true;

    /// <summary>
    /// Every handler writes its result here. The setter returns early when the icon is unbound,
    /// without updating the cache, and when the value equals the cache. Otherwise it stores the
    /// value and sets the icon's active state to match.
    /// </summary>
    private bool IsShowInform
    {
        get { return _isShowInform; }
        set
        {
            if (systemInformIcon == null)
            {
                return;
            }
            if (_isShowInform == value)
            {
                return;
            }
            _isShowInform = value;
            systemInformIcon.gameObject.SetActive(_isShowInform);
        }
    }

    /// <summary>
    /// Write-only. It stores into the shared _characterId and refreshes the default girl notice.
    /// The equality check compares against whichever setter wrote last: after CharacterId = 7,
    /// setting GirlId = 7 returns without a refresh.
    /// </summary>
    public int GirlId
    {
        set
        {
            if(_characterId == value)
            {
                return;
            }

            _characterId = value;
            UpdateGirlDefaultInform();
        }
    }

    /// <summary>
    /// Write-only. It stores into the shared _characterId and refreshes the character notice, which
    /// matters for the SelfCharacter mode that checks this id. Like the other id setters, it skips
    /// the refresh when the id is unchanged.
    /// </summary>
    public int CharacterId
    {
        set
        {
            if(_characterId == value)
            {
                return;
            }

            _characterId = value;
            UpdateCharacterInform();
        }
    }

    /// <summary>
    /// Write-only. It stores into the shared _characterId, which UpdateChallengeInform passes to
    /// UnlimitMgr.CanStartChallenge, and then recomputes the challenge notice.
    /// </summary>
    public int UnlimitId
    {
        set
        {
            if (_characterId == value)
            {
                return;
            }

            _characterId = value;
            UpdateChallengeInform();
        }
    }

    /// <summary>
    /// The order is required. UnsubscribeEvent chooses which handlers to remove from the current
    /// systemInformType, so it must run before the field changes or the old handlers stay attached.
    /// SubscribeEvent then adds the new system's handlers, and UpdateInform applies the new
    /// system's current state at once instead of waiting for an event.
    /// </summary>
    public SystemType SystemInformType
    {
        set
        {
            if(systemInformType == value)
            {
                return;
            }

            UnsubscribeEvent();
            systemInformType = value;
            SubscribeEvent();
            
            UpdateInform();
        }
    }

    #region Mono
    /// <summary>
    /// Subscribes once when the component wakes. The subscription lasts until OnDestroy, whatever
    /// happens to enable state in between; the handlers' own activeInHierarchy checks cover
    /// inactive periods.
    /// </summary>
    void Awake()
    {
        if (systemInformIcon == null && Global.DEBUG)
        {
            Debug.LogWarning("systemInformIcon not bind");
        }

        SubscribeEvent();
    }

    /// <summary>
    /// Removes the handlers so the managers stop calling into this component once it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        UnsubscribeEvent();            
    }

    /// <summary>
    /// Events that arrived while the object was inactive were skipped by the handlers' early
    /// return, so the whole state is recomputed whenever the object becomes enabled.
    /// </summary>
    void OnEnable()
    {
        UpdateInform();
    }
    #endregion

    #region Inform Check
    /// <summary>
    /// Adds handlers to the manager events that matter for systemInformType and, within that
    /// system, for the sub-type field. Every handler it adds is removed by the matching branch of
    /// UnsubscribeEvent. A system with no branch sets the flag but adds nothing, and UpdateInform
    /// still computes its state once.
    /// </summary>
    void SubscribeEvent()
    {
        if (_isRegisterEvent)
        {
            return;
        }

        // Default returns before the flag is set, so UnsubscribeEvent also treats this object as
        // unsubscribed.
        if(systemInformType == SystemType.Default)
        {
            return;
        }
        // The flag is set before the handlers are added. A second call then returns at the guard
        // above, even while the same systemInformType is still in place.
        _isRegisterEvent = true;

        GameManager gameManager = GameManager.Instance;
        if (systemInformType == SystemType.Mail)
        {
            gameManager.MailMgr.OnNewMailStateChangedEvent += OnNewMailStateChanged;
        }
        else if(systemInformType == SystemType.Sign)
        {
            gameManager.Sign.OnSignInfoChangeEvent += OnUpdateSignInform;
        }
        else if(systemInformType == SystemType.Lottery)
        {
            gameManager.Lottery.OnCanFreeLotteryEvent += OnUpdateLotteryInform;
        }
        else if (systemInformType == SystemType.Character)
        {
            gameManager.MainPlayer.OnCanStageUpCharacterChangedEvent += OnCanStageUpCharacterChanged;
            gameManager.Equipment.OnCanBreachEquipChangedEvent += OnCanBreachEquipChanged;
            gameManager.Equipment.OnCanUpgradeEquipChangedEvent += OnCanUpgradeEquipChanged;
            gameManager.MainPlayer.OnCanUnlockCharactersChangedEvent += OnCanUnlockCharactersChanged;
            gameManager.SoulAbilityMgr.OnCanUpgradeStateChangedEvent += OnCanUpgradeSoulAbilityChanged;
            gameManager.MainPlayer.OnNewFriendShipChangeEvent += OnNewFriendShipChange;
            gameManager.ExceedGrowthMgr.OnCanExceedGrowthCharacterListChangedEvent += OnCanExceedGrowthCharacterListChanged;
			gameManager.SpecialTrainingMgr.OnCanTrainingChangeEvent += OnCanTrainingChanged;
            // The CurCharacter and AnyCharacterExceptCurCharacter checks both read
            // MainPlayer.CurCharacter, so they must also recompute when the current character
            // switches. The other modes do not depend on it.
            if (characterExtraType == CharacterCombinationType.CurCharacter || characterExtraType == CharacterCombinationType.AnyCharacterExceptCurCharacter)
            {
                gameManager.MainPlayer.OnCurCharacterChangedEvent += OnCurCharacterChanged;
            }
        }
        else if (systemInformType == SystemType.DailyTask)
        {
            gameManager.DailyMgr.OnFinishedDailyMissionChangeEvent += OnUpdateDailyTaskInform;
        }
        else if(systemInformType == SystemType.Cook)
        {
            // Both cook events route to UpdateCookInform, which reads cookType, so the event that
            // fired does not affect which flag is shown.
            if(cookType == CookType.Default)
            {
                gameManager.CookMgr.OnEatFoodTimesChangeEvent += OnEatFoodTimesChange;
                gameManager.CookMgr.OnSpecialCanEatChangeEvent += OnUpdateCookSpecialInform;
            }
            else if(cookType == CookType.Special)
            {
                gameManager.CookMgr.OnSpecialCanEatChangeEvent += OnUpdateCookSpecialInform;
            }
        }
        else if(systemInformType == SystemType.Achievement)
        {
            gameManager.AchievementMgr.OnActiveAchievementChange += OnUpdateAchievementInform;
        }
        else if (systemInformType == SystemType.Girls)
        {
            // Default listens to interaction and fashion changes because UpdateGirlDefaultInform
            // ORs both. Fashion listens to selection changes because its check follows
            // GirlMgr.SelectGirlId.
            if (girlType == GirlType.Default)
            {
                gameManager.GirlMgr.OnCanInteractListChangedEvent += OnGirlMeetInteracCondition;
                gameManager.GirlMgr.OnNewFashionListChangedEvent += OnNewFashionChangedEvent;
            }
            else if(girlType == GirlType.Fashion)
            {
                gameManager.GirlMgr.OnNewFashionListChangedEvent += OnNewFashionChangedEvent;
                gameManager.GirlMgr.OnGirlSelectChangeEvent += OnGirlSelectChange;
            }
        }
        else if(systemInformType == SystemType.Challenge)
        {
            // Default subscribes to the events of each mode that UpdateChallengeInform combines in
            // its Default branch, so a change in any of them recomputes the combined result.
            if(challengeType == ChallengeType.Default)
            {
                gameManager.ArenaMgr.OnArenaDefendNewEvent += OnArenaDefendNew;
                gameManager.ArenaMgr.OnCanStartBattleChangedEvent += OnArenaCanStartChanged;
                gameManager.ButterflyMgr.OnButterflyDefendNewEvent += OnButterflyDefendNew;
                gameManager.ButterflyMgr.OnCanStartButterflyChangedEvent += OnButterflyCanStartChanged;
                gameManager.DiscoveryMgr.OnRewardNewEvent += OnDiscoveryNewReward;
                gameManager.DiscoveryMgr.OnCanDiscoveryStatusChangedEvent += OnCanDiscoveryStatusChanged;
                gameManager.LimitArenaMgr.OnCanGetLimitArenaRewardEvent += OnCanGetLimitArenaReward;
                gameManager.MemoryRoadMgr.CanGetAccumulatedRewardStateChangedEvent += OnCanGetAccumulatedRewardStateChanged;
                gameManager.UnlimitMgr.CanStartChallengeStateChangedEvent += OnCanStartUnlimitChallengeStateChanged;
                gameManager.AdvanceTrialMgr.HasLeftFightTimesStateChangedEvent += OnHasLeftFightTimesStateChanged;
                gameManager.FunAskMgr.CanAnswerStateChangedEvent += OnCanAnswerStateChanged;
                gameManager.EscortMgr.CanEscortStateChangedEvent += OnCanEscortStateChanged;
            }
            else if(challengeType == ChallengeType.Arena)
            {
                gameManager.ArenaMgr.OnArenaDefendNewEvent += OnArenaDefendNew;
                gameManager.ArenaMgr.OnCanStartBattleChangedEvent += OnArenaCanStartChanged;
            }
            else if(challengeType == ChallengeType.Butterfly)
            {
                gameManager.ButterflyMgr.OnButterflyDefendNewEvent += OnButterflyDefendNew;
                gameManager.ButterflyMgr.OnCanStartButterflyChangedEvent += OnButterflyCanStartChanged;
            }
            else if(challengeType == ChallengeType.Discovery)
            {
                gameManager.DiscoveryMgr.OnRewardNewEvent += OnDiscoveryNewReward;
                gameManager.DiscoveryMgr.OnCanDiscoveryStatusChangedEvent += OnCanDiscoveryStatusChanged;
            }
            else if(challengeType == ChallengeType.ArenaDefendInfo)
            {
                gameManager.ArenaMgr.OnArenaDefendNewEvent += OnArenaDefendNew;
            }
            else if(challengeType == ChallengeType.ButterflyDefendInfo)
            {
                gameManager.ButterflyMgr.OnButterflyDefendNewEvent += OnButterflyDefendNew;
            }
            else if(challengeType == ChallengeType.LimitArena)
            {
                gameManager.LimitArenaMgr.OnCanGetLimitArenaRewardEvent += OnCanGetLimitArenaReward;
            }
            else if(challengeType == ChallengeType.MemoryRoad)
            {
                gameManager.MemoryRoadMgr.CanGetAccumulatedRewardStateChangedEvent += OnCanGetAccumulatedRewardStateChanged;
            }
            else if(challengeType == ChallengeType.Unlimit)
            {
                gameManager.UnlimitMgr.CanStartChallengeStateChangedEvent += OnCanStartUnlimitChallengeStateChanged;
            }
            else if (challengeType == ChallengeType.AdvanceTrial)
            {
                gameManager.AdvanceTrialMgr.HasLeftFightTimesStateChangedEvent += OnHasLeftFightTimesStateChanged;
            }
            else if (challengeType == ChallengeType.FunAsk)
            {
                gameManager.FunAskMgr.CanAnswerStateChangedEvent += OnCanAnswerStateChanged;
            }
            else if (challengeType == ChallengeType.Escort)
            {
                gameManager.EscortMgr.CanEscortStateChangedEvent += OnCanEscortStateChanged;
            }
            else if (challengeType == ChallengeType.WorldBoss)
            {
                gameManager.WorlBossMgr.WorldBossStateChangedEvent += OnWorldBossStateChanged;
            }
        }
        else if(systemInformType == SystemType.Chat)
        {
            gameManager.ChatMgr.OnNewMsgNoticeEvent += OnUpdateChatInform;
        }
        else if (systemInformType == SystemType.Gang)
        {
            // Gang events come from the GangMgr itself, from its GangApplyerMgr and GangBagMgr,
            // and from separate managers on GameManager. The branches mirror the flags that
            // UpdateGangInform reads for each gangType.
            GangManager gangMgr = gameManager.GangMgr;
            if (gangType == GangType.Default)
            {
                gangMgr.OnHasBeWorshipRewardEvent += OnHasBeWorshipReward;
                gangMgr.GangApplyerMgr.OnApplyerListChangeEvent += OnGangApplyerListChange;
                gameManager.GangActivityMgr.OnCanStartActiviyChangedEvent += OnCanStartActiviyChanged;
                gameManager.GangActivityMgr.OnCanOpenActivityChangeEvent += OnCanOpenActivityChange;
                gangMgr.GangBagMgr.OnCanGetGangBagChanged += OnCanGetGangBagChange;
                gangMgr.GangBagMgr.OnCanGetGangBagHealthChanged += OnCanGetGangBagHealthChange;
                gameManager.GangBuildMgr.OnBuildUpgradeNoticeChangeEvent += OnBuildUpgradeNoticeChange;
                gameManager.GangBuildMgr.OnGangBuildRewardChangeEvent += OnGangBuildRewardChange;
                gameManager.GangMgr.OnGangNoticeChangeEvent += OnGangNoticeChange;
            }
            else if(gangType == GangType.DealApply)
            {
                gangMgr.GangApplyerMgr.OnApplyerListChangeEvent += OnGangApplyerListChange;
            }
            else if(gangType == GangType.Assist)
            {
                gangMgr.OnSupportIncomeMaxEvent += OnGangSupportIncomeMax;
                gangMgr.OnCanSupportStateChangedEvent += OnGangCanSupportStateChanged;
            }
            else if(gangType == GangType.Activity)
            {
                gameManager.GangActivityMgr.OnCanStartActiviyChangedEvent += OnCanStartActiviyChanged;
                gameManager.GangActivityMgr.OnCanOpenActivityChangeEvent += OnCanOpenActivityChange;
            }
            else if(gangType == GangType.GangBag)
            {
                gangMgr.GangBagMgr.OnCanGetGangBagChanged += OnCanGetGangBagChange;
                gangMgr.GangBagMgr.OnCanGetGangBagHealthChanged += OnCanGetGangBagHealthChange;
            }
            else if(gangType == GangType.GangBagGet)
            {
                gangMgr.GangBagMgr.OnCanGetGangBagChanged += OnCanGetGangBagChange;
            }
            else if(gangType == GangType.GangBagGetHealth)
            {
                gangMgr.GangBagMgr.OnCanGetGangBagHealthChanged += OnCanGetGangBagHealthChange;
            }
            else if(gangType == GangType.GangBuild)
            {
                gameManager.GangBuildMgr.OnBuildUpgradeNoticeChangeEvent += OnBuildUpgradeNoticeChange;
                gameManager.GangBuildMgr.OnGangBuildRewardChangeEvent += OnGangBuildRewardChange;
            }
            else if(gangType == GangType.GangBattle)
            {
                gameManager.GangBattleMgr.CanApplyOrFightStateChangedEvent += OnCanApplyOrFightStateChanged;
            }
            else if(gangType == GangType.GangNotice)
            {
                gameManager.GangMgr.OnGangNoticeChangeEvent += OnGangNoticeChange;
            }
            else if(gangType == GangType.GangWish)
            {
                gameManager.GangWishMgr.OnShowHit += OnWishHit;
            }
            else if(gangType == GangType.GangFunction)
            {
                gameManager.GangActivityMgr.OnCanStartActiviyChangedEvent += OnCanStartActiviyChanged;
                gameManager.GangActivityMgr.OnCanOpenActivityChangeEvent += OnCanOpenActivityChange;
                gangMgr.GangBagMgr.OnCanGetGangBagChanged += OnCanGetGangBagChange;
                gangMgr.GangBagMgr.OnCanGetGangBagHealthChanged += OnCanGetGangBagHealthChange;
                gameManager.GangBuildMgr.OnBuildUpgradeNoticeChangeEvent += OnBuildUpgradeNoticeChange;
                gameManager.GangBuildMgr.OnGangBuildRewardChangeEvent += OnGangBuildRewardChange;
            }
        }
        else if(systemInformType == SystemType.SpecialTraining)
        {
            gameManager.SpecialTrainingMgr.OnCanTrainingChangeEvent += OnSpecialTrainingCanTrainingChanged;
        }
        else if(systemInformType == SystemType.PuyuanShop)
        {
            // Under SystemType.PuyuanShop, any other shopType adds no handler, and the icon is set
            // only by UpdateInform calls.
            if (shopType == ShopType.PuyuanShop)
            {
                gameManager.Shop.PuyuanShopInfoChangedEvent += OnPuyuanShopInfoChanged;
            }
        }
        else if(systemInformType == SystemType.LoginReward)
        {
            gameManager.LoginRewardMgr.OnLoginRewardNoticeEvent += OnLoginRewardNotice;
        }
        else if(systemInformType == SystemType.Camp)
        {
            // HongBao uses its own manager. Every other entrance type subscribes to both CampMgr
            // and CampSpecialMgr, and each handler then drops events whose entrance type differs
            // from campEntranceType.
            if (campEntranceType == CampEntranceType.HongBao)
            {
                gameManager.HongBaoMgr.CanGetHongBaoChageEvent += OnHongBaoStateChage;
            }
            else
            {
                gameManager.CampMgr.CanGetRewardStateChangedEvent += OnCampCanGetRewardStateChanged;
                gameManager.CampSpecialMgr.CanGetRewardStateChangedEvent += OnCampCanGetRewardStateChangedExtend;
            }
        }
        else if (systemInformType == SystemType.GrowthCardMgr)
        {
            gameManager.GrowthCardMgr.OnCanUseGrowthCardChangedEvent += OnCanUseGrowthCardChanged;
        }
        else if(systemInformType == SystemType.ChrageActivve)
        {
            gameManager.chrageActiveMgr.IsCanOpenChage += OnIsCanOpenChage;
        }
        else if(systemInformType == SystemType.Vip)
        {
            gameManager.VipMgr.OnHasNewGiftChangedEvent += OnVipHasNewGiftChanged;
        }
        else if(systemInformType == SystemType.LimitTimeChallenge)
        {
            LimitTimeChallengeManager limitTimeChallengeMgr = gameManager.LimitTimeChallengeMgr;
            limitTimeChallengeMgr.HasTimeOverChallengeStateChangedEvent += OnHasTimeOverChallengeStateChanged;
            limitTimeChallengeMgr.HasFinishedChallengeStateChangedEvent += OnHasFinishedChallengeStateChanged;
            limitTimeChallengeMgr.HasNewChallengeStateChangedEvent += OnHasNewChallengeStateChanged;
        }
        else if(systemInformType == SystemType.Develop)
        {
            // In Default, three managers' events call UpdateDevelopmentInform directly, which
            // recomputes the combined develop result. The single-system values each subscribe a
            // handler that reads only their own manager.
            if(developType == DevelopType.Default)
            {
                gameManager.DeathPowerMgr.OnDeathPowerCanUpgradeStateChangedEvent += UpdateDevelopmentInform;
                gameManager.SoulResonanceMgr.OnCanUpgradeSoulResonanceChangedEvent += UpdateDevelopmentInform;
                gameManager.SoulPressMgr.CanUpgradeStateChangedEvent += OnSoulPressCanUpgradeStateChanged;
                gameManager.SoulSkeletonMgr.CanUpgradeEvent += UpdateDevelopmentInform;
            }
            else if(developType == DevelopType.DeathPower)
            {
                gameManager.DeathPowerMgr.OnDeathPowerCanUpgradeStateChangedEvent += OnDeathPowerCanUpgradeStateChanged;
            }
            else if (developType == DevelopType.SoulResonance)
            {
                gameManager.SoulResonanceMgr.OnCanUpgradeSoulResonanceChangedEvent += OnCanUpgradeSoulResonanceChanged;
            }
            else if (developType == DevelopType.SoulPress)
            {
                gameManager.SoulPressMgr.CanUpgradeStateChangedEvent += OnSoulPressCanUpgradeStateChanged;
            }
            else if (developType == DevelopType.SoulSkeleton)
            {
                gameManager.SoulSkeletonMgr.CanUpgradeEvent += OnCanUpGradeSoulSkeletonChanged;
            }
        }
        else if(systemInformType == SystemType.Ranking)
        {
            gameManager.CharacterRankMgr.OnHasRankAwardPointChangedEvent += OnHasRankAwardPointChanged;
        }
        else if (systemInformType == SystemType.VipWelfare)
        {
            gameManager.VipWelfareMgr.CanGetRewardStateChangedEvent += OnVipWelfareCanGetRewardStateChanged;
        }
        else if (systemInformType == SystemType.Retrieve)
        {
            gameManager.RetrieveMgr.CanRetrieveEvent += OnCanRetrieve;
        }
        else if (systemInformType == SystemType.Crush)
        {
            gameManager.CrushMgr.OnStepOrSourceChangeEvent += OnCrushStepOrSorceChange;
        }
        else if (systemInformType == SystemType.Trial)
        {
            gameManager.TrialMgr.OnChaAndBuyTimesChangedEvnet += OnTrialChaAndTimesChanged;
        }
        else if (systemInformType == SystemType.TrialShop)
        {
            gameManager.TrialMgr.OnCanBuyChangedEvent += OnTrialShopCanBuyChanged;
        }
        else if (systemInformType == SystemType.ExplorationMission)
        {
            // Both events go to one handler because it ORs the reward and mission flags; either
            // change can alter the result.
            gameManager.ExplorationMissionMgr.OnIsCanGetRewardChangeEvent += OnExplorationMissionStateChanged;
            gameManager.ExplorationMissionMgr.OnIsCanReviceMissionChangeEvent += OnExplorationMissionStateChanged;
        }
        else if (systemInformType == SystemType.RoleSchema)
        {
            gameManager.RoleSchemaMgr.OnNewOperationEvent += OnRoleSchemaHaveNewSchema;
        }
        else if (systemInformType == SystemType.Meridians)
        {
            gameManager.MeridiansMgr.OnIsCanLevelUpChangeEvent += OnMeridiansChange;
        }
        else if(systemInformType == SystemType.ActivityInstance)
        {
            gameManager.ActivityInstanceMgr.OnIsCanFightChangeEvent += OnActivityInstanceChange;
        }
        else if(systemInformType == SystemType.DailyMission)
        {
            gameManager.DailyMgr.OnFinishedDailyMissionChangeEvent += OnUpdateDailyMissionTransform;
        }
        else if(systemInformType == SystemType.Friendship)
        {
            // Both friendship events share one handler, which ORs the apply-list, friend-list and
            // recent-message flags.
            gameManager.FriendShipMgr.OnFriendshipChange += OnFriendshipChange; 
            gameManager.FriendShipMgr.OnNewRecentMsgEvnet += OnFriendshipChange;
        }
        else if (systemInformType == SystemType.OnLineActivity)
        {
            // Stamina and sign events both feed OnLineActivityChange, which combines stamina
            // availability with whether today's sign-in is still open.
            gameManager.StaminaManager.OnStaminaChangeEvent += OnLineActivityChange;
            gameManager.Sign.OnSignInfoChangeEvent += OnLineActivityChange;
        }
        else if (systemInformType == SystemType.LevelChapter)
        {
            gameManager.Mission.OnStarRewardChangeEvent += OnStarRewardChange; 
        }
        else if (systemInformType == SystemType.Stamina)
        {
            gameManager.StaminaManager.OnStaminaChangeEvent += OnStaminaChange;
        }
        else if (systemInformType == SystemType.GameSetting)
        {
            gameManager.GameSettingMgr.OnIMDidReceiveNotification += OnIMDidReceiveNotification;
        }
    }

    /// <summary>
    /// Removes what SubscribeEvent added, choosing the branches by the current values of
    /// systemInformType and the sub-type fields. Those values must match the ones used at
    /// subscription, or different handlers would be removed. Returns early without clearing the
    /// flag when GameManager.Instance is null.
    /// </summary>
    void UnsubscribeEvent()
    {
        GameManager gameManager = GameManager.Instance;

        if (gameManager == null)
        {
            return;
        }

        // Nothing was added, either because SubscribeEvent never ran or because the handlers were
        // already removed.
        if (!_isRegisterEvent)
        {
            return;
        }

        if (systemInformType == SystemType.Default)
        {
            return;
        }

        if(systemInformType == SystemType.Mail)
        {
            gameManager.MailMgr.OnNewMailStateChangedEvent -= OnNewMailStateChanged;
        }
        else if (systemInformType == SystemType.Sign)
        {
            gameManager.Sign.OnSignInfoChangeEvent -= OnUpdateSignInform;
        }
        else if (systemInformType == SystemType.Lottery)
        {
            gameManager.Lottery.OnCanFreeLotteryEvent -= OnUpdateLotteryInform;
        }
        else if (systemInformType == SystemType.Character)
        {
            gameManager.MainPlayer.OnCanStageUpCharacterChangedEvent -= OnCanStageUpCharacterChanged;
            gameManager.Equipment.OnCanBreachEquipChangedEvent -= OnCanBreachEquipChanged;
            gameManager.Equipment.OnCanUpgradeEquipChangedEvent -= OnCanUpgradeEquipChanged;
            gameManager.MainPlayer.OnCanUnlockCharactersChangedEvent -= OnCanUnlockCharactersChanged;
            gameManager.SoulAbilityMgr.OnCanUpgradeStateChangedEvent -= OnCanUpgradeSoulAbilityChanged;
            gameManager.MainPlayer.OnNewFriendShipChangeEvent -= OnNewFriendShipChange;
            gameManager.ExceedGrowthMgr.OnCanExceedGrowthCharacterListChangedEvent -= OnCanExceedGrowthCharacterListChanged;
			gameManager.SpecialTrainingMgr.OnCanTrainingChangeEvent -= OnCanTrainingChanged;
            // The same condition as in SubscribeEvent, so the current-character handler is removed
            // only when it was added.
            if (characterExtraType == CharacterCombinationType.CurCharacter || characterExtraType == CharacterCombinationType.AnyCharacterExceptCurCharacter)
            {
                gameManager.MainPlayer.OnCurCharacterChangedEvent -= OnCurCharacterChanged;
            }
        }
        else if (systemInformType == SystemType.DailyTask)
        {
            gameManager.DailyMgr.OnFinishedDailyMissionChangeEvent -= OnUpdateDailyTaskInform;
        }
        else if (systemInformType == SystemType.Cook)
        {
            if(cookType == CookType.Default)
            {
                gameManager.CookMgr.OnEatFoodTimesChangeEvent -= OnEatFoodTimesChange;
                gameManager.CookMgr.OnSpecialCanEatChangeEvent -= OnUpdateCookSpecialInform;
            }
            else if(cookType == CookType.Special)
            {
                gameManager.CookMgr.OnSpecialCanEatChangeEvent -= OnUpdateCookSpecialInform;
            }
        }
        else if(systemInformType == SystemType.Achievement)
        {
            gameManager.AchievementMgr.OnActiveAchievementChange -= OnUpdateAchievementInform;
        }
        else if (systemInformType == SystemType.Girls)
        {
            if (girlType == GirlType.Default)
            {
                gameManager.GirlMgr.OnCanInteractListChangedEvent -= OnGirlMeetInteracCondition;
                gameManager.GirlMgr.OnNewFashionListChangedEvent -= OnNewFashionChangedEvent;
            }
            else if(girlType == GirlType.Fashion)
            {
                gameManager.GirlMgr.OnNewFashionListChangedEvent -= OnNewFashionChangedEvent;
                gameManager.GirlMgr.OnGirlSelectChangeEvent -= OnGirlSelectChange;
            }
        }
        else if(systemInformType == SystemType.Challenge)
        {
            if(challengeType == ChallengeType.Default)
            {
                gameManager.ArenaMgr.OnArenaDefendNewEvent -= OnArenaDefendNew;
                gameManager.ArenaMgr.OnCanStartBattleChangedEvent -= OnArenaCanStartChanged;
                gameManager.ButterflyMgr.OnButterflyDefendNewEvent -= OnButterflyDefendNew;
                gameManager.ButterflyMgr.OnCanStartButterflyChangedEvent -= OnButterflyCanStartChanged;
                gameManager.DiscoveryMgr.OnRewardNewEvent -= OnDiscoveryNewReward;
                gameManager.DiscoveryMgr.OnCanDiscoveryStatusChangedEvent -= OnCanDiscoveryStatusChanged;
                gameManager.LimitArenaMgr.OnCanGetLimitArenaRewardEvent -= OnCanGetLimitArenaReward;
                gameManager.MemoryRoadMgr.CanGetAccumulatedRewardStateChangedEvent -= OnCanGetAccumulatedRewardStateChanged;
                gameManager.UnlimitMgr.CanStartChallengeStateChangedEvent -= OnCanStartUnlimitChallengeStateChanged;
                gameManager.AdvanceTrialMgr.HasLeftFightTimesStateChangedEvent -= OnHasLeftFightTimesStateChanged;
                gameManager.FunAskMgr.CanAnswerStateChangedEvent -= OnCanAnswerStateChanged;
                gameManager.EscortMgr.CanEscortStateChangedEvent -= OnCanEscortStateChanged;
            }
            else if(challengeType == ChallengeType.Arena)
            {
                gameManager.ArenaMgr.OnArenaDefendNewEvent -= OnArenaDefendNew;
                gameManager.ArenaMgr.OnCanStartBattleChangedEvent -= OnArenaCanStartChanged;
            }
            else if(challengeType == ChallengeType.Butterfly)
            {
                gameManager.ButterflyMgr.OnButterflyDefendNewEvent -= OnButterflyDefendNew;
                gameManager.ButterflyMgr.OnCanStartButterflyChangedEvent -= OnButterflyCanStartChanged;
            }
            else if(challengeType == ChallengeType.Discovery)
            {
                gameManager.DiscoveryMgr.OnRewardNewEvent -= OnDiscoveryNewReward;
                gameManager.DiscoveryMgr.OnCanDiscoveryStatusChangedEvent -= OnCanDiscoveryStatusChanged;
            }
            else if(challengeType == ChallengeType.ArenaDefendInfo)
            {
                gameManager.ArenaMgr.OnArenaDefendNewEvent -= OnArenaDefendNew;
            }
            else if(challengeType == ChallengeType.ButterflyDefendInfo)
            {
                gameManager.ButterflyMgr.OnButterflyDefendNewEvent -= OnButterflyDefendNew;
            }
            else if(challengeType == ChallengeType.LimitArena)
            {
                gameManager.LimitArenaMgr.OnCanGetLimitArenaRewardEvent -= OnCanGetLimitArenaReward;
            }
            else if(challengeType == ChallengeType.MemoryRoad)
            {
                gameManager.MemoryRoadMgr.CanGetAccumulatedRewardStateChangedEvent -= OnCanGetAccumulatedRewardStateChanged;
            }
            else if(challengeType == ChallengeType.Unlimit)
            {
                gameManager.UnlimitMgr.CanStartChallengeStateChangedEvent -= OnCanStartUnlimitChallengeStateChanged;
            }
            else if (challengeType == ChallengeType.AdvanceTrial)
            {
                gameManager.AdvanceTrialMgr.HasLeftFightTimesStateChangedEvent -= OnHasLeftFightTimesStateChanged;
            }
            else if (challengeType == ChallengeType.FunAsk)
            {
                gameManager.FunAskMgr.CanAnswerStateChangedEvent -= OnCanAnswerStateChanged;
            }
            else if (challengeType == ChallengeType.Escort)
            {
                gameManager.EscortMgr.CanEscortStateChangedEvent -= OnCanEscortStateChanged;
            }
            else if (challengeType == ChallengeType.WorldBoss)
            {
                gameManager.WorlBossMgr.WorldBossStateChangedEvent -= OnWorldBossStateChanged;
            }
        }
        else if(systemInformType == SystemType.Chat)
        {
            gameManager.ChatMgr.OnNewMsgNoticeEvent -= OnUpdateChatInform;
        }
        else if(systemInformType == SystemType.Gang)
        {
            GangManager gangMgr = gameManager.GangMgr;
            if (gangType == GangType.Default)
            {
                gangMgr.OnHasBeWorshipRewardEvent -= OnHasBeWorshipReward;
                gangMgr.GangApplyerMgr.OnApplyerListChangeEvent -= OnGangApplyerListChange;
                gameManager.GangActivityMgr.OnCanStartActiviyChangedEvent -= OnCanStartActiviyChanged;
                gameManager.GangActivityMgr.OnCanOpenActivityChangeEvent -= OnCanOpenActivityChange;
                gangMgr.GangBagMgr.OnCanGetGangBagChanged -= OnCanGetGangBagChange;
                gangMgr.GangBagMgr.OnCanGetGangBagHealthChanged -= OnCanGetGangBagHealthChange;
                gangMgr.OnSupportIncomeMaxEvent -= OnGangSupportIncomeMax;
                gangMgr.OnCanSupportStateChangedEvent -= OnGangCanSupportStateChanged;
                gameManager.GangBuildMgr.OnBuildUpgradeNoticeChangeEvent -= OnBuildUpgradeNoticeChange;
                gameManager.GangBuildMgr.OnGangBuildRewardChangeEvent -= OnGangBuildRewardChange;
                gameManager.GangMgr.OnGangNoticeChangeEvent -= OnGangNoticeChange;
            }
            else if(gangType == GangType.DealApply)
            {
                gangMgr.GangApplyerMgr.OnApplyerListChangeEvent -= OnGangApplyerListChange;
            }
            else if(gangType == GangType.Assist)
            {
                gangMgr.OnSupportIncomeMaxEvent -= OnGangSupportIncomeMax;
                gangMgr.OnCanSupportStateChangedEvent -= OnGangCanSupportStateChanged;
            }
            else if(gangType == GangType.Activity)
            {
                gameManager.GangActivityMgr.OnCanStartActiviyChangedEvent -= OnCanStartActiviyChanged;
                gameManager.GangActivityMgr.OnCanOpenActivityChangeEvent -= OnCanOpenActivityChange;
            }
            else if(gangType == GangType.GangBag)
            {
                gangMgr.GangBagMgr.OnCanGetGangBagChanged -= OnCanGetGangBagChange;
                gangMgr.GangBagMgr.OnCanGetGangBagHealthChanged -= OnCanGetGangBagHealthChange;
            }
            else if(gangType == GangType.GangBagGet)
            {
                gangMgr.GangBagMgr.OnCanGetGangBagChanged -= OnCanGetGangBagChange;
            }
            else if(gangType == GangType.GangBagGetHealth)
            {
                gangMgr.GangBagMgr.OnCanGetGangBagHealthChanged -= OnCanGetGangBagHealthChange;
            }
            else if(gangType == GangType.GangBuild)
            {
                gameManager.GangBuildMgr.OnBuildUpgradeNoticeChangeEvent -= OnBuildUpgradeNoticeChange;
                gameManager.GangBuildMgr.OnGangBuildRewardChangeEvent -= OnGangBuildRewardChange;
            }
            else if(gangType == GangType.GangBattle)
            {
                gameManager.GangBattleMgr.CanApplyOrFightStateChangedEvent -= OnCanApplyOrFightStateChanged;
            }
            else if(gangType == GangType.GangNotice)
            {
                gameManager.GangMgr.OnGangNoticeChangeEvent -= OnGangNoticeChange;
            }
            else if(gangType == GangType.GangWish)
            {
                gameManager.GangWishMgr.OnShowHit -= OnWishHit;
            }
            else if(gangType == GangType.GangFunction)
            {
                gameManager.GangActivityMgr.OnCanStartActiviyChangedEvent -= OnCanStartActiviyChanged;
                gameManager.GangActivityMgr.OnCanOpenActivityChangeEvent -= OnCanOpenActivityChange;
                gangMgr.GangBagMgr.OnCanGetGangBagChanged -= OnCanGetGangBagChange;
                gangMgr.GangBagMgr.OnCanGetGangBagHealthChanged -= OnCanGetGangBagHealthChange;
                gameManager.GangBuildMgr.OnBuildUpgradeNoticeChangeEvent -= OnBuildUpgradeNoticeChange;
                gameManager.GangBuildMgr.OnGangBuildRewardChangeEvent -= OnGangBuildRewardChange;
            }
        }
        else if(systemInformType == SystemType.SpecialTraining)
        {
            gameManager.SpecialTrainingMgr.OnCanTrainingChangeEvent -= OnSpecialTrainingCanTrainingChanged;
        }
        else if(systemInformType == SystemType.PuyuanShop)
        {
            if (shopType == ShopType.PuyuanShop)
            {
                gameManager.Shop.PuyuanShopInfoChangedEvent -= OnPuyuanShopInfoChanged;
            }
        }
        else if(systemInformType == SystemType.LoginReward)
        {
            gameManager.LoginRewardMgr.OnLoginRewardNoticeEvent -= OnLoginRewardNotice;
        }
        else if(systemInformType == SystemType.Camp)
        {
            // Removes the handlers of both Camp branches at once, so this works whichever branch
            // campEntranceType selected at subscription.
            gameManager.CampMgr.CanGetRewardStateChangedEvent -= OnCampCanGetRewardStateChanged;
            gameManager.CampSpecialMgr.CanGetRewardStateChangedEvent -= OnCampCanGetRewardStateChangedExtend;
            gameManager.HongBaoMgr.CanGetHongBaoChageEvent -= OnHongBaoStateChage;
        }
        else if (systemInformType == SystemType.GrowthCardMgr)
        {
            gameManager.GrowthCardMgr.OnCanUseGrowthCardChangedEvent -= OnCanUseGrowthCardChanged;
        }
        else if(systemInformType == SystemType.ChrageActivve)
        {
            gameManager.chrageActiveMgr.IsCanOpenChage -= OnIsCanOpenChage;
        }
        else if(systemInformType == SystemType.Vip)
        {
            gameManager.VipMgr.OnHasNewGiftChangedEvent -= OnVipHasNewGiftChanged;
        }
        else if(systemInformType == SystemType.LimitTimeChallenge)
        {
            LimitTimeChallengeManager limitMgr = gameManager.LimitTimeChallengeMgr;
            limitMgr.HasTimeOverChallengeStateChangedEvent -= OnHasTimeOverChallengeStateChanged;
            limitMgr.HasFinishedChallengeStateChangedEvent -= OnHasFinishedChallengeStateChanged;
            limitMgr.HasNewChallengeStateChangedEvent -= OnHasNewChallengeStateChanged;
        }
        else if(systemInformType == SystemType.Develop)
        {
            if(developType == DevelopType.Default)
            {
                gameManager.DeathPowerMgr.OnDeathPowerCanUpgradeStateChangedEvent -= UpdateDevelopmentInform;
                gameManager.SoulResonanceMgr.OnCanUpgradeSoulResonanceChangedEvent -= UpdateDevelopmentInform;
                gameManager.SoulPressMgr.CanUpgradeStateChangedEvent -= OnSoulPressCanUpgradeStateChanged;
                gameManager.SoulSkeletonMgr.CanUpgradeEvent -= UpdateDevelopmentInform;
            }
            else if(developType == DevelopType.DeathPower)
            {
                gameManager.DeathPowerMgr.OnDeathPowerCanUpgradeStateChangedEvent -= OnDeathPowerCanUpgradeStateChanged;
            }
            else if(developType == DevelopType.SoulResonance)
            {
                gameManager.SoulResonanceMgr.OnCanUpgradeSoulResonanceChangedEvent -= OnCanUpgradeSoulResonanceChanged;
            }
            else if (developType == DevelopType.SoulPress)
            {
                gameManager.SoulPressMgr.CanUpgradeStateChangedEvent -= OnSoulPressCanUpgradeStateChanged;
            }
            else if (developType == DevelopType.SoulSkeleton)
            {
                gameManager.SoulSkeletonMgr.CanUpgradeEvent -= OnCanUpGradeSoulSkeletonChanged;
            }
        }
        else if(systemInformType == SystemType.Ranking)
        {
            gameManager.CharacterRankMgr.OnHasRankAwardPointChangedEvent -= OnHasRankAwardPointChanged;
        }
        else if (systemInformType == SystemType.VipWelfare)
        {
            gameManager.VipWelfareMgr.CanGetRewardStateChangedEvent -= OnVipWelfareCanGetRewardStateChanged;
        }
        else if (systemInformType == SystemType.Retrieve)
        {
            gameManager.RetrieveMgr.CanRetrieveEvent -= OnCanRetrieve;
        }
        else if (systemInformType == SystemType.Crush)
        {
            gameManager.CrushMgr.OnStepOrSourceChangeEvent -= OnCrushStepOrSorceChange;
        }
        else if (systemInformType == SystemType.Trial)
        {
            gameManager.TrialMgr.OnChaAndBuyTimesChangedEvnet -= OnTrialChaAndTimesChanged;
        }
        else if (systemInformType == SystemType.TrialShop)
        {
            gameManager.TrialMgr.OnCanBuyChangedEvent -= OnTrialShopCanBuyChanged;
        }
        else if (systemInformType == SystemType.ExplorationMission)
        {
            gameManager.ExplorationMissionMgr.OnIsCanGetRewardChangeEvent -= OnExplorationMissionStateChanged;
            gameManager.ExplorationMissionMgr.OnIsCanReviceMissionChangeEvent -= OnExplorationMissionStateChanged;
        }
        else if (systemInformType == SystemType.RoleSchema)
        {
            gameManager.RoleSchemaMgr.OnNewOperationEvent -= OnRoleSchemaHaveNewSchema;
        }
        else if (systemInformType == SystemType.Meridians)
        {
            gameManager.MeridiansMgr.OnIsCanLevelUpChangeEvent -= OnMeridiansChange;
        }
        else if (systemInformType == SystemType.ActivityInstance)
        {
            gameManager.ActivityInstanceMgr.OnIsCanFightChangeEvent -= OnActivityInstanceChange;
        }
        else if (systemInformType == SystemType.DailyMission)
        {
            gameManager.DailyMgr.OnFinishedDailyMissionChangeEvent -= OnUpdateDailyMissionTransform;
        }
        else if (systemInformType == SystemType.Friendship)
        {
            gameManager.FriendShipMgr.OnFriendshipChange -= OnFriendshipChange;
            gameManager.FriendShipMgr.OnNewRecentMsgEvnet -= OnFriendshipChange;
        }
        else if (systemInformType == SystemType.OnLineActivity)
        {
            gameManager.StaminaManager.OnStaminaChangeEvent -= OnLineActivityChange;
            gameManager.Sign.OnSignInfoChangeEvent -= OnLineActivityChange;
        }
        else if (systemInformType == SystemType.LevelChapter)
        {
            gameManager.Mission.OnStarRewardChangeEvent -= OnStarRewardChange;
        }
        else if (systemInformType == SystemType.Stamina)
        {
            gameManager.StaminaManager.OnStaminaChangeEvent -= OnStaminaChange;
        }
        else if (systemInformType == SystemType.GameSetting)
        {
            gameManager.GameSettingMgr.OnIMDidReceiveNotification -= OnIMDidReceiveNotification;
        }

        // Cleared last, so a later SubscribeEvent, such as the one in the SystemInformType setter,
        // adds handlers again.
        _isRegisterEvent = false;
    }

    /// <summary>
    /// Recomputes the icon from scratch for the current configuration; OnEnable and the
    /// SystemInformType setter call it. Girls and Develop dispatch again on their sub-types, and
    /// Camp on the entrance type. Any system without a case, Default included, hides the icon.
    /// </summary>
    void UpdateInform()
    {
        switch(systemInformType)
        {
            case SystemType.Mail:
                OnNewMailStateChanged();
            break;
            case SystemType.Sign:
                OnUpdateSignInform();
            break;
            case SystemType.Lottery:
                OnUpdateLotteryInform();
            break;
            case SystemType.DailyTask:
                OnUpdateDailyTaskInform();
            break;
            case SystemType.Cook:
                UpdateCookInform();
            break;
            case SystemType.Achievement:
                OnUpdateAchievementInform();
            break;
            case SystemType.Chat:
                OnUpdateChatInform();
            break;
            case SystemType.SpecialTraining:
                OnSpecialTrainingCanTrainingChanged();
            break;
            case SystemType.Girls:
                // A girlType without a branch leaves the icon as it was.
                if(girlType == GirlType.Default)
                {
                    UpdateGirlDefaultInform();
                }
                else if(girlType == GirlType.Fashion)
                {
                    UpdateGirlFashionInfom();
                }
            break;
            case SystemType.Challenge:
                UpdateChallengeInform();
            break;
            case SystemType.Gang:
                UpdateGangInform();
            break;
            case SystemType.Character:
                UpdateCharacterInform();
            break;
            case SystemType.LoginReward:
                OnLoginRewardNotice();
            break;
            case SystemType.GrowthCardMgr:
                OnCanUseGrowthCardChanged();
                break;
            case SystemType.ChrageActivve:
                OnIsCanOpenChage();
                break;
            case SystemType.Vip:
                OnVipHasNewGiftChanged();
                break;
            case SystemType.LimitTimeChallenge:
                UpdateLimitTimeChallengeInform();
                break; 
            case SystemType.Develop:
                if(developType == DevelopType.Default)
                {
                    UpdateDevelopmentInform();
                }
                else if(developType == DevelopType.DeathPower)
                {
                    OnDeathPowerCanUpgradeStateChanged();
                }
                else if (developType == DevelopType.SoulResonance)
                {
                    OnCanUpgradeSoulResonanceChanged();
                }
                else if (developType == DevelopType.SoulPress)
                {
                    OnSoulPressCanUpgradeStateChanged();
                }
                else if (developType == DevelopType.SoulSkeleton)
                {
                    OnCanUpGradeSoulSkeletonChanged();
                }
                else
                {
                    // A develop type without a branch hides the icon instead of leaving it
                    // unchanged.
                    IsShowInform = false;
                }
                break;
            case SystemType.Ranking:
                OnHasRankAwardPointChanged();
                break;
            case SystemType.PuyuanShop:
                OnPuyuanShopInfoChanged();
                break;
            case SystemType.VipWelfare:
                OnVipWelfareCanGetRewardStateChanged();
                break;
            case SystemType.Camp:
                // Values above HongBao go to the special-camp check, which relies on the declared
                // order of CampEntranceType. The HongBao value itself is checked against
                // HongBaoMgr, and the remaining values against CampMgr.
                if (campEntranceType == CampEntranceType.HongBao)
                {
                    OnHongBaoStateChage();
                }
                else if (campEntranceType > CampEntranceType.HongBao)
                {
                    OnCampCanGetRewardStateChangedExtend(campEntranceType);
                }
                else
                {
                    OnCampCanGetRewardStateChanged(campEntranceType);
                }
                break;
            case SystemType.Retrieve:
                OnCanRetrieve();
                break;
            case SystemType.Crush:
                OnCrushStepOrSorceChange();
                break;
            case SystemType.Trial:
                OnTrialChaAndTimesChanged();
                break;
            case SystemType.TrialShop:
                OnTrialShopCanBuyChanged();
                break;
            case SystemType.ExplorationMission:
                OnExplorationMissionStateChanged();
                break;
            case SystemType.RoleSchema:
                OnRoleSchemaHaveNewSchema();
                break;
            case SystemType.Meridians:
                OnMeridiansChange();
                break;
            case SystemType.ActivityInstance:
                OnActivityInstanceChange();
                break;
            case SystemType.DailyMission:
                OnUpdateDailyMissionTransform();
                break;
            case SystemType.Friendship:
                OnFriendshipChange();
                break;
            case SystemType.OnLineActivity:
                OnLineActivityChange();
                break;
            case SystemType.LevelChapter:
                OnStarRewardChange();
                break;
            case SystemType.Stamina:
                OnStaminaChange();
                break;
            case SystemType.GameSetting:
                OnIMDidReceiveNotification();
                break;
            default:
                // Systems with no case here, such as Default, always hide the icon.
                IsShowInform = false;
            break;
        }
    }

    /// <summary>
    /// Like most handlers below, it returns while the object is inactive; OnEnable later recomputes
    /// the skipped state through UpdateInform.
    /// </summary>
    void OnNewMailStateChanged()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.MailMgr.HasNewMail;
    }

    void OnUpdateSignInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        // Inverted flag: the icon shows while today's sign-in has not been done and hides once it
        // has.
        IsShowInform = !GameManager.Instance.Sign.IsSignedToday;
    }

    void OnUpdateLotteryInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.Lottery.IsCanFreeLottery;
    }

    void OnUpdateDailyTaskInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.DailyMgr.HasFinishedDailyMissions;
    }
            
    /// <summary>
    /// Forwards to UpdateCookInform so the shown flag depends on cookType, not on which cook event
    /// fired.
    /// </summary>
    void OnUpdateCookSpecialInform()
    {
        UpdateCookInform();
    }

    void OnEatFoodTimesChange()
    {
        UpdateCookInform();
    }

    /// <summary>
    /// Picks the flag by cookType. A cookType with neither branch leaves the icon unchanged.
    /// </summary>
    void UpdateCookInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        if(cookType == CookType.Default)
        {
            IsShowInform = GameManager.Instance.CookMgr.IsCanEatFood;
        }
        else if(cookType == CookType.Special)
        {
            IsShowInform = GameManager.Instance.CookMgr.IsSpecialCanEat;
        }
    }

    void OnUpdateAchievementInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.AchievementMgr.HasCanFinishedAchievement;
    }

    void OnUpdateChatInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
    }
            
    void OnSpecialTrainingCanTrainingChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.SpecialTrainingMgr.HasCanTrainingCharacter;
    }

    void OnCanUseGrowthCardChanged()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.GrowthCardMgr.IsCanUseGrowthCard;
    }

    void OnCanUpGradeSoulSkeletonChanged()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.SoulSkeletonMgr.CanUpgrade;
    }
   
    void OnIsCanOpenChage()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.chrageActiveMgr.IsOpen;
    }

    void OnPuyuanShopInfoChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.Shop.IsPuyuanShopInfoChanged;
    }
    
    /// <summary>
    /// The interaction type is ignored; the whole default girl notice is recomputed.
    /// </summary>
    void OnGirlMeetInteracCondition(GirlMgr.InteractType type)
    {
        UpdateGirlDefaultInform();
    }

    /// <summary>
    /// Both girl sub-types subscribe to this event, so it dispatches on girlType to the matching
    /// recompute.
    /// </summary>
    void OnNewFashionChangedEvent()
    {
        if(girlType == GirlType.Default)
        {
            UpdateGirlDefaultInform();
        }
        else if(girlType == GirlType.Fashion)
        {
            UpdateGirlFashionInfom();
        }
    }

    void OnGirlSelectChange()
    {
        UpdateGirlFashionInfom();
    }

    /// <summary>
    /// Reads the manager's selected girl, not _characterId, so it follows GirlMgr's selection and
    /// is refreshed by the selection-change event.
    /// </summary>
    void UpdateGirlFashionInfom()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        GirlMgr girlMgr = GameManager.Instance.GirlMgr;
        IsShowInform = girlMgr.IsGirlCanActivateFashion(girlMgr.SelectGirlId);
    }

    /// <summary>
    /// With _characterId 0 the icon reflects every girl through the manager's aggregate flags. With
    /// an id set through GirlId, for example 3, it shows only when girl 3 can interact or can
    /// activate a fashion.
    /// </summary>
    void UpdateGirlDefaultInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        GirlMgr girlMgr = GameManager.Instance.GirlMgr;
        if(_characterId == 0)
        {
            IsShowInform = girlMgr.HasCanInteractGirl || girlMgr.HasNewFashion;
        }
        else
        {
            IsShowInform = girlMgr.IsCanInteract(_characterId) || girlMgr.IsGirlCanActivateFashion(_characterId);
        }
    }

    /// <summary>
    /// This handler and the similar wrappers below ignore what changed and recompute the whole
    /// challenge result. With ChallengeType.Default the icon is an OR across modes, so one mode's
    /// news clearing must not hide the icon while another mode still has something pending.
    /// </summary>
    void OnArenaDefendNew()
    {
        UpdateChallengeInform();
    }

    void OnArenaCanStartChanged()
    {
        UpdateChallengeInform();
    }

    void OnButterflyDefendNew()
    {
        UpdateChallengeInform();
    }

    void OnButterflyCanStartChanged()
    {
        UpdateChallengeInform();
    }

    void OnDiscoveryNewReward()
    {
        UpdateChallengeInform();
    }

    void OnCanDiscoveryStatusChanged()
    {
        UpdateChallengeInform();
    }

    void OnCanGetLimitArenaReward()
    {
        UpdateChallengeInform();
    }

    /// <summary>
    /// The bool argument is ignored; the reward state is read again inside UpdateChallengeInform.
    /// </summary>
    void OnCanGetAccumulatedRewardStateChanged(bool canGetReward)
    {
        UpdateChallengeInform();
    }

    void OnCanStartUnlimitChallengeStateChanged()
    {
        UpdateChallengeInform();
    }

    void OnHasLeftFightTimesStateChanged()
    {
        UpdateChallengeInform();
    }

    /// <summary>
    /// Selects the check by challengeType. A value with no branch leaves the icon unchanged. Every
    /// branch reads GameManager.Instance at call time, so the result always reflects the managers'
    /// current state, not event arguments.
    /// </summary>
    void UpdateChallengeInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        GameManager gameManager = GameManager.Instance;
        if (challengeType == ChallengeType.Default)
        {
            // The || chain stops at the first true term, so managers later in the chain are not
            // queried once an earlier one reports something pending. _characterId is passed to
            // UnlimitMgr, so the Unlimit term depends on the last id set through one of the id
            // setters.
            IsShowInform = gameManager.ButterflyMgr.HasNewDefendInfo 
                || gameManager.DiscoveryMgr.HasNewReward || gameManager.DiscoveryMgr.CanDiscovery 
                    || gameManager.ArenaMgr.HasNewDefendInfo || gameManager.LimitArenaMgr.HasWinTimesReward 
                        || gameManager.MemoryRoadMgr.CanGetAccumulatedReward
                            || gameManager.UnlimitMgr.CanStartChallenge(_characterId)
                                || gameManager.AdvanceTrialMgr.HasLeftFightTimes || gameManager.FunAskMgr.CanAnswer
                                    || gameManager.EscortMgr.CanEscort;
        }
        else if (challengeType == ChallengeType.Arena)
        {
            IsShowInform = gameManager.ArenaMgr.HasNewDefendInfo;
        }
        else if (challengeType == ChallengeType.Butterfly)
        {
            IsShowInform = gameManager.ButterflyMgr.HasNewDefendInfo;
        }
        else if (challengeType == ChallengeType.Discovery)
        {
            IsShowInform = gameManager.DiscoveryMgr.HasNewReward || gameManager.DiscoveryMgr.CanDiscovery;
        }
        else if (challengeType == ChallengeType.ArenaDefendInfo)
        {
            IsShowInform = gameManager.ArenaMgr.HasNewDefendInfo;
        }
        else if (challengeType == ChallengeType.ButterflyDefendInfo)
        {
            IsShowInform = gameManager.ButterflyMgr.HasNewDefendInfo;
        }
        else if (challengeType == ChallengeType.LimitArena)
        {
            IsShowInform = gameManager.LimitArenaMgr.HasWinTimesReward;
        }
        else if (challengeType == ChallengeType.MemoryRoad)
        {
            IsShowInform = gameManager.MemoryRoadMgr.CanGetAccumulatedReward;
        }
        else if (challengeType == ChallengeType.Unlimit)
        {
            // The id comes from the shared _characterId; it is 0 until one of the id setters
            // writes a different value.
            IsShowInform = gameManager.UnlimitMgr.CanStartChallenge(_characterId);
        }
        else if (challengeType == ChallengeType.AdvanceTrial)
        {
            IsShowInform = gameManager.AdvanceTrialMgr.HasLeftFightTimes;
        }
        else if (challengeType == ChallengeType.FunAsk)
        {
            IsShowInform = gameManager.FunAskMgr.CanAnswer;
        }
        else if (challengeType == ChallengeType.Escort)
        {
            IsShowInform = gameManager.EscortMgr.CanEscort;
        }
        else if (challengeType == ChallengeType.WorldBoss)
        {
            IsShowInform = gameManager.WorlBossMgr.CanEnterPop;
        }
              
    }

    void OnHasGangStateChanged()
    {
        UpdateGangInform();
    }

    /// <summary>
    /// This and the wrappers below recompute the whole gang result for the configured gangType,
    /// because Default and GangFunction OR several flags together.
    /// </summary>
    void OnHasBeWorshipReward()
    {
        UpdateGangInform();
    }

    void OnGangApplyerListChange()
    {
        UpdateGangInform();
    }

    void OnGangSupportIncomeMax()
    {
        UpdateGangInform();
    }

    /// <summary>
    /// The bool argument is ignored; support state is read again from GangMgr.
    /// </summary>
    void OnGangCanSupportStateChanged(bool enabled)
    {
        UpdateGangInform();
    }

    void OnCanStartActiviyChanged()
    {
        UpdateGangInform();
    }

    void OnCanOpenActivityChange()
    {
        UpdateGangInform();
    }

    void OnCanGetGangBagChange()
    {
        UpdateGangInform();
    }

    void OnCanGetGangBagHealthChange()
    {
        UpdateGangInform();
    }

    void OnBuildUpgradeNoticeChange()
    {
        UpdateGangInform();
    }

    void OnGangBuildRewardChange()
    {
        UpdateGangInform();
    }

    void OnCanApplyOrFightStateChanged()
    {
        UpdateGangInform();
    }

    void OnGangNoticeChange()
    {
        UpdateGangInform();
    }

    void OnWishHit()
    {
        UpdateGangInform();
    }

    /// <summary>
    /// Picks the combination of gang flags by gangType. A gangType with no branch leaves the icon
    /// unchanged. The flags come from GangMgr and its sub-managers and from separate managers on
    /// GameManager.
    /// </summary>
    void UpdateGangInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        GameManager gameManager = GameManager.Instance;
        GangManager gangMgr = GameManager.Instance.GangMgr;
        if(gangType == GangType.Default)
        {
            // Default also reads the gang battle, gang notice and wish flags, so the general gang
            // icon covers every area that has its own sub-type.
            IsShowInform = gangMgr.GangApplyerMgr.HasApplyer 
                || gangMgr.HasBeWorshipedReward || gameManager.GangActivityMgr.CanStartActivity 
                    || gameManager.GangActivityMgr.CanOpenActivity || gangMgr.GangBagMgr.CanGetGangBag
                        || gangMgr.GangBagMgr.CanGetGangBagHealth || gameManager.GangBuildMgr.HasBuildNotice
                            || gameManager.GangBattleMgr.CanApplyOrFight || gameManager.GangMgr.HasNewNotice
                                || gameManager.GangWishMgr.HasNotice;
        }
        else if(gangType == GangType.Activity)
        {
            IsShowInform = gameManager.GangActivityMgr.CanStartActivity || gameManager.GangActivityMgr.CanOpenActivity;
        }
        else if(gangType == GangType.Assist)
        {
            // Assist shows when support income is at its maximum or when supporting is currently
            // possible.
            IsShowInform = gangMgr.IsMaxSupportIncome || gangMgr.CanSupport;
        }
        else if(gangType == GangType.DealApply)
        {
            IsShowInform = gangMgr.GangApplyerMgr.HasApplyer;
        }
        else if(gangType == GangType.GangBag)
        {
            IsShowInform = gangMgr.GangBagMgr.CanGetGangBag || gangMgr.GangBagMgr.CanGetGangBagHealth;
        }
        else if(gangType == GangType.GangBagGet)
        {
            IsShowInform = gangMgr.GangBagMgr.CanGetGangBag;
        }
        else if(gangType == GangType.GangBagGetHealth)
        {
            IsShowInform = gangMgr.GangBagMgr.CanGetGangBagHealth;
        }
        else if(gangType == GangType.GangBuild)
        {
            IsShowInform = gameManager.GangBuildMgr.HasBuildNotice;
        }
        else if(gangType == GangType.GangBattle)
        {
            IsShowInform = gameManager.GangBattleMgr.CanApplyOrFight;
        }
        else if(gangType == GangType.GangNotice)
        {
            IsShowInform = gameManager.GangMgr.HasNewNotice;
        }
        else if(gangType == GangType.GangWish)
        {
            IsShowInform = gameManager.GangWishMgr.HasNotice;
        }
        else if(gangType == GangType.GangFunction)
        {
            // GangFunction ORs the activity, bag and build flags, a subset of the Default
            // combination that excludes applicants, worship, battle, notice and wish.
            IsShowInform = gameManager.GangActivityMgr.CanStartActivity 
                || gameManager.GangActivityMgr.CanOpenActivity || gangMgr.GangBagMgr.CanGetGangBag
                    || gangMgr.GangBagMgr.CanGetGangBagHealth || gameManager.GangBuildMgr.HasBuildNotice;
        }
    }
            
    /// <summary>
    /// The list argument is ignored; this and the handlers below recompute the character notice
    /// from the managers.
    /// </summary>
    void OnCanBreachEquipChanged(List<int> list)
    {
        UpdateCharacterInform();
    }

    void OnCanUpgradeEquipChanged(List<int> list)
    {
        UpdateCharacterInform();
    }

    void OnCanUpgradeSoulAbilityChanged()
    {
        UpdateCharacterInform();
    }

    void OnNewFriendShipChange()
    {
        UpdateCharacterInform();
    }
            
    void OnCanUnlockCharactersChanged(List<int> list)
    {
        UpdateCharacterInform ();
    }

    void OnCanStageUpCharacterChanged(List<int> list)
    {
        UpdateCharacterInform();
    }

    void OnCurCharacterChanged(int characterId)
    {
        UpdateCharacterInform();
    }

    void OnCanExceedGrowthCharacterListChanged()
    {
        UpdateCharacterInform();
    }

    void OnCanTrainingChanged()
    {
        UpdateCharacterInform();
    }
            
    /// <summary>
    /// Dispatches on characterExtraType: current character, every character except the current one,
    /// the id set through CharacterId, or, for any other value, every character.
    /// </summary>
    void UpdateCharacterInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        if(characterExtraType == CharacterCombinationType.CurCharacter)
        {
            IsShowInform = CurCharacterHasNewInfo();
        }
        else if(characterExtraType == CharacterCombinationType.AnyCharacterExceptCurCharacter)
        {
             IsShowInform = AnyCharacterExceptCurCharacterHasNewInfo();
        }
        else if(characterExtraType == CharacterCombinationType.SelfCharacter)
        {
            IsShowInform = SelfCharacterHasNewInfo();
        }
        else
        {
            IsShowInform = AnyCharacterHasNewInfo();
        }
    }

    /// <summary>
    /// Each term pairs a trigger with a per-character query. When a trigger is false, short-circuit
    /// &amp;&amp; skips that manager call, so only the flagged categories are checked for
    /// MainPlayer.CurCharacter.
    /// </summary>
    bool CurCharacterHasNewInfo()
    {
        bool isShowInform = false;
        GameManager gameManag = GameManager.Instance;
        int curCharacterId = gameManag.MainPlayer.CurCharacter;
        isShowInform = (UnLockTrigger && gameManag.MainPlayer.IsCharacterCanUnlock(curCharacterId))
            || (StageUpTrigger && gameManag.MainPlayer.IsCharacterCanStageUp(curCharacterId))
                || (EquipBreachTrigger && gameManag.Equipment.IsCharacterCanBreachEquip(curCharacterId))
                    || (EquipUpgradeTrigger && gameManag.Equipment.IsCharacterCanUpgradeEquip(curCharacterId))
                        || (SoulAbilityTrigger && gameManag.SoulAbilityMgr.IsCharacterHasCanUpgradeSoulAbility(curCharacterId))
                            || (NewFriendShipTrigger && gameManag.MainPlayer.IsCharacterHasNewFriendShip(curCharacterId))
                                || (SpecialTrainingTrigger && gameManag.SpecialTrainingMgr.IsCharcterCanTraining(curCharacterId))
                                    || (CanExceedGrowthTrigger && gameManag.ExceedGrowthMgr.IsInCanExccedGrowthList(curCharacterId)) ;
        return isShowInform;
    }

    /// <summary>
    /// Same trigger pairing as above, but each manager is asked about characters other than the
    /// current one, whose id is passed in.
    /// </summary>
    bool AnyCharacterExceptCurCharacterHasNewInfo()
    {
        bool isShowInform = false;
        GameManager gameManag = GameManager.Instance;
        int curCharacterId = gameManag.MainPlayer.CurCharacter;
        isShowInform = (UnLockTrigger && gameManag.MainPlayer.IsOtherCharacterCanUnlock(curCharacterId))
            || (StageUpTrigger && gameManag.MainPlayer.IsOtherCharacterCanStageUp(curCharacterId))
                || (EquipBreachTrigger && gameManag.Equipment.IsOtherCharacterCanBreachEquip(curCharacterId))
                    || (EquipUpgradeTrigger && gameManag.Equipment.IsOtherCharacterCanUpgradeEquip(curCharacterId))
                        || (SoulAbilityTrigger && gameManag.SoulAbilityMgr.IsOtherCharacterCanUpgradeSoulAbility(curCharacterId))
                            || (NewFriendShipTrigger && gameManag.MainPlayer.IsOtherCharHasNewFriendShip(curCharacterId))
                                || (SpecialTrainingTrigger && gameManag.SpecialTrainingMgr.IsOtherCharacterCanTraining(curCharacterId))
                                    || (CanExceedGrowthTrigger && gameManag.ExceedGrowthMgr.IsOtherCharacterCanExccedGrowth(curCharacterId));
        return isShowInform;
    }

    /// <summary>
    /// The result depends on which panel UIManager reports open. In CharacterPanel every category
    /// except training is checked for _characterId. In SpecialTrainingPanel only training is
    /// checked, and with neither panel open the result is false. Panel state is read only when an
    /// update runs, not when a panel opens.
    /// </summary>
    bool SelfCharacterHasNewInfo()
    {
        bool isShowInform = false;
        GameManager gameManag = GameManager.Instance;
        UIManager uiManager = UIManager.Instance;
        // CharacterPanel is tested first, so if both panels report open the character-panel checks
        // are used.
        if (uiManager.IsPanelOpend(PanelType.CharacterPanel))
        {
            isShowInform = (UnLockTrigger && gameManag.MainPlayer.IsCharacterCanUnlock(_characterId))
                || (StageUpTrigger && gameManag.MainPlayer.IsCharacterCanStageUp(_characterId))
                    || (EquipBreachTrigger && gameManag.Equipment.IsCharacterCanBreachEquip(_characterId))
                        || (EquipUpgradeTrigger && gameManag.Equipment.IsCharacterCanUpgradeEquip(_characterId))
                            || (SoulAbilityTrigger && gameManag.SoulAbilityMgr.IsCharacterHasCanUpgradeSoulAbility(_characterId))
                                || (NewFriendShipTrigger && gameManag.MainPlayer.IsCharacterHasNewFriendShip(_characterId))
                                    || (CanExceedGrowthTrigger && gameManag.ExceedGrowthMgr.IsInCanExccedGrowthList(_characterId));
        }
        else if (uiManager.IsPanelOpend(PanelType.SpecialTrainingPanel))
        {
            isShowInform = SpecialTrainingTrigger && gameManag.SpecialTrainingMgr.IsCharcterCanTraining(_characterId);
        }
        else
        {
            isShowInform = false;
        }

        return isShowInform;
    }

    /// <summary>
    /// Uses each manager's list of qualifying characters: a category counts when its trigger is on
    /// and its list is non-empty. If every list is empty, or every trigger is off, the result is
    /// false.
    /// </summary>
    bool AnyCharacterHasNewInfo()
    {
        GameManager gameManag = GameManager.Instance;
        bool isShowInform = false;
        isShowInform = (UnLockTrigger && gameManag.MainPlayer.CanUnlockCharacterList.Count > 0) 
            || (StageUpTrigger && gameManag.MainPlayer.CanStageUpCharacterList.Count > 0) 
                || (EquipBreachTrigger && gameManag.Equipment.CanBreachList.Count > 0) 
                    || (EquipUpgradeTrigger && gameManag.Equipment.CanUpgradeList.Count > 0) 
                        || (SoulAbilityTrigger && gameManag.SoulAbilityMgr.CanUpgradeSoulAbilityList.Count > 0) 
                            || (NewFriendShipTrigger && gameManag.MainPlayer.NewFriendShipList.Count > 0) 
                                || (SpecialTrainingTrigger && gameManag.SpecialTrainingMgr.CurCanTrainingList.Count > 0) 
                                    || (CanExceedGrowthTrigger && gameManag.ExceedGrowthMgr.CanExceedGrowthCharacters.Count > 0);
        return isShowInform;
    }

    /// <summary>
    /// Tests the CanUnLock bit of characterType; with characterType 5 (CanStageUp | CanUnLock), 5
    /// &amp; 4 = 4, so this is true.
    /// </summary>
    bool UnLockTrigger
    {
        get 
        { 
            return (characterType & CharacterInfoType.CanUnLock) != 0;
        }
    }

    bool StageUpTrigger
    {
        get 
        {
            return (characterType & CharacterInfoType.CanStageUp) != 0;
        }
    }

    /// <summary>
    /// Requires the equipment strengthen system to be open as well as the flag, so breach notices
    /// stay off until it opens, whatever characterType holds.
    /// </summary>
    bool EquipBreachTrigger
    {
        get
        {
            bool isStrengthenOpen = GameManager.Instance.Equipment.IsStrengthenOpen;
            return isStrengthenOpen && (characterType & CharacterInfoType.CanEquipBreach) != 0;
        }
    }

    /// <summary>
    /// Same gate as EquipBreachTrigger: IsStrengthenOpen and the CanEquipUpgrade bit must both
    /// hold.
    /// </summary>
    bool EquipUpgradeTrigger
    {
        get 
        {
            bool isStrengthenOpen = GameManager.Instance.Equipment.IsStrengthenOpen;
            return isStrengthenOpen && (characterType & CharacterInfoType.CanEquipUpgrade) != 0;
        }
    }

    /// <summary>
    /// Soul-ability notices need both the system being open and the CanUpgradeSoulAbility bit.
    /// </summary>
    bool SoulAbilityTrigger
    {
        get
        {
            bool isSoulAbilityOpen = GameManager.Instance.SoulAbilityMgr.IsSoulAbilityOpen;
            return isSoulAbilityOpen && (characterType & CharacterInfoType.CanUpgradeSoulAbility) != 0;
        }
    }

    bool NewFriendShipTrigger
    {
        get 
        {
            return false;
        }
    }

    /// <summary>
    /// Training notices need SpecialTrainingMgr's system to be open and the CanTraining bit.
    /// </summary>
    bool SpecialTrainingTrigger
    {
        get
        {
            bool isTrainingOpen = GameManager.Instance.SpecialTrainingMgr.IsSystemOpen;
            return isTrainingOpen && (characterType & CharacterInfoType.CanTraining) != 0;
        }
    }

    /// <summary>
    /// Public, and unlike the equipment, soul and training triggers it has no system-open gate;
    /// only the CanExceedGrowth bit is tested.
    /// </summary>
    public bool CanExceedGrowthTrigger
    {
        get
        {
            return (characterType & CharacterInfoType.CanExceedGrowth) != 0;
        }
    }

    void OnLoginRewardNotice()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        // -1 means no day is claimable; any other value, such as 3, shows the icon.
        IsShowInform = GameManager.Instance.LoginRewardMgr.CurCanRewardDay != -1;
    }

    /// <summary>
    /// Both camp managers report which entrance type changed. Events for other entrance types
    /// return early, so each icon reacts only to its own entrance.
    /// </summary>
    void OnCampCanGetRewardStateChanged(CampEntranceType entranceType)
    {
        if (!gameObject.activeInHierarchy || entranceType != campEntranceType)
        {
            return;
        }
        IsShowInform = GameManager.Instance.CampMgr.IsCanGetReward(entranceType);
    }

    /// <summary>
    /// Same filter as the CampMgr handler, but it reads CampSpecialMgr. UpdateInform calls it with
    /// campEntranceType itself, so the filter passes there.
    /// </summary>
    void OnCampCanGetRewardStateChangedExtend(CampEntranceType entranceType)
    {
        if (!gameObject.activeInHierarchy || entranceType != campEntranceType)
        {
            return;
        }
        IsShowInform = GameManager.Instance.CampSpecialMgr.IsCanGetReward(entranceType);
    }

    void OnHongBaoStateChage()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.HongBaoMgr.IsCanGetHongbao();
    }

    void OnVipHasNewGiftChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.VipMgr.HasNewGift;
    }

    /// <summary>
    /// The bool is ignored; this and the next two handlers recompute from all three flags, so one
    /// flag going false does not hide the icon while another is still true.
    /// </summary>
    void OnHasTimeOverChallengeStateChanged(bool has)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateLimitTimeChallengeInform();
    }

    void OnHasFinishedChallengeStateChanged(bool has)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateLimitTimeChallengeInform();
    }

    void OnHasNewChallengeStateChanged(bool has)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateLimitTimeChallengeInform();
    }

    /// <summary>
    /// ORs the time-over, finished and new challenge flags. Unlike most update methods it does not
    /// test activeInHierarchy itself; the three event handlers test it before calling.
    /// </summary>
    void UpdateLimitTimeChallengeInform()
    {
        LimitTimeChallengeManager limitTimeChaMgr = GameManager.Instance.LimitTimeChallengeMgr;
        IsShowInform = limitTimeChaMgr.HasTimeOverChallenge 
            || limitTimeChaMgr.HasFinishedChallenge || limitTimeChaMgr.HasNewChallenge;
    }

    /// <summary>
    /// Combined develop result: death power, soul press or soul skeleton can upgrade, or the
    /// soul-resonance list of upgradable entries is non-empty.
    /// </summary>
    void UpdateDevelopmentInform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.DeathPowerMgr.CanUpgradeDeathPower 
            || GameManager.Instance.SoulPressMgr.CanUpgrade 
                || GameManager.Instance.SoulResonanceMgr.CanUpgradeSoulResonanceList.Count > 0
                    || GameManager.Instance.SoulSkeletonMgr.CanUpgrade;
    }

    /// <summary>
    /// Single-system develop check that reads only DeathPowerMgr.
    /// </summary>
    void OnDeathPowerCanUpgradeStateChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.DeathPowerMgr.CanUpgradeDeathPower;
    }

    /// <summary>
    /// Shows when the soul-resonance manager lists at least one upgradable entry; an empty list
    /// hides the icon.
    /// </summary>
    void OnCanUpgradeSoulResonanceChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.SoulResonanceMgr.CanUpgradeSoulResonanceList.Count > 0;
    }

    /// <summary>
    /// Reads only SoulPressMgr.CanUpgrade.
    /// </summary>
    void OnSoulPressCanUpgradeStateChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.SoulPressMgr.CanUpgrade;
    }

    /// <summary>
    /// Shows while the rank manager reports a new award point.
    /// </summary>
    void OnHasRankAwardPointChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.CharacterRankMgr.HasNewRankAwardPoint;
    }

    /// <summary>
    /// Shows while VipWelfareMgr reports a claimable reward.
    /// </summary>
    void OnVipWelfareCanGetRewardStateChanged()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.VipWelfareMgr.CanGetReward;
    }

    /// <summary>
    /// Checks activeInHierarchy before delegating to UpdateChallengeInform, which checks it again
    /// and then picks the branch by challengeType.
    /// </summary>
    void OnCanAnswerStateChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateChallengeInform();
    }

    /// <summary>
    /// Same pattern: a state change from EscortMgr recomputes the whole challenge result for the
    /// configured challengeType.
    /// </summary>
    void OnCanEscortStateChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateChallengeInform();
    }

    /// <summary>
    /// The world-boss event recomputes through UpdateChallengeInform, whose WorldBoss branch reads
    /// CanEnterPop.
    /// </summary>
    void OnWorldBossStateChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateChallengeInform();
    }

    /// <summary>
    /// Reads RetrieveMgr.CanRetrieveEx to decide the icon.
    /// </summary>
    void OnCanRetrieve()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.RetrieveMgr.CanRetrieveEx;
    }

    /// <summary>
    /// Shows while CrushMgr's StepOrSourceBigThanZero flag holds.
    /// </summary>
    void OnCrushStepOrSorceChange()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.CrushMgr.StepOrSourceBigThanZero;
    }

    /// <summary>
    /// Trial and TrialShop both read TrialMgr but through different flags: IsShowIconTip here,
    /// IsShowShopTip for the shop.
    /// </summary>
    void OnTrialChaAndTimesChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.TrialMgr.IsShowIconTip;
    }

    /// <summary>
    /// Shop counterpart of the trial check, fed by TrialMgr's can-buy event.
    /// </summary>
    void OnTrialShopCanBuyChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.TrialMgr.IsShowShopTip;
    }

    /// <summary>
    /// Shows when a reward can be claimed or a mission can be received; both subscribed events land
    /// here.
    /// </summary>
    void OnExplorationMissionStateChanged()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.ExplorationMissionMgr.IsCanGetReward
            || GameManager.Instance.ExplorationMissionMgr.IsCanReviceMission;
    }

    /// <summary>
    /// Shows while RoleSchemaMgr reports a new operation.
    /// </summary>
    void OnRoleSchemaHaveNewSchema()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.RoleSchemaMgr.IsHaveNewOperation;
    }

    /// <summary>
    /// Shows while MeridiansMgr reports that a level-up is possible.
    /// </summary>
    void OnMeridiansChange()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.MeridiansMgr.IsCanUpLevel;
    }

    /// <summary>
    /// Shows while ActivityInstanceMgr reports that a fight is possible.
    /// </summary>
    void OnActivityInstanceChange()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.ActivityInstanceMgr.IsCanFight;
    }

    /// <summary>
    /// Differs from the DailyTask check by also counting a finished box, so it can show when no
    /// mission is finished.
    /// </summary>
    void OnUpdateDailyMissionTransform()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.DailyMgr.HasFinishedDailyMissions
            || GameManager.Instance.DailyMgr.HasFinishedBox;
    }

    /// <summary>
    /// ORs the apply-list, friend-list and recent-message flags, so any one of them keeps the icon
    /// shown.
    /// </summary>
    void OnFriendshipChange()
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.FriendShipMgr.IsShowApplyListHit
            || GameManager.Instance.FriendShipMgr.IsShowFriendListHit
                || GameManager.Instance.FriendShipMgr.IsShowRecentMsgHit;
    }

    /// <summary>
    /// Shows when stamina can be received or today's sign-in is still open; it hides only when
    /// stamina is not claimable and sign-in is done.
    /// </summary>
    void OnLineActivityChange()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.StaminaManager.IsCanReceiveStamina || !GameManager.Instance.Sign.IsSignedToday;
    }

    /// <summary>
    /// Stamina-only counterpart of OnLineActivityChange.
    /// </summary>
    void OnStaminaChange()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.StaminaManager.IsCanReceiveStamina;
    }

    /// <summary>
    /// Shows while GameSettingMgr reports a new message.
    /// </summary>
    void OnIMDidReceiveNotification()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.GameSettingMgr.IsHaveNewMsg;
    }

    /// <summary>
    /// Shows while the mission manager reports an unclaimed chapter reward.
    /// </summary>
    void OnStarRewardChange()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        IsShowInform = GameManager.Instance.Mission.IsHaveChapterReward;
    }
    #endregion
}
