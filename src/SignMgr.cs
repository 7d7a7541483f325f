/*
 * Tracks the player's daily sign-in state on the client. A server info message sets today's flag,
 * the monthly count and the current date. A reset message moves that date forward by one day, and
 * a successful sign result raises the count. Requests go out through ReqSignMessage, and replies
 * come back through protocol handlers subscribed in the constructor, each raising an event so
 * listeners can refresh. Separately, the system unlocks once the normal-difficulty level record
 * reaches the configured requirement, and a VIP privilege toggles whether resigning is allowed.
 */
using System;

public class SignMgr : GameSystem
{
    //签到系统数据
    private bool _isSignedToday;
    private int _signedNum;
    private DateTime _curDate;
    /// <summary>
    /// Set true only after a successful sign result and cleared by both the info and reset
    /// messages, so it marks a sign made since the last server snapshot or day change.
    /// </summary>
    private bool _isSignChange = false;
    /// <summary>
    /// Once true it stays true, because OnUpdateLevelRecord stops checking; only OnStart with
    /// isInit clears it again.
    /// </summary>
    private bool _isSystemUnlock = false;
    private bool _canResignBySoul = false;
    public event Callback OnSignInfoChangeEvent;
    public event Callback OnReceiveSignInfoMessageEvent;
    public event Callback OnSetCanResignBySoulEvent;

    public bool IsSystemOpen
    {
        get { return _isSystemUnlock; }
    }

    public SignMgr()
    {
        //set message delegation
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResSigninInfoMessage += ResSignInfoMessage;
        protocol.OnResResetSigninMessage += ResSignResetMessage;
        protocol.OnResSigninMessage += ResSignResultMessage;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Mission.OnLevelRecordChangedEvent += OnUpdateLevelRecord;
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }

    public override void Destroy()
    {
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        if (netWork != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResSigninInfoMessage -= ResSignInfoMessage;
            protocol.OnResResetSigninMessage -= ResSignResetMessage;
            protocol.OnResSigninMessage -= ResSignResultMessage;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Mission.OnLevelRecordChangedEvent -= OnUpdateLevelRecord;
        }
    }

    public override void OnStart(bool isInit)
    {
        // Only the first start clears the unlock flag and rechecks it, so later starts keep the
        // earlier result.
        if (!isInit) return;

        _isSystemUnlock = false;
        OnUpdateLevelRecord();
    }

    public void OnUpdateLevelRecord()
    {
        if (_isSystemUnlock) return;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The threshold comes from sign-in config entry 1; for example, a highest normal level id
        // of 12 against a NeedLevel of 10 unlocks the system and notifies SystemUnLockMgr once.
        SignInSetting signConfig = Singleton<ConfigManager>.Instance.SignSetting.GetConfigById(1);
        int highestCourseId = gameMgr.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        if (highestCourseId >= signConfig.NeedLevel)
        {
            _isSystemUnlock = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Sign, true, 0);
        }
    }

    private void OnVipPrivilegeChange()
    {
        // A FillSign privilege value above zero allows resigning; the setter raises its event only
        // when the flag actually flips.
        if (Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.FillSign).Value > 0)
        {
            CanResignBySoul = true;
        }
        else
        {
            CanResignBySoul = false;
        }
    }

    //accessors
    public int SignedDays
    {
        get { return _signedNum; }
    }

    public bool IsSignedToday
    {
        get { return _isSignedToday; }
        set { _isSignedToday = value; }
    }

    public DateTime CurDate
    {
        get { return _curDate; }
    }

    public bool IsSignChange
    {
        get { return _isSignChange;  }
    }

    public bool CanResignBySoul
    {
        get { return _canResignBySoul; }
        // Private, so only VIP changes drive it; an unchanged value returns early so listeners are
        // not notified for a no-op.
        private set
        {
            if (_canResignBySoul == value)
            {
                return;
            }
            _canResignBySoul = value;
            if (OnSetCanResignBySoulEvent != null)
            {
                OnSetCanResignBySoulEvent();
            }
        }
    }

    //functions

    // normal sign or bonus sign
    public void ReqSignMessage(bool isNormal)
    {
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        if (netWork != null)
        {
            ReqSigninMessage message = new ReqSigninMessage();
            // Type 0 is a normal sign and 1 is a bonus sign; ResSignResultMessage checks the same
            // code to decide whether to mark today as signed.
            message.Type = isNormal ? 0 : 1;
            netWork.SendMessage(message, false);
        }
    }

    private void ResSignInfoMessage(Message msg)
    {
        ResSigninInfoMessage message = msg as ResSigninInfoMessage;

        SigninInfo signInfo = message.SignInfo;
        // The offset is set before SystemTime is converted below, so the conversion can use it.
        TimeConverter.SetDateTimeOffset(message.TimezoneOffset);

        _isSignedToday = (signInfo.TodaySigned != 0);
        _signedNum = signInfo.MonthSignedNum;
        // A fresh server snapshot replaces local state, so any pending change mark is dropped.
        _isSignChange = false;
        _curDate = TimeConverter.ConvertUnixTimeToDateTime(signInfo.SystemTime);

        if (OnReceiveSignInfoMessageEvent != null)
        {
            OnReceiveSignInfoMessageEvent();
        }
    }

    private void ResSignResetMessage(Message msg)
    {
        // Despite the name, this holds a month: moving from a month's last day to the next month's
        // first day changes the month and restarts the monthly count at 0, while any other day
        // keeps it.
        int oldDay = _curDate.Month;
        _curDate = _curDate.AddDays(1);
        int nextDay = _curDate.Month;
        if(oldDay != nextDay)
        {
            _signedNum = 0;
        }

        _isSignedToday = false;
        _isSignChange = false;
        if (OnSignInfoChangeEvent != null)
        {
            OnSignInfoChangeEvent();
        }
    }

    private void ResSignResultMessage(Message msg)
    {
        ResSigninMessage message = msg as ResSigninMessage;

        // if success, update days
        if (message.Msg == 0)
        {
            // Both normal and bonus signs add to the monthly count, but only a normal one (Type 0)
            // marks today as signed.
            _signedNum++;
            if (message.Type == 0)
            {
                _isSignedToday = true;
            }
            _isSignChange = true;
            if (OnSignInfoChangeEvent != null)
            {
                OnSignInfoChangeEvent();
            }        
        }
    }
}
