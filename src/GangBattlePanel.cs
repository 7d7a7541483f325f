/*
 * Shows the gang battle entry: its countdown, its current period text and whether the battle is
 * open, and handles the entry button. Awake subscribes once to the battle manager's events. Each
 * handler redraws only while the OpenClosePanel is opened, and opening the panel redraws all three
 * parts together. A click passes through unlock, period, lucky-gang, applied and apply-success
 * checks. Outside the Fight period it may wait for opponent data through a one-shot subscription
 * tracked by _isRegistOpponentEvent.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattlePanel : MonoBehaviour {

	public UILabel gangBattleCd;
	public UILabel gangBattlePeriod;
	public GameObject gangBattleNotOpen;
	public GameObject gangBattleOpen;
	public UIButton gangBattleBtn;

	private OpenClosePanel _openClosePanel;
	/// <summary>
	/// True only while OnGangBattleOpponentApplyedInfosChanged is subscribed after a request, so
	/// closing the panel and the callback both know whether there is a handler left to remove.
	/// </summary>
	private bool _isRegistOpponentEvent;

	void Awake()
	{
		// A missing binding is only logged, and only when Global.DEBUG is set; setup carries on
		// either way.
		if(gangBattleCd == null|| gangBattlePeriod == null || gangBattleNotOpen == null || gangBattleOpen == null || gangBattleBtn == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("GangBattleEnterPanel component not bind!");
			}
		}

		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
		_openClosePanel.OnCloseStartEvent += OnPanelCloseStart;

		EventDelegate.Add(gangBattleBtn.onClick,OnGangBattleClick);

		// These manager subscriptions last for the component's whole life and are removed in
		// OnDestroy, not on close; the handlers below check IsOpened instead.
		GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        gangBattleMgr.OverTimeUpdateEvent += OnGangBattleOverTime;
        gangBattleMgr.PeriodTypeChangedEvent += OnGangBattlePeriodTypeChanged;
		gangBattleMgr.OpenStateChangedEvent += OnGangBattleOpenStateChanged;
		gangBattleMgr.InitEvent += OnGangBattleInit;
	}

	void OnDestroy()
	{
		if(_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
			_openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		// Manager events are removed only if the GameManager instance still exists at destroy
		// time.
		if(gameMgr != null)
		{
			gameMgr.GangBattleMgr.OverTimeUpdateEvent -= OnGangBattleOverTime;
			gameMgr.GangBattleMgr.PeriodTypeChangedEvent -= OnGangBattlePeriodTypeChanged;
			gameMgr.GangBattleMgr.OpenStateChangedEvent -= OnGangBattleOpenStateChanged;
			gameMgr.GangBattleMgr.InitEvent -= OnGangBattleInit;
		}
	}

	void OnPanelOpenStart(object param)
	{
		InitGangBattleInfo();
	}


	void OnPanelCloseStart()
	{
		// Drops a pending opponent-info subscription so that a reply arriving after close cannot
		// open the info panel.
		if(_isRegistOpponentEvent)
		{
			Singleton<GameManager>.Instance.GangBattleMgr.OpponentApplyedInfosChangedEvent -= OnGangBattleOpponentApplyedInfosChanged;
			_isRegistOpponentEvent = false;
		}
	}

	void OnGangBattleInit()
	{
		// A closed panel skips this redraw and gets a full one on its next open through
		// OnPanelOpenStart.
		if(!_openClosePanel.IsOpened)
		{
			return;
		}

		InitGangBattleInfo();
	}

	/// <summary>
	/// Countdown, period text and open state are refreshed together; this runs on panel open and on
	/// manager init.
	/// </summary>
	void InitGangBattleInfo()
	{
		UpdateGangBattleCD();
		UpdateGangBattlePeriod();
		UpdateGangBattleOpenState();
	}

	void OnGangBattleOpenStateChanged()
	{
		if(!_openClosePanel.IsOpened)
		{
			return;
		}

		UpdateGangBattleOpenState();
	}

	void UpdateGangBattleOpenState()
	{
		// Exactly one of the two state objects is active at any time.
		bool isOpen = Singleton<GameManager>.Instance.GangBattleMgr.IsOpen;
		gangBattleOpen.SetActive(isOpen);
		gangBattleNotOpen.SetActive(!isOpen);
	}

	void OnGangBattlePeriodTypeChanged()
	{
		if(!_openClosePanel.IsOpened)
		{
			return;
		}

		UpdateGangBattlePeriod();
	}

	void UpdateGangBattlePeriod()
	{
		string strPeriod = string.Empty;
		// A period value not listed here falls back to the same text as Apply.
		switch(Singleton<GameManager>.Instance.GangBattleMgr.BattlePeriod)
		{
		case GangBattleMgr.Period.Apply:
			strPeriod = LanUtil.GetLanStr(4868);
			break;
		case GangBattleMgr.Period.Prepare:
			strPeriod = LanUtil.GetLanStr(4869);
			break;
		case GangBattleMgr.Period.Fight:
			strPeriod = LanUtil.GetLanStr(4870);
			break;
		case GangBattleMgr.Period.Finish:
			strPeriod = LanUtil.GetLanStr(4871);
			break;
		default:
			strPeriod = LanUtil.GetLanStr(4868);
			break;
		}

		gangBattlePeriod.text = strPeriod;
	}

    void OnGangBattleOverTime()
    {
		if(!_openClosePanel.IsOpened)
		{
			return;
		}

		UpdateGangBattleCD();
    }

    void UpdateGangBattleCD()
    {
        // The label changes only when OverTimeUpdateEvent fires; there is no local timer.
        float cd = Singleton<GameManager>.Instance.GangBattleMgr.OverLeftTime;
		gangBattleCd.text = StringBuilderExtension.TimeToString2(cd);
    }

    void OnGangBattleClick()
    {
		GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
		if(!gangBattleMgr.IsSystemUnlock)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4893));
			return;
		}
    	GangBattleMgr.Period battlePeriod = gangBattleMgr.BattlePeriod;
		// The apply panel opens before the lucky-gang and application checks, so those checks gate
		// only the later periods.
		if(gangBattleMgr.BattlePeriod == GangBattleMgr.Period.Apply)
		{
			Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleApplyPanel);
			return;
		}

		if(gangBattleMgr.SelfGangBaseInfo.isLuckyGang)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4535));
			return;
		}

		if(!gangBattleMgr.IsApplyed)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4539));
			return;
		}

		if(!gangBattleMgr.SelfGangBaseInfo.isGangApplySuccess)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4534),gangBattleMgr.SelfGangBaseInfo.GangName));
			return;
		}

    	// Fight goes straight to the battle system; any other period (Prepare, Finish) needs
    	// opponent info first.
    	if(battlePeriod == GangBattleMgr.Period.Fight)
		{
			TargetSystem targetSystem = new TargetSystem();
			targetSystem.systemType = (int)SystemType.GangBattle;
			SceneSingleton<MainSceneUIManager>.Instance.OpenTargetSystemEx(targetSystem);
		}else
    	{
    		// With no cached opponent info, the handler is subscribed before the request is sent,
    		// so it is already in place for the reply.
    		if(!gangBattleMgr.HasOpponentApplyedInfo)
    		{
    			_isRegistOpponentEvent = true;
    			gangBattleMgr.OpponentApplyedInfosChangedEvent += OnGangBattleOpponentApplyedInfosChanged;
    			gangBattleMgr.RequestOpponentApplyedInfos();
    		}else
    		{
				OpenGangBattleInfoPanel();
    		}
    	}
    }

    void OnGangBattleOpponentApplyedInfosChanged()
    {
    	// A reply that arrives while the panel is closed is ignored and the flag stays unchanged.
    	if(!_openClosePanel.IsOpened)
		{
			return;
		}

    	_isRegistOpponentEvent = false;
    	GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
    	gangBattleMgr.OpponentApplyedInfosChangedEvent -= OnGangBattleOpponentApplyedInfosChanged;
    	// The period is checked again because it may have changed while waiting; for example, if
    	// it is now Fight, nothing opens.
    	GangBattleMgr.Period period = gangBattleMgr.BattlePeriod;
		if(period != GangBattleMgr.Period.Prepare && period != GangBattleMgr.Period.Finish)
		{
			return;
		}

    	if(gangBattleMgr.HasOpponentApplyedInfo)
    	{
    		OpenGangBattleInfoPanel();
    	}else
    	{
    		// The reply came back without opponent data, so a tip is shown instead of the info
    		// panel.
    		Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4542));
    	}
    }

    void OpenGangBattleInfoPanel()
    {
    	Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleInfoPanel);
    }
}
