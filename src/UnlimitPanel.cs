/*
 * Shows the challenge cards, a countdown label for clearing luck and a scrolling label of
 * special-reward records, and hands the picked challenge to the prepare screen. Awake gathers the
 * cards already under the grid, keeps the first as the clone template, and subscribes to the
 * OpenClosePanel open event and to UnlimitMgr events; nearly every handler returns early unless
 * the panel is open. Opening either jumps straight to the prepare screen (param 1) or rebuilds
 * everything through OnInitialize. The ticker loops ShowSpecialRewardInfo → wait timer or
 * immediate roll → OnSpecialRewardAutoRoll tween → OnRollComplete → ShowSpecialRewardInfo, and
 * CancelShowSpecialRewardInfo breaks that loop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

// 王者之证界面
[RequireComponent(typeof(OpenClosePanel))]
public class UnlimitPanel : MonoBehaviour
{
    /// <summary>
    /// Slots past the manager's list get id 0, which OpenPreparePanel turns into a tip instead of a
    /// battle.
    /// </summary>
    public const int MIN_UNLIMIT_COUNT = 4;             // 至少要有几个王者之证

    public UIButton btnHome;                            // 回主城

    public UIGrid gridUnlimit;                          // 王者之证列表

    public UILabel labelSpecialRecord;                  // 附近的宝箱
    public UILabel labelClearLuck;                      // 清除幸运用时
    public UILabel labelGetCharacter;                   // 获得的英雄

    /// <summary>
    /// The label rests at y 0; a roll either moves it up to +moveDistance or brings it from
    /// -moveDistance back to 0.
    /// </summary>
    public int moveDistance = 30;                       // 移动距离
    public Ease rollEase = Ease.Linear;                 // 滚动缓动
    /// <summary>
    /// Seconds a freshly shown record is held at y 0 before it scrolls away, counted by a timer
    /// added with TimeType.Unscaled.
    /// </summary>
    public float stopTime = 0.8f;                       // 停留时间
    public float rollInterval = 0.7f;                   // 滚动时间间隔

    /// <summary>
    /// First card found under the grid; cloned when the manager lists more challenges than there
    /// are cards.
    /// </summary>
    private UnlimitItem _templateItem;                  // 模板
    private List<UnlimitItem> _unlimitList;             // 王者之证列表
    /// <summary>
    /// One tween reused for every roll: built once with auto-kill off, then retargeted with
    /// ChangeValues and replayed.
    /// </summary>
    private Tweener _showingTweener;                    // 特殊替代滚动tween
    private TimerEvent _showingWaitTimer;               // 特殊替代等待表现定时器
    /// <summary>
    /// Set by ShowSpecialRewardInfo and cleared only by CancelShowSpecialRewardInfo; while set,
    /// record changes are picked up by the running cycle on its next swap instead of restarting it.
    /// </summary>
    private bool _isShowingSpecialRewardInfo;           // 是否正在表现宝箱信息

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (btnHome == null || gridUnlimit == null 
            || labelSpecialRecord == null || labelClearLuck == null || labelGetCharacter == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("UnlimitPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        // 绑定事件
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);

        // 设置已有的王者之证列表
        _unlimitList = new List<UnlimitItem>();
        // Without the includeInactive flag only active cards are collected, so at least one card
        // must be active under the grid or indexing element 0 below throws.
        gridUnlimit.GetComponentsInChildren<UnlimitItem>(_unlimitList);
        for (int i = 0; i < _unlimitList.Count; i++)
        {
            UnlimitItem item = _unlimitList[i];
            item.SelectEvent += OnSelectUnlimit;
            // Cards stay hidden until UpdateUnlimitList activates the ones it needs.
            item.gameObject.SetActive(false);
        }
        _templateItem = _unlimitList[0];

        // These subscriptions live as long as the component, not just while the panel is open,
        // which is why the handlers check IsOpened.
        UnlimitMgr mgr = GameManager.Instance.UnlimitMgr;
        mgr.InitializeEvent += OnInitialize;
        mgr.UpdateSingleInfoEvent += OnUpdateSingleInfo;
        mgr.ClearLuckyTickEvent += OnClearLuckyTick;
        mgr.ResetClearLuckyTimeEvent += OnResetClearLuckyTime;
        mgr.SpecialRewardInfoChangedEvent += OnSpecialRewardInfoChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.UnlimitMgr.InitializeEvent -= OnInitialize;
            gm.UnlimitMgr.UpdateSingleInfoEvent -= OnUpdateSingleInfo;
            gm.UnlimitMgr.ClearLuckyTickEvent -= OnClearLuckyTick;
            gm.UnlimitMgr.ResetClearLuckyTimeEvent -= OnResetClearLuckyTime;
            gm.UnlimitMgr.SpecialRewardInfoChangedEvent -= OnSpecialRewardInfoChanged;
        }

        // Kills the tween and the wait timer so neither calls back into this destroyed panel.
        CancelShowSpecialRewardInfo();

        for (int i = 0; i < _unlimitList.Count; i++)
        {
            UnlimitItem item = _unlimitList[i];
            item.SelectEvent -= OnSelectUnlimit;
        }
    }

    // 重置清除幸运时间
    void OnResetClearLuckyTime()
    {
        // While closed the label is left stale; OnInitialize refreshes it on the next open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateClearLuckTime();
    }

    // 清除幸运计时更新
    void OnClearLuckyTick()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateClearLuckTime();
    }

    // 刷新清除幸运时间
    void UpdateClearLuckTime()
    {
        float time = GameManager.Instance.UnlimitMgr.LuckyLeftClearTime;
        // Zero, or more than the configured ResetTime, shows the plain text; otherwise, e.g. 125.7
        // seconds, is truncated to 125 and formatted to minute precision.
        if (time == 0f || time > UnlimitMgr.GetUnlimitFightSetting().ResetTime)
        {
            labelClearLuck.text = LanUtil.GetLanStr(103706);                        // 清除幸运
        }
        else
        {
            string timeStr = ((long)time).TimeToString7(TimePrecision.Minute);
            labelClearLuck.text = string.Format(LanUtil.GetLanStr(103714), timeStr);        // 清除幸运($*$后)
        }
    }

    void OnOpenStart(object param)
    {
        // The param is a boxed int; 1 opens the prepare screen for the manager's current challenge
        // without building the list, while null or any other value rebuilds the panel.
        bool bCheckOpenPrepare = param != null && (int)param == 1;
        if (bCheckOpenPrepare)
        {
            UnlimitMgr mgr = GameManager.Instance.UnlimitMgr;
            OpenPreparePanel(mgr.CurUnlimitInfo.Id);
        }
        else
        {
            OnInitialize();
        }
    }

    // 初始化请求响应
    void OnInitialize()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateUnlimitList();                                                // 生成王者之证列表
        UpdateClearLuckTime();                                              // 刷新清除幸运
        labelGetCharacter.text = LanUtil.GetLanStr(103705);                // 获得的英雄

        // Cancelling first stops a cycle left from an earlier opening from running beside the new
        // one.
        CancelShowSpecialRewardInfo();                                     // 取消表现宝箱信息
        InitSpecialRewardInfo();                                           // 初始化宝箱信息
    }

    // 特殊替代列表改变回调
    void OnSpecialRewardInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if(!_isShowingSpecialRewardInfo)
        {
            InitSpecialRewardInfo();
        }
    }

    // 初始化特殊替代宝箱信息
    void InitSpecialRewardInfo()
    {
        // 重置, 置顶
        Vector3 pos = labelSpecialRecord.transform.localPosition;
        // Resting at y 0 makes ShowSpecialRewardInfo treat the label as not yet rolled, so the
        // first record is held for stopTime before it moves.
        labelSpecialRecord.transform.localPosition = new Vector3(pos.x, 0, pos.z);
        labelSpecialRecord.text = GetSpecialRewardString();

        // With zero or one record the text stays still; the cycle starts only for two or more.
        if (GameManager.Instance.UnlimitMgr.SpecialRewardInfoCount > 1)
        {
            // 启动滚动表现
            ShowSpecialRewardInfo();
        }
    }

    // 取消表现宝箱信息
    void CancelShowSpecialRewardInfo()
    {
        if (_showingTweener != null)
        {
            _showingTweener.Kill(false);
            _showingTweener = null;
        }

        if (_showingWaitTimer != null)
        {
            _showingWaitTimer.Cancel();
            _showingWaitTimer = null;
        }

        _isShowingSpecialRewardInfo = false;
    }

    // 演示特殊替代宝箱信息
    void ShowSpecialRewardInfo()
    {
        _isShowingSpecialRewardInfo = true;

        // With moveDistance 30, y 30 means the old record has just scrolled out upward, so the
        // next one is swapped in and rolled in at once; y 0 means a record has just arrived and is
        // held.
        bool bRolled = labelSpecialRecord.transform.localPosition.y > 0;
        if (bRolled)
        {
            // 滚动一次以后,切换内容并滚动
            labelSpecialRecord.text = GetSpecialRewardString();
            OnSpecialRewardAutoRoll();
        }
        else
        {
            // Kept so CancelShowSpecialRewardInfo can stop the wait before it fires.
            _showingWaitTimer = Singleton<TimerEventMgr>.Instance.Add(stopTime, OnSpecialRewardAutoRoll, TimeType.Unscaled);
        }
    }

    // 获得文本
    string GetSpecialRewardString()
    {
        UnlimitMgr mgr = GameManager.Instance.UnlimitMgr;
        // With no records left the label shows fixed text rather than reading an entry.
        if (mgr.SpecialRewardInfoCount == 0)
        {
            return LanUtil.GetLanStr(103719);     // 宝箱消失
        }

        // 取得文本
        DownSpecialRewardInfo info = mgr.GetSpecialRewardInfo();
        string strTime =  info.Seconds.FormatPassedTime();              // 时间
        string characterName = string.Empty;                            // 英雄名字
        ConfigManager cm = Singleton<ConfigManager>.Instance;
        int characterId = cm.Character.GetSoulPieceCharacterId(info.ItemId);
        // An item with no character still produces the line, only with an empty name.
        if (characterId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("invalid itemId:{0}", info.ItemId));
            }
        }
        else
        {
            CharacterConfig hero = cm.Character.GetConfigById(characterId);
            characterName = LanUtil.GetLanStr(hero.Name);
        }

        return string.Format(LanUtil.GetLanStr(103701), new object[] { info.ServerName, info.PlayerName, characterName, strTime });
    }

    // 特殊替代自动滚动
    void OnSpecialRewardAutoRoll()
    {
        // Clears the timer reference whichever path led here, so a spent timer is not cancelled
        // later.
        if (_showingWaitTimer != null)
        {
            _showingWaitTimer.Cancel();
            _showingWaitTimer = null;
        }

        // The cycle just stops if the panel closed meanwhile; the flag stays set until
        // OnInitialize cancels on the next open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        Vector3 startPos = labelSpecialRecord.transform.localPosition;
        float endY = startPos.y;

        // 首先置底
        if (endY > 0)
        {
            // Trace with moveDistance 30: from y 30 the label jumps to -30 and tweens to 0; from y
            // 0 nothing jumps and it tweens to 30.
            endY = -moveDistance;
            labelSpecialRecord.transform.localPosition = new Vector3(startPos.x, endY, startPos.z);
            startPos = labelSpecialRecord.transform.localPosition;
        }

        // 滚动
        endY += moveDistance;
        Vector3 endPos = new Vector3(startPos.x, endY, startPos.z);
        // Only the first roll builds the tween; later rolls retarget the same one from the current
        // start position.
        if (_showingTweener == null)
        {
            _showingTweener = labelSpecialRecord.transform.DOLocalMove(endPos, rollInterval);
            // Auto-kill off keeps the tween usable after completion; only
            // CancelShowSpecialRewardInfo kills it.
            _showingTweener.SetEase(rollEase).SetAutoKill(false).OnComplete(OnRollComplete);
        }
        else
        {
            _showingTweener.ChangeValues(startPos, endPos);
            _showingTweener.Play();
        }
    }

    // 滚动完毕回调
    void OnRollComplete()
    {
        // Ends the loop when the panel has closed during the roll.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        ShowSpecialRewardInfo();
    }

    // 选择了某个王者之证
    void OnSelectUnlimit(int id)
    {
        // 打开准备界面
        OpenPreparePanel(id);
    }

    // 选择王者之证,打开准备界面
    void OpenPreparePanel(int id)
    {
        // Id 0 belongs to a padding card, so a tip is shown and nothing is prepared.
        if (id == 0)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(103713), null);
            return;
        }

        UnlimitMgr mgr = GameManager.Instance.UnlimitMgr;
        // When this fails the panel stays open and nothing else happens.
        bool success = mgr.PrepareUnlimit(id, true);
        if (success)
        {
            // 关闭自己的界面
            _openClosePanel.ClosePanel();
          
            // 打开準備界面
            Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, false, _openClosePanel);

            if (mgr.IsSpecialBoss)
            {
                mgr.PrepareUnlimit(id, false);          // 清除,之后特殊替代章节不允许使用布阵和英雄
            }
        }
    }

    // 刷新王者之证列表UI
    void UpdateUnlimitList()
    {
        // 注意: 列表至少显示4个
        UnlimitMgr mgr = GameManager.Instance.UnlimitMgr;
        List<UnlimitFightBaseInfo> infoList = mgr.UnlimitInfos;

        // 刷新打开列表
        UnlimitItem item;
        // E.g. 2 challenges fill 4 cards with the last two as id 0; 6 challenges with 4 cards
        // clone 2 more.
        int totalCount = Mathf.Max(MIN_UNLIMIT_COUNT, infoList.Count);
        int i = 0;
        for (; i < totalCount; i++)
        {
            if(i < _unlimitList.Count)
            {
                item = _unlimitList[i];
            }
            else
            {
                // 创建新的
                Transform tableTransform = _templateItem.transform;
                // Clones copy the template's world pose, its parent and local scale; Reposition
                // below arranges them in the grid.
                item = GameObject.Instantiate(_templateItem, tableTransform.position, tableTransform.rotation) as UnlimitItem;
                item.transform.parent = tableTransform.parent;
                item.transform.localScale = tableTransform.localScale;
                // Clones join _unlimitList, so OnDestroy unsubscribes them along with the original
                // cards.
                item.SelectEvent += OnSelectUnlimit;
                _unlimitList.Add(item);
            }

            item.gameObject.SetActive(true);

            int id = i < infoList.Count ? infoList[i].Id : 0;
            item.SetUnlimitInfo(id);
        }

        // 隐藏多余的
        for (; i < _unlimitList.Count; i++)
        {
            _unlimitList[i].gameObject.SetActive(false);
        }

        // Re-lays out the grid after cards were shown, hidden or added.
        gridUnlimit.Reposition();
    }

    // 获取单个信息
    void OnUpdateSingleInfo(int id)
    {
        // Closed panels skip single updates; the next open rebuilds the whole list.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // 获取对应的节点
        UnlimitItem item = GetUnlimitItem(id);
        // A challenge with no card yet (the first list arriving while open) gets one from OnInitialize.
        if (item != null)
        {
            item.SetUnlimitInfo(id);
        }
    }

    UnlimitItem GetUnlimitItem(int id)
    {
        for (int i = 0; i < _unlimitList.Count; i++)
        {
            UnlimitItem item = _unlimitList[i];
            // Linear search returning the first card whose UnlimitId matches, or null after a
            // debug warning.
            if (item.UnlimitId == id)
            {
                return item;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find unlimitItem:{0} in _unlimitList", id));
        }

        return null;
    }

    // 打开主界面
    void OnOpenMainPanel()
    {
        // Does nothing when the main scene has no UI manager instance.
        MainSceneUIManager manager = SceneSingleton<MainSceneUIManager>.Instance;
        if (manager != null)
        {
            manager.ClosePanel(PanelType.UnlimitPanel);
        }        
    }
}
