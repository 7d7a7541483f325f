/*
 * Drives the butterfly activity screen: own butterfly count, reward preview, fight ability, the
 * soul cost of clearing the cooldown, fight and protect cooldowns, open and close countdowns, and
 * the opponent heads. Start subscribes to ButterflyMgr, MainPlayer and ErrorMgr events, and
 * OnDestroy removes those. Most handlers return while the panel is closed, because
 * OnPanelStartOpen refreshes everything on each open. Clicking a head runs CheckCanStartBattle,
 * then ButterflyMgr.SelectOpponent. When ButterflyMgr reports the chosen opponent, the panel loads
 * the battle-prepare data and opens the multiple battle panel. Server failures come back through
 * OnSystemError and appear as alerts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

[RequireComponent(typeof(OpenClosePanel))]
public class ButterflyPanel : MonoBehaviour
{

    /// <summary>
    /// 蝴蝶对手
    /// </summary>
    public List<ButterflyOpponent> oppents;

    /// <summary>
    /// 自己有多少个蝴蝶
    /// </summary>
    public UILabel selffly;

    /// <summary>
    /// 双倍积分活动展示Label
    /// </summary>
    public UILabel rewardPointLabel;

    /// <summary>
    /// 双倍金钱活动展示Label
    /// </summary>
    public UILabel rewardMoneyLabel;

    /// <summary>
    /// 自己的战斗力
    /// </summary>
    public UILabel selfAbility;

    /// <summary>
    /// 清除CD需要的橙魂数量
    /// </summary>
    public UILabel onceCleanCd;

    /// <summary>
    /// 清除CD Button
    /// </summary>
    public UIButton cleanCdButton;

    /// <summary>
    /// 冷却时间指示根节点
    /// </summary>
    public GameObject cdShow;

    /// <summary>
    /// 冷却时间Label
    /// </summary>
    public UILabel cdLabel;

    /// <summary>
    /// 橙魂图片
    /// </summary>
    public UISprite soulIcon;

    /// <summary>
    /// 防守CD Label
    /// </summary>
    public UILabel protectTimeLabel;

    /// <summary>
    /// 防守CD根节点，区分时间出现时的布局
    /// </summary>
    public GameObject protectTime;

    /// <summary>
    /// 防守界面
    /// </summary>
    public OpenClosePanel defendOpenClose;

    /// <summary>
    /// 开启蝴蝶时间提示根节点
    /// </summary>
    public GameObject openButterflyTickRoot;

    /// <summary>
    /// 开启蝴蝶时间Label
    /// </summary>
    public UILabel openButterflyTickLabel;

    /// <summary>
    /// 蝴蝶结束时间提示根节点
    /// </summary>
    public GameObject endButterflyTickRoot;

    /// <summary>
    /// 蝴蝶结束时间Label
    /// </summary>
    public UILabel endButterflyTickLabel;

    /// <summary>
    /// 清理CD检查节点
    /// </summary>
    public UIWidget clearCD;

    /// <summary>
    /// Shown only while ButterflyMgr.InitialCountMultiply is greater than 1; see
    /// UpdateStartCountMultiply.
    /// </summary>
    public UILabel startMultiplyRewardLab;

    /// <summary>
    /// Every handler that checks IsOpened reads it, so it must be set in Start before any of those
    /// events fire.
    /// </summary>
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// 蝴蝶是否已满
    /// </summary>
    private bool _isButterflyMax;


    //-------------------------------------
    //  Method
    //-------------------------------------

    void Start()
    {
        // Expects exactly three opponent heads. The warning and the return only run when
        // Global.DEBUG is set.
        if (oppents.Count != 3 || selffly == null || rewardPointLabel == null || selfAbility == null
            || onceCleanCd == null || cleanCdButton == null || soulIcon == null || rewardMoneyLabel == null
            || clearCD == null || startMultiplyRewardLab == null || protectTimeLabel == null || protectTime == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ButterflyPanel init miss!");
                return;
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // OnPanelStartOpen handles this event and does the full refresh.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GameManager gameMgr = GameManager.Instance;

        ButterflyMgr butterflyMgr = gameMgr.ButterflyMgr;
        butterflyMgr.FightCDTickEvent += OnFightCDTick;
        butterflyMgr.OnButterflyInfoChangedEvent += OnRefreshButterflyPanel;
        butterflyMgr.OnFightCharacterChangedEvent += OnFightCharacterChanged;
        butterflyMgr.OnServerOpenedEvent += OnButterflyServerOpenedEvent;
        butterflyMgr.OnCurOpponentChangedEvent += OnCurOpponentChanged;
        butterflyMgr.OpenStateTickEvent += OnOpenStateTick;
        butterflyMgr.ProtectCDTickEvent += OnProtectCDTick;
        butterflyMgr.OnCanClearCDStateChangedEvent += OnCanClearCDStateChanged;
        butterflyMgr.OnButterflyInitialCountMultiplyEvent += OnButterflyInitialCountMultiply;

        MainPlayer player = gameMgr.MainPlayer;
        player.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

        butterflyMgr.OnButterflyGraduateCountMultiplyEvent += OnButterflyGraduateCountMultiply;

        ErrorMgr errorMgr = gameMgr.ErrorMgr;
        errorMgr.OnErrorEvent += OnSystemError;

        // Wires each head's click to SelectOpponent. It runs only here, so each head gets one
        // subscription.
        InitOppentList();
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        // During teardown GameManager may already be gone, and then there is nothing left to
        // unsubscribe from.
        if (gameMgr == null)
        {
            return;
        }

        ButterflyMgr butterflyMgr = gameMgr.ButterflyMgr;
        butterflyMgr.FightCDTickEvent -= OnFightCDTick;
        butterflyMgr.OnButterflyInfoChangedEvent -= OnRefreshButterflyPanel;
        butterflyMgr.OnFightCharacterChangedEvent -= OnFightCharacterChanged;
        butterflyMgr.OnServerOpenedEvent -= OnButterflyServerOpenedEvent;
        butterflyMgr.OnCurOpponentChangedEvent -= OnCurOpponentChanged;
        butterflyMgr.OpenStateTickEvent -= OnOpenStateTick;
        butterflyMgr.ProtectCDTickEvent -= OnProtectCDTick;
        butterflyMgr.OnCanClearCDStateChangedEvent -= OnCanClearCDStateChanged;
        butterflyMgr.OnButterflyInitialCountMultiplyEvent -= OnButterflyInitialCountMultiply;
        butterflyMgr.OnButterflyGraduateCountMultiplyEvent -= OnButterflyGraduateCountMultiply;

        MainPlayer player = gameMgr.MainPlayer;
        player.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;

        ErrorMgr errorMgr = gameMgr.ErrorMgr;
        errorMgr.OnErrorEvent -= OnSystemError;
    }

    //初始化对手头像列表
    void InitOppentList()
    {
        // InitOppentList: adds one handler per head. Calling it a second time would fire
        // SelectOpponent twice per click.
        for (int i = 0; i < oppents.Count; i++ )
        {
            ButterflyOpponent oppent = oppents[i];
            oppent.OnSelectOpponent += OnOpponetHeadButtonClick;
        }
    }

    /// <summary>
    /// 选用的出战卡牌变化
    /// </summary>
    void OnFightCharacterChanged()
    {
        UpdateFightAbility();
    }

    /// <summary>
    /// 玩家数值变化
    /// </summary>
    void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Changes made while the panel is closed are dropped, because OnPanelStartOpen rebuilds
        // the labels from current data.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if (type == PlayerAttributeType.Butterfly)
        {
            //玩家现有蝴蝶数量
            int ownCount = GameManager.Instance.MainPlayer.PlayerInfo.ButterflyCount;

            selffly.text = string.Format(LanUtil.GetLanStr(3217), ownCount);

            // Updates _isButterflyMax here so the next OnFightCDTick hides or shows the cooldown
            // for the new count.
            IsButterflyReachMax();

            UpdateButterflyReward(ownCount);
        }
        else if (type == PlayerAttributeType.Soul)
        {
            // A change in soul can change whether the player can pay for clearing the cooldown, so
            // the cost label's colour is reevaluated.
            UpdateOnceCleanCdLable();
        }
    }

    void IsButterflyReachMax()
    {
        GameManager gameMgr = GameManager.Instance;

        int ownCount = gameMgr.MainPlayer.PlayerInfo.ButterflyCount;
        // True once the count reaches GraduateMaxCount. Example: max 10 and count 10 gives true;
        // count 9 gives false.
        _isButterflyMax = ownCount >= gameMgr.ButterflyMgr.GraduateMaxCount ? true : false;
    }

    void OnSystemError(SystemType systemType, int errorType, int errorId)
    {
        if (systemType != SystemType.Butterfly)
        {
            return;
        }

        // For butterfly errors, errorType holds a ButterflyOperationType. For a challenge, errorId
        // holds a ServerStartButterflyResult.
        ButterflyOperationType operateType = (ButterflyOperationType)errorType;
        ButterflySetting setting = ConfigManager.Instance.ButterflySetting.GetConfigById(1);

        string message = null;

        //开始挑战失败
        if (operateType == ButterflyOperationType.Challenge)
        {
            switch ((ButterflyMgr.ServerStartButterflyResult)errorId)
            {
                case ButterflyMgr.ServerStartButterflyResult.IsInCD:
                    // The config CDTime is divided by 60 and rounded. Example: 600 shows as 10.
                    message = string.Format(LanUtil.GetLanStr(3203), Mathf.RoundToInt(setting.CDTime / 60));
                    break;

                case ButterflyMgr.ServerStartButterflyResult.OpponentHasNoButterfly:
                    message = LanUtil.GetLanStr(3231);
                    break;

                case ButterflyMgr.ServerStartButterflyResult.OpponentGraduated:
                    message = string.Format(LanUtil.GetLanStr(3232), GameManager.Instance.ButterflyMgr.GraduateMaxCount);
                    break;

                case ButterflyMgr.ServerStartButterflyResult.Graduated:
                    message = LanUtil.GetLanStr(3205);
                    break;

                case ButterflyMgr.ServerStartButterflyResult.OpponentProtected:
                    message = LanUtil.GetLanStr(3237);
                    break;
            }

            // The battle-prepare panel closes on every challenge error, even when the error id
            // matches no case and no alert is shown.
            UIManager.Instance.ClosePanel(PanelType.MulitipleBattlePanel);
        }
        else if (operateType == ButterflyOperationType.ClearCd)
        {
            // A clear-cooldown failure reuses string 3203 without passing a format argument.
            message = LanUtil.GetLanStr(3203);
        }

        // A challenge error with an unknown id leaves message null, so no alert opens.
        if (message != null)
        {
            AlertMgr.Instance.OpenYesPanel(message, null);
        }
    }

    /// <summary>
    /// 蝴蝶开始打开
    /// </summary>
    void OnPanelStartOpen(object param)
    {
        MainSceneUIManager.SetCurSystem(SystemType.Butterfly, 0, 0);

        ButterflyMgr butterflyMgr = GameManager.Instance.ButterflyMgr;
        // Requests opponents only while the activity is open and none are cached. This avoids
        // asking the server for new ones each time the panel opens.
        if (butterflyMgr.IsButterflyOpen && !butterflyMgr.HasOpponents)
        {
            butterflyMgr.RefreshOpponentList();
        }

        // Must run before OnFightCDTick below, which reads _isButterflyMax to decide whether the
        // cooldown is visible.
        IsButterflyReachMax();

        // Refreshes own info and the opponent list, then every timer and flag. This brings the
        // panel up to date with changes that the closed-panel checks skipped.
        OnRefreshButterflyPanel(ButterflyMgr.ButterflyInfoType.Base);
        OnRefreshButterflyPanel(ButterflyMgr.ButterflyInfoType.OpponentList);
        OnFightCDTick();
        OnOpenStateTick();
        UpdateProtectCD();
        OnCanClearCDStateChanged();
        UpdateStartCountMultiply();
    }

    /// <summary>
    /// 战斗CD计时
    /// </summary>
    void OnFightCDTick()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        ButterflyMgr butterflyMgr = GameManager.Instance.ButterflyMgr;
        // The cooldown display and the clear button appear only while the server activity is open,
        // the fight cooldown is still running and the player has not reached the graduation count.
        bool showFightCd = butterflyMgr.IsServerOpened && !butterflyMgr.IsCooled && !_isButterflyMax;

        cdShow.SetActive(showFightCd);
        cleanCdButton.isEnabled = showFightCd;

        if (!showFightCd)
        {
            return;
        }

        float leftSeconds = butterflyMgr.FightCD;
        // With no time left, or an empty formatted string, the label keeps its last text.
        if (leftSeconds > 0.0f)
        {
            string timeFormat = StringBuilderExtension.TimeToString3(leftSeconds);
            if (!string.IsNullOrEmpty(timeFormat))
            {
                cdLabel.text = timeFormat;
            }
        }
    }

    /// <summary>
    /// 是否可以清理时间状态改变
    /// </summary>
    void OnCanClearCDStateChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // Shows the clear-cooldown node only while ButterflyMgr allows a clear.
        clearCD.gameObject.SetActive(GameManager.Instance.ButterflyMgr.CanClearCD);
    }

    /// <summary>
    /// 刷新蝴蝶信息
    /// </summary>
    void OnRefreshButterflyPanel(ButterflyMgr.ButterflyInfoType infoType)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // Other info types are ignored here.
        if (infoType == ButterflyMgr.ButterflyInfoType.Base)
        {
            OnRefreshSelfInfo();
        }
        else if (infoType == ButterflyMgr.ButterflyInfoType.OpponentList)
        {
            OnRefreshOpponentInfos();
        }
    }

    /// <summary>
    /// 服务器打开蝴蝶活动
    /// </summary>
    void OnButterflyServerOpenedEvent(bool isOpen)
    {
        // Only reacts when the activity closes. An opening needs no action because the open-state
        // tick switches the labels.
        if (isOpen)
        {
            return;
        }
        // Uses activeInHierarchy rather than IsOpened, so a hidden panel shows no tip and does not
        // close the battle panel.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        UIManager uiMgr = UIManager.Instance;

        AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(3228), null);
        uiMgr.ClosePanel(PanelType.MulitipleBattlePanel, false); 
    }

    /// <summary>
    /// 开始时间计时
    /// </summary>
    void OnOpenStateTick()
    {
        // Guarded by activeInHierarchy instead of IsOpened, unlike the other tick handlers.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        ButterflyMgr butterflyMgr = GameManager.Instance.ButterflyMgr;

        bool isOpen = butterflyMgr.IsServerOpened;

        // Only one of the two countdown roots is visible: the end countdown while the activity is
        // open, the start countdown otherwise.
        endButterflyTickRoot.SetActive(isOpen);
        openButterflyTickRoot.SetActive(!isOpen);

        if (isOpen)
        {
            endButterflyTickLabel.text = string.Format(LanUtil.GetLanStr(3229), StringBuilderExtension.TimeToString2(butterflyMgr.ServerOpenLastLeftTime));
        }
        else
        {
            openButterflyTickLabel.text = string.Format(LanUtil.GetLanStr(3230), StringBuilderExtension.TimeToString2(butterflyMgr.ServerOpenWaitLeftTime));
        }
    }

    /// <summary>
    /// 保护cd计时
    /// </summary>
    void OnProtectCDTick()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateProtectCD();
    }

    /// <summary>
    /// UpdateProtectCD: has no IsOpened check of its own. The tick handler guards it, and on open
    /// it is called directly.
    /// </summary>
    void UpdateProtectCD()    
    {
        float cTime = GameManager.Instance.ButterflyMgr.ProtectCD;

        //开始计时
        if (cTime > 0)
        {
            protectTime.SetActive(true);
            protectTimeLabel.text = string.Format(LanUtil.GetLanStr(3235), StringBuilderExtension.TimeToString(cTime));
        }
        //结束计时
        else
        {
            protectTime.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新对手info
    /// </summary>
    void OnRefreshOpponentInfos()
    {
        ButterflyMgr butterflyMgr = GameManager.Instance.ButterflyMgr;
        List<ButterflyOpponentInfo> opponentList = butterflyMgr.CurOpponentList;
        // With no list yet, the heads keep whatever they showed before.
        if (opponentList == null)
        {
            return;
        }

        // Every head is hidden, then shown again only if a non-null entry exists at the same
        // index. Example: two opponents leave the third head hidden. Entries past the third are
        // ignored.
        for (int i = 0; i < oppents.Count; i++)
        {
            ButterflyOpponent oppent = oppents[i];
            oppent.gameObject.SetActive(false);

            ButterflyOpponentInfo opponentInfo = null;
            if (i < opponentList.Count)
            {
                opponentInfo = opponentList[i];

                if (opponentInfo != null)
                {
                    oppent.OnRefreshOpponentInfo(opponentInfo);
                    oppent.gameObject.SetActive(true);                    
                }
            }
        }
    }

    /// <summary>
    /// 更新占领方信息
    /// </summary>
    void OnRefreshSelfInfo()
    {
        GameManager gameMgr = GameManager.Instance;

        PlayerBaseInfo playerInfo = gameMgr.MainPlayer.PlayerInfo;
        selffly.text = string.Format(LanUtil.GetLanStr(3217), playerInfo.ButterflyCount);
        UpdateButterflyReward(playerInfo.ButterflyCount);

        // If no resource is found for this icon id, the sprite keeps its previous atlas and name.
        int iconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.Shop, 4);

        ResourceConfig config = null;
        ResourceConfig.Resource asset = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out config);
        if (asset != null)
        {
            soulIcon.atlas = config.IconAtlas;
            soulIcon.spriteName = asset.iconSprite;
        }

        UpdateOnceCleanCdLable();
        UpdateFightAbility();
    }

    /// <summary>
    /// 更新一键清除cd需要花费的橙魂数
    /// </summary>
    void UpdateOnceCleanCdLable()
    {
        GameManager gameMgr = GameManager.Instance;
        // Reads the cost from the static ButterflyMgr.ButterflySetting, while the reward and error
        // texts read the config with id 1 from ConfigManager.
        int soul = ButterflyMgr.ButterflySetting.ClearCDCost;
        onceCleanCd.text = string.Format(LanUtil.GetLanStr(3220), soul);
        int ownSoul = gameMgr.MainPlayer.PlayerInfo.Soul;

        //检查玩家拥有的橙魂
        if (ownSoul < soul)
        {
            onceCleanCd.color = SceneSingleton<ColorConfig>.Instance.GetColor(14);
        }
        else
        {
            onceCleanCd.color = SceneSingleton<ColorConfig>.Instance.GetColor(13);
        }
    }

    /// <summary>
    /// 刷新按钮上文本显示蝴蝶的积分和金币
    /// </summary>
    void UpdateButterflyReward(int butterflyCount)
    {
        // Config with id 1 supplies every reward factor below.
        ButterflySetting setting = ConfigManager.Instance.ButterflySetting.GetConfigById(1);

        //获得总积分
        int rewardPoint = setting.RewardBase;
        int pointRewardFactor = setting.RewardFactor;
        int extraPoint = setting.RewardExtra;
        extraPoint = (butterflyCount >= GameManager.Instance.ButterflyMgr.GraduateMaxCount) ? extraPoint : 0;
        // Points = base + factor × count, plus the extra only at or above the graduation count.
        // Example: base 100, factor 10, extra 50, max 10, count 10 gives 100 + 100 + 50 = 250.
        // Count 9 gives 190.
        int totalPoint = rewardPoint + (pointRewardFactor * butterflyCount) + extraPoint;
        rewardPointLabel.text = string.Format(LanUtil.GetLanStr(3220), totalPoint);

        //获得总金币
        int rewardConFactor = setting.ButterFlyMoney;
        // Money scales linearly with no base. Example: 10 butterflies × 20 gives 200.
        int totalCon = butterflyCount * rewardConFactor;
        rewardMoneyLabel.text = string.Format(LanUtil.GetLanStr(3220), totalCon);
    }

    /// <summary>
    /// 更新战力
    /// </summary>
    void UpdateFightAbility()
    {
        // Both OnFightCharacterChanged and the open-time OnRefreshSelfInfo call this. Because of
        // this check it does nothing while the panel is closed.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        ButterflyMgr butterflyMgr = GameManager.Instance.ButterflyMgr;
        // The ability is rounded up. Example: 1234.2 shows as 1235.
        int abilityNumber = Mathf.CeilToInt(butterflyMgr.FightAbility);

        // The shared Global builder is cleared before use, and its text is copied out with
        // ToString before anything else can reuse it.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.AppendFormat(LanUtil.GetLanStr(2518), abilityNumber);
        selfAbility.text = sb.ToString();     
    }

    /// <summary>
    /// 更换对手按钮点击
    /// </summary>
    public void OnChangeOpponentButtonClick()
    {
        GameManager gameMgr = GameManager.Instance;

        ButterflyMgr butterflyMgr = gameMgr.ButterflyMgr;
        // While the activity is closed, a tip is shown and no new list is requested.
        if (!butterflyMgr.IsServerOpened)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(3221), null);
            return;
        }

        butterflyMgr.RefreshOpponentList();
    }

    //头像列表里的对手头像被点击
    private void OnOpponetHeadButtonClick(long playerId)
    {
        SelectOpponent(playerId);
    }

    //选择id对玩家的操作
    void SelectOpponent(long playerId)
    {
        GameManager gameMgr = GameManager.Instance;
        AlertMgr alertMgr = AlertMgr.Instance;
        ButterflyMgr opponentMgr = gameMgr.ButterflyMgr;

        //检测能否开始
        ButterflyMgr.ButterflyFailType result = opponentMgr.CheckCanStartBattle(playerId);

        //检查等级		
        if (result == ButterflyMgr.ButterflyFailType.SystemLocked)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4206), null);
        }

        //检查cd时间
        else if (result == ButterflyMgr.ButterflyFailType.Cooling)
        {
            // The cooldown here is CDTime / 60 without rounding, unlike the server-error text.
            string str = string.Format(LanUtil.GetLanStr(3219), ButterflyMgr.ButterflySetting.CDTime / 60);
            alertMgr.OpenSimpleTips(str, null);
        }

        //检查玩家已毕业
        else if (result == ButterflyMgr.ButterflyFailType.Graduated)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3205), null);
        }

        //检查过期
        else if (result == ButterflyMgr.ButterflyFailType.SystemLocked)
        {
            // Besides the tip, this branch hides every opponent head without touching
            // ButterflyMgr's list.
            ClearOpponentList();
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3221), null);
        }
        else if (result == ButterflyMgr.ButterflyFailType.OpponentGraduated)
        {
            alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3232), GameManager.Instance.ButterflyMgr.GraduateMaxCount), null);
        }
        else if (result == ButterflyMgr.ButterflyFailType.OpponentHasNoButterfly)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(3231), null);
        }

        //请求开始战斗
        if (result == ButterflyMgr.ButterflyFailType.None)
        {
            // The battle-prepare panel does not open here. It opens when ButterflyMgr raises
            // OnCurOpponentChangedEvent, handled by OnCurOpponentChanged.
            opponentMgr.SelectOpponent(playerId);
        }
    }

    //选择对手
    void OnCurOpponentChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        GameManager gameMgr = GameManager.Instance;

        //向战前准备界面设置参数
        ButterflyMgr butterflyMgr = gameMgr.ButterflyMgr;
        // Loads the battle-prepare manager with own fighters and the opponent group before the
        // panel opens, so the panel opens with this data already set.
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(
            BattleSystemType.Butterfly, butterflyMgr.FightingCharacterList,
            butterflyMgr.OpponetFightGroup, null);

        //打开战前准备界面
        UIManager.Instance.OpenPanel(PanelType.MulitipleBattlePanel, false, null, _openClosePanel);
    }

    /// <summary>
    /// button响应事件，如果还在cd，显示一键清除cd的消耗，处理用户输入，进行响应处理
    /// </summary>
    public void OnCdTime2Zero()
    {
        ButterflyMgr ftMgr = GameManager.Instance.ButterflyMgr;

        //如果还在cd
        if (!ftMgr.IsCooled)
        {
            int soul = ButterflyMgr.ButterflySetting.ClearCDCost;
            AlertMgr.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(3222), soul), ClearCd, null);
        }
    }

    /// <summary>
    /// 处理是否清除cd
    /// </summary>
    void ClearCd(bool yes)
    {
        if (yes)
        {
            ButterflyMgr ftMgr = GameManager.Instance.ButterflyMgr;

            // When ReqClearCDTime returns false, the soul recharge notice opens. Answering no does
            // nothing.
            bool isOk = ftMgr.ReqClearCDTime();
            if (!isOk)
            {
                AlertMgr.Instance.NoticeRechargeSoul();
                return;
            }
        }
    }

    /// <summary>
    /// 打开记录防守胜负的界面
    /// </summary>
    public void OnOpenDefensePanel()
    {
        // With no defense panel assigned, the click is ignored.
        if (defendOpenClose == null)
        {
            return;
        }

        defendOpenClose.Open();
    }

    /// <summary>
    /// 跳转到商店
    /// </summary>
    public void OnClickShopButton()
    {
        MainSceneUIManager manager = MainSceneUIManager.Instance;
        if (manager != null)
        {
            // Jumps to the shop system, opening the arena shop.
            TargetSystem system = new TargetSystem();
            system.systemType = (int)SystemType.Shop;
            system.param1 = (int)ShopType.ArenaShop;
            system.param2 = 0;
            system.param3 = 0;
            manager.OpenTargetSystem(system);
        }
    }

    /// <summary>
    /// ClearOpponentList: only hides the heads. The opponent data in ButterflyMgr stays as it was.
    /// </summary>
    void ClearOpponentList()
    {
        for (int i = 0; i < oppents.Count; i++)
        {
            ButterflyOpponent oppent = oppents[i];
            oppent.gameObject.SetActive(false);
        }
    }

    public void OnOpenMainPanel()
    {
        // Closes this butterfly panel through MainSceneUIManager, if one exists.
        MainSceneUIManager manager = MainSceneUIManager.Instance;
        if (manager != null)
        {
            manager.ClosePanel(PanelType.ButterflyPanel);
        }
    }

    void OnButterflyInitialCountMultiply()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateStartCountMultiply();
    }

    void UpdateStartCountMultiply()
    {
        int multiply = GameManager.Instance.ButterflyMgr.InitialCountMultiply;
        // A multiplier of 1 or less hides the label. Example: 2 shows it with string 101003
        // formatted with 2.
        if (multiply > 1)
        {
            startMultiplyRewardLab.gameObject.SetActive(true);
            startMultiplyRewardLab.text = string.Format(LanUtil.GetLanStr(101003), multiply);
        }
        else
        {
            startMultiplyRewardLab.gameObject.SetActive(false);
        }
    }

    void OnButterflyGraduateCountMultiply()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        GameManager gameMgr = GameManager.Instance;

        int ownCount = GameManager.Instance.MainPlayer.PlayerInfo.ButterflyCount;
        // Same test as IsButterflyReachMax. The cooldown display picks up the new flag on the next
        // fight-cooldown tick.
        _isButterflyMax = ownCount >= gameMgr.ButterflyMgr.GraduateMaxCount ? true : false;
        UpdateButterflyReward(ownCount);
    }
}
