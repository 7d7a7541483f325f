/*
 * Shows the next death power upgrade and the player's total attributes, and plays a timed effect
 * sequence whenever the death power manager reports an upgrade. A click goes through Upgrade,
 * which either sends a normal or fast request or shows a prompt. The manager's success event then
 * starts the sequence: stars fly one at a time, the upgrade effect plays, and the result panel
 * opens with the stored mode. IsUpgrading disables the three buttons for the whole sequence and
 * blocks UpdatePanel. The panel therefore redraws only on open, on manager change events while
 * idle, and after the result panel finishes closing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 死亡能力提示
/// 
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class DeathPowerPanel : MonoBehaviour
{
    public UIButton upgradeBtn;
    public UIButton homeBtn;
    public UIButton btnFastUpgrade;

    public UILabel curUpgradeTypeLabel;
    public UILabel costStarLabel;
    public UILabel attributeIncraseLabel;

    public UILabel totalHpLabel;
    public UILabel totalAttackLabel;
    public UILabel totalMpLabel;
    public UILabel totalSpLabel;
    public UILabel totalDefenceLabel;
    public UILabel totalCriticalLabel;

    /// <summary>
    /// Delays handed to TimerEventMgr: starAddTime with the star sequence, upgradingDelayTime
    /// before the upgrade effect, and upgradeCompleteDelayTime before the result panel. All of them
    /// run on unscaled time.
    /// </summary>
    public float starAddTime;
    public float upgradingDelayTime;
    public float upgradeCompleteDelayTime;
    public OneTimeEffect lastEffect;
    public OneTimeEffect upgradeEffect;
    public OneTimeEffect starFlyEffect;

    /// <summary>
    /// Receives _mode as its open parameter; its close-finished event triggers the redraw.
    /// </summary>
    public OpenClosePanel upgradeCompletePanel;

    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// A pool of star effects. The template starFlyEffect is added first in Awake, and clones are
    /// appended as needed. The pool never shrinks.
    /// </summary>
    private readonly List<OneTimeEffect> starFlyEffectList = new List<OneTimeEffect>();

    /// <summary>
    /// Stars still to fly in the current sequence, counted down by PlayUpgradeStarFlyingEffect.
    /// </summary>
    private int _starCost;

    //私有数据
    private int _firstNotReachThreeStarLevel;
    private bool _isUpgrading;
    /// <summary>
    /// Set on each Upgrade call and passed to the result panel once the effect sequence ends.
    /// </summary>
    private UpgradeMode _mode;

    public enum UpgradeMode 
    {
        Normal, 
        Fast,
    }

	#region properties

	/// <summary>
	/// The setter does nothing when the value is unchanged. Otherwise it sets all three buttons to
	/// the opposite of the new value, so they are disabled for exactly as long as an upgrade is
	/// playing.
	/// </summary>
	private bool IsUpgrading 
    {
        get { return _isUpgrading; }
        set 
        {
            if (_isUpgrading == value) 
            {
                return;
            }

            _isUpgrading = value;

            upgradeBtn.isEnabled = !_isUpgrading;
            homeBtn.isEnabled = !_isUpgrading;
            btnFastUpgrade.isEnabled = !_isUpgrading;
        }
    }

	#endregion

    #region UNITY

    /// <summary>
    /// 面板初始化绑定
    /// </summary>
    private void Awake()
    {
        if (
        upgradeBtn == null
        || curUpgradeTypeLabel == null
        || costStarLabel == null
        || attributeIncraseLabel == null
        || totalHpLabel == null
        || totalAttackLabel == null
        || totalMpLabel == null
        || totalSpLabel == null
        || totalDefenceLabel == null
        || totalCriticalLabel == null
        || lastEffect == null
        || upgradeEffect == null
        || upgradeCompletePanel == null
        || btnFastUpgrade == null
        )
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        //绑定打开面板事件
        _selfOpenClosePanel.OnOpenStartEvent += OnStartOpenPanel;
        // The idle effect runs only while the panel is open: it starts on open and stops on close.
        _selfOpenClosePanel.OnCloseStartEvent += OnStartClosePanel;
        //绑定升级结果面板关闭回调
        upgradeCompletePanel.OnCloseFinishedEvent += OnFinishCloseUpgradePanel;

        // The upgrade and fast-upgrade events both lead to PlayEffect, and the change event leads
        // to UpdatePanel.
        DeathPowerMgr manager = Singleton<GameManager>.Instance.DeathPowerMgr;
        //升级成功回调
        manager.OnUpgradeDeathPowerEvent += OnUpgradeDeathPower;
        //二转属性变化回调
        manager.OnDeathPowerChangedEvent += UpdatePanel;
        //快速升级改变的回调
        manager.FastUpgradeDeathPowerEvent += OnFastUpgradeDeathPower;

        //绑定升级按钮点击事件
        EventDelegate.Add(upgradeBtn.onClick, OnUpgradeClick);
        //回主页按钮
        EventDelegate.Add(homeBtn.onClick, OnHomeClick);

        //绑定快速按钮点击事件
        EventDelegate.Add(btnFastUpgrade.onClick, OnFastUpgrade);

        // The template itself becomes pool slot 0, so a one-star cost needs no clone.
        starFlyEffectList.Add(starFlyEffect);
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    private void OnDestroy()
    {
        // These guards cover an Awake that returned early or objects already destroyed.
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnStartOpenPanel;
            _selfOpenClosePanel.OnCloseStartEvent -= OnStartClosePanel;
        }

        if (upgradeCompletePanel != null) 
        {
            upgradeCompletePanel.OnCloseFinishedEvent -= OnFinishCloseUpgradePanel;
        }

        // The manager's events are unsubscribed only while the GameManager singleton still exists.
        if (Singleton<GameManager>.Instance != null)
        {
            DeathPowerMgr manager = Singleton<GameManager>.Instance.DeathPowerMgr;
            manager.OnUpgradeDeathPowerEvent -= OnUpgradeDeathPower;
            manager.OnDeathPowerChangedEvent -= UpdatePanel;
            manager.FastUpgradeDeathPowerEvent -= OnFastUpgradeDeathPower;
        }
    }

    #endregion

    #region METHOD
    
	/// <summary>
	/// 打开时从玩家信息中获取值刷新ＵＩ
	/// </summary>
    private void OnStartOpenPanel(object param)
    {
        lastEffect.PlayEffect();
        // Cleared before UpdatePanel because UpdatePanel returns while an upgrade is flagged. A
        // flag left set by an interrupted sequence would otherwise keep the panel stale and the
        // buttons disabled.
        IsUpgrading = false;
        UpdatePanel();
    }

    private void OnStartClosePanel() 
    {
        lastEffect.StopEffect();
    }

    /// <summary>
    /// 点击升级按钮
    /// </summary>
    private void OnUpgradeClick()
    {
        Upgrade(UpgradeMode.Normal);
    }

    /// <summary>
    /// 点击快速进阶按钮
    /// </summary>
    private void OnFastUpgrade() 
    {
        MonthCardMgr monthCardMgr = Singleton<GameManager>.Instance.MonthCardMgr;
        // Until the free privilege card has been used, a tip is shown and the card is requested,
        // and nothing else happens on this click.
        if (!monthCardMgr.IsUsedFreePrivilegeCard)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394));
            monthCardMgr.ReqGetFreePrivilegeCard();
            return;
        }

        // Fast mode still goes through Upgrade, so it also needs CanUpgradeDeathPower. When fast
        // upgrade isn't available, the player is offered the recharge screen instead.
        if (Singleton<GameManager>.Instance.DeathPowerMgr.CanFastUpgrade)
        {
            Upgrade(UpgradeMode.Fast);
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
        }
    }

    /// <summary>
    /// 打开充值界面
    /// </summary>
    /// <param name="yesOrNo"></param>
    private void OnOpenRecharge(bool yesOrNo) 
    {
        if (!yesOrNo) 
        {
            return;
        }
        // The recharge screen opens on the commodity of the privilege month card.
        int giftBagID = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege).CommodityId;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(giftBagID);
    }

    /// <summary>
    /// 升级
    /// </summary>
    private void Upgrade(UpgradeMode mode) 
    {
        // The mode is stored even when the request isn't sent.
        _mode = mode;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr.DeathPowerMgr.CanUpgradeDeathPower)
        {
            if (mode == UpgradeMode.Normal)
            {
                // This only sends the request; effects start when the manager raises its success
                // event.
                gameMgr.DeathPowerMgr.RequstUpgradeDeathPower();
            }
            else if (mode == UpgradeMode.Fast) 
            {
                gameMgr.DeathPowerMgr.ReqFastUpgradeDeathPower();
            }
        }
        else
        {
            AlertMgr alert = Singleton<AlertMgr>.Instance;
            _firstNotReachThreeStarLevel = Singleton<GameManager>.Instance.Mission.GetFirstNotReachThreeStarLevel();
            // A result of 0 shows a yes-only notice. Any other level number offers to jump to that
            // level.
            if (_firstNotReachThreeStarLevel == 0)
            {
                alert.OpenYesPanel(LanUtil.GetLanStr(5818));
            }
            else
            {
                alert.OpenYesOrNoPanel(LanUtil.GetLanStr(5807), OnGoToStoryLevelConfirm);
            }
        }
    }

    /// <summary>
    /// 确认前往故事关卡(打开主页里的目标系统界面)
    /// </summary>
    private void OnGoToStoryLevelConfirm(bool isYes) 
    {
        if (isYes) 
        {
            MainSceneUIManager ui = SceneSingleton<MainSceneUIManager>.Instance;
            if (ui != null) 
            {
                // Opens the level target system with the stored level as its first parameter and
                // the other parameters set to 0.
                TargetSystem targetSystem = new TargetSystem() { systemType = (int)SystemType.Levels, param1 = _firstNotReachThreeStarLevel, param2 = 0, param3 = 0 };
                ui.OpenTargetSystem(targetSystem);
            }
        }
    }

    /// <summary>
    /// 升级成功的回调
    /// </summary>
    private void OnUpgradeDeathPower() 
    {
        // A success that arrives while the panel is closed plays no effect; the next open just
        // redraws the panel.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        PlayEffect();
    }

    private void PlayEffect() 
    {
        IsUpgrading = true;
        int curId = Singleton<GameManager>.Instance.DeathPowerMgr.CurDeathPowerId;
        // The star count comes from the config of the current id, read after the upgrade.
        _starCost = Singleton<ConfigManager>.Instance.DeathPowerConfig.GetConfigById(curId).ConsumptionInPower;
        //逐一播放星星飞行特效
        InitStartFlyingEffectList();
        // The timer is given _starCost and starAddTime, and each tick runs
        // PlayUpgradeStarFlyingEffect.
        Singleton<TimerEventMgr>.Instance.Add(0, PlayUpgradeStarFlyingEffect, _starCost, starAddTime, TimeType.Unscaled);
    }
    
    /// <summary>
    /// 初始化特效列表
    /// </summary>
    private void InitStartFlyingEffectList() 
    {
        // Grows the pool up to _starCost. Example: with one entry and a cost of 3, two clones (i =
        // 1, 2) are made under the template's parent, at its local position.
        for (int i = starFlyEffectList.Count; i < _starCost; i++) 
        {
            OneTimeEffect effect = Instantiate(starFlyEffect);
            effect.transform.parent = starFlyEffect.transform.parent;
            effect.transform.localPosition = starFlyEffect.transform.localPosition;
            starFlyEffectList.Add(effect);
        }
    }

    /// <summary>
    /// 依次播放星星飞行特效
    /// </summary>
    private void PlayUpgradeStarFlyingEffect()
    {
        // Plays stars from the highest index down and then decrements. A cost of 3 plays slots 2,
        // 1 and 0; after the last one the next stage is scheduled.
        starFlyEffectList[_starCost - 1].PlayEffect();
        _starCost--;
        if (_starCost == 0) 
        {
            Singleton<TimerEventMgr>.Instance.Add(upgradingDelayTime, PlayUpgradeEffect, TimeType.Unscaled);
        }
    }

    /// <summary>
    /// 播放升级特效
    /// </summary>
    private void PlayUpgradeEffect()
    {
        // The idle effect is paused during the upgrade effect and restarted in ShowUpgradResult.
        lastEffect.StopEffect();
        upgradeEffect.PlayEffect();
        Singleton<TimerEventMgr>.Instance.Add(upgradeCompleteDelayTime, ShowUpgradResult, TimeType.Unscaled);
    }

    /// <summary>
    /// 显示升级结果
    /// </summary>
    private void ShowUpgradResult()
    {
        // The result panel is opened with the stored mode before the buttons are re-enabled. The
        // panel is redrawn only after the result panel finishes closing.
        upgradeCompletePanel.Open(false, _mode);
        IsUpgrading = false;
        lastEffect.PlayEffect();
    }

    /// <summary>
    /// 升级结果面板关闭回调
    /// </summary>
    private void OnFinishCloseUpgradePanel() 
    {
        UpdatePanel();
    }

    /// <summary>
    /// 
    /// 刷新信息( 别的功能也会改变属性所以需要刷新)
    /// 
    /// </summary>
    private void UpdatePanel()
    {
        // Returns while closed or mid-upgrade, so attribute changes from other features are shown
        // only when the panel is next idle.
        if (!_selfOpenClosePanel.IsOpened || IsUpgrading) 
        {
            return;
        }

        DeathPowerMgr manager = Singleton<GameManager>.Instance.DeathPowerMgr;

        int nextID = manager.NextDeathPowerId;

        DeathPowerConfig nextUpCfg = Singleton<ConfigManager>.Instance.DeathPowerConfig.GetConfigById(nextID);
        // Without a config for the next id, the three upgrade labels keep their old text, while
        // the totals below still refresh.
        if (nextUpCfg != null) 
        {
            //根据死亡能力的Id提取属性增加的buff
            AttributeTypeValueEx nextIncreasAttributeCfg = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(nextUpCfg.BuffId).Attributes[0];

            // Only the first attribute of the buff is shown. Crit goes through a format string;
            // every other type shows its raw value.
            if (nextIncreasAttributeCfg.type == (int)AttributeType.Crit)
            {
                attributeIncraseLabel.text = string.Format(LanUtil.GetLanStr(5809), nextIncreasAttributeCfg.value);
            }
            else
            {
                attributeIncraseLabel.text = nextIncreasAttributeCfg.value.ToString();
            }
            costStarLabel.text = string.Format(LanUtil.GetLanStr(5808), nextUpCfg.ConsumptionInPower);

            curUpgradeTypeLabel.text = LanUtil.GetLanStr(nextUpCfg.PowerName);
        }
        CharacterAttributesMin info = manager.TotalAttributes;

        // Totals are rounded up to whole numbers, except crit, which is passed through as is.
        totalAttackLabel.text = string.Format(LanUtil.GetLanStr(5802), Mathf.CeilToInt(info.atk));
        totalDefenceLabel.text = string.Format(LanUtil.GetLanStr(5805), Mathf.CeilToInt(info.def));
        totalCriticalLabel.text = string.Format(LanUtil.GetLanStr(5806), info.crit);
        totalHpLabel.text = string.Format(LanUtil.GetLanStr(5801), Mathf.CeilToInt(info.hp));
        totalMpLabel.text = string.Format(LanUtil.GetLanStr(5803), Mathf.CeilToInt(info.mp));
        totalSpLabel.text = string.Format(LanUtil.GetLanStr(5804), Mathf.CeilToInt(info.sta));
    }

    /// <summary>
    /// 快速进阶
    /// </summary>
    private void OnFastUpgradeDeathPower() 
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        PlayEffect();
    }

    /// <summary>
    /// Closes this panel through the main scene UI manager, if one exists.
    /// </summary>
    private void OnHomeClick()
    {
        MainSceneUIManager ui = SceneSingleton<MainSceneUIManager>.Instance;
        if (ui != null)
        {
            ui.ClosePanel(PanelType.DeathPowerPanel);
        }
    }
    #endregion
}
