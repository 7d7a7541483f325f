/*
 * Drives the gang battle fight-phase screen. It shows up to three opponent heads, the player's
 * gang name, rounded fight ability and remaining fight times, both gang scores, the gang build
 * points and a countdown. Start subscribes to the OpenClosePanel open-start event and to
 * GangBattleMgr and GangMgr events, and OnDestroy undoes each subscription. Event handlers do
 * nothing while the panel is closed, so OnPanelStartOpen performs the full refresh each time the
 * panel opens. Clicking a head calls GangBattleMgr.SelectOpponent. The later CurOpponentChanged
 * event loads BattlePrepareMgr and then opens the prepare panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleFightingPanel : MonoBehaviour
{
    public List<GangBattleOpponent> oppents = new List<GangBattleOpponent>();
    public UILabel labelGangName = null;
    public UILabel selfAbility = null;
    public UILabel cdLabel = null;
    public UILabel labelGangPoint = null;
    public UIButton btnCheckApplyInfo = null;
    public UILabel labelCanFightTimes = null;
    public UILabel labelSelftScore = null;
    public UILabel labelOpponentScore = null;

    private OpenClosePanel _openClosePanel = null;

    private void Start()
    {
        // Exactly three opponent heads are expected. If the count or any checked widget is wrong,
        // Start returns before subscribing to anything, so none of the handlers below are ever
        // attached for this instance.
        if (oppents.Count != 3 ||
            labelGangName == null ||
            selfAbility == null ||
            labelSelftScore == null ||
            labelOpponentScore == null ||
            btnCheckApplyInfo == null ||
            labelCanFightTimes == null ||
            labelGangPoint == null)
        {
            if (Global.DEBUG)
                Debug.LogError("GangBattleFightingPanel component not bind!");
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Opening is the only point that refreshes every widget at once; the manager events below
        // only patch single parts while the panel is open.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        InitOppentList();
        EventDelegate.Add(btnCheckApplyInfo.onClick, CheckApplyInfo);
        
        GameManager gameMgr = GameManager.Instance;
        GangBattleMgr battleMgr = gameMgr.GangBattleMgr;
        // Each manager subscription here has a matching removal in OnDestroy, so adding an event
        // means editing both places.
        battleMgr.OpponentListChangedEvent += OnOpponentListChanged;
        battleMgr.CurOpponentChangedEvent += OnCurOpponentChanged;
        battleMgr.OverTimeUpdateEvent += OnGangBattleOverTime;
        battleMgr.ApplyedInfosChangedEvent += OnApplyedInfosChanged;
        battleMgr.GangBattleScoreChangedEvent += OnGangBattleScoreChanged;

		gameMgr.GangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;
    }

    /// <summary>
    /// When the applied list is already cached, the panel opens at once. Otherwise only a request
    /// is sent, and the panel opens later from OnApplyedInfosChanged, but only if this panel is
    /// still open when the reply arrives.
    /// </summary>
    private void CheckApplyInfo()
    {
        GangBattleMgr battleMgr = GameManager.Instance.GangBattleMgr;
        if (battleMgr.HasApplyedInfos)
        {
            OpenSelfApplyedInfoPanel();
        }
        else
        {
            battleMgr.RequestApplyedInfos();
        }
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;

        // During shutdown the GameManager instance may already be gone, so the unsubscribes are
        // skipped instead of dereferencing it.
        if(gameMgr != null)
        {
            gameMgr.GangBattleMgr.OpponentListChangedEvent -= OnOpponentListChanged;
            gameMgr.GangBattleMgr.CurOpponentChangedEvent -= OnCurOpponentChanged;
            gameMgr.GangBattleMgr.OverTimeUpdateEvent -= OnGangBattleOverTime;
            gameMgr.GangBattleMgr.ApplyedInfosChangedEvent -= OnApplyedInfosChanged;
            gameMgr.GangBattleMgr.GangBattleScoreChangedEvent -= OnGangBattleScoreChanged;
			gameMgr.GangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;
        }

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        // Detaches this panel's click handler from every opponent head added by InitOppentList.
        UninitOpponet();
    }

    void OnGangBattleScoreChanged()
    {
        // Like the other manager callbacks, score updates received while closed are dropped;
        // OnPanelStartOpen calls UpdateScore again on the next open.
        if (!_openClosePanel.IsOpened)
            return;

        UpdateScore();
    }

    void OnApplyedInfosChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        OpenSelfApplyedInfoPanel();
    }

    void OpenSelfApplyedInfoPanel()
    {
        UIManager uiMgr = UIManager.Instance;
        // The third argument is true, the same isSelf value GangBattleInfoPanel passes when it
        // shows its own gang's applied list.
        uiMgr.OpenPanel(PanelType.GangBattleApplyedInfoPanel, false, true);
    }

    void OnOpponentListChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateOpponentInfos();
    }
    
    /// <summary>
    /// BattlePrepareMgr must be reset with the applied characters and the opponent group before the
    /// prepare panel opens, because GangBattlePreparePanel reads SelfGroup and EnemyGroup in its
    /// own open-start handler.
    /// </summary>
    void OnCurOpponentChanged()
    {
        if(!_openClosePanel.IsOpened)
            return;
        
        GameManager gameMgr = GameManager.Instance;
        GangBattleMgr battleMgr = gameMgr.GangBattleMgr;
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.GangBattle, battleMgr.ApplyCharacterList,
												battleMgr.OpponetFightGroup);
        
        UIManager uiMgr = UIManager.Instance;
        uiMgr.OpenPanel(PanelType.GangBattlePreparePanel, false, null, _openClosePanel);
    }

    private void OnPanelStartOpen(object param)
    {
        GangBattleMgr battleMgr = GameManager.Instance.GangBattleMgr;
        // With no opponent data yet, a request goes out, but the refresh below still runs on
        // current data; the reply arrives through OnOpponentListChanged.
        if(!battleMgr.HasOpponent)
        {
            battleMgr.RequestOpponentInfo();
        }
        
        UpdateOpponentInfos();
        UpdateSelfGangInfo();
        UpdateCd();
        UpdateScore();
        UpdateGangBuildPoint();
    }

    void OnGangBattleOverTime()
    {
        if(!_openClosePanel.IsOpened)
            return;
        
        UpdateCd();
    }

    void UpdateSelfGangInfo()
    {
        GameManager gameMgr = GameManager.Instance;
        GangBattleMgr battleMgr = gameMgr.GangBattleMgr;
        GangBattleMgr.GangBattleBaseInfo selfBaseInfo = battleMgr.SelfGangBaseInfo;
        
        labelGangName.text = string.Format(LanUtil.GetLanStr(4881), selfBaseInfo.GangName);
        // Ability is rounded up for display, so a value of 1234.2 shows as 1235.
        selfAbility.text = string.Format(LanUtil.GetLanStr(4882), Mathf.CeilToInt(battleMgr.PlayerFightAbility));
        labelCanFightTimes.text = string.Format(LanUtil.GetLanStr(2305), battleMgr.LeftFightTimes);
    }

	private void OnGangAttributeChange(GangAttribute type)
	{
		// Other gang attribute changes are ignored; only build point changes touch the label here.
		if(!_openClosePanel.IsOpened || type != GangAttribute.GangBuildPoint)
			return;

		UpdateGangBuildPoint();
	}

	private void UpdateGangBuildPoint()
	{
		labelGangPoint.text = string.Format(LanUtil.GetLanStr(5910), GameManager.Instance.GangMgr.GangDetail.GangBuildPoint);
	}

    void UpdateScore()
    {
        GangBattleMgr battleMgr = GameManager.Instance.GangBattleMgr;
        labelOpponentScore.text = battleMgr.OpponentGangBaseInfo.score.ToString();
        labelSelftScore.text = battleMgr.SelfGangBaseInfo.score.ToString();
    }

    void UpdateCd()
    {
        GangBattleMgr battleMgr = GameManager.Instance.GangBattleMgr;
        // A remaining-time countdown appears only during the Fight period; in any other period the
        // label shows a fixed string. The label changes only on open or on OverTimeUpdateEvent.
        if (battleMgr.BattlePeriod == GangBattleMgr.Period.Fight)
        {
			float leftTime = GameManager.Instance.GangBattleMgr.OverLeftTime;
            cdLabel.text = string.Format(LanUtil.GetLanStr(4883), StringBuilderExtension.TimeToString2(leftTime));
        }
        else
        {
            cdLabel.text = LanUtil.GetLanStr(4556);
        }
    }

    void InitOppentList()
    {
        for (int i = 0; i < oppents.Count; i++)
        {
            oppents[i].OnSelectOpponent += OnOpponetHeadButtonClick;
        }
    }

    void UninitOpponet()
    {
        for (int i = 0; i < oppents.Count; i++)
        {
            oppents[i].OnSelectOpponent -= OnOpponetHeadButtonClick;
        }
    }

    void OnOpponetHeadButtonClick(Int64 playerId)
    {
        GangBattleMgr battleMgr = GameManager.Instance.GangBattleMgr;
        AlertMgr alertMgr = AlertMgr.Instance;
        // Fight times are checked first, so SelectOpponent is never called once they run out.
        if (!battleMgr.HasFightTimes)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2506));
            return;
        }
        // A false result shows a tip. On success nothing happens here; the flow continues when the
        // manager raises CurOpponentChanged.
        bool succ = battleMgr.SelectOpponent(playerId);
        if (!succ)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4884));
        }
    }

    void UpdateOpponentInfos()
    {
        GangBattleMgr battleMgr = GameManager.Instance.GangBattleMgr;
        List<ArenaOpponentInfo> opponoentInfos = battleMgr.OpponentInfos;

        // Slots line up with list indexes, and slots beyond the list are hidden. With two
        // opponents, slots 0 and 1 are shown and slot 2 is hidden. Every slot gets the opponent
        // gang's server name.
        for (int i = 0; i < oppents.Count; i++)
        {
            GangBattleOpponent bgOpponoetHead = oppents[i];
            ArenaOpponentInfo opponentInfo = null;
            if (i < opponoentInfos.Count)
            {
                bgOpponoetHead.gameObject.SetActive(true);
                opponentInfo = opponoentInfos[i];
                bgOpponoetHead.RefreshOpponentInfo(opponentInfo, battleMgr.OpponentGangBaseInfo.serverName);
            }
            else
            {
                bgOpponoetHead.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Opens the gang system through the main scene UI manager, and does nothing when no such
    /// manager exists.
    /// </summary>
    public void OnOpenGangPanel()
    {
        MainSceneUIManager mainSceneUIMgr = MainSceneUIManager.Instance;
		if (mainSceneUIMgr != null)
		{
			TargetSystem targetInfo = new TargetSystem();
			targetInfo.systemType = (int) SystemType.Gang;
			mainSceneUIMgr.OpenTargetSystemEx(targetInfo);
		}
    }
}
