/*
 * Drives a timed quiz event panel from FunAskMgr state. Opening the panel first draws the cached
 * AskBaseInfo and then asks the manager for fresh data. After that, manager events redraw parts of
 * the panel, and every handler returns early while the panel is not open. InitPreParePanel picks
 * the sub-panels for the Prepare, Answering or Over state, then fills the question and answers and
 * the time display. RefreshStartLeftTick runs on each manager tick and updates either the start
 * countdown or the round hint with its seconds left. The current and total question numbers are
 * drawn as digit sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class FunAskPanel : MonoBehaviour {

    public UILabel startTime;
    public UIButton btnHome;
    public UIButton btnBack;
    public UILabel onlineNum;
    public UILabel countDown;
    public GameObject unStart;
    public GameObject preparePanel;
    public GameObject contentPanel;
    public UILabel score;
    public UISprite currentOneNum;
    public UISprite[] currentTwoNum;
    public UISprite totalOneNum;
    public UISprite[] totalTwoNum;
    public List<AnswerItem> answerItem;
    public UILabel question;
    public GameObject questionPanel;
    public GameObject endPanel;
    public UILabel correctNum;
    public UILabel rankNum;
    public UILabel timeTips;

    /// <summary>
    /// Prefix of the digit sprite names: the digit is appended to it, so digit 7 uses the sprite
    /// named prefix followed by "7".
    /// </summary>
    public string answerNumName;

    private OpenClosePanel _openClosePanel;
   
    private void Awake()
    {
        if (startTime == null || btnHome == null || btnBack == null || currentOneNum == null || totalOneNum == null || 
            onlineNum == null || unStart == null || preparePanel == null || contentPanel == null || score == null ||
            currentTwoNum.Length == 0 || totalTwoNum.Length == 0 || answerItem.Count == 0 ||
            question == null || questionPanel == null || endPanel == null || correctNum == null || rankNum == null || timeTips == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("FunAskPanel component not bind!");
            }
        }
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnBack.onClick, OnEventMenu);

        _openClosePanel = GetComponent<OpenClosePanel>();
        // This subscription and the four manager subscriptions below are removed in OnDestroy; the
        // manager ones only when GameManager still exists.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        FunAskMgr mgr = Singleton<GameManager>.Instance.FunAskMgr;

        // The manager raises these events whether or not the panel is visible, which is why each
        // handler checks IsOpened first.
        mgr.InitFunAskInfoEvent += InitPreParePanel;
        mgr.UpdateOnlineNumEvent += RefreshOnlineNum;
        mgr.TickEvent += RefreshStartLeftTick;
        mgr.AnswerChoseStateChangedEvent += OnAnswerChoseStateChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        var gameManagerInstance = Singleton<GameManager>.Instance;
        if (gameManagerInstance != null)
        {
            var mgr = gameManagerInstance.FunAskMgr;
            mgr.InitFunAskInfoEvent -= InitPreParePanel;
            mgr.UpdateOnlineNumEvent -= RefreshOnlineNum;
            mgr.TickEvent -= RefreshStartLeftTick;
            mgr.AnswerChoseStateChangedEvent -= OnAnswerChoseStateChanged;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Draws the cached state immediately; the whole panel is rebuilt again whenever
        // InitFunAskInfoEvent fires.
        InitPreParePanel();

        Singleton<GameManager>.Instance.FunAskMgr.ReqReqanswerInfoMessage();
    }

    void OnAnswerChoseStateChanged()
    {
        if (!_openClosePanel.IsOpened) return;

        // Every answer item refreshes its own selection state.
        for (int i = 0; i < answerItem.Count; i++)
        {
            answerItem[i].UpdateSelectState();
        }
        // The hint text depends on the choice state, so it is recomputed right after a choice
        // changes.
        RefreshStartLeftTick();
    }

    void RefreshOnlineNum()
    {
        if (!_openClosePanel.IsOpened) return;

        onlineNum.text = Singleton<GameManager>.Instance.FunAskMgr.AskBaseInfo.onlineNum.ToString();
    }

    private void InitPreParePanel()
    {
        if (!_openClosePanel.IsOpened) return;

        var mgr = Singleton<GameManager>.Instance.FunAskMgr;
        var baseInfo = mgr.AskBaseInfo;
        switch (baseInfo.state)
        {
            case FunAskMgr.State.Prepare:
                preparePanel.SetActive(true);
                contentPanel.SetActive(false);
                endPanel.SetActive(false);

                startTime.text = baseInfo.openTime;
                int cd = FunAskMgr.GetExamSetting().CountDown;
                // In Prepare, the countdown is shown only while 0 < OpenLeftTime < CountDown. For
                // example, with CountDown 60, 45 seconds left shows the countdown, while 120
                // seconds left shows the not-started object.
                bool isShowCountDown = (mgr.OpenLeftTime < cd) && (mgr.OpenLeftTime > 0f);

                unStart.SetActive(!isShowCountDown);
                countDown.gameObject.SetActive(isShowCountDown);

                break;
            case FunAskMgr.State.Answering:
                preparePanel.SetActive(false);
                contentPanel.SetActive(true);
                questionPanel.SetActive(true);
                endPanel.SetActive(false);

                score.text = baseInfo.score.ToString();
                onlineNum.text = baseInfo.onlineNum.ToString();
                SetCurrentNum();
                break;
            case FunAskMgr.State.Over:
                // In Over, the online count label is replaced by a fixed text and the question
                // area is hidden in favour of the end summary.
                onlineNum.text = LanUtil.GetLanStr(101032);
                preparePanel.SetActive(false);
                contentPanel.SetActive(true);
                questionPanel.SetActive(false);
                endPanel.SetActive(true);

                score.text = baseInfo.score.ToString();
                // The correct-answer line is formatted from baseInfo.score.
                correctNum.text = string.Format(LanUtil.GetLanStr(101036), baseInfo.score);
                rankNum.text = string.Format(LanUtil.GetLanStr(101037), baseInfo.beyondNum);

                break;
        }
        // Runs for every state; InitAnswerItem itself returns when no question is set.
        InitAnswerItem();
        RefreshStartLeftTick();
    }

    void InitAnswerItem()
    {
        var baseInfo = Singleton<GameManager>.Instance.FunAskMgr.AskBaseInfo;
        // A questionId of 0 means there is no current question, and the previous question text and
        // answers stay on screen.
        if (baseInfo.questionId == 0) return;

        var examTextConfig = Singleton<ConfigManager>.Instance.ExamTextsConfig.GetConfigById(baseInfo.questionId);

        question.text = LanUtil.GetLanStr(examTextConfig.Question);

        // Answer text ids and select values are paired by index in A, B, C, D order. An answerItem
        // list longer than four would index past these arrays.
        int[] ansIds = new int[] { examTextConfig.Answer_A, examTextConfig.Answer_B, examTextConfig.Answer_C, examTextConfig.Answer_D };
        List<int> ansValues = new List<int>();

        ansValues.Add(baseInfo.selectA);
        ansValues.Add(baseInfo.selectB);
        ansValues.Add(baseInfo.selectC);
        ansValues.Add(baseInfo.selectD);

        for (int i = 0; i < answerItem.Count; i++)
        {
            answerItem[i].InitValue(LanUtil.GetLanStr(ansIds[i]), ansValues[i]);
        }
    }

    void RefreshStartLeftTick()
    {
        if (!_openClosePanel.IsOpened) return;

        var mgr = Singleton<GameManager>.Instance.FunAskMgr;
        var baseInfo = mgr.AskBaseInfo;
        switch (baseInfo.state)
        {
            case FunAskMgr.State.Prepare:
                float cd = mgr.OpenLeftTime;
                // During Prepare the countdown is visible whenever the time left is below the
                // configured CountDown, and its text is formatted by TimeToString6.
                bool isShowCountDown = cd < FunAskMgr.GetExamSetting().CountDown;

                unStart.SetActive(!isShowCountDown);
                countDown.gameObject.SetActive(isShowCountDown);

                countDown.text = StringBuilderExtension.TimeToString6(cd);
                break;
            case FunAskMgr.State.Answering:
                string tips = GetTimeTips();
                // The hint string takes the round's remaining time as an int. Mathf.RoundToInt
                // rounds to the nearest integer, so 7.6 seconds shows as 8. No other state updates
                // anything here.
                timeTips.text = string.Format(tips, Mathf.RoundToInt(mgr.RoundLeftTime));
                break;
        }
    }

    string GetTimeTips()
    {
        var baseInfo = Singleton<GameManager>.Instance.FunAskMgr.AskBaseInfo;
        string msg = string.Empty;
        switch (baseInfo.round)
        {
            case FunAskMgr.AnswerRound.First:
                // In the first round the hint depends only on whether the round-one choice is
                // still No.
                msg = (baseInfo.choseState1 == FunAskMgr.ChoseState.No) ? LanUtil.GetLanStr(101011) : LanUtil.GetLanStr(101012);
                break;
            case FunAskMgr.AnswerRound.Second:
                // In the second round, any second-round choice gives the same "chosen" string as
                // round one. With no choice yet, the string depends on whether a choice was made
                // in round one.
                if (baseInfo.choseState1 == FunAskMgr.ChoseState.No)
                {
                    msg = (baseInfo.choseState2 == FunAskMgr.ChoseState.No) ? LanUtil.GetLanStr(101013) : LanUtil.GetLanStr(101012);
                }
                else
                {
                    msg = (baseInfo.choseState2 == FunAskMgr.ChoseState.No) ? LanUtil.GetLanStr(101014) : LanUtil.GetLanStr(101012);
                }
                break;
            case FunAskMgr.AnswerRound.Over:
                msg = LanUtil.GetLanStr(101016);
                break;
        }
        // A round value not listed above returns an empty string, so the formatted hint is empty.
        return msg;
    }

    void SetCurrentNum()
    {
        var baseInfo = Singleton<GameManager>.Instance.FunAskMgr.AskBaseInfo;
        int currentNum = baseInfo.currentNum;
        int totalNum = baseInfo.totalNum;
        SetAnswerNum(currentNum, ref currentOneNum, ref currentTwoNum);
        SetAnswerNum(totalNum, ref totalOneNum, ref totalTwoNum);
    }

    /// <summary>
    /// Numbers 0 to 9 use the single sprite, and 10 to 99 use two sprites for tens and units. For
    /// example, 37 gives the prefix plus "3" and the prefix plus "7".
    /// </summary>
    void SetAnswerNum(int num, ref UISprite OneNum, ref UISprite[] TwoNum)
    {
        // Visibility is set before the range checks, so for 100 or more the two-digit sprites stay
        // visible with their previous names and only a log line is written.
        OneNum.gameObject.SetActive(num < 10);
        TwoNum[0].gameObject.SetActive(num >= 10);

        if(num < 10)
        {
            OneNum.spriteName = string.Format(answerNumName + "{0}", num);
        }
        else if(num < 100 && num >= 10)
        {
            TwoNum[0].spriteName = string.Format(answerNumName + "{0}", num / 10);
            TwoNum[1].spriteName = string.Format(answerNumName + "{0}", num % 10);
        }
        else if(Global.LOG)
        {
            Debug.Log(string.Format("FunaskPanel AnswerNum :{0} is over the limit.", num));
        }
    }

    void OnOpenMainPanel()
    {
        MainSceneUIManager uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (uiMgr != null)
        {
            // The home button only closes this panel through the UI manager.
            uiMgr.ClosePanel(PanelType.FunAskPanel);
        }
    }

    void OnEventMenu()
    {
        MainSceneUIManager uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (uiMgr != null)
        {
            // The back button opens the target system with the special play category.
            TargetSystem targetSystem = new TargetSystem();
            targetSystem.systemType = TargetSystemType.SpecialPlay;
            uiMgr.OpenTargetSystem(targetSystem);
        }
    }
}
