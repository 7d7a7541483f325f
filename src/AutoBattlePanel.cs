/*
 * Drives the auto-battle switch button. The button shows the on or off sprite, and a notice,
 * according to the battle config's auto-battle flag; it is disabled while actors are paused, and a
 * click flips the flag when the player is allowed auto battle. AutoGame sets the flag directly,
 * without this UI, when auto-game mode is on.
 */
using UnityEngine;

public class AutoBattlePanel : MonoBehaviour
{
    public UIButton autoSwitchButton;
    public string switchOnSprite;
    public string switchOffSprite;
    public UILabel autoBattleNotice;

    void Start()
    { 
        var battleMgr = Singleton<BattleConfigManager>.Instance;
        battleMgr.AutoBattleEnabledEvent += OnAutoBattleEnabled;
        var levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.ActorPauseEvent += OnActorPaused;
        EventDelegate.Add(autoSwitchButton.onClick, OnSwitchAutoBattle);
    }

    void OnDestroy()
    {
        var battleMgr = Singleton<BattleConfigManager>.Instance;
        if (battleMgr != null)
        {
            battleMgr.AutoBattleEnabledEvent -= OnAutoBattleEnabled;
        }

        var levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.ActorPauseEvent -= OnActorPaused;
        }
    }

    void OnEnable()
    {
        // Start runs after the first OnEnable, so on the first enable the events are not yet
        // subscribed; reading the current pause and auto flags here keeps the button correct
        // either way.
        OnActorPaused(Singleton<LevelManager>.Instance.IsActorPaused);
        UpdateUIState();
    }

    /// <summary>
    /// True when the VIP auto-battle privilege is open or the player level reaches AutoFightLevel
    /// from global setting 1; either one is enough.
    /// </summary>
    bool IsEnableAutoFight
    {
        get
        {
            var gameMgr = Singleton<GameManager>.Instance;
            var vipInfo = gameMgr.VipMgr.GetVipInfo(PrivilegeID.AutoBattle);
            var isVipEnable = vipInfo.IsFunctionOpen();
            var level = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).AutoFightLevel;
            var isLevelEnable = (gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= level);
            return isVipEnable || isLevelEnable;
        }
    }

    void OnAutoBattleEnabled(bool isEnabled)
    {
        UpdateUIState();
    }

    void UpdateUIState()
    {
        var battleMgr = Singleton<BattleConfigManager>.Instance;
        bool enabled = battleMgr.IsAutoBattleEnabled;
        autoSwitchButton.normalSprite = enabled ? switchOnSprite : switchOffSprite;
        autoBattleNotice.gameObject.SetActive(enabled);
    }

    void OnSwitchAutoBattle()
    {
        bool isEnableAutoFight = IsEnableAutoFight;
        if (!isEnableAutoFight)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(6500), null);
            return;
        }

        var battleMgr = Singleton<BattleConfigManager>.Instance;
        battleMgr.IsAutoBattleEnabled = !battleMgr.IsAutoBattleEnabled;
    }

    void OnActorPaused(bool isPaused)
    {
        autoSwitchButton.isEnabled = !isPaused;
    }

    /// <summary>
    /// Only ever turns the flag on; outside auto-game mode it leaves the flag unchanged.
    /// </summary>
    public static void AutoGame()
    {
        if (!Singleton<AutoGameManager>.Instance.IsAutoGame)
        {
            return;
        }

        var battleMgr = Singleton<BattleConfigManager>.Instance;
        battleMgr.IsAutoBattleEnabled = true;
    }
}
