/*
 * Handles binding a phone number to the logged-in account. When the server's
 * open-phone-registration message arrives, the manager stores the rewards, unlocks the feature and
 * asks a game backend whether the account is registered; that reply can lock the feature again.
 * ReqVerify sends an MD5-signed SMS request, and a successful reply starts a 60-second countdown
 * that moves CurRegState from Verify to Reg. ReqReg, allowed only in Reg, sends the code with the
 * stored number. On success the new uid goes to the game backend, and a reply of code 1 reports
 * the binding to the game server and raises RegSuccessEvent.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;

public class MobilePhoneMgr : GameSystem {
  public const string gameID_android = "YOUR_GAME_ID";
  public const string gameID_IOS = "YOUR_GAME_ID";
  public const string gameKey_android = "YOUR_GAME_KEY";
  public const string gameKey_IOS = "YOUR_GAME_KEY";
  /// <summary>
  /// Verify means a code may be requested; Reg means a code was sent and the countdown is still
  /// running, so only registration is accepted.
  /// </summary>
  public enum RegState {
    Verify,
    Reg
  }
  /// <summary>
  /// Values 2 to 5 come from local checks, while server reply codes are cast straight into this
  /// enum, so a code with no member here becomes an unnamed value.
  /// </summary>
  public enum VerifyResult {
    Success = 1,
    InvalidTelephoneNum,
    InReg,
    InvalidVerifyCode,
    InVerify,
    UserAlreadyExist = 40000001,
    VerifyCodeError = 40000002,
    TelephoneNumAlreadyExist = 40000005
  }
  /// <summary>
  /// Filled by LitJson from the SMS reply; code is a string that may carry quotes, which the
  /// handlers strip before parsing.
  /// </summary>
  public struct VerifyResponseInfo {
    public string status;
    public string code;
    public string info;
  }
  public struct RegResponseInfo {
    public string uName;
    public string pwd;
    public string status;
    public string sessionId;
    public string uId;
    public string code;
    public string info;
  }
  /// <summary>
  /// Reply of the game backend: on the isReg call, code 0 keeps the feature open; on the reg call,
  /// code 1 means the binding succeeded.
  /// </summary>
  public struct GameResponseInfo {
    public int code;
    public string msg;
  }
  public event Callback<VerifyResult> VerifyResultEvent;
  public event Callback RegSuccessEvent;
  public event Callback TickEvent;
  public event Callback RegStateStateChangedEvent;
  public const int VERIFY_CODE_LENGTH = 6;
  private string _telephoneNum = string.Empty;
  /// <summary>
  /// Absolute TimeManager.SystemTime at which the countdown ends; Tick recomputes the remaining
  /// time from it, so delayed or skipped ticks do not make the countdown drift.
  /// </summary>
  private float _verifyTime;
  private float _verifyLeftTime;
  private string _imei = null;
  private string _mac;
  private string _newuid;
  /// <summary>
  /// One provider instance is kept and reused by every GetMD5Code call.
  /// </summary>
  private MD5CryptoServiceProvider _md5Provider = new MD5CryptoServiceProvider();
  private RegState _curRegState;
  private TimerEvent _timerEvent;
  /// <summary>
  /// Replaced as a whole by each open message and emptied on login.
  /// </summary>
  private List<ItemInfo> _rewardList = new List<ItemInfo>();
  public List<ItemInfo> RewardList {
    get { return this._rewardList; }
  }
  public RegState CurRegState {
    get { return this._curRegState; }
    private set {
      // The equality guard means RegStateStateChangedEvent fires only on a real transition.
      if (this._curRegState == value) {
        return;
      }
      this._curRegState = value;
      if (this.RegStateStateChangedEvent != null) {
        this.RegStateStateChangedEvent();
      }
    }
  }
  public float VerifyLeftTime {
    get { return this._verifyLeftTime; }
    private set {
      if (this._verifyLeftTime == value) {
        return;
      }
      this._verifyLeftTime = value;
      // The state follows the countdown: any nonzero time left means Reg, exactly 0 means Verify.
      // Setting 60 from Verify therefore raises RegStateStateChangedEvent before TickEvent.
      this.CurRegState = this._verifyLeftTime == 0 ? RegState.Verify : RegState.Reg;
      if (this.TickEvent != null) {
        this.TickEvent();
      }
    }
  }
  /// <summary>
  /// Fetched lazily from the Android helper and cached; a null or empty result is fetched again on
  /// the next read, and OnLogin clears the cache.
  /// </summary>
  public string Imei {
    get {
      if (string.IsNullOrEmpty(this._imei)) {
        this._imei = GetIMEI();
      }
      return this._imei;
    }
  }
  public string Mac {
    get {
      if (string.IsNullOrEmpty(this._mac)) {
        this._mac = GetMac();
      }
      return this._mac;
    }
  }
  public string ChannelId {
    get { return Singleton<LoginManager>.Instance.Channel; }
  }
  public string ChannelLabel {
    get { return PlatformUtil.GetChannelLabel(); }
  }
  /// <summary>
  /// Removes the handler that the constructor subscribed.
  /// </summary>
  public override void Destroy() {
    UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
    if (unityNetWork != null) {
      unityNetWork.Protocol.OnResOpenPhoneRegMessage -= ResOpenPhoneReg;
    }
  }
  public override void OnStart(bool isInit) {
    if (!isInit) {
      return;
    }
  }
  public override void OnLogin(bool isInit) {
    if (!isInit) {
      return;
    }
    this._telephoneNum = string.Empty;
    this._imei = null;
    this._mac = null;
    // The field is assigned directly, bypassing the setter, so no RegStateStateChangedEvent is
    // raised on login.
    this._curRegState = RegState.Verify;
    this._newuid = null;
    this._rewardList.Clear();
  }
  /// <summary>
  /// Subscribes at construction, so UnityNetWork's singleton must already exist here; it is
  /// dereferenced without a check.
  /// </summary>
  public MobilePhoneMgr() {
    UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
    unityNetWork.Protocol.OnResOpenPhoneRegMessage += ResOpenPhoneReg;
  }
  private void ResOpenPhoneReg(Message msg) {
    if (Global.LOG) {
      Debug.Log("recieve ResOpenPhoneRegMessage");
    }
    ResOpenPhoneRegMessage regMsg = msg as ResOpenPhoneRegMessage;
    this._rewardList = regMsg.GetReward();
    // The feature is unlocked first; the isReg reply handled in OnGameVerify may lock it again.
    this.UpdateSystemUnlockState(true);
    this.ReqGameVerify();
  }
  private void UpdateSystemUnlockState(bool unlock) {
    GameManager gameManager = Singleton<GameManager>.Instance;
    gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.MobilePhone, unlock);
  }
  private void ReqGameVerify() {
    LoginManager loginMgr = Singleton<LoginManager>.Instance;
    var sb = new StringBuilder();
    sb.AppendFormat("channel={0}", this.ChannelLabel);
    sb.AppendFormat("&account={0}", loginMgr.AccountId);
    sb.AppendFormat("&channelKey={0}", "YOUR_CHANNEL_KEY");
    Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest("http://mg-api.example/interface-mg/lhsl/isReg", OnGameVerify, sb.ToString());
  }
  private void OnGameVerify(bool isSuccess, string responseContent) {
    // The -10000 sentinel survives when parsing throws, so an unreadable reply is treated as the
    // feature not being open; isSuccess itself is not consulted.
    GameResponseInfo responseInfo = new GameResponseInfo();
    responseInfo.code = -10000;
    try {
      responseInfo = JsonMapper.ToObject<GameResponseInfo>(responseContent);
    } catch (Exception e) {
      string content = string.IsNullOrEmpty(responseContent) ? string.Empty : responseContent;
      if (Global.DEBUG) {
        Debug.LogWarningFormat("GameResponseInfo:{0} responseContent:{1}", e.Message, content);
      }
    }
    // 0 成功 如果不为0 则显示没有开启此功能
    if (responseInfo.code != 0 || responseInfo.code == -10000) {
      UpdateSystemUnlockState(false);
    }
    if (Global.LOG) {
      Debug.Log(string.Format("OnGameVerify isReg responseContent:{0}", responseContent));
    }
  }
  /// <summary>
  /// The number is checked before the state, so a malformed number is reported even while a
  /// countdown runs.
  /// </summary>
  private VerifyResult CanReqVerify(string telephone) {
    if (!IsTelephone(telephone)) {
      return VerifyResult.InvalidTelephoneNum;
    }
    if (this.CurRegState == RegState.Reg) {
      return VerifyResult.InReg;
    }
    return VerifyResult.Success;
  }
  public VerifyResult ReqVerify(string telephone) {
    VerifyResult canVerifyResult = this.CanReqVerify(telephone);
    if (canVerifyResult != VerifyResult.Success) {
      return canVerifyResult;
    }
    // The number is kept for ReqReg and ReqGameReg; it is stored before the request is sent.
    this._telephoneNum = telephone;
    string channelId = this.ChannelId;
    string sysType = GetSysType().ToString();
    const string version = "5";
    string gameID = GetGameID();
    string gameKey = GetGameKey();
    const string funcNo = "5";
    // Keys appear in alphabetical order with gameKey appended last; gameKey enters only the
    // signature, never the sent parameters. funcNo and version are parsed to int, so "5" is
    // formatted as 5.
    string signCodeFormat =
      "channelID={0}&funcNo={1}&gameID={2}&imei={3}&mac={4}&sysType={5}&telephone={6}&version={7}&gameKey={8}";
    string signCode = string.Format(signCodeFormat, channelId, int.Parse(funcNo), gameID, this.Imei, this.Mac, sysType,
                                     telephone, int.Parse(version), gameKey);
    string signMd5 = GetMD5Code(signCode);
    Debug.Log(string.Format("ReqVerify signMd5:{0}", signMd5));
    // The body is param= followed by a JSON-like object built from GetParamStr pieces, then &sign=
    // and the hash; the last pair passes false so no trailing comma is written.
    var sb = new StringBuilder();
    sb.Append("param={");
    sb.Append(GetParamStr("version", version));
    sb.Append(GetParamStr("sysType", sysType));
    sb.Append(GetParamStr("channelID", channelId));
    sb.Append(GetParamStr("gameID", gameID));
    sb.Append(GetParamStr("mac", this.Mac));
    sb.Append(GetParamStr("imei", this.Imei));
    sb.Append(GetParamStr("funcNo", funcNo));
    sb.Append(GetParamStr("telephone", telephone, false));
    sb.Append("}&sign=").Append(signMd5);
    Debug.Log(string.Format("ReqVerify param:{0}", sb));
    Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest("http://sdk-api.example/inter/v5/otherChannelUserReg2SentSms.page", OnCheck, sb.ToString());
    return VerifyResult.Success;
  }
  private VerifyResult CanReg(string vcode) {
    if (!IsValidVerifyCode(vcode)) {
      return VerifyResult.InvalidVerifyCode;
    }
    // Registration needs a running countdown: once VerifyLeftTime reaches 0 the state falls back
    // to Verify and ReqReg returns InVerify.
    if (this.CurRegState == RegState.Verify) {
      return VerifyResult.InVerify;
    }
    return VerifyResult.Success;
  }
  public VerifyResult ReqReg(string vcode) {
    VerifyResult canRegResult = this.CanReg(vcode);
    if (canRegResult != VerifyResult.Success) {
      return canRegResult;
    }
    MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
    string channelId = this.ChannelId;
    string sysType = GetSysType().ToString();
    const string version = "5";
    string gameID = GetGameID();
    string gameKey = GetGameKey();
    const string funcNo = "5";
    // An empty adCode leads the signed string, keeping the alphabetical key order; it is also sent
    // empty in the parameters.
    string signCodeFormat =
      "adCode=&channelID={0}&funcNo={1}&gameID={2}&imei={3}&mac={4}&sysType={5}&telephone={6}&vcode={7}&version={8}&gameKey={9}";
    string signCode = string.Format(signCodeFormat, channelId, int.Parse(funcNo), gameID, this.Imei, this.Mac, sysType,
                                    this._telephoneNum, vcode, int.Parse(version), gameKey);
    string signMd5 = GetMD5Code(signCode);
    Debug.Log(string.Format("ReqReg signMd5:{0}", signMd5));
    var sb = new StringBuilder();
    sb.Append("param={");
    sb.Append(GetParamStr("version", version));
    sb.Append(GetParamStr("sysType", sysType));
    sb.Append(GetParamStr("channelID", channelId));
    sb.Append(GetParamStr("gameID", gameID));
    sb.Append(GetParamStr("funcNo", funcNo));
    sb.Append(GetParamStr("mac", this.Mac));
    sb.Append(GetParamStr("imei", this.Imei));
    sb.Append(GetParamStr("telephone", this._telephoneNum));
    sb.Append(GetParamStr("vcode", vcode));
    sb.Append(GetParamStr("adCode", string.Empty, false));
    sb.Append("}&sign=").Append(signMd5);
    Debug.Log(string.Format("ReqReg param:{0}", sb));
    Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest("http://sdk-api.example/inter/v5/otherChannelUserQuickRegister.page", OnReg, sb.ToString());
    return VerifyResult.Success;
  }
  /// <summary>
  /// Encoding.Default depends on the platform. The 16 hash bytes become "A1-B2-…" from
  /// BitConverter, then dashes are removed and letters lowered, giving 32 lowercase hex characters.
  /// </summary>
  private string GetMD5Code(string signCode) {
    byte[] inputBytes = Encoding.Default.GetBytes(signCode);
    byte[] hash = this._md5Provider.ComputeHash(inputBytes);
    string result = BitConverter.ToString(hash).Replace("-", string.Empty);
    result = result.ToLower();
    return result;
  }
  private void OnReg(bool isSuccess, string responseContent) {
    if (Global.LOG) {
      Debug.Log(string.Format("OnReg isSuccess:{0} responseContent:{1}", isSuccess, responseContent));
    }
    RegResponseInfo responseInfo = new RegResponseInfo();
    try {
      responseInfo = JsonMapper.ToObject<RegResponseInfo>(responseContent);
    } catch (Exception) {
    }
    // A failed request or a reply without a code registered nothing: the code can be committed again.
    if (!isSuccess || responseInfo.code == null) {
      return;
    }
    // Quotes are stripped before parsing: a code of "\"1\"" yields 1, which is Success, and
    // 40000002 yields VerifyCodeError.
    int resultCode = int.Parse(responseInfo.code.Replace("\"", string.Empty));
    VerifyResult result = (VerifyResult)resultCode;
    if (result == VerifyResult.Success) {
      // The uid is kept so OnGameReg can report it to the game server; the game backend request
      // goes out before listeners hear the result.
      this._newuid = responseInfo.uId;
      this.ReqGameReg(responseInfo.uId);
    }
    if (this.VerifyResultEvent != null) {
      this.VerifyResultEvent.Invoke(result);
    }
  }
  /// <summary>
  /// Sends the platform id as account, whereas ReqGameVerify sends AccountId; the channel label and
  /// key match the isReg call.
  /// </summary>
  private void ReqGameReg(string uid) {
    var sb = new StringBuilder();
    MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
    sb.AppendFormat("channel={0}", this.ChannelLabel);
    sb.AppendFormat("&account={0}", Singleton<LoginManager>.Instance.PlatformId);
    sb.AppendFormat("&channelKey={0}", "YOUR_CHANNEL_KEY");
    sb.AppendFormat("&roleName={0}", mainPlayer.PlayerInfo.PlayerName);
    sb.AppendFormat("&serverId={0}", mainPlayer.PlayerInfo.ServerId);
    sb.AppendFormat("&roleId={0}", mainPlayer.PlayerInfo.PlayerId);
    sb.AppendFormat("&phoneNum={0}", this._telephoneNum);
    sb.AppendFormat("&uid={0}", uid);
    Debug.Log(string.Format("ReqGameReg param:{0}", sb));
    Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest("http://mg-api.example/interface-mg/lhsl/reg", OnGameReg, sb.ToString());
  }
  private void OnGameReg(bool isSuccess, string responseContent) {
    Debug.Log(string.Format("OnGameReg responseContent:{0}", responseContent));
    GameResponseInfo responseInfo = new GameResponseInfo();
    try {
      responseInfo = JsonMapper.ToObject<GameResponseInfo>(responseContent);
    } catch (Exception) {
    }
    // A failed request does not bind: the code can be committed again.
    if (isSuccess && responseInfo.code == 1) {
      // After the backend confirms, the game server is told the number and the new uid, and the
      // feature is locked because the account is now bound.
      ReqPhoneRegSuccessMessage reqPhoneRegSucMsg = new ReqPhoneRegSuccessMessage();
      reqPhoneRegSucMsg.PhoneNum = this._telephoneNum;
      reqPhoneRegSucMsg.NewUid = this._newuid;
      Singleton<UnityNetWork>.Instance.SendMessage(reqPhoneRegSucMsg);
      this.UpdateSystemUnlockState(false);
      if (this.RegSuccessEvent != null) {
        this.RegSuccessEvent();
      }
    }
  }
  /// <summary>
  /// For example, ("gameID", "x") yields "gameID":"x", with a comma, and ("telephone", "x", false)
  /// yields "telephone":"x" without one; values are inserted as given.
  /// </summary>
  private static string GetParamStr(string key, string value, bool needComma = true) {
    var sb = new StringBuilder();
    sb.Append('"').Append(key).Append('"').Append(":").Append('"').Append(value).Append('"');
    if (needComma) {
      sb.Append(",");
    }
    return sb.ToString();
  }
  private void OnCheck(bool isSuccess, string responseContent) {
    if (Global.LOG) {
      Debug.Log(string.Format("OnCheck isSuccess:{0} responseContent:{1}", isSuccess, responseContent));
    }
    VerifyResponseInfo responseInfo = new VerifyResponseInfo();
    try {
      responseInfo = JsonMapper.ToObject<VerifyResponseInfo>(responseContent);
    } catch (Exception) {
    }
    // A failed request or a reply without a code sent no code: the state stays, so the user can ask again.
    if (!isSuccess || responseInfo.code == null) {
      return;
    }
    int resultCode = int.Parse(responseInfo.code.Replace("\"", string.Empty));
    VerifyResult result = (VerifyResult)resultCode;
    // Any earlier countdown timer is cancelled once a code is parsed, so at most one Tick timer is
    // registered at a time.
    this.ClearTimer();
    if (result == VerifyResult.Success) {
      float curTime = Singleton<TimeManager>.Instance.SystemTime;
      // Setting 60 switches the state to Reg at once; the end time is taken from the same
      // SystemTime reading, and the timer runs on unscaled time.
      this.VerifyLeftTime = 60f;
      this._verifyTime = curTime + 60f;
      this._timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, this.Tick, 0, 1f, TimeType.Unscaled);
    }
    if (this.VerifyResultEvent != null) {
      this.VerifyResultEvent.Invoke(result);
    }
  }
  /// <summary>
  /// Remaining time is end minus now, floored at 0: with the end at 1060 and now 1015.4 it becomes
  /// 44.6. Reaching 0 returns the state to Verify, and the following tick cancels the timer.
  /// </summary>
  private void Tick() {
    if (this.VerifyLeftTime == 0) {
      this.ClearTimer();
      return;
    }
    this.VerifyLeftTime = Mathf.Max(0, this._verifyTime - Singleton<TimeManager>.Instance.SystemTime);
  }
  /// <summary>
  /// Accepts an optional 0, 86 or 17951 prefix, one of the listed three-digit prefixes, then
  /// exactly eight digits, anchored at both ends; Regex.IsMatch throws on null input.
  /// </summary>
  public static bool IsTelephone(string telephoneNum) {
    string regex = "^(0|86|17951)?(13[0-9]|15[012356789]|17[013678]|18[0-9]|14[57])[0-9]{8}$";
    return Regex.IsMatch(telephoneNum, regex);
  }
  /// <summary>
  /// "123456" passes; "12345", "1234567" and "12a456" fail. Char.IsNumber also accepts Unicode
  /// numeric characters other than ASCII digits.
  /// </summary>
  public static bool IsValidVerifyCode(string str) {
    if (str == null || str.Length == 0) {
      return false;
    }
    int count = 0;
    foreach (char c in str) {
      if (!Char.IsNumber(c)) {
        return false;
      }
      count++;
    }
    if (count != VERIFY_CODE_LENGTH) {
      return false;
    }
    return true;
  }
  private void ClearTimer() {
    if (this._timerEvent != null) {
      this._timerEvent.Cancel();
      this._timerEvent = null;
    }
  }
  /// <summary>
  /// Calls a static Java method through Unity's JNI bridge, which works only in an Android player;
  /// the class handle is disposed after the call.
  /// </summary>
  public static string GetIMEI() {
    using (var jc = new AndroidJavaClass("com.aldano.toolUtil.DeviceUtil")) {
      return jc.CallStatic<String>("getIMEI");
    }

  }
  public static string GetMac() {
    using (var jc = new AndroidJavaClass("com.aldano.toolUtil.DeviceUtil")) {
      return jc.CallStatic<String>("getMac");
    }
  }
  /// <summary>
  /// Always returns the Android id; GetGameKey likewise always returns the Android key, and
  /// GetSysType always reports 1.
  /// </summary>
  public static string GetGameID() {
    return gameID_android;
  }

  public static int GetSysType() {
    return 1;
  }
  public static string GetGameKey() {
    return gameKey_android;
  }
}
