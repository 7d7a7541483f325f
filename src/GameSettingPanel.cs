/*
 * Shows and edits the player's game settings, held in the GameSettingMgr.GameSetting object.
 * Slider and toggle handlers write into that object directly and set _isSettingChanged. When the
 * panel starts closing, ChangePlayerSetting is called only if that flag is set. UpdateSetting runs
 * in Awake and on every open: it copies the current values into the widgets, shows the account id
 * and the manual-mode lock, and clears the flag. The panel also opens the rename and explanation
 * panels, asks for logout confirmation, and shows a new-message marker for the customer service
 * chat.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GameSettingPanel : MonoBehaviour
{
    #region Serialized variables

    public UILabel accountLab;
    public UISlider backgroundVolume;
    public UILabel backgroundVolumeLbl;
    public UISlider effectVolume;
    public UILabel effectVolumeLbl;

    public UILabel switchControllLockedLabel;
    public UIToggle showNotifactionOpenToggle;
    public UIToggle showNotifacationCloseToggle;

    public GameObject controllModesGo;
    public UIToggle controllModeGestureToggle;
    public UIToggle controllModeManualToggle;

    public OpenClosePanel changeNamePanel;

    public OpenClosePanel explainPanel;

    public GameObject ServiceHit;

    #endregion

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Set by any slider or toggle edit and cleared by UpdateSetting, so only edits made since the
    /// last open trigger a save on close.
    /// </summary>
    private bool _isSettingChanged = false;

    void Awake()
    {
        if (backgroundVolume == null ||
            backgroundVolumeLbl == null ||
            effectVolumeLbl == null ||
            effectVolume == null ||
            showNotifactionOpenToggle == null ||
            showNotifacationCloseToggle == null ||
            controllModeGestureToggle == null ||
            controllModeManualToggle == null ||
            switchControllLockedLabel == null ||
            changeNamePanel == null ||
            explainPanel == null
            )
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("SettingPanel bind error");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;

        switchControllLockedLabel.text = LanUtil.GetLanStr(4104);

        // Widget values are assigned before BindEvent adds the toggle change handlers.
        UpdateSetting();
        BindEvent();
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnCloseStart;
        }

        if (null != Singleton<GameManager>.Instance)
        {
            Singleton<GameManager>.Instance.GameSettingMgr.OnIMDidReceiveNotification -= OnIMDidReceiveNotification;
        }
    }

    void OnOpenStart(object param)
    {
        UpdateSetting();
    }

    /// <summary>
    /// OpenClosePanel的关闭事件，只有在关闭设置面板的时候修改数据
    /// </summary>
    void OnCloseStart()
    {
        if(_isSettingChanged)
        {
            Singleton<GameManager>.Instance.GameSettingMgr.ChangePlayerSetting();
        }
    }

    /// <summary>
    /// 显示设置
    /// </summary>
    void UpdateSetting()
    {
        GameSetting gameSetting = Singleton<GameManager>.Instance.GameSettingMgr.GameSetting;

        backgroundVolume.value = gameSetting.BackgroundVolume;
        effectVolume.value = gameSetting.EffectVolume;
        // Volumes are stored from 0 to 1 and shown as truncated percentages, so 0.756 displays as
        // 75.
        backgroundVolumeLbl.text = string.Format(LanUtil.GetLanStr(4004), (int)(gameSetting.BackgroundVolume * 100));
        effectVolumeLbl.text = string.Format(LanUtil.GetLanStr(4004), (int)(gameSetting.EffectVolume * 100));
        controllModeGestureToggle.value = (gameSetting.ControllMode == ControllMode.Gesture);
        // Any mode other than Gesture shows the manual toggle as on.
        controllModeManualToggle.value = (gameSetting.ControllMode != ControllMode.Gesture);

        // While manual mode is locked, the mode toggles are hidden and only the lock label is
        // shown.
        bool unlocked = GameSettingMgr.IsManualControlModeUnlocked();
        controllModesGo.SetActive(unlocked);
        switchControllLockedLabel.gameObject.SetActive(!unlocked);

        // 账号显示为玩家唯一ID
        accountLab.text = Singleton<LoginManager>.Instance.AccountId.ToString();

        // Cleared after the widget values are assigned, so only later edits cause a save on close.
        _isSettingChanged = false;

        // Refreshes the new-message marker on every settings refresh as well as on notification
        // events.
        OnIMDidReceiveNotification();
    }

    /// <summary>
    /// 修改玩家名字按钮被点击
    /// </summary>
    public void OnOpenChangeNamePanel()
    {
        changeNamePanel.Open();
    }

    public void OnQuitGame()
    {
        QuitGameUtil.QuitGame();
    }

    public void OnLogout()
    {
        Logout();
    }

    /// <summary>
    /// Static, so it can be called without a panel instance; the actual logout happens only in the
    /// Yes/No callback.
    /// </summary>
    public static void Logout()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4103), OnLogoutConfirmed);
    }

    /// <summary>
    /// 打开玩法规则说明
    /// </summary>
    public void OnOpenExplainPanel()
    {
        explainPanel.Open();
    }

    /// <summary>
    /// 点击退出确定按钮执行退出的代码
    /// </summary>
    /// <param name="yesOrNo">是否确定退出</param>
    static void OnLogoutConfirmed(bool yesOrNo)
    {
        if (yesOrNo)
        {
            // Only a Yes answer logs out; No does nothing.
            Singleton<LoginManager>.Instance.Logout("SwitchAccount");
        }
    }

    #region Slider Bar
    /// <summary>
    /// 背景声音改变
    /// </summary>
    public void SetBackgroundVolume()
    {
        _isSettingChanged = true;
        // The value is written straight into the shared GameSetting object; it is sent on only
        // through ChangePlayerSetting when the panel closes.
        Singleton<GameManager>.Instance.GameSettingMgr.GameSetting.BackgroundVolume = backgroundVolume.value;
        backgroundVolumeLbl.text = string.Format(LanUtil.GetLanStr(4004), (int)(Singleton<GameManager>.Instance.GameSettingMgr.GameSetting.BackgroundVolume * 100));
    }

    /// <summary>
    /// 特效声音改变
    /// </summary>
    public void SetEffectVolume()
    {
        _isSettingChanged = true;
        Singleton<GameManager>.Instance.GameSettingMgr.GameSetting.EffectVolume = effectVolume.value;
        effectVolumeLbl.text = string.Format(LanUtil.GetLanStr(4004), (int)(Singleton<GameManager>.Instance.GameSettingMgr.GameSetting.EffectVolume * 100));
    }
    #endregion

    #region Toggle

    /// <summary>
    /// 关闭面板
    /// </summary>
    public void ClosePanel()
    {
        MainSceneUIManager uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.ClosePanel(PanelType.GameSettingPanel);
        }
    }

    #region Toggle Set Changed

    void ChangeNotifactionSet()
    {
        // Toggle changes while the panel is not open are ignored and do not mark the settings as
        // changed.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // Only marks the settings as changed; no notification value is written here.
        _isSettingChanged = true;
    }

    void ChangeControllModeSet()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        _isSettingChanged = true;
        // Only the gesture toggle is bound, and the mode is derived from it: if it is off, the
        // mode is Manual.
        Singleton<GameManager>.Instance.GameSettingMgr.GameSetting.SetControllMode(controllModeGestureToggle.value ? ControllMode.Gesture : ControllMode.Manual, true);
    }
    #endregion

    #endregion

    #region IM Setting

    void OnIMDidReceiveNotification()
    {
        // ServiceHit is not part of the Awake binding check, so it may be null and is tested here.
        if(ServiceHit != null)
        {
            ServiceHit.SetActive(Singleton<GameManager>.Instance.GameSettingMgr.IsHaveNewMsg);
        }
    }

    private void BindEvent()
    {
        EventDelegate.Add(showNotifactionOpenToggle.onChange, ChangeNotifactionSet);
        EventDelegate.Add(controllModeGestureToggle.onChange, ChangeControllModeSet);

        // This subscription is removed in OnDestroy while GameManager still exists.
        Singleton<GameManager>.Instance.GameSettingMgr.OnIMDidReceiveNotification += OnIMDidReceiveNotification;
    }

    public void ServiceBtnClick()
    {
        if(null != Singleton<GameManager>.Instance)
        {
            // IMDidReceiveNotification(false) is called only when GameManager exists; the chat
            // opens in either case.
            Singleton<GameManager>.Instance.GameSettingMgr.IMDidReceiveNotification(false);
        }

        PlatformUtil.OpenIMChat();
    }
    #endregion
}
