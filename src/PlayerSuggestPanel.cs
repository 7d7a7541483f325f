/*
 * Sends player feedback with a cooldown between sends. Opening the panel clears the input, shows
 * the notice text from GameSettingMgr, and reflects whether a cooldown is still running.
 * Submitting non-empty text sends it and sets an end time CD_TIME past TimeManager.SystemTime. It
 * then starts a repeating timer that updates the remaining time and re-enables the button once the
 * time runs out. A non-null _cdTimer is the only marker of an active cooldown.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PlayerSuggestPanel : MonoBehaviour 
{
	#region Serialized variables
	
	public OpenClosePanel playerSuggestPanel;
    public UIInput suggestLab;
	public UILabel noticeLab;
    public UILabel countDownLab;
    public UILabel normalBtnLab;
    public UIButton normalBtn;

    #endregion

    #region Private variable

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// A non-null timer means a cooldown is running; it is set to null again when the cooldown
    /// ends.
    /// </summary>
    private TimerEvent _cdTimer;
    /// <summary>
    /// Holds the moment the cooldown ends (send time plus CD_TIME), not the moment of sending.
    /// </summary>
    private float _lastSendTime;
    private const float CD_TIME = 600f;
    #endregion

    void Awake()
    {
        if (suggestLab == null ||
			playerSuggestPanel == null ||
            noticeLab == null ||
            countDownLab == null ||
            normalBtnLab == null ||
            normalBtn == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("PlayerSuggestPanel bind error");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
    }

    void OnOpenStart(object param)
    {
        UpdateSetting();
    }

    /// <summary>
    /// 显示建议、通知等数据
    /// </summary>
    void UpdateSetting()
    {
        suggestLab.value = string.Empty;
        suggestLab.isSelected = false;
        noticeLab.text = Singleton<GameManager>.Instance.GameSettingMgr.PlayerSuggestContent;

        // Reopening during a cooldown keeps the send button disabled and the countdown label
        // shown.
        bool countDown = _cdTimer != null;
        countDownLab.enabled = countDown;
        normalBtnLab.enabled = !countDown;         
        normalBtn.isEnabled = !countDown;
    }

    /// <summary>
    /// 建议提交
    /// </summary>
    public void OnSuggestCommitted()
    {
        if (string.IsNullOrEmpty(suggestLab.value)) return;

        // A second submit during the cooldown is ignored, even if the text is non-empty.
        if (_cdTimer != null) return;

        GameSettingMgr.ReqPlayerSuggestToGM(suggestLab.value);
        _lastSendTime = Singleton<TimeManager>.Instance.SystemTime + CD_TIME;
        StartCountDown();
    }

    #region 10分钟倒计时
    
    private void StartCountDown()
    {
        // Registers CountDownTime with TimerEventMgr using unscaled time; per its summary,
        // CountDownTime runs every second.
        _cdTimer = Singleton<TimerEventMgr>.Instance.Add(0f, CountDownTime, 0, 1f, TimeType.Unscaled);

        countDownLab.enabled = true;
        normalBtnLab.enabled = false;
        normalBtn.isEnabled = false;
    }

    private void StopCountDown()
    {
        _cdTimer.Cancel();
        _cdTimer = null;

        countDownLab.enabled = false;
        normalBtnLab.enabled = true;
        normalBtn.isEnabled = true;
    }

    /// <summary>
    /// 每秒执行
    /// </summary>
    private void CountDownTime()
    {
        // Remaining time is truncated toward zero, so 12.7 shows as 12, and 0.4 counts as 0 and
        // ends the cooldown.
        int restTime = (int)(_lastSendTime - Singleton<TimeManager>.Instance.SystemTime);

        if (restTime > 0)
        {
            countDownLab.text = string.Format(LanUtil.GetLanStr(5616), restTime);
        }
        else
        {
            // Cancelling and clearing the timer here is what lets UpdateSetting and
            // OnSuggestCommitted see that no cooldown is running.
            StopCountDown();
        }
    }
    #endregion
}
