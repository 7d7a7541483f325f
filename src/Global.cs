/*
 * Holds the game's shared constants and a few runtime switches: debug and logging flags, time and
 * fixed-point factors, CSV header rows, config-file and main-UI field IDs, and names for state
 * machines, asset files, cache entries, audio playlists and Animator states. It also has three
 * helpers. IsX86 guesses from SystemInfo strings whether the device runs an x86 chip or a known
 * emulator. TimeLongToString formats Unix seconds as local time. Callers read the static fields
 * directly, so the mutable flags and strings are process-wide state.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Text;

public static class Global {
	public const string SIGN_KEY = "YOUR_SIGN_KEY";

    //Debug库定义
    public static bool DEBUG = false;
    public static bool LOG = false;
    public static bool DATA_LOG = false;
	public const bool TASK_LOG = false;
	public static bool AUTO_GAME = false;

	//时长
	public const int ONE_MINUTE = 60;
	/// <summary>
	/// All durations are in seconds: ONE_HOUR is 60 × ONE_MINUTE and ONE_DAY is 24 × ONE_HOUR.
	/// </summary>
	public const int ONE_HOUR = 3600;
	public const int ONE_DAY = 86400;
	/// <summary>
	/// The two factors are reciprocals for fixed-point storage: 1.5f × FLOAT_TO_INT_FACTOR gives
	/// 15000, and 15000 × INT_TO_FLOAT_FACTOR gives 1.5 again.
	/// </summary>
	public const float INT_TO_FLOAT_FACTOR = 0.0001f;
	public const int FLOAT_TO_INT_FACTOR = 10000;
	public const int TEN_THOUSAND = 10000;

	//CSV相关变量
	public const int CSV_PROPERTY_NAME_ROW = 1;
	/// <summary>
	/// Indexes of the CSV header rows that hold each column's property name and type, which must
	/// stay within the first CSV_IGNORED_ROW_COUNT rows.
	/// </summary>
	public const int CSV_PROPERTY_TYPE_ROW = 2;
	public const int CSV_PROPERTY_TYPE1_ROW = 3;
	
	public const int CSV_IGNORED_ROW_COUNT = 5;

	//道具枚举ID
	public const int ITEM_MIN_ID = 1000;
	
	//buff分类和最高普通buffID
	public const int MAX_NORMAL_BUFF_ID = 100;
	
	//CSV文件ID
	public const int ITEM_TYPE_CONFIG_ID = 1;
	/// <summary>
	/// The config IDs run from 1 to 23 with no gaps, so a new file takes the next free number to
	/// stay unique.
	/// </summary>
	public const int ITEM_CONFIG_ID = 2;
	public const int ICON_CONFIG_ID = 3;
	public const int FOOD_CONFIG_ID_SMALL = 4;
	public const int FOOD_CONFIG_ID_BIG = 5;
	public const int PASSIVE_SKILL_CONFIG_ID = 6;
	public const int ASSIST_SKILL_CONFIG_ID = 7;
	public const int CHARACTER_STAGE_ID = 8;
	public const int ITEM_RANK_CONFIG_ID = 9;
	public const int FRAGMENT_RANK_CONFIG_ID = 10;
	public const int GIRL_CONFIG_ID = 11;
	public const int GIRL2_CONFIG_ID = 12;
	public const int HOTSPRING_CONFIG_ID_1 = 13;
	public const int HOTSPRING_CONFIG_ID_2 = 14;
	public const int HOTSPRING_FACE_CONFIG_ID = 15;
	public const int GIRL_HEAD_CONFIG_ID = 16;
	public const int BUFF_CONFIG_ID = 17;
	public const int GANGICON_CONFIG_ID = 18;
	public const int SOUL_SKILL_CONFIG_ID = 19;
	public const int ITEM_CONFIG2_ID = 20;
	public const int ITEM_CONFIG3_ID = 21; ///商店的配置文件
	public const int SOUL_RESONANCE_CONFIG_ID = 22; ///魂共鸣战力配置文件
	public const int EMOJI_CONFIG_ID = 23; ///表符配置
	
	//mainui字段ID
	public const int MAINUI_SUB_ID_EXP = 1;
	/// <summary>
	/// Main-UI field IDs run from 1 to 9 and must stay distinct from each other.
	/// </summary>
	public const int MAINUI_SUB_ID_GOLD = 2;
	public const int MAINUI_SUB_ID_LINGZI = 3;
	public const int MAINUI_SUB_ID_SOUL = 4;
	public const int MAINUI_SUB_ID_ARENAPOINT = 5;
	public const int MAINUI_SUB_ID_STAR = 6;
	public const int MAINUI_SUB_ID_ENERGY = 7;
	public const int MAINUI_SUB_ID_CONTRIBUTION = 8;
	public const int MAINUI_SUB_ID_SOULTRIAL = 9;
	
	/// <summary>
	/// These are static readonly, not const, because Color is a struct, and const allows only
	/// primitive types and strings. The three-argument constructor leaves alpha at 1, so both
	/// colors are opaque red and green.
	/// </summary>
	public static readonly Color LOCKED_COLOR = new Color(1,0,0);
	public static readonly Color UNLOCKED_COLOR = new Color(0,1,0);

	//------------------ 资源相关

	public const string ACTOR_BASE_FSM = "CharacterBaseFSM";
	/// <summary>
	/// Names of state machines and of one AI variable. Each must match the asset's text exactly,
	/// because lookups by string fail without a compile error.
	/// </summary>
	public const string PLAYER_CONTROLL_FSM = "PlayerControllFsm";
	public const string AUTO_ATTACK_FSM = "AutoAttackFSM";
	public const string AUTO_ATTACK_BASIC_FSM = "AutoAttackBasicFSM";
	public const string AUTO_ATTACK_NORMAL_FSM = "AutoAttackNormalFSM";
	public const string AUTO_ATTACK_ADVANCED_FSM = "AutoAttackAdvancedFSM";
	public const string AI_MANUAL_MODE = "enableManualMode";
	public const string PLAYER_COMMAND_FSM = "PlayerCommandFSM";
	public const string PLAYER_SIMULATE_FSM = "PlayerBehaviorSimulateFSM";


	//------------------ 加载资源相关
	public const string TEXT_SUFFIX = ".txt"; //文本文件后缀
	/// <summary>
	/// Suffixes and names are joined to folder paths such as DATA_PATH to build full file paths, so
	/// each folder constant begins and ends with a slash.
	/// </summary>
	public const string ASSET_BUNDLE_SUFFIX = ".assetbundle"; //ab文件后缀
	public const string LZHAM_SUFFIX = ".lzham"; //压缩后的ab文件后缀
	public const string DLL_SUFFIX = ".dll"; //dll文件后缀
	public const string GAME_DATA_PATH = "/GameData/"; // streamAssetsPath下GameData的目录
	public const string DATA_PATH = "/AssetBundles/"; //ab包存放路径  persistentDataPath/AssetBundles
	public const string DEPENDENCY = "dependency"; //dependency.text文件
	public const string ABCONFIG = "abconfig";//abconfig.text文件
	public const string DISPOSITION_DATA_PATH = "/AssetBundles/"; //persistentDataPath 下需要公开的流文件（放到persistent中是为了公开）
	public const string ASSETS_RES_FILE = "rcjassetsresfiles"; //AssetBundleStates, AssetBundleStatesServer, DefaultABStates中压缩单个文件数量大于300
	public const int ASSETS_THRESHOLD_SIZE = 300; //压缩单个文件大小300kb以上
	public const string CONVERSATION_CONFIG = "ConversationConfig"; //ConversationConfig.txt文件
	public const string PASSIVE_SKILL_TEMPLATE = "PassiveSkillConfig"; //PassiveSkillConfig.txt文件
	public const string BUFF_TEMPLATE = "BuffConfig"; //BuffConfig.txt文件
	public const string TASK_TEMPLATE = "GuideConfig"; //GuideConfig.txt文件
	public const string GAME_VERSION = "gameversion"; //gameversion.version文件
	public const string GAME_VERSION_SERVER = "GameVersionServer"; //服务端对象化的gameversion.version文件
	public const string ASSET_BUNDLE_STATES = "AssetBundleStates"; //客户端ab包状态文件
	public const string ASSET_BUNDLE_STATES_SERVER = "AssetBundleStatesServer"; //服务器端ab包状态文件
	public const string DEFAULT_ASSET_BUNDLE_STATES = "DefaultABStates"; //安装包ab包状态文件
	public const string APK_URLS = "ApkUrls"; //ApkUrls文件
	public const string ASSEMBLY_DLL = "Assembly-CSharp"; //Assembly-CSharp.dll
	public const string ASSEMBLY_DLL_FULL_NAME = "Assembly-CSharp.dll"; //Assembly-CSharp.dll
	
	
	//------------------ 加载缓存相关
	public const string HTTP_LOG_CACHE = "Cache/HttpLogCache"; //http请求日志缓存
	/// <summary>
	/// Cache keys are relative names under a "Cache/" prefix. LOGIN_ANNOUNCEMENT, SERVER_LIST and
	/// LAST_SERVER below have no prefix, so they name entries outside that folder.
	/// </summary>
	public const string DEBUG_MODE = "Cache/DebugMode"; //DebugMode缓存
	public const string COOK_CACHE = "Cache/CookCache"; //烹饪缓存
	public const string BUTTERFLY_CACHE = "Cache/ButterflyCache"; //蝴蝶缓存
	public const string ARENA_CACHE = "Cache/ArenaCache"; //无尽试炼
	public const string MISSION_CACHE = "Cache/MissionCache"; //寻宝
	public const string SOULTRIAL_CACHE = "Cache/SoulTrialCache"; //魂试炼
	public const string ASSISTCHARACTER_CACHE = "Cache/AssistCharacterCache"; //认识她们
	public const string GANGACTIVITY_CACHE = "Cache/GangActivityCache"; //帮会事件
	public const string FRIEND_SHIP_CACHE = "Cache/FriendShipCache"; //助战缓存
	public const string ACCOUNTS_CACHE = "Cache/AccountsCache"; //账号记录缓存
    public const string LAST_ACCOUNT_CACHE = "Cache/LastAccountCache"; //账号记录缓存
    public const string TASK_FINISH_INFO = "Cache/TaskFinishInfo"; //任务完成记录缓存
	public const string LIMIT_ARENA_CACHE = "Cache/LimitArenaCache"; //限时竞技场
	public const string GAME_SETTING_CACHE = "Cache/GameSettingCache"; //个人设置缓存
	public const string MEMORY_ROAD_CACHE = "Cache/MemoryRoadCache"; //勇往直前
	public const string SERVER_LIST_CACHE = "Cache/ServerListCache"; //大区列表缓存
	public const string ACTIVITY_CACHE = "Cache/ActivityCache"; //活动缓存
	public const string UNLIMIT_CACHE = "Cache/UnlimitCache"; //无限试炼
	public const string ADVANCE_TRIAL_CACHE = "Cache/AdvanceTrialCache"; //先行试炼缓存
	public const string AUTO_BATTLE_SETTING_CACHE = "Cache/AutoBattleSetting"; //自动战斗设置缓存
	public const string TOP_ARENA_CACHE = "Cache/TopArenaCache"; //巅峰竞技缓存
	public const string WARRIORS_CACHE = "Cache/WarriorsCache"; //十二勇士缓存
	public const string GANG_NOTICE_CACHE = "Cache/GangNoticeCache"; //帮会公告缓存
	public const string SOUL_PRESS_CACHE = "Cache/SoulPressCache"; //魂魄压制缓存
	public const string WORLDBOSS_CACHE = "Cache/WorldBossCache"; //世界BOSS缓存
    public const string NO_BUNDLE_SETTING = "Cache/NoBundlePath"; //没有AB的设置映射文件
    public const string CS_SHADER_PATH = "Cache/CsAndShaderPath"; //cs和shader路径过滤映射
	public const string CACHE_UPDATE_AB = "Cache/UpdateAB";//缓存待下载ab文件
	public const string CACHE_LOGOUT = "Cache/LogOut"; // 缓存每次请求的url  可用于log out服务器
	public const string LOGIN_ANNOUNCEMENT = "announcement";//缓存登录公告
	// 缓存服务器列表
	public const string SERVER_LIST = "ServerList";
	//最后一次服务器id
	public const string LAST_SERVER = "AreaInfo";

    //最后一次
    public const string APPLE_UNFINISHED_PURCHASE_RECEIPT_CACHE = "Cache/AppleUnfinishedPurchaseReceipt";

	//登录记录
	public const string LOGIN_LOG_CACHE = "Cache/LoginLogCache";

	//次级关卡缓存
    public const string SUB_LEVEL_CACHE = "Cache/SubLevelCache";

	//活动副本缓存
	public const string ACTIVITY_INSTANCE_CACHE = "Cache/ActivityInstanceCache";
	
    //最近联系人
    public const string FRIEND_RECENTLIST_CACHE = "Cache/FriendRecentlistCache";

    //最近聊天记录
    public const string FRIEND_RENCENTCHATMSGLIST_CACHE = "Cache/FriendRencentChatMsgCache";

	//作为APK使用的obb包是否需要替换成服务端传来的包  非空时版本为传来的包的版本  空的时候直接用工程里面带的  
	public const string OBB_VERSION = "Cache/ObbVersion";

	//------------------ Audio相关

	public const string DEFAULT_AUDIO_BUS = "Default";
	/// <summary>
	/// These must match the names of the audio bus, group, controllers and playlists as set up in
	/// the scene. A renamed object will no longer be found.
	/// </summary>
	public const string BATTLE_AUDIO_GROUP = "BattleFx";
	public const string BACKGROUND_MUSIC_CONTROLLER = "BackgroundMusicPlaylistController";
	public const string VOICE_PLAYLIST_CONTROLLER = "VoicePlaylistController";
	public const string DIALOG_VOICE_PLAYLIST_CONTROLLER = "DialogVoicePlaylistController";
	public const string GUIDE_VOICE_PLAYLIST_CONTROLLER = "GuideVoicePlaylistController";
	public const string BACKGROUND_MUSIC_PLAYLIST = "Background playlist";
	public const string VOICE_PLAYLIST = "Voice playlist";
	public const string GUIDE_VOICE_PLAYLIST = "Guide voice playlist";
	public const string DIALOG_VOICE_PLAYLIST = "Dialog voice playlist";

	//------------------ Animator相关
	public const string ATTACK_PHASE_1 = "Attack.attack1";
	/// <summary>
	/// The state names are layer-qualified, written as "Layer.state". The three parameter names
	/// below must match the Animator's parameters exactly.
	/// </summary>
	public const string ATTACK_PHASE_2 = "Attack.attack2";
	public const string ATTACK_PHASE_3 = "Attack.attack3";
	public const string ATTACK_PHASE_4 = "Attack.attack4";
	public const string ANIMATOR_STATE_STAND = "Base Layer.stand";
	public const string ANIMATOR_SKILL_ATTACK_PARAM = "skillAttack";
	public const string ANIMATOR_SKILL_ATTACK_P2_PARAM = "skillAttackP2";
	public const string ANIMATOR_ATTACK_ID_PARAM = "attackId";
	
	///--------------------
	/// Live2D
	///
	public const string COOK_LIVE2D_PATH_LUQIYA = "Live2d/Cooking/luqiya/";
    /// <summary>
    /// A compile-time language choice, so switching languages means changing this line and
    /// rebuilding.
    /// </summary>
    public const LanguageType LANGUAGE_TYPE = LanguageType.SimpleChinese;

    //EasyFileStream watch
    public static bool OPEN_ASYNC_LOAD = false;


    /// <summary>
    /// MONO_LOAD_FAIL is the starting value of mono_load_dll_path, so a path still equal to "fail"
    /// means no DLL path has been assigned.
    /// </summary>
    public const string MONO_LOAD_FAIL = "fail";
    public static string mono_load_dll_path = MONO_LOAD_FAIL;

    public const string COOK_LIVE2D_PATH_ZHIJI = "Live2d/Cooking/zhiji/";

	/// <summary>
	/// Static and mutable, so it can be set for the whole process at runtime.
	/// </summary>
	public static bool IsInAudit = false;//此包是否为审核用,如果是审核用,无法连接带有外网连接角色,必须全部用客户端设置的角色

	static bool _is64bit=false;
	static bool _isCached = false;

	/// <summary>
	/// String matches use case-sensitive Contains. Any processor string containing "ARM" skips the
	/// chip check, so ARM devices are reported as x86 only through the device-model list.
	/// </summary>
	public static bool IsX86() {
		var processorType = SystemInfo.processorType;
		// pad上无SystemInfo.processorType属性,无法判断是否模拟器

		if (!processorType.Contains("ARM")) {
			// Example: a processorType of "Intel(R) Core(TM) i5" has no "ARM" and contains
			// "Intel", so the method returns true without checking the model.
			if (processorType.Contains("Intel") || processorType.Contains("AMD") || processorType.Contains("x86")) {
				return true;
			}
		}

		//手动判断模拟器
		var deviceModel = SystemInfo.deviceModel;
		// This is a fallback for emulators whose processor string reports ARM or no known vendor.
		// It matches on substrings of SystemInfo.deviceModel.
		if (deviceModel.Contains("Droid4X") || deviceModel.Contains("iToolsAVM") || deviceModel.Contains("SYD")) {
			return true;
		}

		return false;
	}

	public static bool Is64Bit() {
		return false;
	}

	public static string device = string.Empty;
	public static string os= string.Empty;

	public static string TimeLongToString(long timeUx){
		// The epoch is taken as UTC midnight on 1 Jan 1970 and shifted into the local zone, and
		// timeUx seconds are added after that. Example: in a UTC+8 zone, timeUx = 3600 gives epoch
		// 08:00, plus one hour, which prints "01月01日 09:00:00". The format has no year.
		DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970,1,1));
		return startTime.AddSeconds(timeUx).ToString("MM月dd日 HH:mm:ss"); //当地时区
	}

	/// <summary>
	/// A single shared instance seeded with "0123456789". Every caller that uses it reads and
	/// changes the same contents.
	/// </summary>
	public static StringBuilder defaultStringBuilder=new StringBuilder("0123456789");
}
