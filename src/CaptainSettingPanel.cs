/*
 * Lets a guild leader edit the guild's notice, minimum apply level, approval toggle and flag, and
 * send them through the gang manager. Each time the panel starts opening, it loads the current
 * values from the guild detail and subscribes to the flag picker panel. It unsubscribes when
 * closing starts, so a flag picked while this panel is closed is not taken up here. Confirm clamps
 * the level and submits. The gang manager's setting-result event then shows a tip and closes the
 * panel.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CaptainSettingPanel : MonoBehaviour {
    #region Bind components

    public UIButton closeBtn;
    public UIButton changeFlagBtn;
    public UIButton changeGangNameBtn;
    public UIButton confrimBtn;
    public UIInput notice;
    public UIInput applyLevel;
    public UIToggle needConfirm;
    public GangFlagInfo flag;

    #endregion

    OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Flag id to submit. It is set on open from the guild's current flag and replaced whenever the
    /// flag picker reports a choice.
    /// </summary>
    int _currentFlagID;
    /// <summary>
    /// Value sent as the apply flag: 0 while the needConfirm toggle is checked, 1 while it is
    /// unchecked. OnNeedConfirmChange keeps it in step with the toggle.
    /// </summary>
    int _currentNeedConfirm;

    #region Built-In

    void Awake() {
        // If a checked binding is missing, no events are hooked up and the panel stays inert.
        if (closeBtn == null || changeFlagBtn == null || confrimBtn == null || notice == null || needConfirm == null || applyLevel == null || flag == null) {
            if (Global.DEBUG) Debug.LogError("Bind Error: bind objects can not be null.");

            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnStartOpenPanel;
        _selfOpenClosePanel.OnCloseStartEvent += OnStartClosePanel;
        GangManager gangMgr = GameManager.Instance.GangMgr;
        // This subscription lasts for the component's lifetime, not only while the panel is open,
        // so a result that arrives while the panel is closed still shows a tip and calls
        // ClosePanel.
        gangMgr.OnChangeGangSettingResultEvent += OnChangeGangSettingResult;

        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
        EventDelegate.Add(changeFlagBtn.onClick, OnChangeFlagClick);
        EventDelegate.Add(confrimBtn.onClick, OnConfrimClick);
        EventDelegate.Add(needConfirm.onChange, OnNeedConfirmChange);
        EventDelegate.Add(changeGangNameBtn.onClick, OnChangeGangName);
        SetNoticeCharLimit();
    }

    void OnDestroy() {
        if (_selfOpenClosePanel != null) {
            _selfOpenClosePanel.OnOpenStartEvent -= OnStartOpenPanel;
            _selfOpenClosePanel.OnCloseStartEvent -= OnStartClosePanel;
        }
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null) {
            gameMgr.GangMgr.OnChangeGangSettingResultEvent -= OnChangeGangSettingResult;
        }
    }

    #endregion

    #region Open & Close Event

    void OnStartOpenPanel(object param) {
        GangDetailInfo info = GameManager.Instance.GangMgr.GangDetail;
        GangInfo gangInfo = info.Info;

        // Levels of 1 or below show as 1. For example, 0 gives "1" and 5 gives "5".
        int gangLevel = info.Level <= 1 ? 1 : info.Level;
        applyLevel.value = gangLevel.ToString();

        notice.value = gangInfo.Notice;

        OnGangFlagChanged(gangInfo.Flag);

        SetNeedConfirmToggle(gangInfo.ApplyFlag);
        // Assigned directly, so the stored value equals the guild's value whether or not setting
        // the toggle raised its change event.
        _currentNeedConfirm = gangInfo.ApplyFlag;

        ChangeGangFlagPanel changeFlagPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ChangeFlagPanel).GetComponent<ChangeGangFlagPanel>();
        // Paired with the removal in OnStartClosePanel, so picks reach this panel only while it is
        // open.
        changeFlagPanel.GangFlagChangedEvent += OnGangFlagChanged;
    }

    void OnStartClosePanel() {
        ChangeGangFlagPanel changeFlagPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ChangeFlagPanel).GetComponent<ChangeGangFlagPanel>();
        changeFlagPanel.GangFlagChangedEvent -= OnGangFlagChanged;
    }

    #endregion

    #region Button click event

    void OnCloseClick() {
        _selfOpenClosePanel.ClosePanel();
    }

    void OnChangeFlagClick() {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.ChangeFlagPanel, false);
    }

    void OnConfrimClick() {
        // local verify
        int level = 0;
        // Text that cannot be parsed becomes level 1. The result is then clamped to 1 through the
        // max player level from global config id 1. For example, "abc" gives 1, "0" gives 1, and
        // anything above the max gives the max.
        if(!int.TryParse(applyLevel.value, out level)) {
            level = 1;
        }
        int maxLevel = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).MaxPlayerLevel;
        level = Mathf.Clamp(level, 1, maxLevel);

        // A false return shows a generic alert at once. Otherwise the outcome is handled in
        // OnChangeGangSettingResult.
        bool result = GameManager.Instance.GangMgr.SetGangSetting((byte)_currentNeedConfirm, level, _currentFlagID, notice.value);
        if(!result) {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(2));
        }
    }

    void OnNeedConfirmChange() {
        if(needConfirm.value) {
            _currentNeedConfirm = 0;
        } else {
            _currentNeedConfirm = 1;
        }
    }

	/// <summary>
	/// Only the four listed results show a tip, but every result, including unlisted ones, closes
	/// the panel.
	/// </summary>
	void OnChangeGangSettingResult (GangOperationResult result)
	{
        switch(result) {
            case GangOperationResult.Success:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
			break;
            case GangOperationResult.NoLimit:
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4603));
            break;
            case GangOperationResult.SystemError:
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616));
            break;
            case GangOperationResult.InvalidParam:
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617));
            break;
        }
		_selfOpenClosePanel.ClosePanel();
	}

    #endregion

    #region Client Event (changed from other panel)

    /// <summary>
    /// Also called on open with the guild's current flag, so the preview and the stored id start
    /// out matching.
    /// </summary>
    void OnGangFlagChanged(int flagId) {
        _currentFlagID = flagId;
        flag.Init(_currentFlagID);
    }

    #endregion

    #region Help Method

    /// <summary>
    /// Inverse of OnNeedConfirmChange: state 0 checks the toggle, and any other value unchecks it.
    /// </summary>
    void SetNeedConfirmToggle(int state) {
        if(state == 0) {
            needConfirm.value = true;
        } else {
            needConfirm.value = false;
        }
    }

    void SetNoticeCharLimit() {
        notice.characterLimit = Singleton<ConfigManager>.Instance.GangSetting.MaxCharCount;
    }

	/// <summary>
	/// Keeps the apply level between 1 and the max player level.
	/// </summary>
	public void OnApplyLevelChanged ()
	{
		int level = 1;
		// Unlike OnConfrimClick, text that cannot be parsed is left as typed. Only a parsed number
		// is clamped and written back, for example "0" becomes "1".
		if(!int.TryParse(applyLevel.value, out level)) {
			return;
		}
		level = level > 1 ? level : 1;
		int maxLevel = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).MaxPlayerLevel;
		level = level > maxLevel ? maxLevel : level;
		applyLevel.value = level.ToString();
	}

    void OnChangeGangName()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangNamePanel, false);
    }

    #endregion
}
