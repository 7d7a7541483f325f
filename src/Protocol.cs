/*
 * Builds two lookup tables by reflection, once per instance, over the assembly that defines
 * Message. One maps a frame id to a message class; the other maps a message class to the event
 * field named On plus that class's short name. Only the constructor writes either table, so
 * CreateMessage and Dispatch only read them. The two are separate steps: CreateMessage yields an
 * empty object of the class registered for an id, and Dispatch forwards a message to the event of
 * its exact class. A class without a matching field still gets an id entry, and a field whose name
 * matches no class is never read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The message hub of the game-server connection (UnityNetWork.Protocol): one MessageEvent per
/// server message, named On + the message class (handlers attach with += and receive the message
/// on the main thread), and the id table that turns a frame's id into a new message of its class.
/// The table is built from the Message classes of the game's assembly, so a message class that is
/// added is known without touching this file; its event must be added below.
/// </summary>
public class Protocol
{
    /// <summary>
    /// The constructor finds each field by name, so the name must be exactly On followed by the
    /// message class's short name, the field must stay public, and its value must be a
    /// MessageEvent. Any mismatch leaves the class creatable through CreateMessage, but Dispatch
    /// returns false for it. The object held here is captured once at construction, so assigning a
    /// new MessageEvent to a field afterwards cuts it off: Dispatch keeps using the original
    /// object.
    /// </summary>
    public MessageEvent OnResAcceptExplorationMissionsMessage = new MessageEvent();
    public MessageEvent OnResAchievementInfoMessage = new MessageEvent();
    public MessageEvent OnResAchievementInfosMessage = new MessageEvent();
    public MessageEvent OnResAchievementRewardMessage = new MessageEvent();
    public MessageEvent OnResActiveDailyMissionMessage = new MessageEvent();
    public MessageEvent OnResActivityInstanceChallengeEndMessage = new MessageEvent();
    public MessageEvent OnResActivityInstanceChallengeFinishMessage = new MessageEvent();
    public MessageEvent OnResActivityInstanceChallengeMessage = new MessageEvent();
    public MessageEvent OnResActivityInstanceListMessage = new MessageEvent();
    public MessageEvent OnResAddAllFriendsMessage = new MessageEvent();
    public MessageEvent OnResAddArenaDefendInfoMessage = new MessageEvent();
    public MessageEvent OnResAddButterflyRobRecordMessage = new MessageEvent();
    public MessageEvent OnResAddGangApplyMessage = new MessageEvent();
    public MessageEvent OnResAddRelationshipPlayerMessage = new MessageEvent();
    public MessageEvent OnResAdvanceTrialInfoMessage = new MessageEvent();
    public MessageEvent OnResAdvanceTrialRankInfosMessage = new MessageEvent();
    public MessageEvent OnResAdvanceTrialTimesMessage = new MessageEvent();
    public MessageEvent OnResAllEquipLevelUpMessage = new MessageEvent();
    public MessageEvent OnResAllLevelRecordMessage = new MessageEvent();
    public MessageEvent OnResAllMailInfoMessage = new MessageEvent();
    public MessageEvent OnResAllSoulAbilityUpgradeMessage = new MessageEvent();
    public MessageEvent OnResAnnouncementIMMessage = new MessageEvent();
    public MessageEvent OnResAnswerChoseStateMessage = new MessageEvent();
    public MessageEvent OnResAnswerInfoMessage = new MessageEvent();
    public MessageEvent OnResApplyAddRelationshipPlayerResultMessage = new MessageEvent();
    public MessageEvent OnResArenaCountdownMessage = new MessageEvent();
    public MessageEvent OnResArenaDefendInfoMessage = new MessageEvent();
    public MessageEvent OnResArenaFighterListMessage = new MessageEvent();
    public MessageEvent OnResArenaOpponentInfoMessage = new MessageEvent();
    public MessageEvent OnResArenaRankingInfoMessage = new MessageEvent();
    public MessageEvent OnResArenaRankingUpdateMessage = new MessageEvent();
    public MessageEvent OnResArenaTotalWinCountMessage = new MessageEvent();
    public MessageEvent OnResAuditStateMessage = new MessageEvent();
    public MessageEvent OnResBatchDeleteMailMessage = new MessageEvent();
    public MessageEvent OnResBeginDiscoveryMessage = new MessageEvent();
    public MessageEvent OnResBeginSpecialTrainingMessage = new MessageEvent();
    public MessageEvent OnResBuffInfoMessage = new MessageEvent();
    public MessageEvent OnResBuffStartMessage = new MessageEvent();
    public MessageEvent OnResBuffStopMessage = new MessageEvent();
    public MessageEvent OnResButterflyFightNowMessage = new MessageEvent();
    public MessageEvent OnResButterflyFighterListMessage = new MessageEvent();
    public MessageEvent OnResButterflyInfoMessage = new MessageEvent();
    public MessageEvent OnResButterflyOpponentInfoMessage = new MessageEvent();
    public MessageEvent OnResButterflyProtectTimeMessage = new MessageEvent();
    public MessageEvent OnResButterflyRobRecordMessage = new MessageEvent();
    public MessageEvent OnResBuyHealthResultMessage = new MessageEvent();
    public MessageEvent OnResBuyMemoryRoadTimesMessage = new MessageEvent();
    public MessageEvent OnResBuySoulItemMessage = new MessageEvent();
    public MessageEvent OnResBuySpecialShopItemMessage = new MessageEvent();
    public MessageEvent OnResBuyTimesResultMessage = new MessageEvent();
    public MessageEvent OnResCampInfosExtendMessage = new MessageEvent();
    public MessageEvent OnResCampInfosMessage = new MessageEvent();
    public MessageEvent OnResCampRankMessage = new MessageEvent();
    public MessageEvent OnResCampRewardResultExtendMessage = new MessageEvent();
    public MessageEvent OnResCampUpdateExtendMessage = new MessageEvent();
    public MessageEvent OnResCampUpdateMessage = new MessageEvent();
    public MessageEvent OnResChangeFightCharacterMessage = new MessageEvent();
    public MessageEvent OnResChangeGangNameMessage = new MessageEvent();
    public MessageEvent OnResChangePlayerNameMessage = new MessageEvent();
    public MessageEvent OnResCharacterFightingRankDataMessage = new MessageEvent();
    public MessageEvent OnResCharacterInfoMessage = new MessageEvent();
    public MessageEvent OnResCharacterRankingDataMessage = new MessageEvent();
    public MessageEvent OnResCharacterSkillsMessage = new MessageEvent();
    public MessageEvent OnResCharacterStageUpMessage = new MessageEvent();
    public MessageEvent OnResChargeCargoMessage = new MessageEvent();
    /// <summary>
    /// Matched only by a class whose short name is spelled exactly like the text after On, so this
    /// field must be renamed together with its class, never alone.
    /// </summary>
    public MessageEvent OnResClearChageTimeMessage = new MessageEvent();
    public MessageEvent OnResClearUnlimitLuckyTimeMessage = new MessageEvent();
    /// <summary>
    /// The name match is exact, so a class named ResClearanceInfosMessage is matched only by the
    /// next field, never by this one, and neither event receives the other's messages.
    /// </summary>
    public MessageEvent OnResClearanceInfoMessage = new MessageEvent();
    public MessageEvent OnResClearanceInfosMessage = new MessageEvent();
    public MessageEvent OnResCloseGameServerMessage = new MessageEvent();
    public MessageEvent OnResCloseSpecialShopMessage = new MessageEvent();
    public MessageEvent OnResCommodityInfosMessage = new MessageEvent();
    public MessageEvent OnResCommodityOnSellMessage = new MessageEvent();
    public MessageEvent OnResContinuousLoginMessage = new MessageEvent();
    public MessageEvent OnResCookFoodMessage = new MessageEvent();
    public MessageEvent OnResCookInfoMessage = new MessageEvent();
    public MessageEvent OnResCreatePlayerResultMessage = new MessageEvent();
    public MessageEvent OnResDailyMissionActiveRewardMessage = new MessageEvent();
    public MessageEvent OnResDailyMissionInfoMessage = new MessageEvent();
    public MessageEvent OnResDailyMissionInfosMessage = new MessageEvent();
    public MessageEvent OnResDailyMissionRewardMessage = new MessageEvent();
    public MessageEvent OnResDeathpowerInfoMessage = new MessageEvent();
    public MessageEvent OnResDebugMessage = new MessageEvent();
    public MessageEvent OnResDelAllGangApplysMessage = new MessageEvent();
    public MessageEvent OnResDelGangApplyMessage = new MessageEvent();
    public MessageEvent OnResDeleteCampExtendMessage = new MessageEvent();
    public MessageEvent OnResDeleteCampMessage = new MessageEvent();
    public MessageEvent OnResDeleteMailMessage = new MessageEvent();
    public MessageEvent OnResDestinyFightMessage = new MessageEvent();
    public MessageEvent OnResDestinyInfoMessage = new MessageEvent();
    public MessageEvent OnResDestinyUsedCountMessage = new MessageEvent();
    public MessageEvent OnResDiscoveryCharacterRefreshMessage = new MessageEvent();
    public MessageEvent OnResDiscoveryInfoMessage = new MessageEvent();
    public MessageEvent OnResDownSpecialRewardInfoMessage = new MessageEvent();
    public MessageEvent OnResEatFoodNumMessage = new MessageEvent();
    public MessageEvent OnResEatSpecialFoodMessage = new MessageEvent();
    public MessageEvent OnResEndAdvanceTrialBattleMessage = new MessageEvent();
    public MessageEvent OnResEndArenaMessage = new MessageEvent();
    public MessageEvent OnResEndBattleMessage = new MessageEvent();
    public MessageEvent OnResEndButterflyMessage = new MessageEvent();
    public MessageEvent OnResEndEscortMessage = new MessageEvent();
    public MessageEvent OnResEndGangBattleMessage = new MessageEvent();
    public MessageEvent OnResEndGangSupportRewardMessage = new MessageEvent();
    public MessageEvent OnResEndLimitArenaBattleMessage = new MessageEvent();
    public MessageEvent OnResEndMemoryRoadBattleMessage = new MessageEvent();
    public MessageEvent OnResEndPeerlessBattleMessage = new MessageEvent();
    public MessageEvent OnResEndTopArenaBattleMessage = new MessageEvent();
    public MessageEvent OnResEndUnlimitFightBattleMessage = new MessageEvent();
    public MessageEvent OnResEndWorldBossMessage = new MessageEvent();
    public MessageEvent OnResEnemyFightAttributeMessage = new MessageEvent();
    public MessageEvent OnResEnterGangInstanceMessage = new MessageEvent();
    public MessageEvent OnResEnterIchigoTrialMapMessage = new MessageEvent();
    public MessageEvent OnResEnterLevelMessage = new MessageEvent();
    public MessageEvent OnResEnterMapMessage = new MessageEvent();
    public MessageEvent OnResEnterSpringMessage = new MessageEvent();
    public MessageEvent OnResEquipLevelUpMessage = new MessageEvent();
    public MessageEvent OnResErrorMessage = new MessageEvent();
    public MessageEvent OnResEscortDetailMessage = new MessageEvent();
    public MessageEvent OnResEscortHealthRecoverMessage = new MessageEvent();
    public MessageEvent OnResEscortRecordMessage = new MessageEvent();
    public MessageEvent OnResExchangeCodeRewardMessage = new MessageEvent();
    public MessageEvent OnResExchangeInfoMessage = new MessageEvent();
    public MessageEvent OnResExchangeMillionItemMessage = new MessageEvent();
    public MessageEvent OnResExchangeResultMessage = new MessageEvent();
    public MessageEvent OnResExplorationMissionSpeedUpMessage = new MessageEvent();
    public MessageEvent OnResExplorationMissionsMessage = new MessageEvent();
    public MessageEvent OnResFastDateGirlMessage = new MessageEvent();
    public MessageEvent OnResFastMopUnlimitFightBattleMessage = new MessageEvent();
    public MessageEvent OnResFastStrengthenDeathpowerMessage = new MessageEvent();
    public MessageEvent OnResFightResultMessage = new MessageEvent();
    public MessageEvent OnResFinishSpecialTrainingMessage = new MessageEvent();
    public MessageEvent OnResFreePrivilegeStateMessage = new MessageEvent();
    public MessageEvent OnResFreshGuideInfoMessage = new MessageEvent();
    /// <summary>
    /// GetField matches case, so the capitals must copy the class name exactly: GM here, but Gm in
    /// OnResGmSuggestToPlayerMessage further down.
    /// </summary>
    public MessageEvent OnResGMAnnouncementIMMessage = new MessageEvent();
    public MessageEvent OnResGameStartMessage = new MessageEvent();
    public MessageEvent OnResGangActivityMessage = new MessageEvent();
    public MessageEvent OnResGangAllInfoMessage = new MessageEvent();
    public MessageEvent OnResGangApplyerDetailInfoMessage = new MessageEvent();
    public MessageEvent OnResGangAttributeMessage = new MessageEvent();
    public MessageEvent OnResGangBagGiveInfosMessage = new MessageEvent();
    public MessageEvent OnResGangBagInfoMessage = new MessageEvent();
    public MessageEvent OnResGangBattleApplyMessage = new MessageEvent();
    public MessageEvent OnResGangBattleApplyedInfosMessage = new MessageEvent();
    public MessageEvent OnResGangBattleEnemyScoreMessage = new MessageEvent();
    public MessageEvent OnResGangBattleFightTimeInfoMessage = new MessageEvent();
    public MessageEvent OnResGangBattleGangApplyMessage = new MessageEvent();
    public MessageEvent OnResGangBattleInfoMessage = new MessageEvent();
    public MessageEvent OnResGangBattleIsLuckyMessage = new MessageEvent();
    public MessageEvent OnResGangBattleOpenFlagMessage = new MessageEvent();
    public MessageEvent OnResGangBattleOppoFightersInfoMessage = new MessageEvent();
    public MessageEvent OnResGangBattleOpponentMessage = new MessageEvent();
    public MessageEvent OnResGangBattlePeriodInfoMessage = new MessageEvent();
    public MessageEvent OnResGangBattlePlayerFightTimeInfoMessage = new MessageEvent();
    public MessageEvent OnResGangBattleRankDataMessage = new MessageEvent();
    public MessageEvent OnResGangBattleScoreAndRankMessage = new MessageEvent();
    public MessageEvent OnResGangBattleSelfApplyedCountMessage = new MessageEvent();
    public MessageEvent OnResGangBattleSelfScoreMessage = new MessageEvent();
    public MessageEvent OnResGangBattleWinOrLostMessage = new MessageEvent();
    public MessageEvent OnResGangBuildInfoMessage = new MessageEvent();
    public MessageEvent OnResGangBuildRewardMessage = new MessageEvent();
    public MessageEvent OnResGangBuildRewardRefreshMessage = new MessageEvent();
    public MessageEvent OnResGangBuildUpMessage = new MessageEvent();
    public MessageEvent OnResGangDetailMessage = new MessageEvent();
    public MessageEvent OnResGangGivenInfoMessage = new MessageEvent();
    public MessageEvent OnResGangInfoByGangIdMessage = new MessageEvent();
    public MessageEvent OnResGangInfoByIndexMessage = new MessageEvent();
    public MessageEvent OnResGangInstanceFightRewardMessage = new MessageEvent();
    public MessageEvent OnResGangInstanceFinishMessage = new MessageEvent();
    public MessageEvent OnResGangInstanceSelfUpdateMessage = new MessageEvent();
    public MessageEvent OnResGangLogMessage = new MessageEvent();
    public MessageEvent OnResGangMemberBaseInfoUpdateMessage = new MessageEvent();
    public MessageEvent OnResGangMemberChangeNameMessage = new MessageEvent();
    public MessageEvent OnResGangMemberCharactersInfoMessage = new MessageEvent();
    public MessageEvent OnResGangMemberDetailInfoUpdateMessage = new MessageEvent();
    public MessageEvent OnResGangMemberExitMessage = new MessageEvent();
    public MessageEvent OnResGangMemberMessage = new MessageEvent();
    public MessageEvent OnResGangOptMessage = new MessageEvent();
    public MessageEvent OnResGangPrayListMessage = new MessageEvent();
    public MessageEvent OnResGangSelfUpdateMessage = new MessageEvent();
    public MessageEvent OnResGangSetMessage = new MessageEvent();
    public MessageEvent OnResGangSingleInstanceMessage = new MessageEvent();
    public MessageEvent OnResGangSupportCharacterInfoUpdateMessage = new MessageEvent();
    public MessageEvent OnResGangWorshipMessage = new MessageEvent();
    public MessageEvent OnResGangWorshipPrizeMessage = new MessageEvent();
    public MessageEvent OnResGetAllMailAttachMessage = new MessageEvent();
    public MessageEvent OnResGetExplorationMissionRewardsMessage = new MessageEvent();
    public MessageEvent OnResGetMailAttachMessage = new MessageEvent();
    public MessageEvent OnResGetResourceUpdateRewardMessage = new MessageEvent();
    public MessageEvent OnResGetVipWelfareRewardMessage = new MessageEvent();
    public MessageEvent OnResGirlDateMessage = new MessageEvent();
    public MessageEvent OnResGirlDayRefreshMessage = new MessageEvent();
    public MessageEvent OnResGirlInfoMessage = new MessageEvent();
    public MessageEvent OnResGirlSingleInfoMessage = new MessageEvent();
    public MessageEvent OnResGiveGangBagMessage = new MessageEvent();
    public MessageEvent OnResGivePrayItemMessage = new MessageEvent();
    public MessageEvent OnResGmSuggestToPlayerMessage = new MessageEvent();
    public MessageEvent OnResGuestLoginMessage = new MessageEvent();
    public MessageEvent OnResGuideScoreMessage = new MessageEvent();
    public MessageEvent OnResIchigoTrialBaseInfoMessage = new MessageEvent();
    public MessageEvent OnResIchigoTrialCommodityMessage = new MessageEvent();
    public MessageEvent OnResIchigoTrialGameOverMessage = new MessageEvent();
    public MessageEvent OnResIchigoTrialPlayerInfoMessage = new MessageEvent();
    public MessageEvent OnResIchigoTrialRankListMessage = new MessageEvent();
    public MessageEvent OnResIsButterflyOpenMessage = new MessageEvent();
    public MessageEvent OnResItemInfoMessage = new MessageEvent();
    public MessageEvent OnResJoinNumMessage = new MessageEvent();
    /// <summary>
    /// Suppose ResLevelStarInfoMessage and ResReceiveLevelRewardMessage report one id and share a
    /// namespace. This class then sorts first, and since it has an event it keeps that id.
    /// CreateMessage never builds a ResReceiveLevelRewardMessage for that id.
    /// </summary>
    public MessageEvent OnResLevelStarInfoMessage = new MessageEvent();
    public MessageEvent OnResLimitArenaOpponentMessage = new MessageEvent();
    public MessageEvent OnResLimitArenaRuleMessage = new MessageEvent();
    public MessageEvent OnResLimitArenaWaitSecondsMessage = new MessageEvent();
    public MessageEvent OnResLimitTimeChallengeInfoBySeeMessage = new MessageEvent();
    public MessageEvent OnResLimitTimeChallengeInfoMessage = new MessageEvent();
    public MessageEvent OnResLimitTimeChallengeInfosMessage = new MessageEvent();
    public MessageEvent OnResLimitTimeChallengeRewardMessage = new MessageEvent();
    public MessageEvent OnResLoginNewcomerRewardsInfoMessage = new MessageEvent();
    public MessageEvent OnResLoginResultMessage = new MessageEvent();
    public MessageEvent OnResLoginRewardInfoMessage = new MessageEvent();
    public MessageEvent OnResLotteryInfoMessage = new MessageEvent();
    public MessageEvent OnResLotteryLimitInfoMessage = new MessageEvent();
    public MessageEvent OnResLotteryRewardMessage = new MessageEvent();
    public MessageEvent OnResMemoryRoadInfosMessage = new MessageEvent();
    public MessageEvent OnResMeridiansActiveMessage = new MessageEvent();
    public MessageEvent OnResMeridiansInfoMessage = new MessageEvent();
    public MessageEvent OnResMillionAccumulateSoulMessage = new MessageEvent();
    public MessageEvent OnResMillionInfoMessage = new MessageEvent();
    public MessageEvent OnResMillionListMessage = new MessageEvent();
    public MessageEvent OnResMillionLotteryMessage = new MessageEvent();
    public MessageEvent OnResMillionPoolRewardInfoMessage = new MessageEvent();
    public MessageEvent OnResMillionPoolRewardSelfInfoMessage = new MessageEvent();
    public MessageEvent OnResMillionPoolRewardSelfInfosMessage = new MessageEvent();
    public MessageEvent OnResMillionRewardBaseInfoMessage = new MessageEvent();
    public MessageEvent OnResMillionShopBaseInfoMessage = new MessageEvent();
    public MessageEvent OnResMonthCardTimeMessage = new MessageEvent();
    public MessageEvent OnResMopDestinyMessage = new MessageEvent();
    public MessageEvent OnResMopInfoMessage = new MessageEvent();
    public MessageEvent OnResMopLimitArenaMessage = new MessageEvent();
    public MessageEvent OnResMopSoulTrialMessage = new MessageEvent();
    public MessageEvent OnResMopUnlimitFightBattleMessage = new MessageEvent();
    public MessageEvent OnResNewFriendsMessage = new MessageEvent();
    public MessageEvent OnResNewGiftNoticeMessage = new MessageEvent();
    public MessageEvent OnResNewMailMessage = new MessageEvent();
    public MessageEvent OnResNewSeverRechEndTimeMessage = new MessageEvent();
    public MessageEvent OnResNuclearFusionMessage = new MessageEvent();
    public MessageEvent OnResOneAdvanceTrialInfoMessage = new MessageEvent();
    public MessageEvent OnResOneEquipLevelUpMessage = new MessageEvent();
    public MessageEvent OnResOneKeySpecialTrainingMessage = new MessageEvent();
    public MessageEvent OnResOnePeerlessFightRecordMessage = new MessageEvent();
    public MessageEvent OnResOnePeerlessOpponentMessage = new MessageEvent();
    public MessageEvent OnResOneTopArenaFightRecordMessage = new MessageEvent();
    public MessageEvent OnResOneTopArenaOpponentMessage = new MessageEvent();
    public MessageEvent OnResOpenPhoneRegMessage = new MessageEvent();
    public MessageEvent OnResOpenRedPacketMessage = new MessageEvent();
    public MessageEvent OnResOpenRedPacketRecordMessage = new MessageEvent();
    public MessageEvent OnResOpenSpecialTrainingBoxMessage = new MessageEvent();
    public MessageEvent OnResPeerlessBaseInfoMessage = new MessageEvent();
    public MessageEvent OnResPeerlessFightRecordsMessage = new MessageEvent();
    public MessageEvent OnResPeerlessGiveUpMessage = new MessageEvent();
    public MessageEvent OnResPeerlessOpponentMessage = new MessageEvent();
    public MessageEvent OnResPeerlessRankingInfoMessage = new MessageEvent();
    public MessageEvent OnResPeerlessWorshipMessage = new MessageEvent();
    public MessageEvent OnResPlayerArenaInfoMessage = new MessageEvent();
    public MessageEvent OnResPlayerAttrChangeMessage = new MessageEvent();
    public MessageEvent OnResPlayerBaseInfoMessage = new MessageEvent();
    public MessageEvent OnResPlayerCargoInfoMessage = new MessageEvent();
    public MessageEvent OnResPlayerFightAttributeMessage = new MessageEvent();
    public MessageEvent OnResPlayerFightingRankDataMessage = new MessageEvent();
    public MessageEvent OnResPlayerHealthRecoverMessage = new MessageEvent();
    public MessageEvent OnResPlayerLevelRankDataMessage = new MessageEvent();
    public MessageEvent OnResPlayerLimitArenaInfoMessage = new MessageEvent();
    public MessageEvent OnResPlayerPeerlessInfoMessage = new MessageEvent();
    public MessageEvent OnResPlayerRankPointMessage = new MessageEvent();
    public MessageEvent OnResPlayerSettingMessage = new MessageEvent();
    public MessageEvent OnResPlayerSimpleInfoMessage = new MessageEvent();
    public MessageEvent OnResPlayerSkillPointRecoverMessage = new MessageEvent();
    public MessageEvent OnResPlayerSoulResonanceMessage = new MessageEvent();
    public MessageEvent OnResPlayerSyncMessage = new MessageEvent();
    public MessageEvent OnResPlayerTopArenaInfoMessage = new MessageEvent();
    public MessageEvent OnResPopExchangeInfoListMessage = new MessageEvent();
    public MessageEvent OnResPopExchangeMessage = new MessageEvent();
    public MessageEvent OnResPopInfoMessage = new MessageEvent();
    public MessageEvent OnResPublishGangPrayMessage = new MessageEvent();
    public MessageEvent OnResRankPlayerInfoMessage = new MessageEvent();
    public MessageEvent OnResRankRewardMessage = new MessageEvent();
    public MessageEvent OnResReadMailMessage = new MessageEvent();
    public MessageEvent OnResReceiveAllGiftMessage = new MessageEvent();
    public MessageEvent OnResReceiveAllLevelStarRewardMessage = new MessageEvent();
    public MessageEvent OnResReceiveCampExtendMessage = new MessageEvent();
    public MessageEvent OnResReceiveCampMessage = new MessageEvent();
    public MessageEvent OnResReceiveCountMessage = new MessageEvent();
    public MessageEvent OnResReceiveDiscoveryRewardMessage = new MessageEvent();
    public MessageEvent OnResReceiveGangBagHealthMessage = new MessageEvent();
    public MessageEvent OnResReceiveGangBagMessage = new MessageEvent();
    public MessageEvent OnResReceiveGiftMessage = new MessageEvent();
    /// <summary>
    /// Under the tie-break traced at OnResLevelStarInfoMessage, this event still stays registered.
    /// It fires only when an instance of its class, built outside CreateMessage, is handed to
    /// Dispatch directly.
    /// </summary>
    public MessageEvent OnResReceiveLevelRewardMessage = new MessageEvent();
    public MessageEvent OnResReceiveLevelStarRewardMessage = new MessageEvent();
    public MessageEvent OnResReceiveLoginRewardMessage = new MessageEvent();
    public MessageEvent OnResReceivePostRewardMessage = new MessageEvent();
    public MessageEvent OnResReceiveStaminaMessage = new MessageEvent();
    public MessageEvent OnResRechargeMessage = new MessageEvent();
    public MessageEvent OnResRechargeRankListMessage = new MessageEvent();
    public MessageEvent OnResRechargeSoulBingoMessage = new MessageEvent();
    public MessageEvent OnResRechargeStateMessage = new MessageEvent();
    public MessageEvent OnResRedPacketListMessage = new MessageEvent();
    public MessageEvent OnResRefreshDailyMissionMessage = new MessageEvent();
    public MessageEvent OnResRefreshDoingExplorationMissionsMessage = new MessageEvent();
    public MessageEvent OnResRefreshExplorationMissionListMessage = new MessageEvent();
    public MessageEvent OnResRefreshExplorationMissionScoreConfigMessage = new MessageEvent();
    public MessageEvent OnResRefreshExplorationMissionsMessage = new MessageEvent();
    public MessageEvent OnResRefreshGiftInfoMessage = new MessageEvent();
    public MessageEvent OnResRefreshLuckyCombinationsMessage = new MessageEvent();
    public MessageEvent OnResRefreshNormalBallMessage = new MessageEvent();
    public MessageEvent OnResRefreshStaminaInfoMessage = new MessageEvent();
    public MessageEvent OnResRefreshStarMessage = new MessageEvent();
    public MessageEvent OnResRefreshUsedCharacterMessage = new MessageEvent();
    public MessageEvent OnResRelationshipPlayerChangeNameMessage = new MessageEvent();
    public MessageEvent OnResRelationshipPlayerInfoChangeMessage = new MessageEvent();
    public MessageEvent OnResRelationshipPlayerListMessage = new MessageEvent();
    public MessageEvent OnResRelationshipPlayerNoticeMessage = new MessageEvent();
    public MessageEvent OnResRemoveRelationshipPlayerMessage = new MessageEvent();
    public MessageEvent OnResReplyAllMessage = new MessageEvent();
    public MessageEvent OnResReplyRelationshipMessage = new MessageEvent();
    public MessageEvent OnResResetActivityInstanceDailyCountMessage = new MessageEvent();
    public MessageEvent OnResResetSigninMessage = new MessageEvent();
    public MessageEvent OnResResourceUpdateRewardInitMessage = new MessageEvent();
    public MessageEvent OnResRestDailyContactTimesMessage = new MessageEvent();
    public MessageEvent OnResRetrieveInfoMessage = new MessageEvent();
    public MessageEvent OnResRewardGangPrayMessage = new MessageEvent();
    public MessageEvent OnResRewardResultMessage = new MessageEvent();
    public MessageEvent OnResRoleSchemaActiveMessage = new MessageEvent();
    public MessageEvent OnResRoleSchemaListMessage = new MessageEvent();
    public MessageEvent OnResRoleSchemaPortraitSwitchMessage = new MessageEvent();
    public MessageEvent OnResRoleSchemaTrainMessage = new MessageEvent();
    public MessageEvent OnResSaveFreshGuideMessage = new MessageEvent();
    public MessageEvent OnResScoreHpChangedMessage = new MessageEvent();
    public MessageEvent OnResSendAllGiftResultMessage = new MessageEvent();
    public MessageEvent OnResSendGangMessage = new MessageEvent();
    public MessageEvent OnResSendGiftResultMessage = new MessageEvent();
    public MessageEvent OnResSendPrivateChatMessage = new MessageEvent();
    public MessageEvent OnResSendWorldMessage = new MessageEvent();
    public MessageEvent OnResServerAnnouncementsMessage = new MessageEvent();
    public MessageEvent OnResServerInfoMessage = new MessageEvent();
    public MessageEvent OnResShopBaseInfoMessage = new MessageEvent();
    public MessageEvent OnResShopBuyMessage = new MessageEvent();
    public MessageEvent OnResShopInfoMessage = new MessageEvent();
    public MessageEvent OnResShopJingjiTimesMessage = new MessageEvent();
    public MessageEvent OnResShopPuyuanTimesMessage = new MessageEvent();
    public MessageEvent OnResSigninInfoMessage = new MessageEvent();
    public MessageEvent OnResSigninMessage = new MessageEvent();
    public MessageEvent OnResSilenceMessage = new MessageEvent();
    public MessageEvent OnResSingleDestinyInfoMessage = new MessageEvent();
    public MessageEvent OnResSingleItemInfoMessage = new MessageEvent();
    public MessageEvent OnResSingleLevelRecordMessage = new MessageEvent();
    public MessageEvent OnResSkillAssistSkillMessage = new MessageEvent();
    public MessageEvent OnResSkillPointCountMessage = new MessageEvent();
    public MessageEvent OnResSmallGameinfoMessage = new MessageEvent();
    public MessageEvent OnResSoulAbilityActivateMessage = new MessageEvent();
    public MessageEvent OnResSoulAbilityUpgradeMessage = new MessageEvent();
    public MessageEvent OnResSoulBingoCommodityMessage = new MessageEvent();
    public MessageEvent OnResSoulExchangeMessage = new MessageEvent();
    public MessageEvent OnResSoulPressInfoMessage = new MessageEvent();
    public MessageEvent OnResSoulPressUpgradeMessage = new MessageEvent();
    public MessageEvent OnResSoulResonanceSelectMessage = new MessageEvent();
    public MessageEvent OnResSoulResonanceUpLevelMessage = new MessageEvent();
    public MessageEvent OnResSoulSkeletonInfoMessage = new MessageEvent();
    public MessageEvent OnResSoulSkeletonLevelUpMessage = new MessageEvent();
    public MessageEvent OnResSoulTrialHpMessage = new MessageEvent();
    public MessageEvent OnResSoulTrialInfoMessage = new MessageEvent();
    /// <summary>
    /// Matched only when the class name carries exactly this spelling, so the field and the class
    /// must be renamed together.
    /// </summary>
    public MessageEvent OnResSoulTrialOppenentMessage = new MessageEvent();
    public MessageEvent OnResSpecialShopInfoMessage = new MessageEvent();
    public MessageEvent OnResSpecialTrainingInfoMessage = new MessageEvent();
    public MessageEvent OnResSpeedUpMessage = new MessageEvent();
    public MessageEvent OnResSpringInfoMessage = new MessageEvent();
    public MessageEvent OnResSpringTimesMessage = new MessageEvent();
    public MessageEvent OnResStaminaInfoListMessage = new MessageEvent();
    public MessageEvent OnResStartAdvanceTrialBattleMessage = new MessageEvent();
    public MessageEvent OnResStartArenaMessage = new MessageEvent();
    public MessageEvent OnResStartBattleMessage = new MessageEvent();
    public MessageEvent OnResStartButterflyMessage = new MessageEvent();
    public MessageEvent OnResStartEscortMessage = new MessageEvent();
    public MessageEvent OnResStartGangBattleMessage = new MessageEvent();
    public MessageEvent OnResStartLimitArenaBattleMessage = new MessageEvent();
    public MessageEvent OnResStartMemoryRoadBattleMessage = new MessageEvent();
    public MessageEvent OnResStartPeerlessBattleMessage = new MessageEvent();
    public MessageEvent OnResStartSoulTrialMessage = new MessageEvent();
    public MessageEvent OnResStartTopArenaBattleMessage = new MessageEvent();
    public MessageEvent OnResStartTransportMessage = new MessageEvent();
    public MessageEvent OnResStartUnlimitFightBattleMessage = new MessageEvent();
    public MessageEvent OnResStaticBloodSettingMessage = new MessageEvent();
    public MessageEvent OnResStaticBloodUpResultMessage = new MessageEvent();
    public MessageEvent OnResStrengthenDeathpowerMessage = new MessageEvent();
    public MessageEvent OnResSuperStarMessage = new MessageEvent();
    public MessageEvent OnResSwapResultMessage = new MessageEvent();
    public MessageEvent OnResSynIchigoTimeMessage = new MessageEvent();
    public MessageEvent OnResSyncGangPlayerMessage = new MessageEvent();
    public MessageEvent OnResSyncRechargeRankMessage = new MessageEvent();
    public MessageEvent OnResTenTimesSpecialTrainingMessage = new MessageEvent();
    public MessageEvent OnResTopArenaFightRecordsMessage = new MessageEvent();
    public MessageEvent OnResTopArenaGiveUpMessage = new MessageEvent();
    public MessageEvent OnResTopArenaOpponentMessage = new MessageEvent();
    public MessageEvent OnResTopArenaRankingInfoMessage = new MessageEvent();
    public MessageEvent OnResTopArenaRewardTimeMessage = new MessageEvent();
    public MessageEvent OnResUnLockCharacterMessage = new MessageEvent();
    public MessageEvent OnResUnlimitFightInfoMessage = new MessageEvent();
    public MessageEvent OnResUnlimitFightInfosMessage = new MessageEvent();
    public MessageEvent OnResUpCharacterGrowthLevelMessage = new MessageEvent();
    public MessageEvent OnResUpdateAdvanceTrialRankInfoMessage = new MessageEvent();
    public MessageEvent OnResUpdateBattleFighterInfoMessage = new MessageEvent();
    public MessageEvent OnResUpdateButterflyEnemyInfoMessage = new MessageEvent();
    public MessageEvent OnResUpdateEnemyArenaInfoMessage = new MessageEvent();
    public MessageEvent OnResUpdateItemInfoMessage = new MessageEvent();
    public MessageEvent OnResUpdateSoulTrialHpMessage = new MessageEvent();
    public MessageEvent OnResUpdateWorldBossHpMessage = new MessageEvent();
    public MessageEvent OnResUseFoodMessage = new MessageEvent();
    public MessageEvent OnResUseGrowthCardMessage = new MessageEvent();
    public MessageEvent OnResUseItemMessage = new MessageEvent();
    public MessageEvent OnResUseSubstituteMessage = new MessageEvent();
    public MessageEvent OnResViewGangBagReceiveDetailMessage = new MessageEvent();
    public MessageEvent OnResViewPlayerInfoMessage = new MessageEvent();
    public MessageEvent OnResVipGiftLevelInfosMessage = new MessageEvent();
    public MessageEvent OnResVipRewardMessage = new MessageEvent();
    public MessageEvent OnResVipWelfareInfoMessage = new MessageEvent();
    public MessageEvent OnResWorldBossBuyBuffMessage = new MessageEvent();
    public MessageEvent OnResWorldBossFightDataMessage = new MessageEvent();
    public MessageEvent OnResWorldBossHPLeftMessage = new MessageEvent();
    public MessageEvent OnResWorldBossInfoMessage = new MessageEvent();
    public MessageEvent OnResWorldBossPlayerSyncMessage = new MessageEvent();
    public MessageEvent OnResWorldBossRankInfoMessage = new MessageEvent();
    public MessageEvent OnResWorshipedMessage = new MessageEvent();
    /// <summary>
    /// The order of fields has no effect on matching. Ordinal order puts this one last but one,
    /// since after OnRes a lower-case e sorts after every upper-case letter. It is matched to a
    /// class named ResetAcceptAndRefreshCountMessage, the text after On.
    /// </summary>
    public MessageEvent OnResetAcceptAndRefreshCountMessage = new MessageEvent();
    /// <summary>
    /// Matched only by a class whose short name is exactly ResourcebacksettingMessage, lower-case
    /// letters included.
    /// </summary>
    public MessageEvent OnResourcebacksettingMessage = new MessageEvent();

    /// <summary>
    /// Maps a frame id to the one class built for it. Each id holds at most one class, chosen by
    /// the tie-break in the constructor.
    /// </summary>
    private Dictionary<int, Type> _messageTypes = new Dictionary<int, Type>();
    /// <summary>
    /// Maps an exact message class to the event object read from its On field at construction. A
    /// class with no such field has no entry, and that missing entry is what makes Dispatch return
    /// false.
    /// </summary>
    private Dictionary<Type, MessageEvent> _messageEvents = new Dictionary<Type, MessageEvent>();

    /// <summary>
    /// All lookup work happens here, once per Protocol: every qualifying message class in the
    /// scanned assembly is instantiated once to read its id. An exception thrown by any such
    /// class's parameterless constructor escapes from this constructor, wrapped by Activator in a
    /// TargetInvocationException, and no Protocol is built.
    /// </summary>
    public Protocol()
    {
        Type[] types;
        try
        {
            // Only the assembly that defines Message is scanned, so a Message subclass placed in
            // another assembly gets neither an id entry nor an event.
            types = typeof(Message).Assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            // When some types cannot load, the exception still carries the rest. The slots for the
            // failed ones are null, and both the sort and the filter below allow for those nulls,
            // so the classes that did load are still registered.
            types = e.Types;
        }
        // GetTypes gives no fixed order, so sorting by full name makes the winner among classes
        // sharing an id the same on every run. CompareOrdinal compares character codes, so
        // upper-case letters sort before lower-case, and a null type counts as the empty string
        // and lands first. Within one namespace, ResLevelStarInfoMessage comes before
        // ResReceiveLevelRewardMessage because L precedes R at the fourth character.
        Array.Sort(types, (a, b) => string.CompareOrdinal(a == null ? "" : a.FullName, b == null ? "" : b.FullName));
        // Each surviving class is handled in two independent steps: its event is looked up and
        // stored first, then its id is claimed, possibly losing to a class seen earlier.
        foreach (Type type in types)
        {
            // Only non-null, non-abstract classes are kept, and only those that are Message or
            // derive from it and have a public parameterless constructor; interfaces count as
            // abstract and drop out too. Activator.CreateInstance(Type) below and in CreateMessage
            // needs exactly that constructor. A message class whose constructors all take
            // arguments is skipped silently and gets neither an id nor an event.
            if (type == null || type.IsAbstract || !typeof(Message).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
            {
                continue;
            }
            // type.Name is the short name without namespace, so two message classes with one short
            // name in different namespaces both map to the same field. GetType() searches the
            // runtime class, which includes public fields that a subclass of Protocol adds.
            FieldInfo field = GetType().GetField("On" + type.Name);
            // The as cast yields null when the field holds something other than a MessageEvent, or
            // holds null. Either way the class is treated as having no event.
            MessageEvent messageEvent = field != null ? field.GetValue(this) as MessageEvent : null;
            if (messageEvent != null)
            {
                // Stored before the id check, so a class that loses its id to another still keeps
                // its event, and Dispatch forwards instances of it built some other way.
                _messageEvents[type] = messageEvent;
            }
            // GetId is read from a freshly constructed, empty instance, so whatever it returns at
            // that point is the id used to build every frame of this class. The instance is
            // dropped right after.
            int id = ((Message)Activator.CreateInstance(type)).GetId();
            // Holds the class already stored for this id, if there is one.
            Type known;
            // Two classes with one id (ResLevelStarInfoMessage and ResReceiveLevelRewardMessage share
            // 102104): the one that handlers can attach to wins.
            if (_messageTypes.TryGetValue(id, out known) && (_messageEvents.ContainsKey(known) || messageEvent == null))
            {
                // The earlier class keeps the id when it has an event, or when this one has none.
                // This class takes over only when it has an event and the earlier one did not.
                // Traced: A without an event, then B with one, gives B. A and B both with events
                // keeps A. Neither with an event keeps A, the first in sort order.
                continue;
            }
            // Also reached for the first class seen with a given id, because TryGetValue then
            // finds nothing.
            _messageTypes[id] = type;
        }
    }

    /// <summary>
    /// A new, empty message of the class that id names, or null for an id no class has.
    /// </summary>
    public Message CreateMessage(int id)
    {
        Type type;
        // Any id that no registered class reports gives null, so the caller must check for null
        // before filling or dispatching the message.
        if (!_messageTypes.TryGetValue(id, out type))
        {
            return null;
        }
        // Each call builds a fresh object of the exact registered class through the public
        // parameterless constructor that the filter required, so callers never share instances.
        return (Message)Activator.CreateInstance(type);
    }

    /// <summary>
    /// Hands msg to the handlers of its event; false when its class has no event.
    /// </summary>
    public bool Dispatch(Message msg)
    {
        MessageEvent messageEvent;
        // The lookup uses the exact runtime class. An instance of a subclass of a registered
        // message finds no event unless that subclass has its own On field. A null msg throws on
        // GetType before any lookup.
        if (!_messageEvents.TryGetValue(msg.GetType(), out messageEvent))
        {
            // False covers classes without an On field, including ones CreateMessage can still
            // build. The message is not passed on anywhere else.
            return false;
        }
        // Reached only when an event was found, so msg goes to that single event and no other.
        messageEvent.Dispatch(msg);
        // True means an event existed, not that any handler was attached to it.
        return true;
    }
}
