/*
 * Drives the character attribute screen for one character at a time. When its own OpenClosePanel
 * starts opening with a character id, it stores the id, refreshes the avatar panel, resets the
 * four tab toggles to the preview tab and opens the property sub-panel if the character is
 * unlocked. Toggle change callbacks then open or close the matching sub-panel. GameManager events
 * keep the view current: an unlock of the shown character reruns the full refresh, and a system
 * unlock change re-evaluates the equip or soul ability toggle. _charId and _curCharacter are
 * assigned in RefreshUI and read by the toggle handlers afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

///<summary>
///角色属性面板
///</summary>
public class CharacterAttributeMainPanel : MonoBehaviour
{
    /// <summary>
    /// The OpenClosePanel on this same GameObject; its open-start event supplies the character id,
    /// and its IsOpened state gates the refresh and every event or toggle handler below.
    /// </summary>
    OpenClosePanel _selfOpenClose;
    public CharacterAvataPanel avataPanel;               //角色头像面板             
    public UIToggle characterpreviewToggle;      //角色预览按钮
    public UIToggle upgradeToggle;               //进阶按键
    public UIToggle soulAbilityToggle;           //符文按键
    public UIToggle equipStrengthToggle;         //强化按键
    public OpenClosePanel characterProperty;     //角色属性面板
    public OpenClosePanel characterUpgrade;      //角色成长进阶面板
    public OpenClosePanel equipStrengthen;       //装备强化面板
    public OpenClosePanel soulWheel;             //角色符文面板
    /// <summary>
    /// Every CharacterInfotip on each of these objects is collected in Awake, so RefreshUI can
    /// point them all at the current character id.
    /// </summary>
    public List<GameObject> functionTypeGos;

    /// <summary>
    /// Id of the character on screen, taken from the open argument; it is used to look up the
    /// character and is passed to every sub-panel that opens.
    /// </summary>
    int _charId;

    /// <summary>
    /// Cached in RefreshUI; the toggle handlers test its IsUnlocked so that no tab switches for a
    /// locked character.
    /// </summary>
    Character _curCharacter;

    List<CharacterInfotip> attributeIntoTips = new List<CharacterInfotip>();

    #region UnityEvent

    void Awake()
    {
        // A missing reference only logs a warning, and only when Global.DEBUG is set; Awake
        // carries on and binds events regardless.
        if(avataPanel == null ||
            upgradeToggle == null ||
            soulAbilityToggle == null ||
            equipStrengthToggle == null ||
            characterProperty == null ||
            characterUpgrade == null ||
            equipStrengthen == null ||
            soulWheel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterAttributeMainPanel bind error");
        }
        // Must be fetched before BindEvent, which subscribes to this panel's open-start event.
        _selfOpenClose = GetComponent<OpenClosePanel>();
        BindEvent();
        // An object carrying several tips contributes all of them, in component order.
        attributeIntoTips.Clear();
        for (int i = 0, len = functionTypeGos.Count; i < len; ++i)
        {
            attributeIntoTips.AddRange(functionTypeGos[i].GetComponents<CharacterInfotip>());
        }
    }

    void OnDestroy()
    {
        UnBindEvent();
    }
    #endregion

    void OnPanelStartOpen(object arg1)
    {
        // The open argument must be a boxed int; any other type throws InvalidCastException on the
        // unbox.
        _charId = (int)arg1;
        RefreshUI();
    }

    void RefreshUI()
    {
        // While the panel is closed nothing is refreshed, and _curCharacter keeps the previous
        // character.
        if (_selfOpenClose.IsOpened == false) return;     //界面打开

        avataPanel.RefreshUI(_charId);    //刷新角色头像面板

        GameManager mgr = Singleton<GameManager>.Instance;
        MainPlayer player = mgr.MainPlayer;

        _curCharacter = player.GetCharacterById(_charId);     //找到对应的角色

        // 更新进阶按钮状态
        UpdateUpgradeToggle();

        // A locked character gets no property sub-panel here; CharacterAvataPanel.RefreshUI opens
        // its lock info panel instead.
        if (_curCharacter.IsUnlocked)   //若角色已经解锁
        {
            characterProperty.Open(false, _charId, null);   //游戏显示角色属性
        }

        // Re-targets every collected tip so that they report on the newly shown character.
        for (int i = 0, len = attributeIntoTips.Count; i < len; ++i)
        {
            attributeIntoTips[i].CharacterId = _charId;
        }
    }

    /// <summary>
    /// Only an Unlock change for the shown character while open triggers a refresh, which
    /// re-enables the toggles and opens the property sub-panel; every other change type is ignored.
    /// </summary>
    void OnCharacterInfoChanged(Character character, CharacterChangedType state)
    {
        if (_selfOpenClose.IsOpened == false) return;
        if (character.Info.CharId != _charId) return;
        if (state == CharacterChangedType.Unlock)
        {
            RefreshUI();
        }

    }

    #region bind evevnt function

    /// <summary>
    /// The GameManager singleton and its SystemUnLockMgr and MainPlayer must already exist when
    /// Awake runs, since they are dereferenced here.
    /// </summary>
    void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        Singleton<GameManager>.Instance.SystemUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;   //系统解锁
        Singleton<GameManager>.Instance.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;   //当角色信息改变

        EventDelegate.Add(characterpreviewToggle.onChange, ShowCharacterProperty); //刷新角色属性
        EventDelegate.Add(upgradeToggle.onChange, ShowCharacterStageUp);//查看角色进阶界面
        EventDelegate.Add(soulAbilityToggle.onChange, ShowSoulAbility);//查看符文界面
        EventDelegate.Add(equipStrengthToggle.onChange, ShowEquipStrengthen);//查看装备强化界面
    }

    /// <summary>
    /// The null checks cover the panel or the GameManager singleton already being gone when this
    /// object is destroyed.
    /// </summary>
    void UnBindEvent()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        }

        if (Singleton<GameManager>.Instance != null)
        {
            Singleton<GameManager>.Instance.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
            Singleton<GameManager>.Instance.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
        }
    }

    //刷新角色属性
    void ShowCharacterProperty()
    {
        if (_selfOpenClose.IsOpened == false) return;
        if (_curCharacter.IsUnlocked == false) return;//角色未解锁则返回
        // UIToggle.current is the toggle whose onChange is being dispatched; a true value opens
        // the sub-panel with the character id, and false closes it.
        if (UIToggle.current.value)
        {
            characterProperty.Open(false, _charId, null);
        }
        else
        {
            characterProperty.Close(false);
        }
    }

    //查看进阶按键
    void ShowCharacterStageUp()
    {
        if (_selfOpenClose.IsOpened == false) return;
        if (_curCharacter.IsUnlocked == false) return;
        // Same open/close rule as the preview tab, applied to the upgrade sub-panel.
        if (UIToggle.current.value)
        {
            characterUpgrade.Open(false, _charId, null);
        }
        else
        {
            characterUpgrade.Close(false);
        }
    }

    //装备强化界面
    void ShowEquipStrengthen()
    {
        if (_selfOpenClose.IsOpened == false) return;
        if (_curCharacter.IsUnlocked == false) return;
        if (UIToggle.current.value)
        {
            equipStrengthen.Open(false, _charId, null);
        }
        else
        {
            equipStrengthen.Close(false);
        }
    }

    //符文界面
    void ShowSoulAbility()
    {
        if (_selfOpenClose.IsOpened == false) return;
        if (_curCharacter.IsUnlocked == false) return;
        if (UIToggle.current.value)
        {
            soulWheel.Open(false, _charId, null);
        }
        else
        {
            soulWheel.Close(false);
        }
    }

    #endregion

    /// <summary>
    /// Only Equip and SoulAbility changes touch a toggle, but any system change while the panel is
    /// open also refreshes the avatar panel.
    /// </summary>
    void OnSystemUnlockStateChanged(SystemType systemType, bool isUnlcok, int offset)
    {
        if (_selfOpenClose.IsOpened == false) return;
        switch (systemType)
        {
            case SystemType.Equip:
                {
                    UpdateEquipStrengthToggle();
                }
                break;
            case SystemType.SoulAbility:
                {
                    UpdateSoulAbilityToggle();
                }
                break;
        }
        avataPanel.RefreshUI(_charId);
    }

    void UpdateEquipStrengthToggle()
    {
        // The toggle's enabled flag follows the strengthen system's open state read from the
        // Equipment manager.
        bool isUnlock = Singleton<GameManager>.Instance.Equipment.IsStrengthenOpen;
        equipStrengthToggle.enabled = isUnlock;
    }

    void UpdateSoulAbilityToggle()
    {
        bool isUnlock = Singleton<GameManager>.Instance.SoulAbilityMgr.IsSoulAbilityOpen;
        soulAbilityToggle.enabled = isUnlock;

    }

    /// <summary>
    /// Resets all four tabs. Upgrade needs an unlocked character, while soul ability and equip
    /// strengthen also need their system open. Example: for an unlocked character with soul ability
    /// closed and strengthen open, upgrade and equip are enabled and soul ability is disabled.
    /// </summary>
    void UpdateUpgradeToggle()
    {
        upgradeToggle.enabled = _curCharacter.IsUnlocked;
        soulAbilityToggle.enabled = _curCharacter.IsUnlocked && Singleton<GameManager>.Instance.SoulAbilityMgr.IsSoulAbilityOpen;
        equipStrengthToggle.enabled = _curCharacter.IsUnlocked && Singleton<GameManager>.Instance.Equipment.IsStrengthenOpen;
        // Both value and Set are applied to each toggle, so every time a character is shown the
        // preview tab ends selected and the other three deselected.
        characterpreviewToggle.value = true;
        characterpreviewToggle.Set(true);
        upgradeToggle.value = false;
        upgradeToggle.Set(false);
        soulAbilityToggle.value = false;
        soulAbilityToggle.Set(false);
        equipStrengthToggle.value = false;
        equipStrengthToggle.Set(false);
    }
}
