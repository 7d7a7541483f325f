/*
 * Controls the pre-battle character selection screen, which switches between a character list
 * panel and an assist character panel through two toggles. Each time it opens, it decides what to
 * show from the level type, the battle system type, the manager's show type and whether the
 * system's global config allows a support character; Destiny battles show only the assist side.
 * The confirm button first runs a system-specific check, which applies only to Soul Trial, then
 * commits the character selection, commits the assist choice when supported and closes the screen.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SelectCharacterPanel : MonoBehaviour {

    public UIToggle assistCharacterToggle;
    public OpenClosePanel assistCharacterPanel;
    public UIToggle selectCharacterToggle;
    public OpenClosePanel selectCharacterListPanel;
    public OpenClosePanel selectCharacterPortraitPanel;
    public AssistFightCharacter curFightAssitCharacter;
    public UIButton confirmBtn;

    OpenClosePanel _openClosePanel;

    void Awake() {
        // Returns before subscribing when a required binding is missing, leaving the screen
        // without open or button handling.
        if (assistCharacterToggle == null || assistCharacterPanel == null || 
            selectCharacterToggle == null || selectCharacterListPanel == null ||
            curFightAssitCharacter == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectCharacterPanel bind error");
            }
            return;
        }

        // Assist-related parts start hidden until an open decides whether they apply.
        HideNoFightShow();

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStartPanel;
      
        EventDelegate.Add(selectCharacterToggle.onChange, OpenSelectCharacterListPanel);
        EventDelegate.Add(assistCharacterToggle.onChange, OpenAssistCharacterPanel);
        EventDelegate.Add(confirmBtn.onClick, OnConfirmFight);
    }

    void Start() {
        // Turning the select toggle on at start makes the character list the initially shown side.
        selectCharacterToggle.value = true;
    }

    /// <summary>
    /// Hides everything that only matters for main-level battles: the assist toggle, the assist
    /// panel, the portrait panel and the current assist character display.
    /// </summary>
    void HideNoFightShow() {
        assistCharacterToggle.gameObject.SetActive(false);

        assistCharacterPanel.Close(false);
        selectCharacterPortraitPanel.Close(false);
        curFightAssitCharacter.gameObject.SetActive(false);
    }


    void OnOpenStartPanel(object param) {
       // Outside the main level only the character list is offered.
       if (!Singleton<LevelManager>.Instance.IsMainLevel) {
            HideNoFightShow();

            selectCharacterToggle.value = true;
            selectCharacterToggle.Set(true);
            
            selectCharacterListPanel.Open(false, null);
           
        }
        else {
            selectCharacterToggle.gameObject.SetActive(true);
            selectCharacterToggle.value = true;
            selectCharacterToggle.Set(true);
            selectCharacterListPanel.Open(false, null);
            

            assistCharacterToggle.value = false;
            assistCharacterToggle.Set(false);
            

            BattleSystemType type = Singleton<GameManager>.Instance.BattlePrepareMgr.SystemType;
            SelectCharacterShowType showType = Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType;
            // The portrait is hidden only for the ShowUnlockUsedLimit show type and opened for
            // every other type.
            if (showType == SelectCharacterShowType.ShowUnlockUsedLimit) {
                selectCharacterPortraitPanel.Close(false);
            }
            else {
                selectCharacterPortraitPanel.Open(false);
            }

            assistCharacterPanel.Close(false);

            SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(type);
            // A missing config or a SupportCharacter of 0 means no assist character for this
            // battle system, so both the assist display and its toggle are hidden.
            if (config == null || config.SupportCharacter == 0) {
                curFightAssitCharacter.gameObject.SetActive(false);
                assistCharacterToggle.gameObject.SetActive(false);
            }
            else {
                curFightAssitCharacter.gameObject.SetActive(true);
                curFightAssitCharacter.UpdateAssistInfo();
                assistCharacterToggle.gameObject.SetActive(true);
            }

            // hide select character
            if (type == BattleSystemType.Destiny) {
                selectCharacterToggle.gameObject.SetActive(false);
                selectCharacterListPanel.Close(false);

                if (config == null || config.SupportCharacter == 0) {
                    curFightAssitCharacter.gameObject.SetActive(false);
                    assistCharacterToggle.gameObject.SetActive(false);
                }
                else {
                    assistCharacterToggle.value = true;
                    assistCharacterToggle.Set(true);
                    assistCharacterPanel.Open(false);

                    curFightAssitCharacter.gameObject.SetActive(true);
                    curFightAssitCharacter.UpdateAssistInfo();
                    assistCharacterToggle.gameObject.SetActive(true);
                }
            }
        }
        
    }

    /// <summary>
    /// Each toggle handler closes one panel before opening the other, so only one of the two is
    /// open. Turning this toggle off opens the assist side.
    /// </summary>
    void OpenSelectCharacterListPanel() {
        if (UIToggle.current.value) {
            assistCharacterPanel.Close(false);
            selectCharacterListPanel.Open(false);
        }
        else {
            selectCharacterListPanel.Close(false);
            assistCharacterPanel.Open(false);
        }
    }

    /// <summary>
    /// Mirror of OpenSelectCharacterListPanel: turning the assist toggle on shows the assist panel,
    /// and turning it off brings back the list.
    /// </summary>
    void OpenAssistCharacterPanel() {
        if (UIToggle.current.value) {
            selectCharacterListPanel.Close(false);
            assistCharacterPanel.Open(false);
        }
        else {
            assistCharacterPanel.Close(false);
            selectCharacterListPanel.Open(false);
        }
    }

    /// <summary>
    /// A failed check leaves the selection uncommitted and the screen open.
    /// </summary>
    void OnConfirmFight() {
        if (!PreCheckBattleSystem()) {
            return;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        gm.SelectCharacterMgr.ConfirmSelection();

        ConfirmAssistFightCharacter();
        _openClosePanel.Close(false);   //close myself
    }

    /// <summary>
    /// Only Soul Trial has a check; every other battle system passes.
    /// </summary>
    bool PreCheckBattleSystem() {
        BattleSystemType type = Singleton<GameManager>.Instance.BattlePrepareMgr.SystemType;
        if (type == BattleSystemType.SoulTrial) {
            return CheckSoulTrial();
        }
        
        return true;
    }

    /// <summary>
    /// Commits the assist choice only when the battle system's config supports a support character,
    /// using the same rule as the open logic.
    /// </summary>
    void ConfirmAssistFightCharacter() {
        BattleSystemType type = Singleton<GameManager>.Instance.BattlePrepareMgr.SystemType;

        SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(type);
        if (config == null || config.SupportCharacter == 0) {
            return;
        }

        Singleton<GameManager>.Instance.AssistCharacterMgr.ConfirmAssistFightCharacter();
    }

    /// <summary>
    /// Checks the single selected character against Soul Trial rules and shows a tip with the
    /// localized reason for each known failure type before blocking the fight.
    /// </summary>
    bool CheckSoulTrial() {
        GameManager gm = Singleton<GameManager>.Instance;

        int charId = gm.SelectCharacterMgr.Selected;
        SoulTrialFailType reason = gm.SoulTrialMgr.CheckFightCharacerId(charId);
        if (reason != SoulTrialFailType.None) {
            string error = string.Empty;
            if (reason == SoulTrialFailType.Invalid) {
                error = LanUtil.GetLanStr(4206);
            }
            else if (reason == SoulTrialFailType.InSoulTrial) {
                error = LanUtil.GetLanStr(2907);
            }
            else if (reason == SoulTrialFailType.HpNotEnough) {
                error = LanUtil.GetLanStr(2904);
            }

            Singleton<AlertMgr>.Instance.OpenSimpleTips(error);
            return false;
        }

        return true;
    }
}
