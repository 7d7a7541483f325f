/*
 * Connects the game to an Android native SDK object, which is fetched anew for each call through a
 * static getInstance on one Java class. Awake hooks game initialization and initializes the native
 * side. Init must be called later, once GameManager and LoginManager exist, to subscribe to game
 * start, attribute changes, recharge success and login results, which become statistics events or
 * role-info reports. SendRoleInfo, Pay and PayQuickSDK gather player, gang and server data into
 * string dictionaries, serialize them with LitJson and pass the JSON to native methods. The
 * private methods in the callback region are not called from this class; they forward login, quit
 * and payment results to PlatformUtil, QuitGameUtil and RechargeMgr. EncryptionHelper and SDKTools
 * supply MD5 hex strings, a timestamp signature, PlayerPrefs wrappers and form building.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

public class SDKConnector : MonoBehaviour, SDKConnectorInterface
{
    /// <summary>
    /// Members are sent to the native side as their int values (None 0, PaySuccess 1, GameLoaded 2,
    /// LoginSuccess 3), so reordering them changes what is reported.
    /// </summary>
    public enum StatisticsEventType
    {
        None,
        PaySuccess,
        GameLoaded,
        LoginSuccess,
    }

    public enum TencentPayType
    {
        QQ,
        WeChat,
        Default,
    }

    /// <summary>
    /// Values are distinct bits 0, 1, 2, 4 and 8; SendRoleInfo sends the decimal value as "type",
    /// so LevelUp goes out as "4".
    /// </summary>
    public enum RoleInfoType
    {
        None = 0,
        Login = 1,
        CreatePlayer = 1 << 1,
        LevelUp = 1 << 2,
        QuitGame = 1 << 3,
    }

    public enum PayType
    {
        ApplePay,
        GooglePay,
        SDKInPay
    }

    private const string CRYPTO_KEY = "#)";   

    /// <summary>
    /// Static, so the value set by OnPayType is shared by every instance.
    /// </summary>
    private static PayType _payType = PayType.ApplePay;

    private int _totalCache;

    private int _productIdCache;

    private int _cntCache;

    /// <summary>
    /// Shared by SendRoleInfo and PayQuickSDK; each clears it first because Dictionary.Add throws
    /// on a key that is already present.
    /// </summary>
    private Dictionary<string, string> _customDict = new Dictionary<string, string>();

    private string _channelLabel = string.Empty;

    private string _appKey = "";

    private MD5CryptoServiceProvider _md5Provider = new MD5CryptoServiceProvider();

    private GameVersion _gameVersionOld = new GameVersion(2, 9, 230);

    private string _uintNameCache = string.Empty;

    private string _callbackInfoCache = string.Empty;

    private string _extInfoCache = string.Empty;

    private float loginStartTime;

    /// <summary>
    /// Subscribes to GameInitEvent before initializing the native SDK, so OnGameInit can later
    /// report the loaded event.
    /// </summary>
    private void Awake()
    {
        GameInitializer gameInitializer = GameInitializer.Instance;
        gameInitializer.GameInitEvent += new Callback(OnGameInit);

        InitSDK();
    }


    private void InitSDK()
    {
        // The using blocks release the JNI references right after the call; every native call in
        // this class follows the same pattern.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("Init");
            }
        }
    }

    /// <summary>
    /// Requires GameManager.MainPlayer and RechargeMgr to be non-null, since their events are
    /// subscribed directly.
    /// </summary>
    public void Init()
    {
        _channelLabel = GetChannelLabel();

        GameManager gameMgr = GameManager.Instance;
        gameMgr.GameStartEvent += new Callback<bool>(OnGameStart);
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += new Callback<PlayerAttributeType, int>(OnPlayerAttributeChange);
        gameMgr.RechargeMgr.OnRechargeSuccessEvent += new Callback<RechargeResult>(OnRechargeSuccessEvent);

        LoginManager loginMgr = LoginManager.Instance;
        loginMgr.OnLoginResultEvent += new Callback<LoginResult>(OnLoginResultEvent);
    }

    /// <summary>
    /// Removing with a freshly built delegate works because delegate equality compares the target
    /// and the method. MainPlayer is still dereferenced whenever GameManager exists.
    /// </summary>
    private void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.GameStartEvent -= new Callback<bool>(OnGameStart);
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= new Callback<PlayerAttributeType, int>(OnPlayerAttributeChange);
            gameMgr.RechargeMgr.OnRechargeSuccessEvent -= new Callback<RechargeResult>(OnRechargeSuccessEvent);
        }

        GameInitializer gameInitializer = GameInitializer.Instance;
        // Unity's bool conversion is false for a destroyed object as well as for null.
        if (gameInitializer)
        {
            gameInitializer.GameInitEvent -= new Callback(OnGameInit);
        }

        LoginManager loginMgr = LoginManager.Instance;
        if (loginMgr)
        {
            loginMgr.OnLoginResultEvent -= new Callback<LoginResult>(OnLoginResultEvent);
        }
    }

    void OnPlayerAttributeChange(PlayerAttributeType type, int value)
    {
        // Only level changes produce a role report; other attributes are ignored.
        if (type == PlayerAttributeType.Level)
        {
            SendRoleInfo(RoleInfoType.LevelUp);
        }
    }

    private void OnGameInit()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("SendStatisticsEvent", (int)StatisticsEventType.GameLoaded);
            }
        }
    }

    private void OnRechargeSuccessEvent(RechargeResult result)
    {
        // Failed recharges report nothing; on success only the PaySuccess event type reaches the
        // native side.
        if (!result.isSuccess) return;

        Dictionary<string, string> payParamDic = new Dictionary<string, string>();
        payParamDic.Add("orderId", result.orderId);
        payParamDic.Add("amount", ((int)result.currencyAmount).ToString());
        payParamDic.Add("commodityId", result.commodityId.ToString());
        string payParams = LitJson.JsonMapper.ToJson(payParamDic);

        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("SendStatisticsEvent", (int)StatisticsEventType.PaySuccess);
            }
        }
    }

    private void OnLoginResultEvent(LoginResult result)
    {
        // Reconnect logins do not send the login statistics event a second time.
        if (result == LoginResult.PlatformLoginSuccess && !LoginManager.Instance.IsReconnectLogin)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
            {
                using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
                {
                    jo.Call("SendStatisticsEvent", (int)StatisticsEventType.LoginSuccess);
                }
            }
        }
    }

    private void OnGameStart(bool isInit)
    {
        // Reports only on the initial start: CreatePlayer when the player was just created,
        // otherwise Login.
        if (!isInit) return;

        if (LoginManager.Instance.IsCreatePlayerSuccess)
        {
            SendRoleInfo(RoleInfoType.CreatePlayer);
        }
        else
        {
            SendRoleInfo(RoleInfoType.Login);
        }
    }

    public void Login(string customparams)
    {
        // A reconnect auto-login takes the rapid path, and customparams are not passed to the
        // native side on it.
        if (LoginManager.Instance.IsReconnectAutoLogin)
        {
            LoginRapidly();
        }
        else
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
            {
                using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
                {
                    jo.Call("Login", customparams);
                }
            }
        }
    }

    private void LoginRapidly()
    {
        // Records the real time at which the rapid login began.
        loginStartTime = Time.realtimeSinceStartup;

        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("LoginRapidly");
            }
        }
    }

    public void Logout(string reason = "")
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("Logout");
            }
        }
    }

    public void Exit()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("QuitGame");
            }
        }
    }

    private void SendRoleInfo(RoleInfoType roleInfoType)
    {
        // Clearing first lets the same dictionary be reused without duplicate-key failures from
        // Add.
        _customDict.Clear();

        PlayerBaseInfo playerInfo = GameManager.Instance.MainPlayer.PlayerInfo;

        int serverId = playerInfo.ServerId;
        long accountId = playerInfo.AccountId;
        string playerName = playerInfo.PlayerName;
        long playerId = playerInfo.PlayerId;
        int playerLevel = playerInfo.PlayerLevel;
        int charge = playerInfo.Charge;
        int soul = playerInfo.Soul;
        int gold = playerInfo.Gold;
        int vipLv = playerInfo.VipLevel;
        int exp = playerInfo.Exp;
        // The cast to int drops any fractional part of FightAbility.
        int fightAbility = (int)GameManager.Instance.MainPlayer.FightAbility;

        string gangLeaderAccountName = LoginManager.Instance.GangLeaderAccountName;
        int gangLevel = 0;
        long gangId = 0;
        string gangName = string.Empty;
        // Gang fields are read only when a gang leader account name exists; otherwise the report
        // sends 0, 0 and an empty name.
        if (!string.IsNullOrEmpty(gangLeaderAccountName))
        {
            GangDetailInfo gangDetail = GameManager.Instance.GangMgr.GangDetail;
            gangLevel = gangDetail.Level;

            GangInfo gangInfo = gangDetail.Info;
            gangId = gangInfo.GangId;
            gangName = gangInfo.Name;
        }
        _customDict.Add("type", ((int)roleInfoType).ToString());
        _customDict.Add("serverid", serverId.ToString());
        _customDict.Add("accountid", accountId.ToString());
        _customDict.Add("playername", playerName.ToString());
        _customDict.Add("playerid", playerId.ToString());
        _customDict.Add("playerlevel", playerLevel.ToString());
        _customDict.Add("platformid", LoginManager.Instance.PlatformId);
        _customDict.Add("rolecreatetime", LoginManager.Instance.RoleCreateTime.ToString());
        _customDict.Add("chargenum", charge.ToString());
        _customDict.Add("soulnum", soul.ToString());
        _customDict.Add("goldnum", gold.ToString());
        _customDict.Add("viplevel", vipLv.ToString());
        _customDict.Add("experience", exp.ToString());
        _customDict.Add("gangid", gangId.ToString());
        _customDict.Add("gangname", gangName.ToString());
        _customDict.Add("ganglevel", gangLevel.ToString());
        _customDict.Add("gangleaderid", gangLeaderAccountName.ToString());

        _customDict.Add("power", fightAbility.ToString());

        // Falls back to "default" when the server id is not known to LoginManager.
        ServerInfo serverInfo = LoginManager.Instance.GetServerInfo(serverId);
        if (serverInfo != null)
        {
            _customDict.Add("servername", serverInfo.name);
        }
        else
        {
            _customDict.Add("servername", "default");
        }

        // Every value is a string, so the JSON is a flat object of string fields.
        string json = LitJson.JsonMapper.ToJson(_customDict);
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("SendRoleInfo", json);
            }
        }
    }

    /// <summary>
    /// Builds two JSON payloads: one describing the order and role for the SDK, and one custom
    /// payload that carries the game key. Both use priceStr unchanged.
    /// </summary>
    public void PayQuickSDK(string productId, string googleProductId, string productName, string orderId, string priceStr)
    {

        PlayerBaseInfo playerInfo = GameManager.Instance.MainPlayer.PlayerInfo;

        int serverId = playerInfo.ServerId;
        string playerName = playerInfo.PlayerName;
        long playerId = playerInfo.PlayerId;
        int playerLevel = playerInfo.PlayerLevel;

        int vipLevel = playerInfo.VipLevel;

        string gangLeaderAccountName = LoginManager.Instance.GangLeaderAccountName;
        string gangName = string.Empty;
        if (!string.IsNullOrEmpty(gangLeaderAccountName))
        {
            GangDetailInfo gangDetail = GameManager.Instance.GangMgr.GangDetail;
            GangInfo gangInfo = gangDetail.Info;
            gangName = gangInfo.Name;
        }

        // Cleared only after the gang lookup, which does not touch the dictionary; it is the same
        // dictionary SendRoleInfo uses.
        _customDict.Clear();

        _customDict.Add("productName", productName);
        _customDict.Add("orderId", orderId);
        _customDict.Add("price", priceStr);

        _customDict.Add("goodsId", googleProductId);
        _customDict.Add("roleId", playerId.ToString());
        _customDict.Add("roleName", playerName);
        _customDict.Add("roleLevel", playerLevel.ToString());
        // The value under serviceName is the numeric server id, not the server name.
        _customDict.Add("serviceName", serverId.ToString());
        _customDict.Add("vipLevel", vipLevel.ToString());
        _customDict.Add("partyName", gangName);

        string json = LitJson.JsonMapper.ToJson(_customDict);

        Dictionary<string, string> platformCustomDict = new Dictionary<string, string>();
        platformCustomDict.Add("serverId", serverId.ToString());
        platformCustomDict.Add("playerId", playerId.ToString());
        platformCustomDict.Add("productId", productId);
        platformCustomDict.Add("price", priceStr);
        platformCustomDict.Add("googleProductId", googleProductId);
        platformCustomDict.Add("playerName", playerName);

        platformCustomDict.Add("gameKey", SDKTools.gameKey);

        string platformJson = LitJson.JsonMapper.ToJson(platformCustomDict);

        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("Pay", json, platformJson);
            }
        }
    }

    /// <summary>
    /// The total comes from CommodityPrice.PriceCount and the count is always 1. The item config
    /// must exist, or reading its name throws.
    /// </summary>
    public void Pay(RechargeBaseInfo rechargeBaseInfo)
    {
        int total = rechargeBaseInfo.CommodityPrice.PriceCount;
        int productId = rechargeBaseInfo.CommodityId;
        int cnt = 1;

        ItemConfig itemCfg = ConfigManager.Instance.Item.GetConfigById(rechargeBaseInfo.ItemID);
        string unitName = LanUtil.GetLanStr(itemCfg.ItemName);

        Dictionary<string, string> params1 = new Dictionary<string, string>();

        PlayerBaseInfo playerInfo = GameManager.Instance.MainPlayer.PlayerInfo;
        int serverId = playerInfo.ServerId;
        long accountId = playerInfo.AccountId;
        long playerId = playerInfo.PlayerId;
        
        // serverInfo may be null; params2 then uses "default" as the server name.
        ServerInfo serverInfo = LoginManager.Instance.GetServerInfo(serverId);
        params1.Add("gamealias", SDKTools.gameKey);
        params1.Add("serverid", serverId.ToString());
        params1.Add("accountid", accountId.ToString());
        params1.Add("playerid", playerId.ToString());
        params1.Add("productid", productId.ToString());

        Dictionary<string, string> params2 = new Dictionary<string, string>();
        params2.Add("soulnum", playerInfo.Soul.ToString());
        params2.Add("servername", serverInfo != null ? serverInfo.name : "default");
        params2.Add("playername", playerInfo.PlayerName);
        params2.Add("playerlevel", playerInfo.PlayerLevel.ToString());
        params2.Add("viplevel", playerInfo.VipLevel.ToString());
        params2.Add("platformid", LoginManager.Instance.PlatformId);
        params2.Add("productName", unitName);

        string gangLeaderAccountName = LoginManager.Instance.GangLeaderAccountName;
        string gangName = string.Empty;
        if (!string.IsNullOrEmpty(gangLeaderAccountName))
        {
            GangDetailInfo gangDetail = GameManager.Instance.GangMgr.GangDetail;
            GangInfo gangInfo = gangDetail.Info;
            gangName = gangInfo.Name;
        }
        params2.Add("gangname", gangName);

        string payParams = LitJson.JsonMapper.ToJson(params1);
        string payRoleInfo = LitJson.JsonMapper.ToJson(params2);

        if (Global.LOG)
        {
            UnityEngine.Debug.Log("Pay: total:" + total + " productId:" + productId + " cnt: " + cnt + " unitname: " + unitName);
        }

        UnityEngine.Debug.Log("-------------------go to sdk ------------------------");
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                // Calls a five-argument native Pay, unlike the two-argument Pay in PayQuickSDK, so
                // the native side must accept both signatures.
                jo.Call("Pay", total, productId, cnt, payParams, payRoleInfo);
            }
        }
    }

    private void OnLogout(string msg)
    {
        PlatformUtil.OnLogout(msg);       
    }

    public void UpdatePayType()
    {
    }

    /// <summary>
    /// Forwards every pause and resume to the native side.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("OnApplicationPause", paused);
            }
        }
    }

    /// <summary>
    /// Sends a quit report, which still reads MainPlayer and the LoginManager data at quit time.
    /// </summary>
    private void OnApplicationQuit()
    {
        SendRoleInfo(RoleInfoType.QuitGame);
    }

    #region SDK回调方法
    /// <summary>
    /// The message must be a JSON object with all eight keys as strings; a missing key or a
    /// non-string value throws before PlatformUtil is reached.
    /// </summary>
    private void OnLoginSuccess(string msg)
    {
        JsonData jd = LitJson.JsonMapper.ToObject(msg);

        string username = (string)jd["username"];
        string userID = (string)jd["uid"];
        string channelID = (string)jd["channelid"];
        string productCode = (string)jd["productcode"];
        string token = (string)jd["token"];
        string channelUserId = (string)jd["channeluid"];
        string customparams = (string)jd["customparams"];
        string channelLabel = (string)jd["channellabel"];

        PlatformUtil.OnLogin(userID, channelID, token, productCode, channelLabel, username, customparams);
    }

    private void OnLoginFailed(string msg)
    {
    }

    private void OnNo3rdExiterProvide(string msg)
    {
        QuitGameUtil.QuitGame(true);
    }

    private void OnQuitGame(string msg)
    {
        PlatformUtil.OnQuitGame();
    }

    /// <summary>
    /// Acts only when PlatformUtil.IsTencentPlatform is true. productid is read as an int and the
    /// rest as strings, and "type" is parsed by TencentPayType member name, so "Default" becomes 2.
    /// </summary>
    private void OnPaySuccess(string msg)
    {
        if (PlatformUtil.IsTencentPlatform())
        {
            JsonData jd = LitJson.JsonMapper.ToObject(msg);
            int productId = (int)jd["productid"];
            string openId = (string)jd["openid"];
            string openKey = (string)jd["openkey"];
            string payToken = (string)jd["paytoken"];
            string amount = (string)jd["amount"];
            string zoneId = (string)jd["zoneid"];
            string pfKey = (string)jd["pfkey"];
            string pf = (string)jd["pf"];
            int tencentPayType = (int)System.Enum.Parse(typeof(TencentPayType), (string)jd["type"]);
            RechargeMgr rm = GameManager.Instance.RechargeMgr;
            rm.ReqRechargeTencentSuccess(openId, openKey, payToken, productId, amount, zoneId, pf, pfKey, tencentPayType);
        }
    }

    private void OnPayFailed()
    {
    }

    /// <summary>
    /// Maps "0", "1" and "2" to the first, second and third PayType members in order; any other
    /// string leaves _payType unchanged.
    /// </summary>
    private void OnPayType(string type)
    {
        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning("SDKPayType: " + type);
        }

        if (type == "0")
        {
            _payType = PayType.ApplePay;
        }
        else if (type == "1")
        {
            _payType = PayType.GooglePay;
        }
        else if (type == "2")
        {
            _payType = PayType.SDKInPay;
        }
    }
    #endregion

    public void ShowUserCenter()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("ShowCenter");
            }
        }
    }

    /// <summary>
    /// Returns a fixed label; Init stores it in _channelLabel.
    /// </summary>
    public string GetChannelLabel()
    {
        return "pf_android_quicksdk_fr_tw";
    }

    /// <summary>
    /// Always allows purchases on this connector.
    /// </summary>
    public bool CanPurchase()
    {
        return true;
    }

    /// <summary>
    /// An empty or null reason falls back to language string 46; LoginClosedNotice does the same
    /// with 47.
    /// </summary>
    public void RechargeClosedNotice(string reason)
    {
        if (string.IsNullOrEmpty(reason))
        {
            reason = LanUtil.GetLanStr(46);
        }
        AlertMgr.Instance.OpenYesPanel(reason, null);

    }

    public void LoginClosedNotice(string reason)
    {
        if (string.IsNullOrEmpty(reason))
        {
            reason = LanUtil.GetLanStr(47);
        }
         AlertMgr.Instance.OpenYesPanel(reason, null);

    }

    public void OpenIMChat()
    {
        UnityEngine.Debug.Log("SDKConnector::OpenService");
    }

    /// <summary>
    /// Returns whatever int the native GetPlatform reports.
    /// </summary>
    public int GetPlatform()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                return jo.Call<int>("GetPlatform");
            }
        }
    }

    public string GetNickName()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                return jo.Call<string>("GetNickName");
            }
        }
    }
}

/// <summary>
/// Static MD5 helpers that return uppercase hex text.
/// </summary>
public class EncryptionHelper
{
    /// <summary>

    /// 获取MD5字符串

    /// </summary>

    public static string GetMd5Str(string ConvertString)
    {


        string strResult = String.Empty;

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

        // Encoding.Default depends on the platform. BitConverter.ToString with offset 4 and length
        // 8 renders bytes 4 to 11 as "XX-XX-…", so removing the dashes leaves 16 uppercase hex
        // characters, the middle half of the 32-character digest.
        strResult = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(ConvertString)), 4, 8);

        strResult = strResult.Replace("-", String.Empty);

        return strResult;



    }

    /// <summary>
    /// 用MD5CryptoServiceProvider加密
    /// </summary>
    /// <param name="str">加密的字符串，加密成一个16字节的字符数组。</param>
    /// <returns>转换后的字符串</returns>
    public static string GetMd5HashStr(string str)
    {
        // Hashes the UTF-8 bytes and appends each of the 16 digest bytes as two uppercase hex
        // digits, giving 32 characters.
        string strStand = string.Empty;
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

        // Convert the input string to a byte array and compute the hash.
        byte[] data = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
        //输出加密后的数组
        for (int i = 0; i < data.Length; i++)
        {
            strStand += data[i].ToString("X2");
        }

        return strStand;
    }


}
public static class SDKTools
{
    public const string gameKey = "YOUR_GAME_KEY";

    /// <summary>
    /// Seconds since the Unix epoch in UTC; Convert.ToInt64 rounds the fractional seconds to a
    /// whole number.
    /// </summary>
    public static string GetTimeStamp()
    {
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
    }

    /// <summary>
    /// The signature is the MD5 hex of the game key, the timestamp and a fixed string constant
    /// joined in that order. The timestamp is returned through out so the caller sends the same
    /// value that was signed.
    /// </summary>
    public static string GetMD5Sign(out string time)
    {
        time = GetTimeStamp();
        string src = string.Format("{0}{1}{2}", gameKey, time, "YOUR_SIGN_SECRET");
        return EncryptionHelper.GetMd5HashStr(src);
    }

    public static void SetPlayerPrefsInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static int GetPlayerPrefsInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    /// <summary>
    /// A null or empty dictionary yields an empty form rather than null.
    /// </summary>
    public static WWWForm GetFormParam(Dictionary<string, string> dic)
    {
        WWWForm form = new WWWForm();
        if (dic != null && dic.Count > 0)
        {
            foreach (KeyValuePair<string, string> pair in dic)
            {
                form.AddField(pair.Key, pair.Value);
            }
        }
        return form;
	}
}
