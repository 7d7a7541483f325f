/*
 * Drives the lottery wheel panel: an idle pointer spin while the panel is open, a run to the drawn
 * slot for a single draw, a many-pointer spin for a ten draw, and special-event and soul-pool
 * pauses in between, ending in the reward panel. Button clicks only ask MillionLuckMgr for a draw;
 * the animation starts when StartLotteryEvent reaches OnStartLottery. Pointers are MillionRunInfo
 * objects pooled in _runInfoList, and entry 0 is the moving _curRunInfo. Chained timer callbacks
 * walk _rewardIndex through CurLotteryIndexList. Closing the reward panel resets the wheel and
 * resumes the idle spin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class MillionPanel : MonoBehaviour {
    // 圆环固定
    const int CIRCLE_ANGLE = 360;

    // 运行状态
    public enum RunType
    {
        None,           // 木有
        Default,        // 初始轮回
        OneLottery,     // 单抽
        TenLottery      // 十连抽
    }

    #region SERIALIZABLE EDITOR ATTRIBUTES

    [SerializeField]
    public UIButton btnHome;

    [SerializeField]
    public UIButton btnTen;

    [SerializeField]
    public UIButton btnReward;

    [SerializeField]
    public UILabel labelTenCost;

    [SerializeField]
    public UIButton btnOne;

    [SerializeField]
    public UILabel labelOneCost;

    [SerializeField]
    public UILabel labelAccumulateSoul;

    [SerializeField]
    public UILabel labelMillionScore;

    [SerializeField]
    public UILabel labelCloseTime;

    /// <summary>
    /// 指针
    /// </summary>
    [SerializeField]
    public MillionRunInfo templeteItem;

    /// <summary>
    /// 特殊奖励指针
    /// </summary>
    [SerializeField]
    public MillionRunInfo specialStop;

    /// <summary>
    /// 运行指针
    /// </summary>
    [SerializeField]
    public MillionRunInfo[] runInfoList;

    /// <summary>
    /// 百万技能
    /// </summary>
    [SerializeField]
    public MillionItem[] millionItemList;
    #endregion

    /// <summary>
    /// 十连抽出现每个奖励的时间间隔
    /// </summary>
    [SerializeField]
    public float showTenRewardInterval = 0.1f;
    /// <summary>
    /// 特殊事件停留时间
    /// </summary>
    [SerializeField]
    public float stopTimeOnSpecial = 1.0f;

    /// <summary>
    /// 魂石事件停留时间
    /// </summary>
    [SerializeField]
    public float stopTimeOnSoul = 1.0f;

    /// <summary>
    /// 延迟显示奖励时间
    /// </summary>
    [SerializeField]
    public float delayShowReward = 0.5f;

    /// <summary>
    /// 默认运行曲线
    /// </summary>
    [SerializeField]
    public AnimationCurve defaultCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 15));

    /// <summary>
    /// 单抽运行曲线
    /// </summary>
    [SerializeField]
    public AnimationCurve oneCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 15));

    /// <summary>
    /// 特殊运行曲线
    /// </summary>
    [SerializeField]
    public AnimationCurve specialCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 15));

    /// <summary>
    /// 10连抽运行曲线
    /// </summary>
    [SerializeField]
    public AnimationCurve tenCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 15));

    /// <summary>
    /// Executed on each pointer index change during a single or ten draw, but not during the idle
    /// spin.
    /// </summary>
    [SerializeField]
    public EventDelegate onRun = new EventDelegate();

    [SerializeField]
    public EventDelegate onShowTenReward = new EventDelegate();

    /// <summary>
    /// Executed each time a result lands on a soul-pool slot, just before the stopTimeOnSoul pause.
    /// </summary>
    [SerializeField]
    public EventDelegate onLotterySoul = new EventDelegate();
  

    TimerEvent _stepTimer;
    TimerEvent _showTenRewardTimer;

    OpenClosePanel _openClosePanel;
    OpenClosePanel _rewardOpenClosePanel;

    bool _isSoulInTenReward;    // 是否魂石类型的十连抽
    /// <summary>
    /// Position in CurLotteryIndexList of the next result to handle; set to 0 when a draw starts.
    /// </summary>
    int _rewardIndex;           // 奖励索引

    List<MillionRunInfo> _runInfoList = new List<MillionRunInfo>();
    MillionRunInfo _curRunInfo;
    RunType _curRunType;

    /// <summary>
    /// Slot count taken from the setting's RewardNumber; it drives every lap and offset
    /// calculation.
    /// </summary>
    int _millionCount;
    float _cellangle;


    /// <summary>
    /// 所有百万盛典状态
    /// </summary>
    public MillionItem[] MillionItemList {
        get {
            return millionItemList;
        }
    }

    /// <summary>
    /// 数量
    /// </summary>
    public int MillionCount {
        get { return _millionCount; }
    }

    public float CellAngle
    {
        get { return _cellangle; }
    }

    private void Awake()
    {
        if (btnHome == null || btnTen == null || btnOne == null || labelAccumulateSoul == null
            || labelCloseTime == null || labelMillionScore == null || labelOneCost == null || labelTenCost == null || btnReward == null) {
            if (Global.DEBUG) {
                Debug.LogError("MillionPanel component not bind!");
            }
        }

        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnOne.onClick, LotteryOne);
        EventDelegate.Add(btnTen.onClick, LotteryTen);
        EventDelegate.Add(btnReward.onClick, OnOpenRewardInfoPanel);
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        _rewardOpenClosePanel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);

        GameManager inst = Singleton<GameManager>.Instance;
        inst.MillionLuckMgr.InitInfoEvent += OnInitInfo;
        inst.MillionLuckMgr.MillionListChangedEvent += OnMillionListChanged;
        inst.MillionLuckMgr.StartLotteryEvent += OnStartLottery;
        inst.MillionLuckMgr.AccumulateSoulChangedEvent += OnAccumulateSoulChanged;
        inst.MillionLuckMgr.CloseTimeUpdateEvent += OnCloseTimeUpdate;
        inst.MillionLuckMgr.ExchangeMillionItemEvent += OnExchangeMillionItem;

        inst.MainPlayer.OnPlayerAttributeChangedEvent += OnAttributeChanged;

        // _runInfoList[0] becomes the single moving pointer. Later entries and any clones serve
        // the ten draw and the parked result markers.
        _runInfoList.AddRange(runInfoList);
        _curRunInfo = _runInfoList[0];
        _curRunInfo.IndexChangedEvent += OnMillionIndexChanged;

        _millionCount = MillionLuckMgr.GetMillionSetting().RewardNumber;
        // The division is done on ints before the float store, so 12 slots give 30 and 7 slots
        // give 51 rather than 51.43.
        _cellangle = CIRCLE_ANGLE / _millionCount;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
        }
       
        GameManager inst = Singleton<GameManager>.Instance;
        // The GameManager singleton may already be destroyed at teardown, so the manager
        // unsubscriptions are guarded.
        if (inst) {
            inst.MillionLuckMgr.InitInfoEvent -= OnInitInfo;
            inst.MillionLuckMgr.MillionListChangedEvent -= OnMillionListChanged;
            inst.MillionLuckMgr.StartLotteryEvent -= OnStartLottery;
            inst.MillionLuckMgr.AccumulateSoulChangedEvent -= OnAccumulateSoulChanged;
            inst.MillionLuckMgr.CloseTimeUpdateEvent -= OnCloseTimeUpdate;
            inst.MillionLuckMgr.ExchangeMillionItemEvent -= OnExchangeMillionItem;

            inst.MainPlayer.OnPlayerAttributeChangedEvent -= OnAttributeChanged;
        }

        _curRunInfo.IndexChangedEvent -= OnMillionIndexChanged;
    }

    private void OnPanelStartOpen(object param)
    {
        // Tick is registered as an unscaled timer. The open refresh ends by starting the idle
        // spin, so the wheel is always moving once the panel is shown.
        _stepTimer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, type:TimeType.Unscaled);
        UpdateMillionItemList();
        UpdateAccumulateSoul();
        UpdateMillionScore();
        UpdateLotteryCost();
        UpdateCloseTime();
        StartDefault();
    }

    private void OnPanelStartClose()
    {
        // Both stored timers are cancelled and nulled, so the next open registers fresh ones.
        CancelStepTimer();
        CancelTenRewardTimer();
    }

    private void CancelStepTimer()
    {
        if (_stepTimer != null) {
            _stepTimer.Cancel();
            _stepTimer = null;
        }
    }

    private void CancelTenRewardTimer()
    {
        if (_showTenRewardTimer != null) {
            _showTenRewardTimer.Cancel();
            _showTenRewardTimer = null;
        }
    }
    private void OnMillionListChanged()
    {
        // Events that arrive while the panel is closed are dropped; OnPanelStartOpen refreshes
        // everything when the panel opens anyway.
        if (!_openClosePanel.IsOpened) {
            return;
        }
        UpdateMillionItemList();    
    }

    private void UpdateMillionItemList()
    {
        List<MillionLuckMgr.MillionInfo> millionSkillList = Singleton<GameManager>.Instance.MillionLuckMgr.MillionList;
        // Slots are filled by position, so the server list must have exactly one entry per
        // MillionItem. On a mismatch nothing is updated, not even the open state.
        if (millionSkillList.Count != millionItemList.Length) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format(
                    "server millionList:{0} not match millionItemList:{1}!",
                    millionSkillList.Count, millionItemList.Length));
            }
            return;
        }
        for (int i = 0; i < millionSkillList.Count; i++ ) {
            MillionLuckMgr.MillionInfo millionInfo = millionSkillList[i];
            millionItemList[i].Init(millionInfo.millionId);
        }

        UpdateOpenState();
    }

    private void OnStartLottery(MillionLuckMgr.LotteryType type)
    {
        // The InputMaskPanel opened here stays up until OpenRewardPanel closes it.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false);
        if (type == MillionLuckMgr.LotteryType.One) {
            StartOneLottery();
        }
        else {
            StartTenLottery();
        }
    }
  
    private void Tick()
    {
        // All pointer updates hinge on _curRunInfo.IsRunning, even during a ten draw where several
        // pointers move.
        if (!_curRunInfo.IsRunning) {
            return;
        }
        UpdateCurRunInfo();
    }

    private void OnMillionIndexChanged()
    {
        if (_curRunType == RunType.OneLottery || _curRunType == RunType.TenLottery){
            onRun.Execute();
        }
    }

    /// <summary>
    ///  运行圆环特效
    /// </summary>
    /// <returns></returns>
    private void StartCircleEffect(
        AnimationCurve curve,
        int startIndex,
        int finishedIndex,
        bool isSingle,
        Callback runFinished)
    {
        _curRunInfo.Deactive();
        if (isSingle) {
            _curRunInfo.Active(curve, startIndex, finishedIndex, this, runFinished, false);
        }
        else {
            // In the multi-pointer branch the startIndex and finishedIndex arguments are not read.
            // _millionCount/2 pointers start on the odd slots 1, 3, 5 and so on, and each runs
            // TenTimesAnimationTurns full laps. Example: 12 slots and 3 turns give 6 pointers, and
            // the one starting at slot 5 ends at 41.
            int count = _millionCount / 2;
            int turn = MillionLuckMgr.GetMillionSetting().TenTimesAnimationTurns * _millionCount;
            for (int i = 0; i < count; i++) {
                startIndex = 2 * i + 1;
                int endIndex = startIndex + turn;
                MillionRunInfo runInfo = GetRunInfo(i);
                bool isFisrt = i == 0;
                // Only pointer 0 carries the callback, so the finish handler runs once rather than
                // once per pointer.
                Callback callback = isFisrt ? runFinished : null;
                runInfo.Active(curve, startIndex, endIndex, this, callback, false);
            }
        }

        // 隐藏其余的运行指针
        for (int i = 1; i < _runInfoList.Count; i++) {
            MillionRunInfo runInfo = _runInfoList[i];
            bool isVisue = runInfo.IsSpecialReward || _curRunType == RunType.TenLottery;
            if (!isVisue) {
                runInfo.Deactive();
            }
        }
   }

    // 开始执行十连抽
    private void StartTenLottery()
    {
        _curRunType = RunType.TenLottery;
        _rewardIndex = 0;
        // The two zero indexes are not read, because the multi-pointer branch computes its own
        // starts and ends.
        StartCircleEffect(tenCurve, 0, 0,false, OnTenLotteryFinished);
    }

    // 十连抽结束
    private void OnTenLotteryFinished()
    {
        // Every pointer is hidden first so that TenTick places the result markers on a clear
        // wheel. The special slot, if there is one, is marked again right after.
        _isSoulInTenReward = false;

        HideAllItem();
        ShowSpecialEventEffect();
        onShowTenReward.Execute();

        CancelTenRewardTimer();
        // From here TenTick runs every showTenRewardInterval seconds and reveals one result per
        // call.
        _showTenRewardTimer = Singleton<TimerEventMgr>.Instance.Add(0, TenTick, type: TimeType.Unscaled, interval: showTenRewardInterval);  
    }

    // 十连抽特效
    private void TenTick()
    {
        // A soul-pool result holds back further reveals until OnStopOnTenSoul clears this flag
        // stopTimeOnSoul seconds later.
        if (_isSoulInTenReward) {
            return;
        }

        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        int rewardCount = mgr.CurLotteryIndexList.Count;
        if (_rewardIndex >= rewardCount) {
            CancelTenRewardTimer();
            ShowLotteryReward();
            return;
        }
        // Each result gets its own pointer parked on its slot, with start equal to end. GetRunInfo
        // clones more pointers when there are more results than pooled pointers.
        int index = mgr.CurLotteryIndexList[_rewardIndex];
        MillionRunInfo runInfo = GetRunInfo(_rewardIndex);
        _rewardIndex++;
        runInfo.Active(tenCurve, index, index, this, null, false);

        // 触发魂石的情况暂不判断特殊奖励
        if (mgr.GetRewardType(index) == MillionLuckMgr.RewardType.SoulPool) {
            onLotterySoul.Execute();
            Singleton<TimerEventMgr>.Instance.Add(stopTimeOnSoul, OnStopOnTenSoul, TimeType.Unscaled);
            _isSoulInTenReward = true;
        }
    }

    private void OnStopOnTenSoul()
    {
        _isSoulInTenReward = false;
    }

    // 开始轮回
    private void StartDefault()
    {
        _curRunType = RunType.Default;
        int startIndex = _curRunInfo.CurMillionIndex;
        // The idle spin aims _millionCount*1000 steps ahead, for example 12000 with 12 slots. When
        // it finishes, it restarts from wherever the pointer stopped.
        int endIndex = startIndex + _millionCount * 1000;
        StartCircleEffect(defaultCurve, startIndex, endIndex,true, OnDefaultRunFinished);
    }

    private void OnDefaultRunFinished()
    {
        StartDefault();
    }

    /// <summary>
    /// 开始单抽
    /// </summary>
    private void StartOneLottery()
    {
        _curRunType = RunType.OneLottery;
        _rewardIndex = 0;
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        List<int> rewardList = mgr.CurLotteryIndexList;
        // During a special event the run first stops at the special slot; otherwise it goes
        // straight to the first result.
        int leftIndex = mgr.IsSpecialEvent ? mgr.SpecialIndex : rewardList[_rewardIndex];
        int rightIndex = _curRunInfo.CurMillionIndex;
        // offset is the forward distance from the current slot to the target, from 1 to
        // _millionCount. Example with 12 slots: at slot 10 aiming at 3 gives 12-10+3 = 5, landing
        // on 15, which is slot 3 one lap on. Aiming at the current slot gives a full lap of 12.
        int offset = leftIndex <= rightIndex ? _millionCount - rightIndex + leftIndex : leftIndex - rightIndex;
        // 在多转几圈的位移上旋转到目标位置
        int endIdex = rightIndex + offset + MillionLuckMgr.GetMillionSetting().AnimationTurns * _millionCount;
        StartCircleEffect(oneCurve, rightIndex, endIdex, true, OnOneRunFinished);
    }

    private void OnOneRunFinished()
    {
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        int index = _curRunInfo.CurMillionIndex;
        // The reward type of the landed slot picks the next stage: the special event, the soul
        // pause, or the reward panel directly.
        MillionLuckMgr.RewardType rewardType = mgr.GetRewardType(index);
        if (rewardType == MillionLuckMgr.RewardType.Special) {
            StartSpecialEvent();
        }
        else if (rewardType == MillionLuckMgr.RewardType.SoulPool) {
            StopOverSoul();
        }
        else {
            ShowLotteryReward();
        }
    }

    // 开始特殊事件
    private void StartSpecialEvent()
    {
        ShowSpecialEventEffect();
        // After stopTimeOnSpecial seconds the wheel runs on from the special slot toward the first
        // result.
        Singleton<TimerEventMgr>.Instance.Add(stopTimeOnSpecial, OnStopOverSpecialFinished, TimeType.Unscaled);
    }


    private void ShowSpecialEventEffect()
    {
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        if (mgr.IsSpecialEvent) {
            int index = mgr.SpecialIndex;
            // specialStop is parked on the special slot, and setting IsSpecialReward removes that
            // slot's mask.
            specialStop.Active(specialCurve, index, index, this,null, true);
            millionItemList[index].IsSpecialReward = true;
        }
    }

    // 停留完毕
    private void OnStopOverSpecialFinished()
    {
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        List<int> rewardList = mgr.CurLotteryIndexList;

        int leftIndex = mgr.SpecialIndex;
        int rightIndex = rewardList[_rewardIndex];
        // A target at or before the special slot gets one lap added so the run always goes
        // forward. With 12 slots, special slot 8 and target 2, it runs from 8 to 14.
        if (rightIndex <= leftIndex) {
            rightIndex = _millionCount + rightIndex;
        }
        StartCircleEffect(specialCurve, leftIndex, rightIndex, true, OnOneRun2Finished);
    }

    private void OnOneRun2Finished()
    {
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        int index = _curRunInfo.CurMillionIndex;
        MillionLuckMgr.RewardType rewardType = mgr.GetRewardType(index);
        if (rewardType == MillionLuckMgr.RewardType.SoulPool) {
            StopOverSoul();
        }
        else {
            OnStopOverSoulFinished();
        }
    }

    /// <summary>
    /// 触发魂石事件
    /// </summary>
    private void StopOverSoul()
    {
        onLotterySoul.Execute();
        Singleton<TimerEventMgr>.Instance.Add(stopTimeOnSoul, OnStopOverSoulFinished, TimeType.Unscaled);
    }

    /// <summary>
    /// 魂石事件完结
    /// </summary>
    private void OnStopOverSoulFinished()
    {
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        List<int> rewardList = mgr.CurLotteryIndexList;
        int index = rewardList[_rewardIndex];

        // 展开一个新的运动指针
        int runIndex = _rewardIndex + 1;
        MillionRunInfo runInfo = GetRunInfo(runIndex);
        runInfo.Active(specialCurve, index, index, this, null, true);
        millionItemList[index].IsSpecialReward = true;

        _curRunInfo.Deactive();
        _rewardIndex++;
        // Each further result is reached by a new run that starts from SpecialIndex. After the
        // last result, the reward panel follows.
        if (_rewardIndex < rewardList.Count) {
            int leftIndex = mgr.SpecialIndex;
            int rightIndex = rewardList[_rewardIndex];
            if (rightIndex <= leftIndex) {
                rightIndex = _millionCount + rightIndex;
            }
            StartCircleEffect(specialCurve, leftIndex, rightIndex, true, OnOneRun2Finished);
        }
        else {
            ShowLotteryReward();
        }
    }

    // 克隆 或获得
    private MillionRunInfo GetRunInfo(int index)
    {
        MillionRunInfo item = null;
        // Pool entries beyond the serialized ones are clones of templeteItem under its parent.
        // They are kept in _runInfoList for later draws.
        if (index < _runInfoList.Count) {
            item = _runInfoList[index];
        }
        else {
            Transform trans = templeteItem.transform;
            item = Instantiate(templeteItem, trans.position, trans.rotation) as MillionRunInfo;
            item.transform.parent = templeteItem.transform.parent;
            item.transform.localScale = trans.localScale;
            _runInfoList.Add(item);
        }
        return item;
    }

    private void UpdateCurRunInfo()
    {
        // Idle and single draws move only pointer 0. Any other state, including the ten draw,
        // ticks every pooled pointer.
        if (_curRunType == RunType.Default || _curRunType == RunType.OneLottery) {
            _curRunInfo.Tick();
        }
        else {
            for (int i = 0; i < _runInfoList.Count; i++){
                _runInfoList[i].Tick();
            }
        }
    }

    // 展示奖励
    private void ShowLotteryReward()
    {
        // A one-shot timer opens the rewards delayShowReward seconds later.
        Singleton<TimerEventMgr>.Instance.Add(delayShowReward, OnDelayShowReward, TimeType.Unscaled);
    }

    private void OnDelayShowReward()
    {
        List<RewardItem> rewardList = Singleton<GameManager>.Instance.MillionLuckMgr.LotteryReward;
        // The close hook is attached only when the reward panel actually opened, because that hook
        // is what restarts the idle spin.
        if (OpenRewardPanel(rewardList)) {
            _rewardOpenClosePanel.OnCloseStartEvent += OnRewardPanelStartClose;
        }
    }

    private void LotteryOne() 
    {
        StartLottery(MillionLuckMgr.LotteryType.One);
    }

    private void LotteryTen() 
    {
        StartLottery(MillionLuckMgr.LotteryType.Ten);
    }

    private void StartLottery(MillionLuckMgr.LotteryType type)
    {
        // This only requests the draw. The wheel is driven by OnStartLottery when
        // StartLotteryEvent arrives.
        MillionLuckMgr.LotteryResult result =Singleton<GameManager>.Instance.MillionLuckMgr.StartLottery(type);
        if (result == MillionLuckMgr.LotteryResult.SoulNotEnough) {
           Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    private void OnInitInfo()
    {
        if (!_openClosePanel.IsOpened) {
            return;
        }
        UpdateAccumulateSoul();
        UpdateMillionScore();
        UpdateOpenState();
        UpdateCloseTime();
    }

    private void OnAccumulateSoulChanged()
    {
        if (!_openClosePanel.IsOpened) {
            return;
        }
        UpdateAccumulateSoul();
    }

    private void OnAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if (!_openClosePanel.IsOpened) {
            return;
        }
        if (type == PlayerAttributeType.MillionScore) {
            // A Soul change affects only the cost label colours, so it refreshes the costs rather
            // than a Soul label.
            UpdateMillionScore();
        } else if (type == PlayerAttributeType.Soul) {
            UpdateLotteryCost();
        }
        
    }

    // 兑换奖励
    private void OnExchangeMillionItem()
    {
        if (!_openClosePanel.IsOpened) {
            return;
        }
        List<RewardItem> rewardList = Singleton<GameManager>.Instance.MillionLuckMgr.ExchangeReward;
        OpenRewardPanel(rewardList);
    }

    private bool OpenRewardPanel(List<RewardItem> rewardList)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.ClosePanel(PanelType.InputMaskPanel, false);
        // The RewardPanel component is read from the OpenClosePanel cached in Awake. It is filled
        // only when OpenPanel reports success, and the result tells the caller whether the panel
        // opened.
        if (uiMgr.OpenPanel(PanelType.RewardPanel, false)) {
            RewardPanel panel = _rewardOpenClosePanel.GetComponent<RewardPanel>();
            panel.UpdateReward(rewardList);
            return true;
        }
        return false;
    }

    private void OnRewardPanelStartClose()
    {
        // Unsubscribing first makes this handler fire once per reward display.
        _rewardOpenClosePanel.OnCloseStartEvent -= OnRewardPanelStartClose;
        _curRunType = RunType.None;
        HideAllItem();
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        List<int> rewardList = mgr.CurLotteryIndexList;
        // The moving pointer is parked on the last result, or on slot 0 when there were no
        // results, so StartDefault resumes the idle spin from there.
        int index = rewardList.Count > 0 ? rewardList[rewardList.Count - 1] : 0;
        _curRunInfo.Deactive();
        _curRunInfo.Active(defaultCurve, index, index, this, null, false);
        StartDefault();
    }
    
    private void HideAllItem()
    {
        // Clearing both flags brings every slot mask back; all pooled pointers and specialStop are
        // then deactivated.
        for (int i = 0; i < millionItemList.Length; i++) {
            MillionItem item = millionItemList[i];
            item.IsLighting = false;
            item.IsSpecialReward = false;
        }
        for (int i = 0; i < _runInfoList.Count; i++) {
            _runInfoList[i].Deactive();
        }
        specialStop.Deactive();
    }

    private void OnCloseTimeUpdate()
    {
        if (!_openClosePanel.IsOpened) {
            return;
        }
        UpdateCloseTime();
    }

    private void UpdateCloseTime()
    {
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        // While the event is open, the label shows the remaining time inside language string
        // 104005; while it is closed, it shows the fixed string 104006.
        if (mgr.IsOpen) {
            string time = StringBuilderExtension.TimeToString2(mgr.CloseLeftTime);
            labelCloseTime.text = string.Format(LanUtil.GetLanStr(104005), time);
        }
        else {
            labelCloseTime.text = LanUtil.GetLanStr(104006);
        }
    }

    private void UpdateAccumulateSoul()
    {
        labelAccumulateSoul.text = Singleton<GameManager>.Instance.MillionLuckMgr.AccumulateSoul.ToString();
    }

    private void UpdateMillionScore()
    {
        labelMillionScore.text = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.MillionScore.ToString();
    }

    private void UpdateOpenState()
    {
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        bool isOpen = mgr.IsOpen;
        SetLotteryBtnState(isOpen);
        // Slot greying is skipped while the server list is empty.
        if (mgr.MillionList.Count != 0) {
            for (int i = 0; i < millionItemList.Length; i++) {
                millionItemList[i].SetOpenState(isOpen);
            }
        }
    }

    // 按钮显示状态
    private void SetLotteryBtnState(bool isEnable)
    {
        bool isOpen = Singleton<GameManager>.Instance.MillionLuckMgr.IsOpen;
        // The buttons are enabled only when both the argument and the manager's IsOpen are true.
        btnOne.isEnabled = isEnable && isOpen;
        btnTen.isEnabled = isEnable && isOpen;
    }


    // 抽奖消耗
    private void UpdateLotteryCost()
    {
        int soul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        int oneCost = MillionLuckMgr.GetLotteryCost(MillionLuckMgr.LotteryType.One);
        labelOneCost.text = string.Format(LanUtil.GetLanStr(5911), oneCost);
        // Each cost label uses colour index 0 when the player's Soul covers the cost and index 14
        // when it does not.
        int colorIndex = soul >= oneCost ? 0 : 14;
        ColorConfig colorConfig = SceneSingleton<ColorConfig>.Instance;
        labelOneCost.color = colorConfig.GetColor(colorIndex);

        int tenCost = MillionLuckMgr.GetLotteryCost(MillionLuckMgr.LotteryType.Ten);
        labelTenCost.text = string.Format(LanUtil.GetLanStr(5911), tenCost);
        colorIndex = soul >= tenCost ? 0 : 14;
        labelTenCost.color = colorConfig.GetColor(colorIndex);
    }

    // 打开百万奖励面板
    private void OnOpenRewardInfoPanel() {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.MillionRewardInfoPanel);
    }

    // 打开首页
    private void OnOpenMainPanel()
    {
        MainSceneUIManager sceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Closing goes through the scene UI manager and is skipped when no such manager is
        // present.
        if (sceneUIMgr != null) {
            sceneUIMgr.ClosePanel(PanelType.MillionPanel);
        }
    }

  
}
