/*
 * Drives the limit arena screen from LimitArenaMgr's events and the player's Soul attribute. It
 * redraws win and loss counts, progress bars, allowed character types, reset cost, cooldown state,
 * the opponent card and the mop controls. Nearly every event handler returns early while the
 * OpenClosePanel is not open, and OnOpenStart calls them once to bring the view up to date. Button
 * clicks become requests on LimitArenaMgr (search, reset, mop, fight) or open other panels, often
 * through AlertMgr confirmation dialogs. A newly found opponent is revealed in a timed sequence:
 * wall animation, then a warning effect, then the opponent card.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class LimitArenaPanel : MonoBehaviour 
{
	public UIButton btnHome;
	public UIButton btnRestart;
	public UIButton btnFight;
	public UIButton btnBox;
	public UIEventTrigger serchOpponent;
	public UILabel labelOpponentName;
	public UILabel labelOpponentPower;
	public UISprite opponentInfo;

    public UILabel labelCurWinTimes;
    public UILabel labelCurLoseTimes;
    public UISlider progressMax;
    public UISlider progressCur;

	public UIEventTrigger characterType;
	public UILabel labelOpenTimeLeft;
	public GameObject notOpen;

	public UILabel labelCharacterType;
	public UILabel labelRestartCost;
	public UILabel labelLeftRestartCount;

	public Animator limitArenaWall;
	public UIPlayTween hideComponent;
	public UIPlayTween oppenentEffectShow;
	public OneTimeEffect warnEffect;

    public List<CharacterTypeIcon> characterTypeList;
    public List<UISprite> characterTypeBack;
    public List<PortraitController> portraitList;
    public List<UISprite> timesList;

	public GameObject mopRoot;
	public UIButton btnMop;
	public UILabel labelMop;

	private OpenClosePanel _openClosePanel;

	/// <summary>
	/// Length in unscaled seconds of the wall reveal. With the default of 4, the warning plays
	/// after 2 seconds and the opponent card appears 4 seconds later, 6 seconds from the start.
	/// </summary>
	public float wallAnimatorTime = 4f;
	/// <summary>
	/// Inspector-set callbacks; one list runs at the end of OpponetAppear, the other at the start
	/// of OpponetDisappear.
	/// </summary>
	public List<EventDelegate> opponetAppear = new List<EventDelegate>();
	public List<EventDelegate> oppenentDisappear = new List<EventDelegate>();

	private void Awake() 
	{
        if (btnHome == null || btnRestart == null || btnFight == null || labelOpponentName == null || serchOpponent == null ||
            labelOpponentPower == null || labelCurWinTimes == null || labelCurLoseTimes == null || progressMax == null || progressCur == null || characterTypeList == null || labelCharacterType == null || labelRestartCost == null || 
			labelLeftRestartCount == null || limitArenaWall == null || 
			labelOpenTimeLeft == null || notOpen == null || 
			mopRoot == null || btnMop == null || labelMop == null) 
        {
            if (Global.DEBUG) {
                Debug.LogError("LimitArenaPanel component not bind!");
            }
        }

		_openClosePanel = GetComponent<OpenClosePanel>();
		// Views are refreshed when opening starts rather than here, because the handlers below
		// skip their work while the panel is closed.
		_openClosePanel.OnOpenStartEvent += OnOpenStart;

		EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnRestart.onClick, OnRestart);
        EventDelegate.Add(btnFight.onClick, OnFight);
        EventDelegate.Add(btnBox.onClick, OnOpenRewardPreview);
        EventDelegate.Add(characterType.onClick, OnOpenCharacterShowPanel);
        EventDelegate.Add(serchOpponent.onClick, OnSearchOpponent);
		EventDelegate.Add (btnMop.onClick, MopLimitArena);
        GameManager gameMgr = GameManager.Instance;
		LimitArenaMgr limitArenaMgr = gameMgr.LimitArenaMgr;
        limitArenaMgr.OnResetTimesChangedEvent += OnResetTimesChanged;
        limitArenaMgr.OnCurWinTimesChangedEvent += OnCurWinTimesChanged;
        limitArenaMgr.OnCurLoseTimesChangedEvent += OnCurLoseTimesChanged;
        limitArenaMgr.OnMaxWinTimesChangedEvent += OnMaxWinTimesChanged;
        limitArenaMgr.OnLimitArenaRuleChangedEvent += OnLimitArenaRuleChanged;
		limitArenaMgr.OnOpponetStateChangedEvent += OnOpponetStateChanged;
		limitArenaMgr.OnInvalidOpponentEvent += OnInvalidOpponent;
		limitArenaMgr.OnLimitArenaTickEvent += OnLimitArenaTick;
		limitArenaMgr.MopFinishedEvent += OnMopFinished;
		limitArenaMgr.MopEnabledChangedEvent += OnMopEnabledChanged;
		limitArenaMgr.CanMopStateChangedEvent += OnCanMopStateChanged;
		gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
	}

	/// <summary>
	/// Removes every subscription made in Awake; when GameManager.Instance is null, only the panel
	/// event is detached.
	/// </summary>
	private void OnDestroy()
	{
		if (_openClosePanel != null) {
			_openClosePanel.OnOpenStartEvent -= OnOpenStart;
		}

		GameManager gameMgr = GameManager.Instance;
		if (gameMgr != null) {
			LimitArenaMgr limitArenaMgr = gameMgr.LimitArenaMgr;
			limitArenaMgr.OnResetTimesChangedEvent -= OnResetTimesChanged;
			limitArenaMgr.OnCurWinTimesChangedEvent -= OnCurWinTimesChanged;
			limitArenaMgr.OnCurLoseTimesChangedEvent -= OnCurLoseTimesChanged;
			limitArenaMgr.OnMaxWinTimesChangedEvent -= OnMaxWinTimesChanged;
			limitArenaMgr.OnLimitArenaRuleChangedEvent -= OnLimitArenaRuleChanged;
			limitArenaMgr.OnOpponetStateChangedEvent -= OnOpponetStateChanged;
			limitArenaMgr.OnInvalidOpponentEvent -= OnInvalidOpponent;
			limitArenaMgr.OnLimitArenaTickEvent -= OnLimitArenaTick;
			limitArenaMgr.MopFinishedEvent -= OnMopFinished;
			limitArenaMgr.MopEnabledChangedEvent -= OnMopEnabledChanged;
			limitArenaMgr.CanMopStateChangedEvent -= OnCanMopStateChanged;
			gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
		}
	}

	private void OnOpenStart(object param)
	{
		MainSceneUIManager.SetCurSystem(SystemType.LimitArena, 0, 0);
		// Each handler is called once so the view matches the manager's current state; these are
		// the same methods the manager's events invoke later.
		OnCurWinTimesChanged();
		OnMaxWinTimesChanged();
		OnCurLoseTimesChanged();
		OnResetTimesChanged();
		OnLimitArenaRuleChanged();
		OnLimitArenaTick();
		UpdateOpponentShowState();

		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		// On open, an existing opponent is shown at once, without the wall sequence that
		// OnOpponetStateChanged plays.
		if (limitArenaMgr.HasOpponent) {
			OpponetAppear();
		} else { 
			OpponetDisappear();
		}
		UpdateMopInfo();
	}

	private void OnOpponetStateChanged()
	{
		if (!_openClosePanel.IsOpened) {
			return;
		}

		// UpdateOpponentShowState hides the opponent card, which becomes visible again only when
		// OpponetAppear runs at the end of the reveal.
		UpdateOpponentShowState();
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		if (limitArenaMgr.HasOpponent) {
			PlayOpponetEffect();
		} else {
			OpponetDisappear();
		}
	}

	private void PlayOpponetEffect()
	{
		limitArenaWall.enabled = true;
		hideComponent.PlayForward();
		// The timer handle is not kept. OnPlayWarning and OpponetAppear instead check this ==
		// null, which for a Unity object is true once it has been destroyed, and then return.
		TimerEventMgr.Instance.Add(wallAnimatorTime * 0.5f, OnPlayWarning, TimeType.Unscaled);
	}

	private void OnPlayWarning()
	{
		if (this == null) {
			return;
		}
		warnEffect.PlayEffect();
		oppenentEffectShow.PlayForward();
		TimerEventMgr.Instance.Add(wallAnimatorTime, OpponetAppear, TimeType.Unscaled);
	}

	private void OpponetAppear()
	{
		if (this == null) {
			return;
		}
		// Stops the wall animator whether or not an opponent is still present.
		limitArenaWall.enabled = false;

		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		// The opponent may be gone by the end of the delay; the wall is then stopped but no card
		// is filled.
		if (!limitArenaMgr.HasOpponent) {
			return;
		}
		LimitArenaOpponentInfo opponent = limitArenaMgr.OpponetInfo;
		List<ArenaFightCharacterInfo> characters = opponent.GetFightCharacters();
		if (portraitList.Count != characters.Count && Global.DEBUG) {
			Debug.LogWarning(string.Format("portraitList length:{0} can't match characters length:{1}", portraitList.Count, characters.Count));
		}
		// Only slots that have a matching character are activated and filled; slots past the
		// character count are left as they are, and extra characters are not shown.
		for (int i = 0; i < portraitList.Count; ++i) {
			if (i < characters.Count) {
				PortraitController portrait = portraitList[i];
				portrait.gameObject.SetActive(true);
				ArenaFightCharacterInfo character = characters[i];
				portrait.SetPortraitByCharacterId(character.CharacterId, character.CharacterStageLevel, false);
			}
		}
		opponentInfo.gameObject.SetActive(true);
		
		string title = string.Format(LanUtil.GetLanStr(6724), opponent.ServerName, opponent.PlayerName);
		labelOpponentName.text = title;
		// The shown power comes from the static LimitArenaMgr.GetFightAbility applied to the
		// opponent info.
		int fightAbility = LimitArenaMgr.GetFightAbility(opponent);
		labelOpponentPower.text = string.Format(LanUtil.GetLanStr(2919), fightAbility);

		EventDelegate.Execute(opponetAppear);
	}

	private void OpponetDisappear()
	{
		EventDelegate.Execute(oppenentDisappear);

		for (int i = 0; i < portraitList.Count; ++i) {
			portraitList[i].gameObject.SetActive(false);
		}
	}

	private void UpdateOpponentShowState()
	{
		
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		// The search trigger shows only with no opponent and no cooldown; the fight button is
		// enabled exactly when an opponent exists.
		serchOpponent.gameObject.SetActive(!limitArenaMgr.HasOpponent && !limitArenaMgr.IsInCd);
		opponentInfo.gameObject.SetActive(false);
		btnFight.isEnabled = limitArenaMgr.HasOpponent;
	}

    private void OnCurWinTimesChanged()
    {
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
        labelCurWinTimes.text = string.Format(LanUtil.GetLanStr(6702), limitArenaMgr.CurWinTimes);
        int maxWinTimes = LimitArenaMgr.GetLimitArenaSetting().MaxWin;
        // Fraction of the configured MaxWin; for example, 3 current wins with MaxWin 12 fills the
        // bar to 0.25.
        progressCur.value = (float)limitArenaMgr.CurWinTimes / (float)maxWinTimes;
    }

    private void OnMaxWinTimesChanged()
    {
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
        int maxWinTimes = LimitArenaMgr.GetLimitArenaSetting().MaxWin;
        // This bar shows CurMaxWinTimes against the same MaxWin, so with a best of 6 out of 12 it
        // sits at 0.5, while the current bar can be lower.
        progressMax.value = (float)limitArenaMgr.CurMaxWinTimes / (float)maxWinTimes;
	} 

    private void OnCurLoseTimesChanged()
    {
        if (!_openClosePanel.IsOpened) {
            return;
        }

        LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;

        for (int i = 0; i < timesList.Count; i++)
        {
            // The first CurLoseTimes icons get the desaturate material and the rest get none; with
            // 2 losses and 3 icons, icons 0 and 1 are greyed.
            timesList[i].CustomMaterial = (i < limitArenaMgr.CurLoseTimes) ? Singleton<UIManager>.Instance.DesaturateMaterial : null;
        }
        labelCurLoseTimes.text = string.Format(LanUtil.GetLanStr(6703), limitArenaMgr.CurLoseTimes);
    }
    private void OnLimitArenaRuleChanged()
    {
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;

        for (int i = 0; i < characterTypeList.Count; ++i)
		{
            CharacterTypeIcon icon = characterTypeList[i];
			// List index i maps to CharacterType i + 1, so index 0 is enum value 1.
			// characterTypeBack is indexed in step and needs at least as many entries as
			// characterTypeList.
			CharacterType type = (CharacterType)(i + 1);
			bool isValid = limitArenaMgr.IsValidCharacterType(type);
			icon.gameObject.SetActive(isValid);
            // The greyed backing shows only where the icon is hidden, so each slot shows exactly
            // one of the two.
            characterTypeBack[i].gameObject.SetActive(!isValid);
            characterTypeBack[i].CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
		}

		LimitArenaConfig config = LimitArenaMgr.GetLimitArenaConfig(limitArenaMgr.LimitArenaRuleId);
        // With no config for the rule id, the title label keeps its previous text.
        if(config != null){
            labelCharacterType.text = LanUtil.GetLanStr(config.Title);
        }
    }
    private void OnResetTimesChanged()
    {
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		UpdateLabelRestartCostColor();
		
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		
		labelRestartCost.text = string.Format(LanUtil.GetLanStr(2306), limitArenaMgr.ResetCost);
		labelLeftRestartCount.text = string.Format(LanUtil.GetLanStr(45), limitArenaMgr.LeftResetTimes);
    }
	
	private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
	{
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		// Only Soul changes matter, since the cost colour compares the player's Soul with
		// ResetCost.
		if (type != PlayerAttributeType.Soul) {
			return;
		}

		UpdateLabelRestartCostColor();
	}
	
	private void UpdateLabelRestartCostColor()
	{
		GameManager gameMgr = GameManager.Instance;
		bool isEnough = gameMgr.MainPlayer.PlayerInfo.Soul >= gameMgr.LimitArenaMgr.ResetCost;
		// Colour index 0 is used when Soul covers ResetCost, otherwise 14; for example, Soul 90
		// against a cost of 100 picks 14.
		int colorIndex = isEnough ? 0 : 14;
		labelRestartCost.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorIndex);
	}
	
	private void OnOpenRewardPreview()
	{
        UIManager.Instance.OpenPanel(PanelType.LimitArenaRewardPreviewPanel, false, null, null);
	}
	
	private void OnOpenCharacterShowPanel()
	{
        CharacterShowPanel.PreviewType previewType = new CharacterShowPanel.PreviewType();
        previewType.systemType = SystemType.LimitArena;
        previewType.qualityType = Character.CharacterQualityType.Copper;
        UIManager.Instance.OpenPanel(PanelType.CharacterShowPanel, false, previewType, null);

	}
	
	private void OnRestart()
	{
		GameManager gameMgr = GameManager.Instance;
		LimitArenaMgr limitArenaMgr = gameMgr.LimitArenaMgr;
		
		AlertMgr alertMgr = AlertMgr.Instance;
		
		// With resets left, a yes/no dialog shows the cost and passes the answer to
		// ResetLimitArena. Otherwise a tip is shown, with one text when the VIP privilege for
		// reset times is at its maximum value and another when it is not.
		if (limitArenaMgr.LeftResetTimes > 0) {
			alertMgr.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(6710), limitArenaMgr.ResetCost), ResetLimitArena);
		} else {
			string msg = string.Empty;
			if (gameMgr.VipMgr.GetVipInfo(PrivilegeID.LimitArenaResetTimes).IsMaxValue()) {
				msg = LanUtil.GetLanStr(6711);
			} else {
				msg = LanUtil.GetLanStr(6712);
			}
			alertMgr.OpenSimpleTips(msg);
		} 
        
	}
	
	private void ResetLimitArena(bool yesOrNo)
	{
		if (!yesOrNo) {
			return;
		}

		// Only NotEnoughSoulReset gets a response here; other results show nothing from this
		// panel.
		LimitArenaMgr.ResetResult result = GameManager.Instance.LimitArenaMgr.ResetLimitArena();
        if (result == LimitArenaMgr.ResetResult.NotEnoughSoulReset)
        {
            AlertMgr.Instance.NoticeRechargeSoul();
        }
	}
	
	private void OnSearchOpponent()
	{
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		// With zero current wins and a mop result of InReady, the player is first offered mopping.
		// Declining goes to a normal search through MopLimitArenaCallBack.
		if (limitArenaMgr.CurWinTimes == 0 && limitArenaMgr.CanMopLimitArena() == LimitArenaMgr.MopFightResult.InReady) {
			AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(6577), MopLimitArenaCallBack, LanUtil.GetLanStr(6573), LanUtil.GetLanStr(6572), false);
		} else {
			SearchOpponent();
		}
	}

	private void MopLimitArenaCallBack(bool yesOrNo)
	{
		if (yesOrNo) {
			MopLimitArena();
		} else {
			SearchOpponent();
		}
	}

	private void MopLimitArena()
	{
		int winTimes = GameManager.Instance.LimitArenaMgr.CurMaxWinTimes;
		// The confirmation text includes CurMaxWinTimes, and MopCallBack receives the answer.
		AlertMgr.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(6578), winTimes), MopCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110), true);
	}
	
	private void MopCallBack(bool yesOrNo)
	{
		if (!yesOrNo) {
			return;
		}
		AlertMgr alertMgr = AlertMgr.Instance;
		LimitArenaMgr.MopFightResult result = GameManager.Instance.LimitArenaMgr.MopLimitArena();
		// A tip is shown only when the mop call answers InReady; other results show nothing here.
		if (result == LimitArenaMgr.MopFightResult.InReady) {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6582));
		}
	}

	private void SearchOpponent()
	{
		AlertMgr alertMgr = AlertMgr.Instance;
		LimitArenaMgr.RequestOpponentResult result = GameManager.Instance.LimitArenaMgr.GetLimitArenaOpponent();
		// Only these two results produce a tip; every other result shows nothing from this method.
		if (result == LimitArenaMgr.RequestOpponentResult.AlreadyCompleteThisRound) {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6718));
		} else if (result == LimitArenaMgr.RequestOpponentResult.ExceedMaxLostTime) {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6723));
		}
	}

	private void OnFight()
	{
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
        if (limitArenaMgr.HasOpponent)
        {

                GameManager gameMgr = GameManager.Instance;
                LimitArenaMgr limitArenaMgr2 = gameMgr.LimitArenaMgr;

                // Battle preparation receives the player's fighting list, the opponent group and
                // the extra selected list before the battle panel opens, and this panel's
                // OpenClosePanel is passed as the last OpenPanel argument.
                gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.LimitArena,
                    limitArenaMgr2.FightingCharacterList, limitArenaMgr2.OpponetFightGroup,limitArenaMgr2.SelectCharacterExtraList);
                UIManager.Instance.OpenPanel(PanelType.MulitipleBattlePanel, false, null, _openClosePanel);

        }
	}

	private void OnMopFinished()
	{
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		// The mop reward panel opens only while this panel is open.
		UIManager.Instance.OpenPanel(PanelType.MissionCleanRewardPanel, false, SystemType.LimitArena, null);
	}

	private void OnMopEnabledChanged()
	{
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		UpdateMopInfo();
	}

	private void OnCanMopStateChanged()
	{
		if (!_openClosePanel.IsOpened) {
			return;
		}

		UpdateMopInfo();
	}

	private void UpdateMopInfo()
	{
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		// When mop is disabled the whole mop group is hidden; otherwise it shows, and the button's
		// enabled state follows IsCanMop.
		if (limitArenaMgr.IsMopEnabled) {
			mopRoot.SetActive(true);
			btnMop.isEnabled = limitArenaMgr.IsCanMop;
		} else {
			mopRoot.SetActive(false);
		}
	}

	private void OnLimitArenaTick()
	{
		if (!_openClosePanel.IsOpened) {
			return;
		}
		
		LimitArenaMgr limitArenaMgr = GameManager.Instance.LimitArenaMgr;
		
		// During cooldown the notOpen object shows, the opponent card and search trigger are
		// hidden, and restart is disabled. Outside cooldown, the card and the search trigger are
		// opposites, chosen by HasOpponent.
		bool isCDing = limitArenaMgr.IsInCd;
		notOpen.SetActive(isCDing);
		opponentInfo.gameObject.SetActive(!isCDing && limitArenaMgr.HasOpponent);
		
		serchOpponent.gameObject.SetActive(!isCDing && !limitArenaMgr.HasOpponent);
		
		btnRestart.isEnabled = !isCDing;
		
		float cdTime = limitArenaMgr.OpenLeftTime;
		// OpenLeftTime is formatted by TimeToString2 on every tick, even outside cooldown.
		labelOpenTimeLeft.text = StringBuilderExtension.TimeToString2(cdTime);
	}

	private void OnInvalidOpponent()
	{
		// Skipped while closed; otherwise a single-button dialog is shown, and on confirmation
		// OnReturnLimitArena closes the multiple battle panel.
		if (!_openClosePanel.IsOpened) {
			return;
		}

		// 已经不是当期的对手了
		AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(6725), OnReturnLimitArena);
	}

	private void OnReturnLimitArena(bool yesOrNo)
	{
		if (yesOrNo) {
			UIManager.Instance.ClosePanel(PanelType.MulitipleBattlePanel, false);
		}
	}

	private void OnOpenMainPanel()
	{
		// With no MainSceneUIManager instance, the home button does nothing.
		if (MainSceneUIManager.Instance != null) {
			MainSceneUIManager.Instance.ClosePanel(PanelType.LimitArenaPanel);
		}
	}
}
