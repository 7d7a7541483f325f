/*
 * Shows the gang-battle sign-up screen: the player's gang flag and name, how many have signed up,
 * whether the player has applied, the chosen character heads and the chosen soul resonance icons.
 * Opening the panel refreshes every part through OnOpenStart, and GangBattleMgr events refresh
 * single parts only while the panel is open. Character and soul resonance choices go through their
 * own selection managers, whose events are subscribed just before the selection panel opens and
 * removed when the choice is confirmed. Before the player has applied, confirmed choices are only
 * stored in GangBattleMgr; after applying, a changed choice is stored and sent with
 * RequestUpdateApplyInfo.
 */
using UnityEngine;
using System.Collections.Generic;

// 帮派战报名信息面板
[RequireComponent(typeof(OpenClosePanel))]
public class GangBattleApplyPanel : MonoBehaviour 
{
    public UILabel labelApplyNum;
    public UILabel labelGangName;
    public UILabel labelApplyState;
    public UIButton btnCheckApply;
    public UIButton btnApply;
    public GangFlagInfo flag;
    public CharacterHeadIcon[] characterList;
    public UIEventTrigger soulResonance;
    public List<SoulResonanceIco> selfSoulResonanceIcoList;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        // A missing binding is only logged, and only when Global.DEBUG is set; setup carries on
        // either way.
        if (labelApplyNum == null || labelGangName == null || btnCheckApply == null ||
            btnApply == null || soulResonance == null || labelApplyState == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangBattleApplyPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Runs on every open, so the panel always shows current manager state when it appears.
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        EventDelegate.Add(btnApply.onClick, OnApply);
        EventDelegate.Add(btnCheckApply.onClick, OnCheckApply);
        EventDelegate.Add(soulResonance.onClick, OpenSoulResonanceSelelctPanel);

        GameManager gameManager = Singleton<GameManager>.Instance;
        // These subscriptions last for the object's lifetime and are paired with the removals in
        // OnDestroy; each handler returns early while the panel is closed.
        gameManager.GangBattleMgr.ApplyedInfosChangedEvent += OnApplyedInfosChanged;
        gameManager.GangBattleMgr.ApplyFinishedEvent += OnApplyFinished;
        gameManager.GangBattleMgr.ApplyedNumChangedEvent += OnApplyedNumChanged;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        // The null check skips unsubscription when no GameManager instance exists.
        if (gameManager != null)
        {
            gameManager.GangBattleMgr.ApplyedInfosChangedEvent -= OnApplyedInfosChanged;
            gameManager.GangBattleMgr.ApplyFinishedEvent -= OnApplyFinished;
            gameManager.GangBattleMgr.ApplyedNumChangedEvent -= OnApplyedNumChanged;
        }
    }

    /// <summary>
    /// Heads come from the stored ApplyCharacterList, not from any unconfirmed selection.
    /// </summary>
    void OnOpenStart(object param)
    {
        InitCharacterHead();
        UpdateSoulResonance();
        UpdateApplyState();
        UpdateGangInfo();
        UpdateApplyedNum();
    }

    void OnApplyedNumChanged()
    {
        // Ignoring the event while closed is harmless, because OnOpenStart calls UpdateApplyedNum
        // on the next open.
        if (!_openClosePanel.IsOpened)
            return;

        UpdateApplyedNum();
    }

    void InitCharacterHead()            
    {
        // Also the restore path: RestoreSelectCharacter calls this to replace a previewed but
        // rejected selection with the stored list.
        List<int> list = Singleton<GameManager>.Instance.GangBattleMgr.ApplyCharacterList;
        UpdateCharacterHead(list);
    }

    void UpdateGangInfo()
    {
        GangManager gangManager = Singleton<GameManager>.Instance.GangMgr;
        GangInfo gangInfo = gangManager.GangDetail.Info;
        flag.Init(gangInfo.Flag);
        // Localized string 4856 is formatted with the gang name as {0} and the gang level as {1}.
        labelGangName.text = string.Format(LanUtil.GetLanStr(4856), gangInfo.Name, gangInfo.GangLevel);
    }

    void OnApplyFinished()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateApplyState();
        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        // The confirmation prompt appears only when the finished request left the player applied;
        // otherwise only the state label and button change.
        if (gangBattleMgr.IsApplyed)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(4875));
        }
    }

    void UpdateApplyState()
    {
        bool applyed = Singleton<GameManager>.Instance.GangBattleMgr.IsApplyed;
        // Once applied, the apply button stays disabled; later changes go through
        // RequestUpdateApplyInfo instead.
        btnApply.isEnabled = !applyed;
        labelApplyState.text = applyed ? LanUtil.GetLanStr(4876) : LanUtil.GetLanStr(4877);
    }

    void OnApply()
    {
        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        // Only CharacterNotEnough gives feedback here; any other result shows nothing from this
        // panel.
        var result = gangBattleMgr.RequestApply();
        if (result == GangBattleMgr.ApplyResult.CharacterNotEnough)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4878));
        }
    }

    void OnApplyedInfosChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        // Passes true as the last argument; GangBattleApplyedInfoPanel casts its open parameter to
        // bool to choose the own-gang list.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleApplyedInfoPanel, false, true);
    }

    void UpdateApplyedNum()
    {
        int num = Singleton<GameManager>.Instance.GangBattleMgr.ApplyedNum;
        labelApplyNum.text = string.Format(LanUtil.GetLanStr(4879), num);
    }

    void OnCheckApply()
    {
        // The list panel is not opened here; it opens when the resulting ApplyedInfosChangedEvent
        // arrives while this panel is open.
        Singleton<GameManager>.Instance.GangBattleMgr.RequestApplyedInfos();
    }

    public void OnOpenCharacterSelectPanel()
    {
        var uiMgr = Singleton<UIManager>.Instance;

        // Acts as a toggle: a second press closes an open selection panel instead of opening
        // another.
        if (uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            uiMgr.ClosePanel(PanelType.CharacterSelectPanel, false);
            return;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        // The selection is the guild battle's, not a leftover battle preparation's.
        gameManager.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.GangBattle, 0, 0, null);
        SelectCharacterMgr selectCharacterMgr = gameManager.SelectCharacterMgr;
        // 显示添加下次使用状态
        selectCharacterMgr.Init(SelectCharacterShowType.ShowUnlockUsedLimit, gameManager.GangBattleMgr.ApplyCharacterList, null, true, false, 3);
        // Both handlers are removed together in OnSelectionConfirmed.
        selectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        selectCharacterMgr.SelectionConfirmedEvent += OnSelectionConfirmed;
        uiMgr.OpenPanel(PanelType.CharacterSelectPanel, false, null);
    }

    void OnCharacterSelected(int charId, SelectState state)
    {
        if (!_openClosePanel.IsOpened)
            return;
        
        // A Limit state leaves the heads as they are.
        if (state == SelectState.Limit)
            return;

        SelectCharacterMgr selectCharacterMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        // Previews the unconfirmed SelectedList; nothing is stored in GangBattleMgr until the
        // choice is confirmed.
        UpdateCharacterHead(selectCharacterMgr.SelectedList);
    }

    void OnSelectionConfirmed(int charId)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        SelectCharacterMgr selectMgr = gameManager.SelectCharacterMgr;
        selectMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        selectMgr.SelectionConfirmedEvent -= OnSelectionConfirmed;

        GangBattleMgr gangBattleMgr = gameManager.GangBattleMgr;
        if (gangBattleMgr.IsApplyed)
        {
            // After applying there are three outcomes: an invalid list shows a prompt and, through
            // RestoreSelectCharacter, puts the stored heads back; a valid, changed list is stored
            // and sent; an unchanged list does nothing.
            bool valid = GangBattleMgr.IsValidCharacterList(selectMgr.SelectedList);
            if (!valid)
            {
                Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(4880), RestoreSelectCharacter);
            }
            else if (gangBattleMgr.IsApplyCharacterChanged(selectMgr.SelectedList))
            {
                gangBattleMgr.ApplyCharacterList = selectMgr.SelectedList;
                gangBattleMgr.RequestUpdateApplyInfo();
            }
        }
        else
        {
            // Not yet applied, so the list is only stored and no request is sent.
            gangBattleMgr.ApplyCharacterList = selectMgr.SelectedList;
        }
    }

    void UpdateCharacterHead(List<int> applyCharacterList)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Walks the fixed head slots, not the id list. With four slots and ids [7, 9], slots 0 and
        // 1 show characters 7 and 9, and slots 2 and 3 are cleared with UpdateHead(0, 0, 0). Ids
        // past the last slot are not shown.
        for (int i = 0; i < characterList.Length; i++)
        {
            CharacterHeadIcon head = characterList[i];
            bool valid = i < applyCharacterList.Count;
            if (valid)
            {
                int charId = applyCharacterList[i];
                Character character = gameManager.MainPlayer.GetCharacterById(charId);
                head.UpdateHead(charId, character.Stage, character.GrowthLevel);
            }
            else
            {
                head.UpdateHead(0, 0, 0);
            }
        }
    }

    void OpenSoulResonanceSelelctPanel()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;

		// The selection panel opens only if some resonance is unlocked, and it receives the
		// current SoulResonanceIds.
		if (gameManager.SoulResonanceMgr.HasUnlockedSoulResonance()) {
			gameManager.SelectSoulResonanceMgr.ConfirmSelectEvent += OnConfimSelectSoulResonance;
			Singleton<UIManager>.Instance.OpenPanel (PanelType.SoulResonanceSelectPanel, false, 
				gameManager.GangBattleMgr.SoulResonanceIds);
		}
		else {
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(102051));
		}
    }

    void OnConfimSelectSoulResonance(bool isConfirm)
    {
        SelectSoulResonanceMgr selectMgr = Singleton<GameManager>.Instance.SelectSoulResonanceMgr;
        // Unsubscribing before the isConfirm check means a cancel also detaches the handler.
        selectMgr.ConfirmSelectEvent -= OnConfimSelectSoulResonance;
        if (!isConfirm)
            return;

        GameManager gameManager = Singleton<GameManager>.Instance;
        List<int> selectSrList = gameManager.SelectSoulResonanceMgr.SoulResonanceList;
        GangBattleMgr gangBattleMgr = gameManager.GangBattleMgr;
        // Same split as for characters: after applying, only a changed list is stored and sent;
        // before applying, the list is just stored.
        if (gangBattleMgr.IsApplyed)
        {
            if (gangBattleMgr.IsSoulResonanceChanged(selectSrList))
            {
                gangBattleMgr.SoulResonanceIds = selectSrList;
                gangBattleMgr.RequestUpdateApplyInfo();
            }
        }
        else
        {
            gangBattleMgr.SoulResonanceIds = selectSrList;
        }
        // Refreshes the icons after every confirmed choice, whether or not anything was sent.
        UpdateSoulResonance();
    }

    void RequestUpdateApply()
    {
        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        // Checks CanUpdateApplyInfo only after applying. On CharacterNotEnough it shows prompt
        // 2531, whose callback restores the stored heads.
        if (gangBattleMgr.IsApplyed)
        {
            var result = gangBattleMgr.CanUpdateApplyInfo();
            if (result == GangBattleMgr.UpdateApplyResult.CharacterNotEnough)
            {
                Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(2531), RestoreSelectCharacter);
            }
        }
    }

    void RestoreSelectCharacter(bool yesOrNo)
    {
        // The yes/no answer is ignored; the stored heads are restored either way.
        InitCharacterHead();
    }

    void UpdateSoulResonance()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;

        // 系统是否解锁
        if (gameManager.SoulResonanceMgr.IsSystemOpen)
        {
            // When the system is closed the button is hidden and the icons are not refreshed.
            soulResonance.gameObject.SetActive(true);
            UpdateSelfSoulResonanceList();
        }
        else
        {
            soulResonance.gameObject.SetActive(false);
        }
    }

    void UpdateSelfSoulResonanceList()
    {
        List<int> selfSrList = Singleton<GameManager>.Instance.GangBattleMgr.SoulResonanceIds;
        // Slot-driven like the heads: ids fill the first icons, the rest are reset to empty, and
        // level 0 is passed for every own icon.
        for (int i = 0; i < selfSoulResonanceIcoList.Count; i++)
        {
            if (i < selfSrList.Count)
            {
                int resonanceId = selfSrList[i];
                selfSoulResonanceIcoList[i].UpdateSoulResonance(resonanceId, 0);
            }
            else
            {
                selfSoulResonanceIcoList[i].ResetEmptySkill();
            }
        }
    }
}
