/*
 * Static facade over the platform SDK: InitSDK reads the platform name from a text config and
 * attaches the matching connector component to a persistent object, and Init then starts that
 * connector. Login, logout, pay, exit and query calls are forwarded to the connector, while the
 * On* methods pass results on to LoginManager and GameManager. With no connector, queries fall
 * back to defaults such as the default channel label or ePlatform.None.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class PlatformUtil
{
    public enum ePlatform
    {
        None = 0,//未知或者无SDK
        QQ,//QQ客户端
        Weixin,//微信客户端
    }

    public enum Platform
    {
        Default,//游戏默认的Platform
        SDK,//腾讯SDK
        QUICKSDK,//海外Quick_SDK
        RuntimeOSX,// run on a Mac: no channel recharge
        /// <summary>
        /// NONE shares Default's value, so a config reading NONE also selects the default platform,
        /// which gets no connector.
        /// </summary>
        NONE = Default,
    }

    public static Platform platform = Platform.Default;
    public static string rechargeCallBackUrl = string.Empty;
    /// <summary>
    /// 默认的渠道
    /// </summary>
    public const string DEFAULT = "pf_android_default";
    /// <summary>
    /// 这里是登出并且切换账户的标记，目前渠道都是这个标记
    /// </summary>
    public const string LOGOUT_SWITCH_ACCOUNT = "SwitchAccount";
    /// <summary>
    /// 腾讯SDK的标记
    /// </summary>
    public const string TENCENT_PLATFORM = "pf_android_tencent";
    /// <summary>
    /// quick_SDK的标记
    /// </summary>
    public const string QUICKSDK_TW_ANDROID_PLATFORM = "pf_android_quicksdk_fr_tw";
    public const string PLATFORM_CONFIG = "Config/PlatformConfig";
    private static bool _isSwitchAccount = false; //true:此次是切换账户，false:此次是直接退出游戏

    private static SDKConnectorInterface _sdkConnector = null;
    private static GameObject _sdkObject;

    private static GameObject _catchExceptionObject;

    public static GameObject Adapter_Go;//找到手机屏幕尺寸的gameobject

    public const string CHANNEL_CONFIG = "ChannelConfig";

    /// <summary>
    /// Channel labels for which IsRechargeOpen reports recharge as closed; it starts empty.
    /// </summary>
    private static List<string> _closeRechargeChannelList = new List<string>();

    public static void InitSDK()
    {       
        if (_sdkObject == null)
        {
            _sdkObject = new GameObject("SDK_Object");
            UnityEngine.GameObject.DontDestroyOnLoad(_sdkObject);
        }

        platform = Platform.Default;
        string cfg = ResourceManager.LoadTextFile(PLATFORM_CONFIG, ".txt");
        if (!string.IsNullOrEmpty(cfg))
        {
            // The text must name a Platform member; Enum.Parse is called case-sensitively here and
            // throws for any other value.
            platform = (Platform)System.Enum.Parse(typeof(Platform), cfg);
        }

        Debug.LogFormat("---InitSDK platform:{0}----", platform);
        // Only SDK and QUICKSDK get a connector; for Default or RuntimeOSX _sdkConnector keeps its
        // previous value, which is null on the first call.
        if (platform == Platform.SDK)
        {
            _sdkConnector = _sdkObject.AddComponent<SDKConnector>();
        }
        else if (platform == Platform.QUICKSDK)
        {
            _sdkConnector = _sdkObject.AddComponent<QuickSDKConnector>();
        }

        // Adapter_Go is created once, with an AdaptiveListener, whichever platform was chosen.
        if (Adapter_Go == null)
        {
            Adapter_Go = new GameObject("Adapter_Go");
            Adapter_Go.AddComponent<AdaptiveListener>();
            UnityEngine.GameObject.DontDestroyOnLoad(Adapter_Go);
        }
    }

    public static void Init()
    {
        // Init must come after InitSDK; without a connector it returns without doing anything.
        if ((_sdkObject == null) || (_sdkConnector == null))
        {
            return;
        }

        _sdkConnector.Init();
    }

    /// <summary>
    /// 加载渠道配置
    /// </summary>
    private static void LoadChannelConfig()
    {
        string channelCfg = Singleton<ResourceManager>.Instance.LoadTextAsset(CHANNEL_CONFIG);
        // The ChannelConfig asset is expected to hold a JSON array of channel label strings, which
        // replaces the whole closed-recharge list.
        _closeRechargeChannelList = JsonMapper.ToObject<List<string>>(channelCfg);
    }

    #region Login

    public static void Login(string param = "")
    {
        _sdkConnector.Login(param);
    }

    public static void OnLogin(string userId, string channel, string token, string productCode, string channelLabel, string userName, string customParams)
    {
        Singleton<LoginManager>.Instance.OnLogin(userId, channel, token, productCode, channelLabel, userName, customParams);
    }

    public static void Logout(string reason = "")
    {
        _sdkConnector.Logout(reason);
    }

    public static void OnLogout(string reason = "")
    {
        // The reason argument is not passed on; LoginManager.OnLogout is called with no arguments.
        Singleton<LoginManager>.Instance.OnLogout();
    }

    public static void ShowUserCenter()
    {
        _sdkConnector.ShowUserCenter();
        if (Global.DEBUG)
        {
            Debug.LogWarning("no platform support show user center");
        }
    }
    #endregion

    #region Recharge
    /// <summary>
    /// 静态变量渠道
    /// </summary>
    /// <returns></returns>
    public static bool IsRechargeOpen()
    {
        string channel = PlatformUtil.GetChannelLabel();
        // Example: with the list holding "pf_a" and GetChannelLabel returning "pf_a", recharge is
        // closed; any other label, including DEFAULT when there is no connector, returns true.
        if (_closeRechargeChannelList.Contains(channel))
        {
            return false;
        }
        //目前有些动态的渠道可能没有更新静态变量所以充值IOS还是检测到
        return true;
    }

    /// <summary>
    /// 弹出充值界面
    /// </summary>
    public static void Recharge(RechargeBaseInfo rechargeBaseInfo)
    {
        // With no connector, no payment UI is opened and the call returns silently.
        if ((_sdkConnector == null))
        {
            return;
        }

        _sdkConnector.Pay(rechargeBaseInfo);
    }
    #endregion

    #region QuitGame
    public static void QuitGame()
    {
        _sdkConnector.Exit();
    }

    public static void OnQuitGame()
    {
        Singleton<GameManager>.Instance.OnQuitGame();
    }
    #endregion

    #region Utility
    public static string GetChannelLabel()
    {
        if (_sdkConnector == null)
        {
            Debug.LogFormat("PlatformUtil _sdkConnector is null  GetChannelLabel:{0} ", DEFAULT);
            // With no connector, callers get the DEFAULT label rather than null; otherwise the
            // label comes from the connector.
            return DEFAULT;
        }
        return _sdkConnector.GetChannelLabel();
    }

    public static bool IsEnabled()
    {
        if (_sdkConnector == null)
        {
            return false;
        }
        return true;
    }

    public static bool CanPurchase()
    {
        return true;
    }

    public static bool IsTencentPlatform()
    {
        string channelLabel = GetChannelLabel();
        // A substring match, so any label containing "pf_android_tencent", for example with an
        // added suffix, counts as Tencent.
        return channelLabel.Contains(TENCENT_PLATFORM);
    }

    public static bool IsQQPlatform()
    {
        ePlatform pf = GetPlatform();
        return (pf == ePlatform.QQ);
    }

    public static bool IsWXPlatform()
    {
        ePlatform pf = GetPlatform();
        return (pf == ePlatform.Weixin);
    }

    public static void UpdatePayType()
    {
        if ((_sdkConnector != null))
        {
            _sdkConnector.UpdatePayType();
        }
    }

    private static ePlatform GetPlatform()
    {
        if (_sdkConnector == null)
        {
            return ePlatform.None;
        }
        // The connector's platform value is cast straight to ePlatform, so its numbering must
        // match None=0, QQ=1, Weixin=2.
        return (ePlatform)_sdkConnector.GetPlatform();
    }

    public static string GetNickName()
    {
        // Without a connector the channel label is DEFAULT, so this check already returns empty
        // before the null check below.
        if (!IsTencentPlatform())
        {
            return string.Empty;
        }

        if (_sdkConnector == null)
        {
            return string.Empty;
        }
        return _sdkConnector.GetNickName();
    }

    public static void OpenIMChat()
    {
        if (_sdkConnector == null)
        {
            return;
        }
        _sdkConnector.OpenIMChat();
    }
    #endregion
}
