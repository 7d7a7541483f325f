/*
 * Collects a name and flag for a new guild and drives creation through GangJoinMgr in stages. The
 * create button checks soul and the name locally. The name-check result event then asks for
 * confirmation showing the soul cost, and a yes answer calls CreateGang. The create-result event
 * shows a tip and, on success or an existing guild, closes the panel. The flag comes from the
 * shared flag picker, which is subscribed only while this panel is open. The cost label's colour
 * follows the player's soul while open.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(OpenClosePanel))]
public class CreateGangPanel : MonoBehaviour {
    #region Bind components

    public UIButton returnBtn;
    public UIButton createBtn;
    public UIButton changeFlagBtn;
    public UIInput gangName;
    public GangFlagInfo seletedGangFlag;
    public UILabel createCostLabel;

    #endregion

    OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Kept across opens. Start sets it to the first configured flag, and later it holds the last
    /// pick, because opening re-applies it instead of resetting it.
    /// </summary>
    int selectedflagID;

    #region Built-In

    void Awake() {
        if(returnBtn == null || createBtn == null || changeFlagBtn == null || gangName == null || seletedGangFlag == null || createCostLabel == null) {
            if(Global.DEBUG) Debug.LogError("Bind Error: bind objects can not be null.");

            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClosePanel.OnCloseStartEvent += OnPanelCloseStart;

        GangManager gangMgr = GameManager.Instance.GangMgr;
        GangJoinMgr gangJoinMgr = gangMgr.GangJoinMgr;
        gangJoinMgr.OnCreateGangResultEvent += OnCreateGangResult;
        gangJoinMgr.OnCheckGangNameResultEvent += OnCheckGangNameResult;

        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        mainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

        EventDelegate.Add(returnBtn.onClick, OnReturnClick);
        EventDelegate.Add(createBtn.onClick, OnCreateClick);
        EventDelegate.Add(changeFlagBtn.onClick, OnChangeFlagClick);
    }

    void Start() {
        // Indexes entry 0, so the guild flag resource config must have at least one entry.
        selectedflagID = ResourceConfig.GetResourceConfig((int)ResourceConfig.ResourceType.GangFlag).configList[0].id;
        GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
        createCostLabel.text = string.Format(LanUtil.GetLanStr(4680), setting.CreateSoul);
    }

    void OnDestroy() {
        if(_selfOpenClosePanel != null) {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }
        GameManager gameMgr = GameManager.Instance;
        if(gameMgr != null) {
            gameMgr.GangMgr.GangJoinMgr.OnCreateGangResultEvent -= OnCreateGangResult;
            gameMgr.GangMgr.GangJoinMgr.OnCheckGangNameResultEvent -= OnCheckGangNameResult;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    #endregion

    #region Open & Close Event

    void OnPanelStartOpen(object param) {
        // The name is cleared on every open, while the flag choice carries over.
        gangName.value = string.Empty;
        OnGangFlagChanged(selectedflagID);
        UpdateCreateCost();
        ChangeGangFlagPanel changeFlagPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ChangeFlagPanel).GetComponent<ChangeGangFlagPanel>();
        changeFlagPanel.GangFlagChangedEvent += OnGangFlagChanged;
    }

    void OnPanelCloseStart() {
        ChangeGangFlagPanel changeFlagPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ChangeFlagPanel).GetComponent<ChangeGangFlagPanel>();
        changeFlagPanel.GangFlagChangedEvent -= OnGangFlagChanged;
    }

    #endregion

    #region Button click event

    void OnGangFlagChanged(int flagId) {
        selectedflagID = flagId;
        seletedGangFlag.Init(selectedflagID);
    }

    void OnReturnClick()
    {
        _selfOpenClosePanel.ClosePanel();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangJoinPanel, false);
    }

    void OnCreateClick() {
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;

        GangJoinMgr gangJoinMgr = gangMgr.GangJoinMgr;

        // Only SoulNotEnough stops here; every other CreateGangResult goes on to the name check.
        if(gangJoinMgr.CanCreateGang() == GangJoinMgr.CreateGangResult.SoulNotEnough) {
			alertMgr.NoticeRechargeSoul();
			return;
		}

        // Neither handled branch leads to creation. CreateGang is reached only through
        // OnCheckGangNameResult and the confirmation dialog.
        GangJoinMgr.CheckGangNameResult result = gangJoinMgr.CheckGangName(gangName.value);
		if (result == GangJoinMgr.CheckGangNameResult.HasTabooWords) {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4607));
			gangName.value = string.Empty;
		} else if(result == GangJoinMgr.CheckGangNameResult.GangNameTooShort) {
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4625));
		}
    }

    #endregion

    #region Events Handling

    void OnPlayerAttributeChanged(PlayerAttributeType type, int amount) {
        // Soul changes are ignored while the panel is closed, because opening calls
        // UpdateCreateCost anyway.
        if(!_selfOpenClosePanel.IsOpened) {
            return;
        }
        if(type != PlayerAttributeType.Soul) {
            return;
        }
        UpdateCreateCost();
    }

    #endregion

    #region Help Method

    int GetRandomGangNoticeId()
    {
        int[] idList = Singleton<ConfigManager>.Instance.GangSetting.RuleList;

        // The integer Range excludes its upper bound, so the index is always within a non-empty
        // RuleList.
        int index = UnityEngine.Random.Range(0, idList.Length);
        return idList[index];
    }

    void OnChangeFlagClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.ChangeFlagPanel, false);
    }

    void OnCreateGangResult(GangOperationResult result)
    {
        // Success and AlreadyHasGang close the panel. InvalidGangName clears the name but keeps
        // the panel open. Other results do nothing here.
        switch(result) {
        case GangOperationResult.Success:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
            _selfOpenClosePanel.ClosePanel();
            break;
		case GangOperationResult.AlreadyHasGang:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4606));
			_selfOpenClosePanel.ClosePanel();
			break;
        case GangOperationResult.InvalidGangName:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4607));
			gangName.value = string.Empty;
            break;
        case GangOperationResult.SoulNotEnough:
            	Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            break;
        }
	}

	void OnCheckGangNameResult (GangOperationResult result)
	{
		// The rename's name check answers here too; only the open panel goes on to create a guild.
		if(!_selfOpenClosePanel.IsOpened) return;
		switch(result) {
		case GangOperationResult.Success:
			GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
            // The confirmation text carries the configured soul cost, and the answer goes to
            // OnConfirmCreateGang.
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(4697), setting.CreateSoul), OnConfirmCreateGang);
			break;
		case GangOperationResult.InvalidGangName:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4607));
			gangName.value = string.Empty;
			break;
		}
	}

	/// <summary>
	/// The flag id and the name are read when the answer arrives, not when the name check started.
	/// </summary>
	void OnConfirmCreateGang(bool yesOrNo) {
		if(yesOrNo) {
            GangJoinMgr gangJoinMgr = GameManager.Instance.GangMgr.GangJoinMgr;
            gangJoinMgr.CreateGang(selectedflagID, gangName.value);
		}
	}

    void UpdateCreateCost() {
        GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
        int targetSoul = setting.CreateSoul;
        int curSoul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        // Only the colour changes; the label text is set once in Start. For example, a cost of 100
        // with 80 soul uses the not-enough colour, and 100 with 100 uses the enough colour.
        if(targetSoul > curSoul) {
            createCostLabel.color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.NOT_ENOUGH_COLOR);
        } else {
            createCostLabel.color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.ENOUGH_COLOR);
        }
    }

    #endregion

}
