/*
 * Drives the nine-box training grid for the current character, showing either a single training
 * (box states, base value, multiplier, total, bomb count) or a many-times training (all boxes
 * shown open). Manager events push updates: a new box flips one box, finishing all boxes schedules
 * the over panel, a finished one-key training replays a random flip order on a timer, and a
 * finished ten training plays a fire effect on each box in turn. UpdateTrainingStatus ends every
 * sequence: it opens, closes or schedules the over panels, sets whether the two start buttons are
 * enabled, and clears the manager's IsAutoFirePlaying flag. Each of the two timer fields is
 * cancelled before it is rescheduled, so at most one callback of each kind is pending, and
 * _curOneKeyClickIndex holds the progress of whichever auto sequence is running.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SpecialTrainingBoxPanel : MonoBehaviour
{
    public UIGrid           boxGrid;
    public TrainingBoxItem  templateBoxItem;
    /// <summary>
    /// Filled once in Awake with exactly 9 clones; index i matches index i of the manager's
    /// BoxList.
    /// </summary>
    List<TrainingBoxItem>   _trainingBoxList;

    public UILabel          trainingName;
    public UILabel          addAttributeNum;
    public UILabel          multiplyNum;
    public UILabel          allAttributeNum;
    public UILabel          bombNum;
    public UIButton         oneKeyTrainingBtn;
    public UIButton         tenTrainingBtn;
    public OpenClosePanel   trainingOverPanel;                          // 结束面板
    public OpenClosePanel   manyTrainingOverPanel;                      // 次数训练结束面板
    public OpenClosePanel   manyTrainingConfirmPanel;                   // 次数训练确认面板
    public SpecialTrainingPanel trainingPanel;

    /// <summary>
    /// These three delays are passed to TimerEventMgr with unscaled time.
    /// </summary>
    public float            delayShowPerfectOver;                  // 延迟完美通过面板时间
    public float            oneKeyClickInterval;                   // 一键打开宝箱点击间隔
    public float            tenOneKeyClickInterval;                // 十次打开宝箱点击间隔
    OpenClosePanel          _openClose;
    /// <summary>
    /// Pending delayed opening of an over panel; set to null when cancelled or when its callback
    /// runs.
    /// </summary>
    TimerEvent              _overPanelOpenTimer;
    /// <summary>
    /// Shared by the one-key click chain and the ten-training fire chain, so starting either one
    /// cancels a pending step of the other.
    /// </summary>
    TimerEvent              _onKeyClickTimer;
    /// <summary>
    /// Step index read by NextClickBox and NextPlayFire to advance their chain.
    /// </summary>
    int                     _curOneKeyClickIndex = 0;
    #region 系统函数
    void Awake()
    {
        // A missing binding stops setup before any subscription; trainingPanel is not part of this
        // check.
        if (boxGrid == null ||
            templateBoxItem == null ||
            trainingName == null ||
            addAttributeNum == null ||
            multiplyNum == null ||
            allAttributeNum == null ||
            bombNum == null ||
            trainingOverPanel == null ||
            oneKeyTrainingBtn == null ||
            tenTrainingBtn == null ||
            manyTrainingConfirmPanel == null ||
            manyTrainingOverPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialTrainingBoxPanel bind error");
            return;
        }

        InitAttributeItemInfo();
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        mgr.OnInitCharacterTrainingInfoEvent += OnInitCharacterTrainingInfo;
        mgr.OnNewTraingBoxEvent += OnNewTraingBox;
        mgr.OnFinishedOpenAllTrainingBoxEvent += OnFinishedOpenAllTrainingBox;
        mgr.OnCrossBombEvent += OnCrossBomb;
        mgr.OnOneKeyTrainingFinishedEvent += OnOneKeyTrainingFinished;
        mgr.OnTenTrainingFinishedEvent += OnTenTrainingFinished;
        // Button clicks go through NGUI EventDelegate lists.
        EventDelegate.Add(oneKeyTrainingBtn.onClick, OnStartOneKeyTraining);
        EventDelegate.Add(tenTrainingBtn.onClick, OnTenTrainingClick);
    }
    #endregion

    #region 内部函数
    /// <summary>
    /// Only the manager subscriptions are removed; nothing is done when the GameManager singleton
    /// is null.
    /// </summary>
    void OnDestroy()
    {
        // 数据移除
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.SpecialTrainingMgr.OnInitCharacterTrainingInfoEvent -= OnInitCharacterTrainingInfo;
            gameMgr.SpecialTrainingMgr.OnNewTraingBoxEvent -= OnNewTraingBox;
            gameMgr.SpecialTrainingMgr.OnFinishedOpenAllTrainingBoxEvent -= OnFinishedOpenAllTrainingBox;
            gameMgr.SpecialTrainingMgr.OnCrossBombEvent -= OnCrossBomb;
            gameMgr.SpecialTrainingMgr.OnOneKeyTrainingFinishedEvent -= OnOneKeyTrainingFinished;
            gameMgr.SpecialTrainingMgr.OnTenTrainingFinishedEvent -= OnTenTrainingFinished;
        }
    }

    void OnOpenStart(object param)
    {
        // 更新宝箱信息
        UpdateBoxesInfo();
        // 更新培养状态信息
        UpdateTrainingStatus();
    }

    /// <summary>
    /// A single box flipped by the manager is animated, because NewTrainingBoxOpen passes true.
    /// </summary>
    void OnNewTraingBox(int index)
    {
        // 翻开宝箱
        NewTrainingBoxOpen(index);
        // 更新培养状态信息
        UpdateTrainingStatus();
    }

    /// <summary>
    /// The opposite condition to the attribute panel: here the init is handled only while a
    /// training is running.
    /// </summary>
    void OnInitCharacterTrainingInfo()
    {
        if (!_openClose.IsOpened)
            return;
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        if (!mgr.IsTraining)
            return;
        // 更新宝箱信息
        UpdateBoxesInfo();
        // 更新培养状态信息
        UpdateTrainingStatus();
    }

    /// <summary>
    /// Restarting the timer means several of these events in quick succession show the panel once,
    /// one delay after the last event.
    /// </summary>
    void OnFinishedOpenAllTrainingBox()
    {
        if (trainingOverPanel.IsOpened)
            return;
        // 先取消上一次的
        if (_overPanelOpenTimer != null)
        {
            _overPanelOpenTimer.Cancel();
            _overPanelOpenTimer = null;
        }
        _overPanelOpenTimer = Singleton<TimerEventMgr>.Instance.Add(delayShowPerfectOver, DelayShowPerfectOverPanel,TimeType.Unscaled);
    }

    void OnCrossBomb()
    {
        if (trainingOverPanel.IsOpened)
            trainingOverPanel.Close(false);
    }

    /// <summary>
    /// Both buttons stay disabled and IsAutoFirePlaying stays true until UpdateTrainingStatus runs
    /// after the last flip of the replayed order.
    /// </summary>
    void OnOneKeyTrainingFinished()
    {
        if (!_openClose.IsOpened)
            return;
        // 一键练习按钮不可点击
        oneKeyTrainingBtn.isEnabled = false;
        tenTrainingBtn.isEnabled = false;
        // 生成随机翻开顺序
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        mgr.GetRandomOneKeyTrainingBoxList();
        // 开始自动点
        mgr.IsAutoFirePlaying = true;
        AutoClickBox(0);
    }

    /// <summary>
    /// Example with a 3-entry random list: list[0] is flipped and a timer is set; NextClickBox
    /// flips list[1] and sets another; list[2] is the last entry, so UpdateTrainingStatus runs
    /// instead of a timer. An empty list returns at once without calling UpdateTrainingStatus.
    /// </summary>
    void AutoClickBox(int index)
    {
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        BetterList<int> randomBoxList = mgr.CurRandomOneKeyTrainingBoxList;
        if (index >= randomBoxList.size)
            return;
        _curOneKeyClickIndex = index;
        int curIndex = randomBoxList[_curOneKeyClickIndex];
        // 翻开宝箱
        NewTrainingBoxOpen(curIndex);
        if (_curOneKeyClickIndex == randomBoxList.size - 1)
            UpdateTrainingStatus();
        else
        {
            // 先取消上一次的
            if (_onKeyClickTimer != null)
            {
                _onKeyClickTimer.Cancel();
                _onKeyClickTimer = null;
            }
            _onKeyClickTimer = Singleton<TimerEventMgr>.Instance.Add(oneKeyClickInterval, NextClickBox,TimeType.Unscaled);
        }
    }

    void NextClickBox()
    {
        // The timer has already fired, so only the stored handle is dropped; a closed panel stops
        // the chain here.
        _onKeyClickTimer = null;
        if (!_openClose.IsOpened)
            return;
        AutoClickBox(_curOneKeyClickIndex + 1);
    }

    /// <summary>
    /// First gate: an unclaimed free privilege card is requested and the attempt ends. Second gate:
    /// a one-key training that is not open offers the recharge page. Otherwise a confirm dialog
    /// shows the soul cost.
    /// </summary>
    void OnStartOneKeyTraining()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // 如果是第一天充钱囤的月卡，需要先手动点击领取之后才能进制下面的逻辑
        if (!gameMgr.MonthCardMgr.IsUsedFreePrivilegeCard)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394), null);
            gameMgr.MonthCardMgr.ReqGetFreePrivilegeCard();
            return;
        }

        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        StartOneKeyTraningResult result = mgr.StartOneKeyTrainingCheck(true);
        // Only this result is handled before confirming; every other result falls through to the
        // confirm dialog.
        if (result == StartOneKeyTraningResult.OneKeyTrainingNotOpen)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
            return;
        }
        string str = string.Format(LanUtil.GetLanStr(6579), Singleton<GameManager>.Instance.SpecialTrainingMgr.GetOnKeyTrainingNoticeSoul());
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(str, StartOneKeyTraining);
    }

    void StartOneKeyTraining(bool yesOrNo)
    {
        if (!yesOrNo)
            return;
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        StartOneKeyTraningResult result = mgr.StartOneKeyTraining();
        // Only these two results produce a message; any other result shows nothing here.
        if (result == StartOneKeyTraningResult.InsufficientSoul)
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(6580), null);
        else if (result == StartOneKeyTraningResult.OneKeyTrainingNotOpen)
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
    }

    /// <summary>
    /// On failure, a code-specific message is shown, and if no box set exists the view returns to
    /// the attribute panel. On success, the buttons are locked and the timed fire chain starts from
    /// box 0.
    /// </summary>
    void OnTenTrainingFinished(StartManyTrainingResult result)
    {
        if (!_openClose.IsOpened)
            return;
        if (result != StartManyTrainingResult.Successful)
        {
            if (result == StartManyTrainingResult.NoVIPPrivilege)
                Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(129385), null);
            else if (result == StartManyTrainingResult.NoPrivilegeCard)
                Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(129377), null);
            else if (result == StartManyTrainingResult.InsufficientSoul)
                Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(6580), null);
            else if (result == StartManyTrainingResult.InsufficientGold)
                Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(6587), null);

            // 没有宝箱时返回属性面板
            CharacterTrainingBoxes charTrainingBoxes = Singleton<GameManager>.Instance.SpecialTrainingMgr.CurCharacterTrainingBoxes;
            if (charTrainingBoxes == null)
                trainingPanel.ShowTrainingAttributePanel();
            return;
        }
        // 禁用按钮
        oneKeyTrainingBtn.isEnabled = false;
        tenTrainingBtn.isEnabled = false;
        Singleton<GameManager>.Instance.SpecialTrainingMgr.IsAutoFirePlaying = true;
        AutoPlayFire(0);
    }

    /// <summary>
    /// With 9 boxes, AutoPlayFire(0) waits one interval, NextPlayFire fires box 0 and calls
    /// AutoPlayFire(1), and so on; after box 8 fires, AutoPlayFire(9) equals Count and calls
    /// UpdateTrainingStatus immediately. An index above Count returns without doing anything.
    /// </summary>
    void AutoPlayFire(int index)
    {
        if (index > _trainingBoxList.Count)
            return;
        _curOneKeyClickIndex = index;
        if (_curOneKeyClickIndex == _trainingBoxList.Count)
            UpdateTrainingStatus();
        else
        {
            // 先取消上一次的
            if (_onKeyClickTimer != null)
            {
                _onKeyClickTimer.Cancel();
                _onKeyClickTimer = null;
            }
            _onKeyClickTimer = Singleton<TimerEventMgr>.Instance.Add(tenOneKeyClickInterval, NextPlayFire,TimeType.Unscaled);
        }
    }

    void NextPlayFire()
    {
        _onKeyClickTimer = null;
        // 开始播放打炮
        _trainingBoxList[_curOneKeyClickIndex].PlayFire(TrainingBoxType.Level);
        AutoPlayFire(_curOneKeyClickIndex + 1);
    }

    /// <summary>
    /// Scheduled by UpdateTrainingStatus whenever many-times training info exists.
    /// </summary>
    void DelayShowPerfectManayOverPanel()
    {
        _overPanelOpenTimer = null;
        if (!_openClose.IsOpened)
            return;
        manyTrainingOverPanel.Open();
    }

    void OnTenTrainingClick()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // 如果是第一天充钱囤的月卡，需要先手动点击领取之后才能进制下面的逻辑
        if (!gameMgr.MonthCardMgr.IsUsedFreePrivilegeCard)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394), null);
            gameMgr.MonthCardMgr.ReqGetFreePrivilegeCard();
            return;
        }

        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        // The pre-check before the confirm dialog: only these two failures show a message, other
        // failures return silently, and success opens the confirm panel, which actually starts the
        // training.
        StartManyTrainingResult result = mgr.StartManyTrainingCheck();
        if (result != StartManyTrainingResult.Successful)
        {
            if (result == StartManyTrainingResult.NoVIPPrivilege)           // 等级不满足
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129385), null);
            else if (result == StartManyTrainingResult.NoPrivilegeCard)     // 月卡不满足
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
            return;
        }
        manyTrainingConfirmPanel.Open();
    }

    void OnOpenRecharge(bool yesOrNo)
    {
        // Only on "yes": the privilege month card's commodity id selects which recharge page is
        // opened.
        if (!yesOrNo)
            return;
        // 自动跳转到相应月卡充值界面去
        int id = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege).CommodityId;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(id);
    }
    #endregion

    #region 数据处理
    /// <summary>
    /// 更新培养宝箱信息
    /// </summary>
    public void UpdateTrainingBoxesInfo()
    {
        // 更新宝箱信息
        UpdateBoxesInfo();
        // 更新培养状态信息
        UpdateTrainingStatus();
    }
    #endregion

    #region 内部函数
    /// <summary>
    /// Clones are made while the template is still active, so they start active; the template is
    /// hidden only afterwards. The clones are named "0" to "8" for SortItem.
    /// </summary>
    void InitAttributeItemInfo()
    {
        boxGrid.sorting = UIGrid.Sorting.Custom;
        boxGrid.onCustomSort = SortItem;
        _trainingBoxList = new List<TrainingBoxItem>();
        // 实例化所需数量
        Transform templeTrans = templateBoxItem.transform;
        Transform itemGridTrans = boxGrid.transform;
        for (int i = 0; i < 9; ++i)
        {
            TrainingBoxItem item = Object.Instantiate(templateBoxItem, templeTrans.position, templeTrans.rotation) as TrainingBoxItem;
            Transform transTmp = item.transform;
            transTmp.parent = itemGridTrans;
            transTmp.localScale = Vector3.one;
            transTmp.localRotation = templeTrans.localRotation;
            item.gameObject.name = i.ToString();
            _trainingBoxList.Add(item);
        }
        templateBoxItem.gameObject.SetActive(false);
        boxGrid.repositionNow = true;
    }

    /// <summary>
    /// 更新宝箱信息
    /// </summary>
    void UpdateBoxesInfo()
    {
        // Many-times info takes precedence; in that branch only the name label is set, so the
        // number labels keep their previous values.
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        // 多次数培养
        ManyTimesCharacterTrainingInfo curManyTraining = mgr.CurCharacterManyTraining;
        if (curManyTraining != null)
        {
            ManyTimesCharacterTrainingInfo info = mgr.CurCharacterManyTraining;
            for (int i = 0; i < _trainingBoxList.Count; ++i)
            {
                // In a many-times training every box is shown opened, regardless of its
                // single-training state.
                _trainingBoxList[i].OpenBox();
            }

            // Maps the attribute type to its localized name; any other type leaves the label
            // unchanged.
            if (info.AttributeType == AttributeType.Atk)
                trainingName.text = LanUtil.GetLanStr(5913);
            else if (info.AttributeType == AttributeType.Def)
                trainingName.text = LanUtil.GetLanStr(5914);
            else if (info.AttributeType == AttributeType.Hp)
                trainingName.text = LanUtil.GetLanStr(5915);
            else if (info.AttributeType == AttributeType.Sp)
                trainingName.text = LanUtil.GetLanStr(5916);
        }
        else // 单次培养
        {
            CharacterTrainingBoxes curTraining = mgr.CurCharacterTrainingBoxes;
            // Read in parallel with the 9 items; a null entry is an unopened box and is reset by
            // its index and the training's attribute type.
            TrainingBoxInfo[] boxInfoList = curTraining.BoxList;
            for (int i = 0; i < _trainingBoxList.Count; ++i)
            {
                TrainingBoxItem curItem = _trainingBoxList[i];
                if (boxInfoList[i] != null)
                    curItem.UpdateBoxInfo(boxInfoList[i], false);
                else
                    curItem.ResetBoxInfo(i, curTraining.AttributeType);
            }

            if (curTraining.AttributeType == AttributeType.Atk)
                trainingName.text = LanUtil.GetLanStr(5913);
            else if (curTraining.AttributeType == AttributeType.Def)
                trainingName.text = LanUtil.GetLanStr(5914);
            else if (curTraining.AttributeType == AttributeType.Hp)
                trainingName.text = LanUtil.GetLanStr(5915);
            else if (curTraining.AttributeType == AttributeType.Sp)
                trainingName.text = LanUtil.GetLanStr(5916);
            // Values are rounded with MathUtil.RoundToInt and turned into strings by concatenating
            // with "".
            addAttributeNum.text = MathUtil.RoundToInt(curTraining.BaseEffectValue) + "";
            multiplyNum.text = MathUtil.RoundToInt(curTraining.MultiplyValue) + "";
            allAttributeNum.text = MathUtil.RoundToInt(curTraining.AllEffectValue) + "";
            bombNum.text = string.Format(LanUtil.GetLanStr(2004), curTraining.BombNum);
        }
    }

    /// <summary>
    /// 翻开宝箱，更新宝箱信息
    /// </summary>
    void NewTrainingBoxOpen(int index)
    {
        // The index comes either from the manager's new-box event or from the random one-key list;
        // passing true animates the flip.
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        CharacterTrainingBoxes curTraining = mgr.CurCharacterTrainingBoxes;
        TrainingBoxItem item = _trainingBoxList[index];
        item.UpdateBoxInfo(curTraining.BoxList[index], true);
        // 更新其它信息
        addAttributeNum.text = MathUtil.RoundToInt(curTraining.BaseEffectValue) + "";
        multiplyNum.text = MathUtil.RoundToInt(curTraining.MultiplyValue) + "";
        allAttributeNum.text = MathUtil.RoundToInt(curTraining.AllEffectValue) + "";
        bombNum.text = string.Format(LanUtil.GetLanStr(2004), curTraining.BombNum);
    }

    /// <summary>
    /// 更新培养按钮状态信息
    /// </summary>
    void UpdateTrainingStatus()
    {
        // In a many-times training, this always reschedules the many-times over panel and keeps
        // the buttons disabled. In a single training with the over panel closed, CanFinish
        // schedules the perfect-finish panel, and otherwise an unsafe state opens it at once; with
        // the panel already open, a safe state closes it. IsAutoFirePlaying is cleared in every
        // path.
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        ManyTimesCharacterTrainingInfo curManyTraining = mgr.CurCharacterManyTraining;
        if (curManyTraining != null)
        {
            // 如果达到成功层数，显示完美通过面板
            if (_overPanelOpenTimer != null)
            {
                _overPanelOpenTimer.Cancel();
                _overPanelOpenTimer = null;
            }
            _overPanelOpenTimer = Singleton<TimerEventMgr>.Instance.Add(delayShowPerfectOver, DelayShowPerfectManayOverPanel,TimeType.Unscaled);
            oneKeyTrainingBtn.isEnabled = false;
            tenTrainingBtn.isEnabled = false;
        }
        else
        {
            CharacterTrainingBoxes charTrainingBoxes = mgr.CurCharacterTrainingBoxes;
            if (!trainingOverPanel.IsOpened)
            {
                // 允许完美通过
                if (charTrainingBoxes.CanFinish)
                {
                    // 先取消上一次的
                    if (_overPanelOpenTimer != null)
                    {
                        _overPanelOpenTimer.Cancel();
                        _overPanelOpenTimer = null;
                    }
                    _overPanelOpenTimer = Singleton<TimerEventMgr>.Instance.Add(delayShowPerfectOver, DelayShowPerfectOverPanel,TimeType.Unscaled);
                }
                // 不安全且未打开防砸炸结束面板
                else if (!charTrainingBoxes.IsSafe)
                    trainingOverPanel.Open();
            }
            else
            {
                // 安全且打开了防砸炸结束面板
                if (charTrainingBoxes.IsSafe)
                    trainingOverPanel.Close(false);
            }
            // 已翻开宝箱时禁用按钮
            if (charTrainingBoxes.OpenBoxNum > 0)
            {
                oneKeyTrainingBtn.isEnabled = false;
                tenTrainingBtn.isEnabled = false;
            }
            else
            {
                oneKeyTrainingBtn.isEnabled = true;
                tenTrainingBtn.isEnabled = true;
            }
        }
        mgr.IsAutoFirePlaying = false;
    }

    /// <summary>
    /// The same trainingOverPanel serves both the perfect-finish delay and the immediate unsafe
    /// end.
    /// </summary>
    void DelayShowPerfectOverPanel()
    {
        _overPanelOpenTimer = null;
        if (!_openClose.IsOpened)
            return;
        trainingOverPanel.Open();
    }
    #endregion

    #region 静态函数
    /// <summary>
    /// Same numeric name ordering as in the attribute panel; a non-numeric child name throws a
    /// FormatException.
    /// </summary>
    static int SortItem(Transform a, Transform b)
    {
        int indexA = System.Convert.ToInt32(a.name);
        int indexB = System.Convert.ToInt32(b.name);
        return indexA.CompareTo(indexB);
    }
    #endregion
}
