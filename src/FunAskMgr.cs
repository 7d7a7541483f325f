/*
 * Tracks a quiz event for the main player. The quiz unlocks once the player's level reaches the
 * exam setting's required level. Server messages are copied into one AskInfo snapshot, and an
 * event tells listeners after each update. ResAnswerInfo turns the server's remaining seconds into
 * absolute deadlines, and the timer-driven Tick recomputes the remaining times from those
 * deadlines. SelectSubject sends an answer only while the current round is unanswered, and
 * ResAnswerChoseState records the server's answer state for that round. The constructor subscribes
 * to network messages, Init hooks level changes, and OnStart runs the first unlock check.
 */
using UnityEngine;

public class FunAskMgr : GameSystem
{
    public enum State
    {
        NotStart,
        Answering,
        Over,
        /// <summary>
        /// Prepare shares the value 0 with NotStart, so a server state of 0 matches both names.
        /// </summary>
        Prepare = NotStart,
    }

    public enum AnswerRound
    {
        None,
        First,
        Second,
        Over,
    }

    public enum ChoseState
    {
        No,
        Yes,
    }

    /// <summary>
    /// AskInfo is a struct, so AskBaseInfo hands out a copy, and changes a caller makes to it never
    /// reach the manager.
    /// </summary>
    public struct AskInfo
    {
        public string openTime;
        public State state;

        public int beyondNum;
        public int selectA;
        public int selectB;
        public int selectC;
        public int selectD;
        public string correct;
        public AnswerRound round;
        public int score;
        public int totalNum;
        public int currentNum;
        public int questionId;
        public int onlineNum;

        /// <summary>
        /// choseState1 belongs to round First and choseState2 to round Second. Both are reset to No
        /// whenever the server reports any other round.
        /// </summary>
        public ChoseState choseState1;
        public ChoseState choseState2;
        /// <summary>
        /// Only SelectSubject sets this. ResAnswerInfo never touches it, so it keeps the last key
        /// chosen until Clear runs.
        /// </summary>
        public string curSelectKey;

        public void Clear()
        {
            openTime = string.Empty;
            state = State.NotStart;
            beyondNum = 0;
            selectA = 0;
            selectB = 0;
            selectC = 0;
            selectD = 0;
            correct = string.Empty;
            round = AnswerRound.None;
            score = 0;
            totalNum = 0;
            currentNum = 0;
            questionId = 0;
            onlineNum = 0;
            choseState1 = ChoseState.No;
            choseState2 = ChoseState.No;
            curSelectKey = string.Empty;
        }
    }

    private bool _isOpened;
    /// <summary>
    /// The *LeftTime fields hold seconds remaining. _openTime and _roundTime hold the matching
    /// deadlines on TimeManager.SystemTime, from which Tick derives the remaining seconds.
    /// </summary>
    private float _openLeftTime;
    private float _openTime;
    private float _roundLeftTime;
    private float _roundTime;
    private AskInfo _askInfo;

    private TimerEvent _timerEvent;

    public event Callback InitFunAskInfoEvent;
    public event Callback UpdateOnlineNumEvent;
    public event Callback AnswerChoseStateChangedEvent;
    public event Callback CanAnswerStateChangedEvent;
    public event Callback TickEvent;
    public FunAskMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResAnswerInfoMessage += ResAnswerInfo;
        protocol.OnResJoinNumMessage += ResAnswerNum;
        protocol.OnResAnswerChoseStateMessage += ResAnswerChoseState;
        // Registers Tick with the timer manager. Destroy cancels the returned handle.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
    }

    private bool _canAnswer;
    public bool CanAnswer
    {
        get
        {
            return _canAnswer;
        }
        // CanAnswerStateChangedEvent is raised only when the value actually changes.
        private set
        {
            if(_canAnswer == value)
                return;
            _canAnswer = value;
            if (CanAnswerStateChangedEvent != null)
                CanAnswerStateChangedEvent();
        }
    }

    /// <summary>
    /// State is reset only on the initial login. _canAnswer is written directly, bypassing the
    /// setter, so no change event fires here.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
            return;
        _isOpened = false;
        _canAnswer = false;
        _askInfo.Clear();
    }

    public override void Init()
    {
        GameManager gamemanger = Singleton<GameManager>.Instance;
        gamemanger.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void Destroy()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        if (protocol != null)
        {
            protocol.OnResAnswerInfoMessage -= ResAnswerInfo;
            protocol.OnResJoinNumMessage -= ResAnswerNum;
            protocol.OnResAnswerChoseStateMessage -= ResAnswerChoseState;
        }
        GameManager gamemanger = Singleton<GameManager>.Instance;
        if (gamemanger != null)
        {
            gamemanger.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
            return;

        // Passes Level with a change of 0 to run the unlock check once at startup.
        // OnPlayerAttributeChanged ignores changeValue.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);

    }

    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Once opened, the quiz stays opened until OnLogin resets the flag, so later level changes
        // skip the check.
        if (_isOpened || attType != PlayerAttributeType.Level)
            return;

        GameManager gamemanger = Singleton<GameManager>.Instance;
        // For example, with NeedLevel 20, level 19 leaves the quiz locked. The level-up to 20 then
        // opens it and marks SystemType.FunAsk unlocked.
        _isOpened = gamemanger.MainPlayer.PlayerInfo.PlayerLevel >= GetExamSetting().NeedLevel;
        if (_isOpened)
            gamemanger.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.FunAsk, true);
    }


    public void ReqReqanswerInfoMessage()
    {
        // No request is sent unless _isOpened is true: the player has reached the quiz's level.
        if (!_isOpened)
            return;

        ReqanswerInfoMessage message = new ReqanswerInfoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);

    }


    private void ResAnswerNum(Message msg)
    {
        ResJoinNumMessage info = msg as ResJoinNumMessage;
        _askInfo.onlineNum = info.Num;
        if (UpdateOnlineNumEvent != null)
            UpdateOnlineNumEvent();
    }

    private void ResAnswerChoseState(Message msg)
    {
        ResAnswerChoseStateMessage info = msg as ResAnswerChoseStateMessage;
        // The state goes to the current round only. If the round is None or Over, nothing is
        // stored, but the event still fires.
        ChoseState state = (ChoseState)info.State;
        switch (_askInfo.round)
        {
            case AnswerRound.First:
                _askInfo.choseState1 = state;
                break;
            case AnswerRound.Second:
                _askInfo.choseState2 = state;
                break;
        }
        if (AnswerChoseStateChangedEvent != null)
            AnswerChoseStateChangedEvent();
        
    }

    private void ResAnswerInfo(Message msg)
    {
        ResAnswerInfoMessage info = msg as ResAnswerInfoMessage;

        //活动信息
        _askInfo.openTime = info.OpenTime;
        _askInfo.state = (State)info.State;
        _askInfo.score = info.Score;
        _askInfo.currentNum = info.CurrentNum;
        _askInfo.questionId = info.QuestionId;
        _askInfo.totalNum = info.TotalNum;
        AnswerRound round = (AnswerRound)info.Round;
        _askInfo.round = round;
        ChoseState choseState = (ChoseState)info.ChoseState;

        switch (round)
        {
            case AnswerRound.First:
                _askInfo.choseState1 = choseState;
                break;
            case AnswerRound.Second:
                // If round one is Yes and round two is not yet Yes locally, the server value is
                // not copied, so choseState2 keeps No until ResAnswerChoseState sets it.
                if (_askInfo.choseState1 != ChoseState.Yes || _askInfo.choseState2 == ChoseState.Yes)
                    _askInfo.choseState2 = choseState;
                break;
        }

        // Any round other than First or Second, including values outside the enum, clears both
        // answer states.
        if (round != AnswerRound.First && round != AnswerRound.Second)
        {
            _askInfo.choseState1 = ChoseState.No;
            _askInfo.choseState2 = ChoseState.No;
        }

        _askInfo.selectA = info.SelectA;
        _askInfo.selectB = info.SelectB;
        _askInfo.selectC = info.SelectC;
        _askInfo.selectD = info.SelectD;
        _askInfo.correct = info.Correct;
        _askInfo.beyondNum = info.BeyondNum;
        // This goes through the setter, so listeners hear only when the Answering status flips.
        CanAnswer = _askInfo.state == State.Answering;

        _roundLeftTime = info.RoundLeftTime;
        _openLeftTime = info.OpenLeftTime;
        float time = Singleton<TimeManager>.Instance.SystemTime;
        // For example, OpenLeftTime 300 at SystemTime 1000 gives a deadline of 1300, and a Tick at
        // 1120 then reports 180.
        _openTime = _openLeftTime + time;
        _roundTime = _roundLeftTime + time;
        if (InitFunAskInfoEvent != null)
            InitFunAskInfoEvent.Invoke();


    }

    private void Tick()
    {
        // When both remaining times reach zero, Tick does nothing until ResAnswerInfo brings new
        // positive values.
        if (_isOpened == false || (_openLeftTime <= 0f && _roundLeftTime <= 0f))
            return;

        float time = Singleton<TimeManager>.Instance.SystemTime;
        // Mathf.Max holds the remaining time at zero once a deadline has passed.
        _roundLeftTime = Mathf.Max(0f, _roundTime - time);
        _openLeftTime = Mathf.Max(0f, _openTime - time);

        if (TickEvent != null)
            TickEvent.Invoke();
    }

    public float OpenLeftTime
    {
        get { return _openLeftTime; }
    }

    public float RoundLeftTime
    {
        get
        {
            return _roundLeftTime;
        }
    }

    public AskInfo AskBaseInfo
    {
        get { return _askInfo; }
    }

    //选择答案
    public void SelectSubject(string select)
    {
        // && binds tighter than ||, so selection needs round First with choseState1 No, or round
        // Second with choseState2 No. Rounds None and Over never send.
        bool canSelect = _askInfo.round == AnswerRound.First && _askInfo.choseState1 == ChoseState.No ||
        _askInfo.round == AnswerRound.Second && _askInfo.choseState2 == ChoseState.No;
        if (false == canSelect)
            return;

        // The key is stored before sending and without waiting for the server's reply.
        _askInfo.curSelectKey = select;
        ReqSeletcSujectMessage message = new ReqSeletcSujectMessage();
        message.TitleID = _askInfo.questionId;
        message.SelectNum = select;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    public static ExamSetting GetExamSetting()
    {
        // Only the exam setting with config id 1 is read.
        return Singleton<ConfigManager>.Instance.ExamSetting.GetConfigById(1);
    }

}
