/*
 * Holds one row of global game settings as a Unity-serializable object: each value sits in a
 * private SerializeField field behind a get/set property, so Unity stores the fields while game
 * code reads the properties. Columns that are not plain numbers have a Parse method that turns the
 * raw table text into the field's type through ConfigLoader helpers or float.TryParse, overwriting
 * whatever the field held. GetItemFrameResourceType is the one piece of lookup logic, scanning the
 * parsed frame pairs. GlobalSettings keys the rows by ConfigID when it loads them or rebuilds its
 * dictionary.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalSetting
{
	/// <summary>
	/// Key of this row: GlobalSettings.LoadConfig names the "ConfigID" column and
	/// OnAfterDeserialize reads this property, so two rows sharing a value make the rebuild throw
	/// on Dictionary.Add.
	/// </summary>
	[SerializeField] int _configID;
	/// <summary> : ID </summary>
	public int ConfigID {
        get { return _configID; }
        set { _configID = value; }
    }

	[SerializeField] int _rechargeStarTimes;
	/// <summary> : 星钻充值 </summary>
	public int RechargeStarTimes {
        get { return _rechargeStarTimes; }
        set { _rechargeStarTimes = value; }
    }

	[SerializeField] int _rechargeStarCost;
	/// <summary> : 星钻价格 </summary>
	public int RechargeStarCost {
        get { return _rechargeStarCost; }
        set { _rechargeStarCost = value; }
    }

	[SerializeField] AttributeFightAbilityFactor _fightAbilityFactor;
    /// <summary>
    /// 战力评估参数
    /// </summary>
    public AttributeFightAbilityFactor FightAbilityFactor {
        get { return _fightAbilityFactor; }
        set { _fightAbilityFactor = value; }
    }
	/// <summary>
	/// Replaces the whole struct with what ConfigLoader.ParseStruct builds from the raw column
	/// text; nothing is merged with the previous value.
	/// </summary>
	public void ParseFightAbilityFactor( string text )
	{
	    _fightAbilityFactor = ConfigLoader.ParseStruct<AttributeFightAbilityFactor>( text );
	}
	
	[SerializeField] int _maxPlayerLevel;
	/// <summary> : 玩家最大等级 </summary>
	public int MaxPlayerLevel {
        get { return _maxPlayerLevel; }
        set { _maxPlayerLevel = value; }
    }
	
	[SerializeField] int _playerActiveHour;
	/// <summary> : 玩家活跃时间 </summary>
	public int PlayerActiveHour {
        get { return _playerActiveHour; }
        set { _playerActiveHour = value; }
    }

	[SerializeField] int _sweepNeed;
	/// <summary> : 扫荡需求 </summary>
	public int SweepNeed {
        get { return _sweepNeed; }
        set { _sweepNeed = value; }
    }
	
	[SerializeField] int _unlockHardNeedLevel;
	/// <summary> : 解锁精英关卡玩家等级 </summary>
	public int UnlockHardNeedLevel {
        get { return _unlockHardNeedLevel; }
        set { _unlockHardNeedLevel = value; }
    }

	/// <summary>
	/// Pairs of item type (id) and frame resource group (value), searched in order by
	/// GetItemFrameResourceType and filled by ParseItemFrameResourceType or the setter.
	/// </summary>
	[SerializeField] IdPair[] _itemFrameResourceType;
	/// <summary> : 道具边框 </summary>
	public IdPair[] ItemFrameResourceType {
        get { return _itemFrameResourceType; }
        set { _itemFrameResourceType = value; }
    }
    /// <summary>
    /// Builds the pair array from the raw text with ConfigLoader.ParseArrayOfStruct and discards
    /// the old array; GetItemFrameResourceType reads this array, so this or the setter has to run
    /// before any lookup.
    /// </summary>
    public void ParseItemFrameResourceType( string text )
    {
        _itemFrameResourceType = ConfigLoader.ParseArrayOfStruct<IdPair>( text );
    }
	
	[SerializeField] int _energyAutoRecover;
	/// <summary> : 体力自动恢复 </summary>
	public int EnergyAutoRecover {
        get { return _energyAutoRecover; }
        set { _energyAutoRecover = value; }
    }

	[SerializeField] int[] _playerLevelRange;
	/// <summary> : 玩家等级范围 </summary>
	public int[] PlayerLevelRange {
        get { return _playerLevelRange; }
        set { _playerLevelRange = value; }
    }
    /// <summary>
    /// Splits the cell on ';' into integers through ConfigLoader.Split, so a cell such as 1;60
    /// becomes the two-element array {1, 60}.
    /// </summary>
    public void ParsePlayerLevelRange( string text )
    {
        _playerLevelRange = ConfigLoader.Split( text, ';' );
    }
	
	[SerializeField] int _defaultLevelTime;
	/// <summary> : 只有关卡列表信息，确认挑战按钮时间 </summary>
	public int DefaultLevelTime {
        get { return _defaultLevelTime; }
        set { _defaultLevelTime = value; }
    }
	
	[SerializeField] int _levelWarningTime;
	/// <summary> : 挑战结算时间过短警告时间 </summary>
	public int LevelWarningTime {
        get { return _levelWarningTime; }
        set { _levelWarningTime = value; }
    }
	
	[SerializeField] int _bagNeedFinishLevel;
	/// <summary> : 玩法背包开启需求关卡 </summary>
	public int BagNeedFinishLevel {
        get { return _bagNeedFinishLevel; }
        set { _bagNeedFinishLevel = value; }
    }
	
	[SerializeField] int _messageAmount;
	/// <summary> : 历史消息保存上限(条） </summary>
	public int MessageAmount {
        get { return _messageAmount; }
        set { _messageAmount = value; }
    }

	[SerializeField] int _character;
	/// <summary> : 人物形象数 </summary>
	public int Character {
        get { return _character; }
        set { _character = value; }
    }

	[SerializeField] int _spokesmanInterval;
	/// <summary> : 发言时间间隔(秒) </summary>
	public int SpokesmanInterval {
        get { return _spokesmanInterval; }
        set { _spokesmanInterval = value; }
    }

	[SerializeField] int _speakConsume;
	/// <summary> : 非传闻发言一次消耗星石数目 </summary>
	public int SpeakConsume {
        get { return _speakConsume; }
        set { _speakConsume = value; }
    }

	[SerializeField] int _speakUseItem;
	/// <summary> : 聊天消耗道具id(展示Tip和道具原型信息） </summary>
	public int SpeakUseItem {
        get { return _speakUseItem; }
        set { _speakUseItem = value; }
    }
	
	[SerializeField] int _maxBlackListNum;
	/// <summary> : 黑名单数量 </summary>
	public int MaxBlackListNum {
        get { return _maxBlackListNum; }
        set { _maxBlackListNum = value; }
    }
	
	[SerializeField] int _maxFriendListNum;
	/// <summary> : 好友数 </summary>
	public int MaxFriendListNum {
        get { return _maxFriendListNum; }
        set { _maxFriendListNum = value; }
    }

	/// <summary>
	/// Holds the already scaled float: ParseSupportScale applies Global.INT_TO_FLOAT_FACTOR, but
	/// the property setter stores its value unchanged, so code that sets it directly must pass the
	/// converted value.
	/// </summary>
	[SerializeField] float _supportScale;
	/// <summary> : 支援好友百分比 </summary>
	public float SupportScale {
        get { return _supportScale; }
        set { _supportScale = value; }
    }
	/// <summary>
	/// Parses the cell as a float, then scales it by Global.INT_TO_FLOAT_FACTOR to turn the table's
	/// per-ten-thousand integer into the value game code reads.
	/// </summary>
	public void ParseSupportScale( string text )
	{
	    // TryParse writes straight into the field, and on failure it sets the field to 0, so a bad
	    // cell wipes out any earlier value instead of keeping it.
	    if ( float.TryParse( text, out _supportScale ) )
	    {
	        _supportScale *= Global.INT_TO_FLOAT_FACTOR; // 万分比
	    }
	    else if ( Global.DEBUG )
	    {
	        // The warning appears only when Global.DEBUG is set; otherwise a bad cell silently
	        // leaves the scale at 0.
	        Debug.LogWarning( string.Format( "Failed to parse string {0} for SupportScale!", text ) );
	    }
	}
	
	/// <summary>
	/// Kept as the raw integer with no Parse method and no scaling, unlike SupportScale, so readers
	/// compare against it in per-ten-thousand units.
	/// </summary>
	[SerializeField] int _lowHp;
	/// <summary> : 低血量标记线(万分比) </summary>
	public int LowHp {
        get { return _lowHp; }
        set { _lowHp = value; }
    }
	
	[SerializeField] int _refreshPlayerInterval;
	/// <summary> : 限制按钮点击间隔 </summary>
	public int RefreshPlayerInterval {
        get { return _refreshPlayerInterval; }
        set { _refreshPlayerInterval = value; }
    }

	[SerializeField] int _gameVersion;
	/// <summary> : 游戏版本号 </summary>
	public int GameVersion {
        get { return _gameVersion; }
        set { _gameVersion = value; }
    }

    [SerializeField]
    private int _loginRewardNeedLevel;
    /// <summary> : 登陆奖励开放玩家等级 </summary>
    public int LoginRewardNeedLevel {
        get { return _loginRewardNeedLevel; }
        set { _loginRewardNeedLevel = value; }
    }

    [SerializeField]
    private int _strategyNeedLevel;
    /// <summary> : 攻略开放玩家等级 </summary>
    public int StrategyNeedLevel {
        get { return _strategyNeedLevel; }
        set { _strategyNeedLevel = value; }
    }

    [SerializeField]
    private int _noticeNeedLevel;
    /// <summary> : 系统公告开放玩家等级 </summary>
    public int NoticeNeedLevel {
        get { return _noticeNeedLevel; }
        set { _noticeNeedLevel = value; }
    }

    [SerializeField]
    private int _monthCardCeiling;
    /// <summary> : 
    /// 月卡天数上限
    /// </summary>
    public int MonthCardCeiling {
        get { return _monthCardCeiling; }
        set { _monthCardCeiling = value; }
    }

    [SerializeField]
    private int _iconScrollInterval;
    /// <summary> : 
    /// 图标滚动字长度
    /// </summary>
    public int IconScrollInterval {
        get { return _iconScrollInterval; }
        set { _iconScrollInterval = value; }
    }

    [SerializeField]
    private int _limitTimeNeedLevel;
    /// <summary> : 
    /// 限时里程碑奖励需求等级
    /// </summary>
    public int LimitTimeNeedLevel {
        get { return _limitTimeNeedLevel; }
        set { _limitTimeNeedLevel = value; }
    }

    [SerializeField]
    private int _limitTimeChallengeAlert;
    /// <summary> : 限时活动战力提示 </summary>
    public int LimitTimeChallengeAlert {
        get { return _limitTimeChallengeAlert; }
        set { _limitTimeChallengeAlert = value; }
    }

    [SerializeField]
    private int _controlModeNeedMission;
    /// <summary> : 操控模式需求关卡 </summary>
    public int ControlModeNeedMission {
        get { return _controlModeNeedMission; }
        set { _controlModeNeedMission = value; }
    }

    [SerializeField]
    private int _fightAbilityDifference;
    /// <summary> : 战力差弹窗区间 </summary>
    public int FightAbilityDifference {
        get { return _fightAbilityDifference; }
        set { _fightAbilityDifference = value; }
    }

    /// <summary> : 改名道具 </summary>
    public int ChangeNameItemId
    {
        get { return _changeNameItemId; }
        set { _changeNameItemId = value; }
    }

    [SerializeField]
    private int _changeNameItemId;

    [SerializeField]
    private ActivityProgressInfo[] _showProgressActivityType;
    /// <summary> 
    /// 入口玩法进度是否显示 
    /// 活动类型（格式： 活动类型ID:0.1）
    /// </summary>
    public ActivityProgressInfo[] ShowProgressActivityType {
        get { return _showProgressActivityType; }
        set { _showProgressActivityType = value; }
    }
    /// <summary>
    /// Parses the text into ActivityProgressInfo entries with ConfigLoader.ParseArrayOfStruct,
    /// replacing the previous array.
    /// </summary>
    public void ParseShowProgressActivityType(string text) {
        _showProgressActivityType = ConfigLoader.ParseArrayOfStruct<ActivityProgressInfo>(text);
    }

    [SerializeField]
    private int _privilegeCardCeiling;
    /// <summary> : 特权卡类型 </summary>
    public int PrivilegeCardCeiling {
        get { return _privilegeCardCeiling; }
        set { _privilegeCardCeiling = value; }
    }

    [SerializeField]
    private CampRankSet[] _listtop;
    /// <summary> : 
    /// 阵营排行榜开启关卡
    /// </summary>
    public CampRankSet[] Listtop {
        get { return _listtop; }
        set { _listtop = value; }
    }
    /// <summary>
    /// The raw text becomes a fresh CampRankSet array through ConfigLoader.ParseArrayOfStruct,
    /// dropping the old one.
    /// </summary>
    public void ParseListtop( string text )
    {
        _listtop = ConfigLoader.ParseArrayOfStruct<CampRankSet>( text );
    }

    [SerializeField]
    private int _combatOperation;
    /// <summary> : 指引撤离最大次数 </summary>
    public int CombatOperation {
        get { return _combatOperation; }
        set { _combatOperation = value; }
    }

    [SerializeField]
    private int _mainSceneCharacterCount;
    /// <summary> : 主场景当前人数 </summary>
    public int MainSceneCharacterCount {
        get { return _mainSceneCharacterCount; }
        set { _mainSceneCharacterCount = value; }
    }

    [SerializeField]
    private int _skipGuideLevel;
    /// <summary> : 跳过新手引导需求关卡 </summary>
    public int SkipGuideLevel
    {
        get { return _skipGuideLevel; }
        set { _skipGuideLevel = value; }
    }

    [SerializeField]
    private int _autoFightLevel;
    /// <summary> : 自动战斗开启关卡 </summary>
    public int AutoFightLevel
    {
        get { return _autoFightLevel; }
        set { _autoFightLevel = value; }
    }

	/// <summary>
	/// Maps an item type to its frame resource group by scanning the parsed pairs in order. The
	/// first pair whose id matches wins, so a later duplicate id is never reached. For example,
	/// pairs {1→10, 2→20} give 20 for itemType 2 and -1 for itemType 3.
	/// </summary>
	public int GetItemFrameResourceType (int itemType)
	{
		for (int i = 0; i < _itemFrameResourceType.Length; i++) {
			if (_itemFrameResourceType[i].id == itemType)
			{ 
				return _itemFrameResourceType[i].value;
			} 
		}
		// The miss is logged only when Global.DEBUG is set; callers must handle the -1 themselves
		// in every case.
		if (Global.DEBUG)
		{
			Debug.LogWarning( string.Format( "Failed to find item border group for: {0}.", itemType ) );
		}
		return -1;
	}
}
