/// <summary>
/// Only None, GangJoinPanel and FightGuideAissistPanel are pinned. Everything else numbers by
/// declaration order, so inserting a member shifts every panel after it.
/// </summary>
public enum PanelType
{
    None = 0,
    #region 欧皇界面
    /// <summary>
    /// Regions do not affect numbering; MillionPanel is 1.
    /// </summary>
    MillionPanel,               // 百万周年祭
    #endregion

    #region 美少女界面

    /// <summary>
    /// A second region with this same title appears further down; region titles do not affect the
    /// values.
    /// </summary>
    GirlsPanel,                 // 美少女公寓
    ShopPanel,                  // 商店
    CookPanel,                  // 做饭
    AchievementPanel,           // 成就

    #endregion

    #region 观音洞界面

    HotSpringPrePanel,          //温泉
    EventMenuPanel,             //活动菜单

    #endregion

    #region 人物界面

    /// <summary>
    /// Values continue implicitly from the previous region.
    /// </summary>
    CharacterPanel,             //人物界面
    CharacterSelectPanel,       //人物选择界面，辅助战使用
    EquipEnhancePanel,          //道具强化面板    
    ItemTipPanel,               //道具提示面板
    MissionCleanRewardPanel,    //副本扫荡奖励面板
    InputMaskPanel,             //输入屏蔽面板

    #endregion

    #region 冒险界面

    /// <summary>
    /// This group numbers on without a break from the panels above it.
    /// </summary>
    BattleMainHudPanel,         //关卡战斗主面板
    MissionPanel,               //主线副本任务面板
    DiscoveryPanel,             //发现界面
    TrainingPanel,              //特训神社
    MainPanel,                  //主界面
    SoulTrialPanel,             //魂之试炼
    DestinyPanel,               //命运系统
    AlertMessage,               //提示面板
    BuyItemPanel,               //购买道具
    ArenaPanel,                 //竞技场
    ButterflyPanel,             //探奇
    ReChargeSoulPanel,          //充值界面
    ViewPlayerInfoPanel,        // 其他玩家信息面板
    PrewarPreviewPanel,         //竞技场战斗预览界面
    ArenaShopPanel,             //竞技场商店
    ArenaRecordPanel,           //竞技场战报
    ArenaRankingPanel,          //竞技场排名界面
    ExchangePanel,              //兑换界面
    LevelPanel,                 //副本列表界面
    RewardPanel,                //奖励界面
    MailPanel,                  //信箱
    SignPanel,                  //签到
    SimpleItemTipsPanel,        //简单道具TIPS
    /// <summary>
    /// The blank lines here do not change the implicit numbering.
    /// </summary>
    LotteryPanel,               //幸运扭蛋界面
    
    SimpleSkillTipsPanel,       //技能TIPS
    AssistSkillPanel,           //辅助战技能面板
    EnergyTipsPanel,            //体力TIPS

    GirlItemTipPanel,           //女孩道具TIPS

    #endregion

    #region 美少女界面

    /// <summary>
    /// Implicit value follows GirlItemTipPanel.
    /// </summary>
    GirlMain,                   //美少女主界面

    #endregion

    #region 下放它的界面

    /// <summary>
    /// These three continue the implicit count after GirlMain.
    /// </summary>
    GirlMeet,                   //美少女相遇
    GirlLink,                   //美少女之间的羁绊
    GirlFashion,                //美少女服饰

    #endregion

    #region C#解耦合界面
    #region 女孩设置面板
    /// <summary>
    /// Nested regions here change nothing about the numbering.
    /// </summary>
    CharacterFriendShip,        //友谊
    CharacterEquipStrengthen,   //装备强化
    CharacterSoulAbility,       //魂师
    CharacterRankup,            //升级
    #endregion
    #endregion

    /// <summary>
    /// ForceGuidePanel carries no comment but is numbered like the others.
    /// </summary>
    ForceGuidePanel,
    LevelUpPanel,               //升级界面 
    SoulClassPanel,             //魂师升阶    
    WakeTipsPanel,              //唤醒提示面板
    GuideArrowPanel,            //引导箭头面板
    BubblePanel,                //冒泡提示
    FightGuidePanel,            //战斗操作引导
    SettlementPanel,            //战后结算
    LotteryRewardPanel,         //抽卡奖励面板
    GuideBlock,                 //导引遮挡面板
    BagPanel,                   //背包面板
    DailyTaskPanel,             //每日任务
	SkillPreviewPanel,			//技能预览
    GuideSkillPanel,            //引导的释放技能
    GuidePromptPanel,           //操作引导的提示面板
    LoginRewardPanel,           //登录 - 每日登录奖励 // 登录 - 普通奖励
    ServerAnnouncePanel,		//登录 - 公告面板
    LimitArenaPanel,            //限时竞技场面板
    ChatPanel,                  //聊天界面
    SoulTrialShopPanel,		    //试炼商店
    HelpPanel,                  //帮助界面
    FightPausePanel,            //战斗暂停界面
    AssistCharacterPanel,       //辅助战面板
    LoadingResourcePanel,     // 专用场景加载进度界面
    SingleBattlePanel,          //单挑战斗界面
    MulitipleBattlePanel,       //多人战斗界面
    SettlementOptionPanel,      //结算选项面板
    DeathPowerPanel,            //死神战界面
    BuffTipsPanel,              //战斗Buff界面
    CharacterSupportSkillPanel, //女孩支援技能面板
    PassiveSkillTips,           //被动技能提示界面
    CharacterShowPanel,         //女孩立绘界面
    BagItemTipsPanel,           //背包道具tips
    SellItemPanel,              //出售道具面板
    SpecialTrainingPanel,		//特训神社
    FightQuitPanel,             //战斗放弃界面
    LockMsgPanel,               //锁定面板
    LimitArenaRewardPreviewPanel,     //竞技场排名奖励预览面板
    StageUpAttributePanel,      //女孩升阶属性密板
    LevelFinishConditionPanel,  //关卡完成条件信息面板
    CharacterDataPanel,         //女孩立绘更多信息面板
    GameSettingPanel,           //游戏设置榜面板
    ActivityPanel,              //活动界面
    VipPanel,                   //VIP界面
    StrategyPanel,              // 回忆攻略
    WarningPanel,               // 警告
    RechargeConfirmPanel,       //充值确认面板
    RankingPanel,               //排行版界面
    GrowthCardPanel,            //资质卡
    GrowthCardConfirmPanel,     //资质卡购买确认面板
    DamageStatisticsPanel,      //伤害输出界面
    LimitTimeChallengePanel,    //限时挑战面板
    MemoryRoadPanel,            // 回忆之路
    ReactorPanel,               //反应炉
    SharePanel,                 //猫大人的转发界面
    SoulResonancePanel,         //魂之共振
    SoulResonanceSelectPanel,   //魂之共振角色选择面板
    SoulResonanceComparePanel,  //魂之共振对比面板
    UnlimitPanel,               //无限模式
    CharacterShowingPanel,      //卡池展示
    RankingShopPanel,           //排行版商店
	VipWelfarePanel,            //VIP特权面板
    /// <summary>
    /// New panels before the gang region must still stay below 500, or their numbers would collide
    /// with the pinned gang block.
    /// </summary>
    SpecialItemTipsPanel,       //特殊道具提示面板，比如体力，特训神社需要用
    #region 公会战
    /// <summary>
    /// The gang battle panels sit below 500 and are separate from the pinned gang block.
    /// </summary>
    GangBattleApplyPanel,       //公会战ui1
    GangBattleApplyedInfoPanel, //公会战ui2
    GangBattleInfoPanel,        //公会战信息面版
    GangBattleFightingPanel,    //公会战flash
    GangBattlePreparePanel,     //公会战time down
    #endregion

    #region  巅峰竞技场
    /// <summary>
    /// Implicit values continue here as well.
    /// </summary>
    TopArenaPanel,              //巅峰
    TopArenaRankPanel,          //巅峰排行榜
    TopArenaRecordsPanel,       //巅峰战报主界面
    TopArenaRecordDetailPanel,  //巅峰战报详情主界面
    TopArenaGrandingRewardPanel,    //巅峰竞技场的段位奖励
    #endregion
    /// <summary>
    /// New non-gang panels in this run shift only the members up to CharacterAvataPanel.
    /// </summary>
    MillionRewardInfoPanel, //百万大奖的奖励预览
    ExceedGrowthUpPanel,        //资质超升特殊物品使用面板
	RechargeBingoPanel,     //充值转盘
	AdvanceTrialPanel,		//进阶试炼
	SpecialShopPanel,		//限时商店
	CharacterDetailPanel,	//角色信息面板
	FriendsRelationshipPanel,	//交友关系面板
	CampPanel,					//阵营面板、arena
	MonthCardTipsPanel,			//月卡信息面板
    TotalRewardTipsPanel,       //全服解锁奖励
	CharSelectCharacterPanel,	//角色见面界面
	SoulPressPanel,             //灵魂镇压 
	FunAskPanel,				//网页界面
    MobilePhonePanel,			//大大手机
    EscortPanel,                //护送界面
    RetrievePanel,              //找回界面
    ResourceUpdatePanel,        //资源更新进度条界面
    WorldBossPrePanel,          //世界boss战前准备界面
    WorldBossShopPanel,         //世界boss商店界面
    WorldBossSyncPlayerPanel,   //世界boss从玩家下载数据界面
    BattleMainHudWorldBossPanel,//世界boss战斗主界面
    SoulSkeletonPanel,          //魂骨系统
    SkeletonSkillPanel,			//魂骨系统技能显示
    RechargeRankPanel,          //充值排行
    CrushPanel,                 //击破
    WarriorsPanel,			  //勇者幻想
    WarriorsRankPanel,		  //勇者幻想排行榜
    WarriorsRecordsPanel,	  //勇者幻想的战报
    WarriorsRecordDetailPanel,	//勇者幻想战报详情
    WarriorsGrandingRewardPanel,  //勇者幻想的段位奖励预览面板
    WarriorsRewardPanel,          //勇者幻想结算
    WarriorsTipsPanel,          //勇者幻想提示面板
	WarriorsSuperStarPanel,     //勇者幻想每日称号奖励
	LimitChargePanel,           //限时充值面板
	RechargeDaysGoldPanel,		//累计充值活动
	StaticBloodPanel,           //静血页
	TrialPanel,              //新试炼面板
	TrialShopPanel,            //新试炼商店
	TrialMainHudPanel,                    //新试炼主界面
	TrialSettlemenPanel,                  //新试炼结算界面
	HongBaoPanel,               //公会红包面板
    CampSpecilPanel,            //特殊阵营面板
    ChrageActivePanel,          //充值有礼
    ExplorationMisstionPanel,   //境界副本界面
    RoleSchemaPanel,            //角色培养方案
    MeridiansPanel,            //角色经脉
    ActivityInstancePanel,      //活动副本主界面
    DailyMissionPanel,            //每日任务面板
	FriendshipPanel,//友情点
    OnlineActivityPanel,        //线上活动页面
    LevelChapterPanel,          //章节界面面板
	/// <summary>
	/// Last implicit panel before the jump to 500; the number of members above must stay under 500.
	/// </summary>
	CharacterAvataPanel,		//人物头像

    #region 公会
    /// <summary>
    /// Pinned at 500, so the gang panels keep their numbers however many panels are added above.
    /// </summary>
    GangJoinPanel = 500,           //加入公会面板
    GangDetailPanel,            //公会详细面板
    CreateGangPanel,            //创建公会面板
    CaptainSettingPanel,        //公会管理面板
    GangApplyListPanel,         //公会入会申请列表面板
    GangLogPanel,               //公会日志面板
    GangActivityPanel,          //公会活动面板
    GangAssistPanel,            //公会助阵面板
    GangMemberDetailPanel,      //公会成员详情
    ChangeFlagPanel,            //设置旗帜面板
    GangWorshipRewardPanel,     //膜拜面板菜单
    GangBagPanel,               //公会红包面板

	/// <summary>
	/// Numbering continues across the blank line from GangBagPanel at 511, so GangPanel is 512.
	/// </summary>
	GangPanel,					//公会主面板
    GangShopPanel,              //公会商店
    GangMissionPanel,           //公会任务
    GangListBrowsePanel,        //公会列表浏览面板
    JoinGangSearchPanel,        //加入公会搜索面板
    GangNamePanel,              //公会名面板
    GangLevelPanel,             //公会等级面板
    GangBuildPanel,             //公会建筑面板
    GangSettingPanel,           //公会设置面板
    GangWishPanel,              //公会许愿列表面板
    GangWishPublishPanel,       //公会发布许愿面板
    #endregion


	#region 指引
	
	/// <summary>
	/// Pinned at 1000, which keeps the guide panels apart from the gang block.
	/// </summary>
	FightGuideAissistPanel=1000,//第二次战斗指引
	/// <summary>
	/// 1001 by implicit increment, as its own comment notes.
	/// </summary>
	FightGestureGuidePanel,     // 1001 战斗界面滑动指引
	#endregion
	Invalid = None,
	NONE = None,
}
