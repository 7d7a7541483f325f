/*
 * Shows a one-line ticker of pool reward broadcasts. When more than one entry exists, each new
 * line scrolls in from below on a loop. Opening the panel, or a change to the reward list while no
 * loop runs, resets the label to its resting position. ShowPoolRewardInfo and OnPoolRewardAutoRoll
 * then alternate through a wait timer and one reusable tween, and OnRollComplete feeds back into
 * ShowPoolRewardInfo. CancelShowPoolRewardInfo stops both the timer and the tween. Clicking the
 * label opens the full reward info panel.
 */
using DG.Tweening;
using UnityEngine;

public class MillionPoolRewardInfoPanel : MonoBehaviour {
    public UIEventTrigger poolRewardInfo;
    public UILabel labelPoolRewardInfo;

    private Tweener _showingTweener;
    private TimerEvent _showingWaitTimer;
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Set from the first ShowPoolRewardInfo until CancelShowPoolRewardInfo; while it is set,
    /// reward-list changes leave the running loop alone.
    /// </summary>
    private bool _isShowingPoolRewardInfo;

    public int moveDistance = 30;
    public Ease rollEase = Ease.Linear;
    public float stopTime = 0.8f;
    public float rollInterval = 0.7f;

    private void Awake() {
        // Missing bindings are only logged, and setup continues.
        if (labelPoolRewardInfo == null || poolRewardInfo == null) {
            if (Global.DEBUG) {
                Debug.LogError("MillionPoolRewardInfoPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MillionLuckMgr.PoolRewardInfoChangedEvent += OnPoolRewardInfoChanged;

        EventDelegate.Add(poolRewardInfo.onClick, OpenRewardInfoPanel);
    }

    private void OnDestroy() {
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.MillionLuckMgr.PoolRewardInfoChangedEvent -= OnPoolRewardInfoChanged;
        }

        // Killing the tween and cancelling the timer here keeps their callbacks from running after
        // destruction.
        CancelShowPoolRewardInfo();
    }

    private void OpenRewardInfoPanel() {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.MillionRewardInfoPanel, false);
    }

    private void OnOpenStart(object param) {
        // Any loop left over from an earlier opening is stopped before the label is reset.
        CancelShowPoolRewardInfo();
        InitPoolRewardInfo();
    }

    private void OnPoolRewardInfoChanged() {
        // 如果此面板没有打开；或者已经至少显示过一条广播信息则不刷新广播信息显示
        if (!_openClosePanel.IsOpened) {
            return;
        }
        if (!_isShowingPoolRewardInfo) {
            InitPoolRewardInfo();
        }
    }

    private void InitPoolRewardInfo() {
        Vector3 pos = labelPoolRewardInfo.transform.localPosition;
        // Resting position is y = 0; the roll logic treats y > 0 as scrolled out and anything else
        // as resting.
        labelPoolRewardInfo.transform.localPosition = new Vector3(pos.x, 0, pos.z);
        labelPoolRewardInfo.text = GetPoolRewardString();

        // Zero or one entry stays static, and scrolling starts only with two or more.
        if (Singleton<GameManager>.Instance.MillionLuckMgr.PoolRewardInfoCount > 1) {
            ShowPoolRewardInfo();
        }
    }

    private void CancelShowPoolRewardInfo() {
        if (_showingTweener != null) {
            _showingTweener.Kill();
            _showingTweener = null;
        }
        if (_showingWaitTimer != null) {
            _showingWaitTimer.Cancel();
            _showingWaitTimer = null;
        }
        _isShowingPoolRewardInfo = false;
    }

    private void ShowPoolRewardInfo() {
        _isShowingPoolRewardInfo = true;

        Vector3 pos = labelPoolRewardInfo.transform.localPosition;
        // Trace with moveDistance 30: at y = 0 the line waits stopTime, then rolls up to 30. At 30
        // it counts as top, takes the next text and rolls in from -30 back to 0, and the cycle
        // repeats.
        bool isTop = pos.y > 0;
        if (isTop) {
            labelPoolRewardInfo.text = GetPoolRewardString();
            OnPoolRewardAutoRoll();
        }
        else {
            // The wait runs on unscaled time, so it is not affected by the game's time scale.
            _showingWaitTimer = Singleton<TimerEventMgr>.Instance.Add(stopTime, OnPoolRewardAutoRoll, TimeType.Unscaled);
        }
    }

    private string GetPoolRewardString() {
        MillionLuckMgr mgr = Singleton<GameManager>.Instance.MillionLuckMgr;
        // With no entries, a fixed language string is shown instead of a formatted broadcast.
        if (mgr.PoolRewardInfoCount == 0) {
            return LanUtil.GetLanStr(104004);
        }

        MillionPoolRewardInfo info = mgr.GetPoolRewardInfo();

        string time = StringBuilderExtension.FormatPassedTime(info.Seconds);
        string itemName = LanUtil.GetLanStr(Singleton<ConfigManager>.Instance.Item.GetConfigById(info.ItemId).ItemName);
        return string.Format(LanUtil.GetLanStr(LanConstants.MILLION_RESULT_104001), info.ServerName, info.PlayerName, 
            itemName, info.ItemNum, time);
    }

    private void OnPoolRewardAutoRoll() {
        // The timer has fired by now, so its reference is dropped before anything else.
        if (_showingWaitTimer != null) {
            _showingWaitTimer.Cancel();
            _showingWaitTimer = null;
        }
        
        // 如果此面板没有打开则不刷新广播信息显示
        if (!_openClosePanel.IsOpened) {
            return;
        }

        Vector3 initPos = labelPoolRewardInfo.transform.localPosition;
        float offset = initPos.y;
        // A label above 0 has just scrolled out, so it jumps to -moveDistance and the new text
        // slides up from below.
        if (offset > 0) {
            offset = -moveDistance;
            labelPoolRewardInfo.transform.localPosition = new Vector3(initPos.x, offset, initPos.z);
            initPos = labelPoolRewardInfo.transform.localPosition;
        }

        offset = offset + moveDistance;
        Vector3 endPos = new Vector3(initPos.x, offset, initPos.z);

        // The tween is created once with auto-kill off, so later steps can re-aim it with
        // ChangeValues and play it again.
        if (_showingTweener == null) {
            _showingTweener = labelPoolRewardInfo.transform.DOLocalMove(endPos, rollInterval)
                .SetEase(rollEase).SetAutoKill(false).OnComplete(OnRollComplete);
        }
        else {
            _showingTweener.ChangeValues(initPos, endPos);
            _showingTweener.Play();
        }
    }

    private void OnRollComplete() {
        if (!_openClosePanel.IsOpened) {
            return;
        }

        ShowPoolRewardInfo();
    }
}
