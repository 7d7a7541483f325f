/*
 * Connects the game to a native Android SDK manager object. Each call here creates the Java class,
 * takes its singleton from the static getInstance, calls one named method, and disposes both
 * handles when the using blocks end. Init caches the channel label and subscribes to game, player,
 * recharge and login events, which then push role reports and statistics events to the SDK. Pay
 * first gets an order id from the login server and only then hands order and role JSON to the SDK.
 * _customDict is one shared buffer, cleared before each use by CallPay and SendRoleInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class QuickSDKConnector : MonoBehaviour, SDKConnectorInterface
{
	/// <summary>
	/// Set to Time.realtimeSinceStartup when LoginRapidly starts, in seconds since the app
	/// launched.
	/// </summary>
	private float loginStartTime;
	
	/// <summary>
	/// Sent to the SDK as plain ints, so PaySuccess goes as 1 and LoginSuccess as 3; reordering the
	/// members changes what is sent.
	/// </summary>
	public enum StatisticsEventType
	{
		None,
		PaySuccess, 
		GameLoaded,
		LoginSuccess,
	}
    /// <summary>
    /// Powers of two, so each type has its own bit; SendRoleInfo sends the number, so LevelUp goes
    /// as "4" and QuitGame as "8".
    /// </summary>
    public enum RoleInfoType
    {
        None = 0,
        Login = 0x1,
        CreatePlayer = 0x2,
        LevelUp = 0x4,
        QuitGame = 0x8,
    }

	private void Awake()
	{
	}

    public bool CanPurchase()
	{
        return true;
	}

    public void Exit()
	{
        // Creating the class and instance inside using blocks releases both Java references as
        // soon as the call returns; every SDK call below follows this pattern.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
		{
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
			{
				jo.Call("QuitGame");
			}
		}
	}

	///<summary>
	/// 获得SDK的标识名称
	///</summary>
    public string GetChannelLabel()
	{
        return "pf_android_quicksdk_fr_tw";
	}

    public string GetNickName()
	{
		return string.Empty;
	}

    public int GetPlatform()
	{
        //SDK类型
        return 0;
	}

    public void Init()
	{
	    // Init must run before any role report, because BindEvent subscribes the handlers; it also
	    // reads MainPlayer and RechargeMgr, so those must already exist at that point.
	    _channelLabel = GetChannelLabel();
		BindEvent();
	}

	public void Login(string customparams)
	{
		// On an automatic reconnect the SDK login UI is skipped, and customparams is not passed on
		// in that branch.
		if(Singleton<LoginManager>.Instance.IsReconnectAutoLogin)
		{
			LoginRapidly();
		}
		else
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
			{
				using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
				{
					jo.Call("Login", customparams);
				}
			}
		}
	}

	/// <summary>
	/// 快速登录，不执行SDK内部登录流程
	/// </summary>
	private void LoginRapidly()
	{
		loginStartTime = Time.realtimeSinceStartup;
		using(AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
		{
			using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
			{
				jo.Call("LoginRapidly");
			}
		}
	}

    public void Logout(string reason = "")
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
		{
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
			{
				jo.Call("Logout");
			}
		}
	}

	/// <summary>
	/// 同步充值流程
	/// 1、向游戏服拿支付密钥
	/// 2、向SDK发送充值请求
	/// </summary>
	/// <param name="rechargeBaseInfo"></param>
	public void Pay(RechargeBaseInfo rechargeBaseInfo)
	{
		// The payload request goes to a fixed path under the login server URL that LoginManager
		// holds.
		string url = string.Format("{0}/payload_quicksdk_frtw",
			Singleton<LoginManager>.Instance.loginServerURL);
		
		string utcTime = string.Empty;
		// The signature and the time string come from one call, so the two are sent together as a
		// pair.
		string md5Sign = SDKTools.GetMD5Sign(out utcTime);
		// The shared builder is cleared first because it may still hold text from another use; the
		// body ends up as sign=...&gameKey=...&time=....
		StringBuilder content = Global.defaultStringBuilder;
		content.Clear();
		content.AppendFormat("sign={0}", md5Sign);
		content.AppendFormat("&gameKey={0}", "YOUR_GAME_KEY");
		content.AppendFormat("&time={0}", utcTime);
		Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(url,
		     (isSuccess, responseText) =>
		{
			JsonData jsonData = JsonMapper.ToObject(responseText);
			// Only code "0" leads to a purchase, and the "data" field of that reply is used as the
			// order id; any other code ends the flow with nothing sent to the SDK.
			string code = jsonData["code"].ToString();
			if(code == "0")
			{
				ItemConfig item = Singleton<ConfigManager>.Instance.Item.GetConfigById(rechargeBaseInfo.ItemID);
				string itemName = LanUtil.GetLanStr(item.ItemName);
				// Formats the converted price with two decimals, so 5 becomes "5.00" and 4.5
				// becomes "4.50".
				string priceStr = RechargeMgr.GetPriceCount(rechargeBaseInfo.CommodityPrice).ToString("0.00");
				CallPay(rechargeBaseInfo.CommodityId.ToString(), rechargeBaseInfo.ExtProductId1, itemName, jsonData["data"].ToString(), priceStr);
			}
		}, content.ToString());
	}

	private void CallPay(string productId, string googleProductId, string productName, string orderId, string priceStr)
	{
		PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
		int serverId = playerInfo.ServerId;
		string playerName = playerInfo.PlayerName;
		long playerId = playerInfo.PlayerId;
		int playerLevel = playerInfo.PlayerLevel;
		int vipLevel = playerInfo.VipLevel;
		
		//定义工会信息
		string gangLeaderAccountName = Singleton<LoginManager>.Instance.GangLeaderAccountName;
		// The guild name stays empty unless LoginManager holds a guild leader account name; only
		// then is GangDetail read.
		string gangName = string.Empty;
		if(!string.IsNullOrEmpty(gangLeaderAccountName))
		{
			GangDetailInfo gangInfo = Singleton<GameManager>.Instance.GangMgr.GangDetail;
			GangInfo info = gangInfo.Info;
			gangName = info.Name;
		}
		// Dictionary.Add throws on a duplicate key, so the shared buffer must be cleared before
		// each batch of keys.
		_customDict.Clear();
		_customDict.Add("productName", productName);
		_customDict.Add("orderId", orderId);
		_customDict.Add("price", priceStr);
		_customDict.Add("goodsId", googleProductId);
		_customDict.Add("roleId", playerId.ToString());
		_customDict.Add("roleName", playerName);
		_customDict.Add("roleLevel", playerLevel.ToString());
		_customDict.Add("serviceName", serverId.ToString());
		_customDict.Add("vipLevel", vipLevel.ToString());
		_customDict.Add("partyName", gangName);
		
		// The first dictionary is serialized before the clear below, so json holds the order and
		// role fields and extend holds only the server, player, product and game key fields.
		string json = JsonMapper.ToJson(_customDict);
		_customDict.Clear();
		_customDict.Add("serverId", serverId.ToString());
		_customDict.Add("playerId", playerId.ToString());
		_customDict.Add("productId", productId.ToString());
		_customDict.Add("playerName", playerName);
		_customDict.Add("gameKey", "YOUR_GAME_KEY");
		
		string extend = JsonMapper.ToJson(_customDict);

		using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
		{
			using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
			{
				jo.Call("Pay", json, extend);
			}     
		}
	}
	
	public void ShowUserCenter()
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
		{
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
			{
				jo.Call("ShowCenter");
			}
		}
	}

	/// <summary>
	/// 打开客服系统
	/// </summary>
	public void OpenIMChat()
	{
		Debug.Log("QuickSDKConnector::OpenService");
	    PlayerBaseInfo playerBaseInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        string serverId = playerBaseInfo.ServerId.ToString();
        string playerName = playerBaseInfo.PlayerName;
        string playerId = playerBaseInfo.PlayerId.ToString();
        string playerLv = playerBaseInfo.PlayerLevel.ToString();
        string vipLv = playerBaseInfo.VipLevel.ToString();

        using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("SDKOpenIMChat", serverId, playerName, playerId, playerLv, vipLv);
            }
        }
	}

	public void OnAiHelpDidReceiveNotification(string msg)
	{
		Debug.Log("SDKConnector::OnAiHelpDidReceiveNotification");
		if(Singleton<GameManager>.Instance != null)
		{
			GameSettingMgr gameSettingMgr = Singleton<GameManager>.Instance.GameSettingMgr;
			gameSettingMgr.IMDidReceiveNotification(true);
		}
    }

	/// <summary>
	/// Static, so one value is shared by every instance; only OnPayType changes it.
	/// </summary>
	static PayType _payType = PayType.ApplePay;

	public enum PayType
	{
		ApplePay,
		GooglePay,
		SDKInPay,
	}
	
	/// <summary>
	/// Reused by CallPay and SendRoleInfo; each serializes it to JSON before the next clear.
	/// </summary>
	private Dictionary<string, string> _customDict = new Dictionary<string, string>();

	private string _channelLabel = string.Empty;

	/// <summary>
	/// 绑定Manager的回调事件
	/// </summary>
	private void BindEvent()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;
		gameManager.GameStartEvent += OnGameStart;
		gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChange;
		gameManager.RechargeMgr.OnRechargeSuccessEvent += OnRechargeSuccessEvent;
		
		LoginManager loginManager = Singleton<LoginManager>.Instance;
		loginManager.OnLoginResultEvent += this.OnLoginResultEvent;
	}

	private void OnGameStart(bool isInit)
	{
		// Only the initial start is reported; later GameStartEvent calls with false send nothing.
		if(!isInit)
			return;

		// A first game start right after creating a character is reported as CreatePlayer, and any
		// other first start as Login.
		if(Singleton<LoginManager>.Instance.IsCreatePlayerSuccess)
			SendRoleInfo(RoleInfoType.CreatePlayer);
		else
			SendRoleInfo(RoleInfoType.Login);
	}

	private void SendRoleInfo(RoleInfoType roleInfoType)
	{
		_customDict.Clear();
		PlayerBaseInfo playerBaseInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
		int serverId = playerBaseInfo.ServerId;
		long accountId = playerBaseInfo.AccountId;
		string playerName = playerBaseInfo.PlayerName;
		long playerId = playerBaseInfo.PlayerId;
		int playerLevel = playerBaseInfo.PlayerLevel;
		int charge = playerBaseInfo.Charge;
		int soul = playerBaseInfo.Soul;
		int gold = playerBaseInfo.Gold;
		int vipLevel = playerBaseInfo.VipLevel;
		int exp = playerBaseInfo.Exp;
		int fightAbility = (int)Singleton<GameManager>.Instance.MainPlayer.FightAbility;
		
		//定义工会信息
		string gangLeaderAccountName = Singleton<LoginManager>.Instance.GangLeaderAccountName;
		// Guild id and level stay 0 and the name stays empty when the player has no guild leader
		// account name.
		int gangLevel = 0;
		long gangId = 0;
		string gangName = string.Empty;
		if(!string.IsNullOrEmpty(gangLeaderAccountName))
		{
			GangDetailInfo gangInfo = Singleton<GameManager>.Instance.GangMgr.GangDetail;
			gangLevel = gangInfo.Level;
			GangInfo info = gangInfo.Info;
			gangId = info.GangId;
			gangName = info.Name;
		}
		
		_customDict.Add("type", ((int)roleInfoType).ToString());
		_customDict.Add("serverid", serverId.ToString());
		_customDict.Add("accountid", accountId.ToString());
		_customDict.Add("playername", playerName.ToString());
		_customDict.Add("playerid", playerId.ToString());
		_customDict.Add("playerlevel", playerLevel.ToString());
		_customDict.Add("platformid", Singleton<LoginManager>.Instance.PlatformId);
		_customDict.Add("rolecreatetime", Singleton<LoginManager>.Instance.RoleCreateTime.ToString());
		_customDict.Add("chargenum", charge.ToString());
		_customDict.Add("soulnum", soul.ToString());
		_customDict.Add("goldnum", gold.ToString());
		_customDict.Add("viplevel", vipLevel.ToString());
		_customDict.Add("experience", exp.ToString());
		_customDict.Add("gangid", gangId.ToString());
		_customDict.Add("gangname", gangName.ToString());
		_customDict.Add("ganglevel", gangLevel.ToString());
		_customDict.Add("gangleaderid", gangLeaderAccountName.ToString());
		_customDict.Add("power", fightAbility.ToString());
		// When LoginManager has no ServerInfo for this id, the report uses the literal "default"
		// as the server name.
		ServerInfo serverInfo = Singleton<LoginManager>.Instance.GetServerInfo(serverId);
		if(serverInfo != null)
		{
			_customDict.Add("servername", serverInfo.name);
		}
		else
		{
			_customDict.Add("servername", "default");
		}
		string json = JsonMapper.ToJson(_customDict);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("SendRoleInfo", json);
            }
        }
	}

	void OnPlayerAttributeChange(PlayerAttributeType type, int value)
	{
		// Only level changes lead to a report; the new value itself is not used, since
		// SendRoleInfo reads the level again from PlayerInfo.
		if(type == PlayerAttributeType.Level)
			SendRoleInfo(RoleInfoType.LevelUp);
	}

	/// <summary>
	/// 充值成功事件回调
	/// </summary>
	/// <param name="result"></param>
	private void OnRechargeSuccessEvent(RechargeResult result)
	{
		// Failed recharges send no statistics event.
		if(!result.isSuccess)
			return;
		
		Dictionary<string, string> customDict = new Dictionary<string, string>();
		customDict.Add("orderId", result.orderId);
		// If currencyAmount is fractional, the int cast drops the fraction, so 4.99 becomes 4.
		customDict.Add("amount", ((int)result.currencyAmount).ToString());
		customDict.Add("commodityId", result.commodityId.ToString());

		string json = JsonMapper.ToJson(customDict);

        using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("SendStatisticsEvent", (int)StatisticsEventType.PaySuccess);
            }
        }
	}
	
	private void OnLoginResultEvent(LoginResult result)
	{
		//统计完成登录界面
		if(result == LoginResult.PlatformLoginSuccess && !Singleton<LoginManager>.Instance.IsReconnectLogin)
		{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
            {
                using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
                {
                    jo.Call("SendStatisticsEvent",(int)StatisticsEventType.LoginSuccess);
                }
            }
		}
	}

	#region Callback
    private void OnLogout(string msg)
	{
		PlatformUtil.OnLogout(msg);
	}

    public void UpdatePayType()
    {
    }

    /// <summary>
    /// Forwards Unity's pause flag to the SDK, true when the app goes to the background and false
    /// when it returns.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.sgzy.tw.gp.sdk.SDKManager"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance"))
            {
                jo.Call("OnApplicationPause", paused);
            }
        }
    }

	void OnApplicationQuit()
	{
        // Sends a QuitGame role report while the app shuts down; it reads MainPlayer, so that must
        // still exist then.
        SendRoleInfo(RoleInfoType.QuitGame);
	}

    private void OnLoginSuccess(string msg)
	{
		// Expects a JSON object with string fields; LitJson's string cast throws if a field is not
		// a string.
		JsonData data = JsonMapper.ToObject(msg);
		string username = (string)data["username"];
		string uid = (string)data["uid"];
		string channelId = (string)data["channelid"];
		string productCode = (string)data["productcode"] ;
		string token = (string)data["token"];
		string channelUid = (string)data["channeluid"];
		string customParams = (string)data["customparams"];
		string channelLabel = (string)data["channellabel"];
		
		// The channel label passed on comes from the message, not from _channelLabel.
		PlatformUtil.OnLogin(uid, channelId, token, productCode, channelLabel, username, customParams);
	}

    private void OnLoginFailed(string msg)
	{
	}

    private void OnNo3rdExiterProvide(string msg)
    {
        // Quits through QuitGameUtil, passing true.
        QuitGameUtil.QuitGame(true);
    }

    private void OnQuitGame(string msg)
	{
		PlatformUtil.OnQuitGame();
	}

    private void OnPaySuccess(string msg)
	{
	}

    private void OnPayFailed()
	{
	}

    private void OnPayType(string type)
    {
        if(Global.DEBUG)
            Debug.LogWarning("SDKPayType: " + type);

        // Maps "0", "1" and "2" to the three pay types, so "1" sets GooglePay; any other string
        // leaves the current value as it is.
        if (type == "0")
            _payType = PayType.ApplePay;
        else if (type == "1")
            _payType = PayType.GooglePay;
        else if (type == "2")
            _payType = PayType.SDKInPay;
    }
	#endregion

	private void UnBindEvent()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;
		// Each manager is checked before its handlers are removed; LoginManager is tested through
		// its implicit bool conversion.
		if(gameManager != null)
		{
			gameManager.GameStartEvent-= OnGameStart;
			gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChange;		
			gameManager.RechargeMgr.OnRechargeSuccessEvent -= OnRechargeSuccessEvent;
		}
		
		LoginManager loginManager = Singleton<LoginManager>.Instance;
		if(loginManager)
		{
			loginManager.OnLoginResultEvent -= this.OnLoginResultEvent;
		}
	}
}
