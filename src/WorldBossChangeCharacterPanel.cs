/*
 * Handles swapping the fighting character in a world boss battle. When the player's character dies
 * after the level has started and the battle is not confirmed, the panel opens if another
 * fightable character remains; otherwise it requests fight data. A successful reply opens the
 * settlement panel, and a failed one shows an alert whose button leaves to the main scene. The
 * change button toggles the character select panel. A selection made while this panel is open asks
 * for confirmation and then either switches the fighting character or unselects it. A player spawn
 * or the level finishing closes both panels, and the buff indicators stay hidden from open until
 * the next spawn.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
/// <summary>
/// 世界服-选择角色（前置）
/// </summary>
public class WorldBossChangeCharacterPanel : MonoBehaviour
{
    public UIButton btnExit;
    public UIButton btnChange;
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Id from the last selection that passed the checks in OnSelectCharacter, read later by
    /// OnConfirm.
    /// </summary>
    int _characterId;
    public Transform soulPress;
    public Transform goldPress;

    /// <summary>
    /// Opened by OnGetFightData once the fight data request succeeds.
    /// </summary>
    public OpenClosePanel settlement;

    void Awake()
    {
        if (btnExit == null || btnChange == null || soulPress == null || goldPress == null)
        {
            if (Global.DEBUG)
                Debug.LogError("worldbosschangecharacterpanel bind err! something is null");
        }
        EventDelegate.Add(btnExit.onClick, OnExitClick);
        EventDelegate.Add(btnChange.onClick, OnChangeClick);
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnStartOpen;
        _openClosePanel.OnCloseStartEvent += OnStartClose;
        GameManager gameMgr = GameManager.Instance;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;
        WorldBossMgr wdMgr = gameMgr.WorlBossMgr;
        wdMgr.GetFightDataChangedEvent += OnGetFightData;

        LevelManager lvlMgr = LevelManager.Instance;
        lvlMgr.PlayerSpawnEvent += this.OnPlayerSpawn;
        lvlMgr.LevelFinishingEvent += OnLevelFinishing;
        lvlMgr.PlayerDyingEvent += OnPlayerDying;
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
        }
        LevelManager lvlMgr = LevelManager.Instance;
        if (lvlMgr != null)
        {
            lvlMgr.LevelFinishingEvent -= OnLevelFinishing;
            lvlMgr.PlayerSpawnEvent -= this.OnPlayerSpawn;
            lvlMgr.PlayerDyingEvent -= OnPlayerDying;
        }
        if (GameManager.Instance.WorlBossMgr != null)
        {
            GameManager.Instance.WorlBossMgr.GetFightDataChangedEvent -= OnGetFightData;
        }
    }

    void OnStartOpen(object param)
    {
        HideBuffPress();
    }

    void OnStartClose()
    {
    }

    /// <summary>
    /// Closes the character select panel together with this one, so it does not stay on screen once
    /// the swap or level is over.
    /// </summary>
    void ClosePanel()
    {
        _openClosePanel.Close(false);
        UIManager.Instance.ClosePanel(PanelType.CharacterSelectPanel, false);
    }

    void OnLevelFinishing(bool isSuccess)
    {
        ClosePanel();
    }

    /// <summary>
    /// A spawn means the new character has entered the fight, so the panels close and the buff
    /// indicators return.
    /// </summary>
    void OnPlayerSpawn(ActorBasicState actor)
    {
        this.ClosePanel();
        ShowBuffPress();
    }

    void OnPlayerDying(ActorBasicState arg1)
    {
        WorldBossMgr wdMgr = GameManager.Instance.WorlBossMgr;
        // Deaths before the level starts or after the battle is confirmed are ignored.
        if (!LevelManager.Instance.IsStart || wdMgr.IsBattleConfirmed)
        {
            return;
        }

        BattleMgr battleMgr = GameManager.Instance.Battle;
        // If any character can still fight, the swap panel opens; otherwise the fight data request
        // leads on to OnGetFightData.
        if (battleMgr.HasFightableCharacter())
        {
            _openClosePanel.Open(false);
        }
        else
        {
            wdMgr.GetFightDataInfo();
        }
    }

    /// <summary>
    /// Reply to the GetFightDataInfo request sent from OnPlayerDying.
    /// </summary>
    void OnGetFightData(bool isOk)
    {
        if (!isOk)
        {
            OnNoCharatorPop();
            return;
        }
        settlement.OpenPanel();
    }

    void OnNoCharatorPop()
    {
        // Exit is the confirm callback, so the button on this alert returns to the main scene.
        AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(101217), Exit, LanUtil.GetLanStr(101221));
    }   

    void OnSelectCharacter(int id, SelectState state)
    {
        // Only Select events are handled, and only while this panel is open; other states and
        // closed-panel selections are ignored.
        if (!_openClosePanel.IsOpened || state != SelectState.Select)
        {
            return;
        }

        BattleMgr battleMgr = GameManager.Instance.Battle;
        // Outside a battle, or for a character that cannot fight, the selection is dropped and
        // _characterId keeps its previous value.
        if (!battleMgr.IsInBattle || !battleMgr.IsCharacterFightable(id))
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Not in battle or character {0} is not fightable!", id));
            return;
        }

        _characterId = id;

        //弹阿尔杰特确认
        CharacterConfig charStatic = ConfigManager.Instance.Character.GetConfigById(_characterId);
        string message = string.Format(LanUtil.GetLanStr(101219), LanUtil.GetLanStr(charStatic.Name));
        // The player's answer arrives in OnConfirm, which uses the id stored just above.
        AlertMgr.Instance.OpenYesOrNoPanel(message, OnConfirm);
    }

    void OnConfirm(bool yes)
    {
        GameManager g = GameManager.Instance;
        if (yes)
        {
            // The manager records the new fighter before the battle switches to it.
            g.WorlBossMgr.CurFightCharacterId = this._characterId;
            g.Battle.ChangeFightCharacter(this._characterId);
        }
        else
        {
            // Declining removes the selection, so the character does not stay marked as chosen.
            g.SelectCharacterMgr.UnselectCharacter(this._characterId);
        }
    }

    void OnChangeClick()
    {
        var uiMgr = UIManager.Instance;
        // A second press while the select panel is open closes it instead of opening it again.
        if (uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            uiMgr.ClosePanel(PanelType.CharacterSelectPanel);
            return;
        }
        HideBuffPress();

        // 补充设定代码 enum类型参数和bool类型参数
        var selectType = SelectCharacterShowType.ShowUnlockUsedHideLimit;
        GameManager gameMgr = GameManager.Instance;
        SelectCharacterMgr selCharMgr = gameMgr.SelectCharacterMgr;
        WorldBossMgr wdMgr = gameMgr.WorlBossMgr;
        // The select manager is set up before OpenPanel, so the panel opens with this world boss
        // configuration and extra character info.
        selCharMgr.Init(selectType, 0, wdMgr.CharacterExtraInfo, true, true, 3);

        uiMgr.OpenPanel(PanelType.CharacterSelectPanel);
    }

    void OnExitClick()
    {
        Exit(true);
    }

    private void Exit(bool isYes)
    {
        // The alert and button callbacks share this method; only a true answer leaves the scene.
        if (!isYes)
            return;

        SceneSingleton<WorldBossHudManager>.Instance.GoToMainScene();
    }
    void ShowBuffPress()
    {
        this.soulPress.gameObject.SetActive(true);
        this.goldPress.gameObject.SetActive(true);
    }

    void HideBuffPress()
    {
        this.soulPress.gameObject.SetActive(false);
        this.goldPress.gameObject.SetActive(false);
    }
}
