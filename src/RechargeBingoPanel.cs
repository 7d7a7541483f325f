/*
 * Shows the recharge bingo panel: the current and maximum reward-ratio labels and the remaining
 * bingo count, plus a button that asks for confirmation before requesting a bingo from
 * RechargeMgr. RechargeMgr events refresh the labels only while the panel is open, and opening the
 * panel redraws everything, so nothing is lost while it is closed. An increase of the maximum
 * ratio is animated with TextRoll and also triggers the onMultipleIncrease delegate.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class RechargeBingoPanel : MonoBehaviour
{
    public UIButton btnBingo;
    public UILabel labelLeftBingoCount;

    public UILabel labelMaxMultiple;
    public TextRoll textRollMaxMultiple;
    public UILabel labelCurMultiple;
    /// <summary>
    /// Duration passed to TextRoll when the maximum ratio increases; the default of 0 makes the new
    /// value appear without a visible roll.
    /// </summary>
    public float increaseDuration = 0f;
    
    /// <summary>
    /// Run only when the maximum ratio increases while the panel is open, after the roll starts.
    /// </summary>
    public EventDelegate onMultipleIncrease = new EventDelegate();

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (btnBingo == null 
            || labelLeftBingoCount == null 
            || labelMaxMultiple == null
            || labelCurMultiple == null
            || textRollMaxMultiple == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeBingoPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Refreshing on open start covers any changes that arrived while the panel was closed and
        // the handlers below returned early.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnBingo.onClick, OnBingoClick);

        RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
        rechargeMgr.MaxBaseRewardRatioChangedEvent += OnMaxBaseRewardRatioChanged;
        rechargeMgr.CurBaseRewardRatioChangedEvent += OnCurBaseRewardRatioChanged;
        rechargeMgr.BingoCountChangedEvent += OnBingoCountChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.RechargeMgr.MaxBaseRewardRatioChangedEvent -= OnMaxBaseRewardRatioChanged;
            gameManager.RechargeMgr.CurBaseRewardRatioChangedEvent -= OnCurBaseRewardRatioChanged;
            gameManager.RechargeMgr.BingoCountChangedEvent -= OnBingoCountChanged;
        }
    }

    void OnPanelOpenStart(object param)
    {
        InitMultipleInfo();
        UpdateBingoInfo();
    }

    void InitMultipleInfo()
    {
        RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
        //5910:x%
        string text = string.Format(LanUtil.GetLanStr(5910), rechargeMgr.CurBaseRewardRatio);
        labelCurMultiple.text = text;

        text = string.Format(LanUtil.GetLanStr(5910), rechargeMgr.MaxBaseRewardRatio);
        labelMaxMultiple.text = text;
    }

    void OnCurBaseRewardRatioChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
        //5910:x%
        string text = string.Format(LanUtil.GetLanStr(5910), rechargeMgr.CurBaseRewardRatio);
        labelCurMultiple.text = text;
    }

    /// <summary>
    /// addValue is the size of the increase; zero or negative values do nothing, so the label is
    /// redrawn plainly only on the next open.
    /// </summary>
    void OnMaxBaseRewardRatioChanged(float addValue)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if (addValue > 0)
        {
            float curValue = Singleton<GameManager>.Instance.RechargeMgr.MaxBaseRewardRatio;
            // Rebuilds the previous value so the text can roll up from it; for example, a new max
            // of 150 with addValue 20 rolls from 130 to 150.
            float originalValue = curValue - addValue;
            textRollMaxMultiple.UpdateAttibute(curValue, LanUtil.GetLanStr(5910), increaseDuration, originalValue);
            onMultipleIncrease.Execute();
        }
    }

    void OnBingoCountChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateBingoInfo();
    }

    void UpdateBingoInfo()
    {
        int leftCount = Singleton<GameManager>.Instance.RechargeMgr.LeftBingoCount;
        labelLeftBingoCount.text = string.Format(LanUtil.GetLanStr(45), leftCount);
    }

    void OnBingoClick()
    {
        //6567:是否确认消耗所有灵元进行摇奖
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(6567),
                new Callback<bool>(OnBingoCallBack), LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110), true);
    }

    /// <summary>
    /// Runs after the confirm dialog; "no" does nothing. The request's result selects an error tip,
    /// and other results show nothing here.
    /// </summary>
    void OnBingoCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        GameManager gameManager = Singleton<GameManager>.Instance;
        RechargeSoulBingoResult result = gameManager.RechargeMgr.ReqRechargeSoulBingo();
        if (result == RechargeSoulBingoResult.SoulBingoTimesNotEnough)
        {
            PrivilegeInfo vipInfo = gameManager.VipMgr.GetVipInfo(PrivilegeID.RechargeBingoTimes);
            string text;
            // When the VIP privilege for bingo times is already at its maximum, a different
            // message is shown, since upgrading VIP cannot add more tries.
            if (vipInfo.IsMaxValue())
            {
                //6569:当前剩余摇奖次数：0/0
                text = LanUtil.GetLanStr(6569);
            }
            else
            {
                //6568:当前剩余摇奖次数：0/0（升级VIP到1级可额外获得1次摇奖次数）
                text = LanUtil.GetLanStr(6568);
            }
            alertMgr.OpenSimpleTips(text, null);
        }
        else if (result == RechargeSoulBingoResult.BaseRewardRatioActivityNotOpen)
        {
            //6105:活动未开启
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6105), null);
        }
    }
}
