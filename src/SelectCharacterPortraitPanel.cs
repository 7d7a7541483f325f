/*
 * Shows the selected character's portrait, name and fight power beside the selection list. The
 * character id is taken from the manager when the panel opens, and from selection events while it
 * is open; it is kept so the fight power can be recomputed when the assist character changes.
 * Fight power adds the assist character's temporary power when the current battle system supports
 * a support character.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SelectCharacterPortraitPanel : MonoBehaviour {

    public PortraitController portrait;
    public UILabel nameLab;
    public UILabel fightLab;

    OpenClosePanel _openClosePanel;
    /// <summary>
    /// Character currently shown; UpdateFightPower reads it when an assist change arrives without
    /// an id.
    /// </summary>
    int _characterId;

    void Awake() {
        if (portrait == null || nameLab == null || fightLab == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectCharacterPortraitPanel bind error");
            }

            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStartPanel;

        GameManager gm = Singleton<GameManager>.Instance;
        // These subscriptions are made only after all bindings are present and are removed again
        // in OnDestroy.
        gm.SelectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        gm.AssistCharacterMgr.OnAssitFightCharacterChangeEvent += OnAssistFightCharacterChange;
    }

    void OnDestroy() {
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null) {
            gm.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
            gm.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnAssistFightCharacterChange;
        }
    }

    void OnOpenStartPanel(object param) {
        int characterId = Singleton<GameManager>.Instance.SelectCharacterMgr.Selected;
        UpdateSelfCharacterInfo(characterId);
    }

    void OnCharacterSelected(int characterId, SelectState state) {
        if (!_openClosePanel.IsOpened) {
            return;
        }

        // Unselect events are ignored, so the portrait keeps showing the last selected character.
        if (state == SelectState.Select) {
            UpdateSelfCharacterInfo(characterId);
        }
    }

    /// <summary>
    /// Looks up the character by id on the main player for its stage, which picks the portrait, and
    /// its config for the localized name.
    /// </summary>
    void UpdateSelfCharacterInfo(int characterId) {
        _characterId = characterId;

        Character c = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(characterId);
        portrait.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, characterId, c.Stage, 0, false);

        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        nameLab.text = LanUtil.GetLanStr(config.Name);

        UpdateFightPower();
    }

    void OnAssistFightCharacterChange(BattleSystemType type) {
        if (!_openClosePanel.IsOpened) {
            return;
        }

        UpdateFightPower();
    }

    /// <summary>
    /// Character fight ability plus, when SupportCharacter is 1, the assist power; the total is
    /// rounded up. Example: 1200.2 + 300.5 = 1500.7 is shown as 1501.
    /// </summary>
    void UpdateFightPower() {
        GameManager gm = Singleton<GameManager>.Instance;
        Character mainCharacter = gm.MainPlayer.GetCharacterById(_characterId);

        BattleSystemType type = gm.BattlePrepareMgr.SystemType;
        SystemGlobalConfig systemConfig = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)type);
        float fightPower = mainCharacter.FightAbility;
        if (systemConfig.SupportCharacter == 1) {
            fightPower += gm.AssistCharacterMgr.GetAssistTempFightCharacterPower();
        }

        fightLab.text = string.Format(LanUtil.GetLanStr(3830), Mathf.CeilToInt(fightPower));
    }
}
