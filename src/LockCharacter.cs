/*
 * Keeps the skill description slots of a locked-character view in step with the character they
 * describe. The id comes from the open argument, or from a Select change in Normal show type while
 * the panel is open. The selection path refreshes the slots only for a locked character.
 * UpdateSkillInfo fills one slot per config description and hides the rest.
 */
using UnityEngine;

/// <summary>
/// Class for character info panel
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LockCharacter : MonoBehaviour
{
    public System.Collections.Generic.List<SkillSimpleInfo> skillInfoList; //技能描述

    OpenClosePanel openClosePanel;
    int curCharId;  //当前角色ID 

    void Awake()
    {
        openClosePanel = GetComponent<OpenClosePanel>();
        
        //打开时更新技能信息
        openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        // The GameManager singleton and its SelectCharacterMgr must already exist when Awake runs.
        GameManager mgr = Singleton<GameManager>.Instance;
        //点击选择角色后
        mgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;
    }

    void OnDestroy()
    {
        if (openClosePanel != null)
        {
            openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager mgr = Singleton<GameManager>.Instance;
        if(mgr != null)
        {
            mgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
        }
    }

    //打开时更新技能信息
    void OnPanelStartOpen(object param)
    {
        // A null argument returns early and keeps the previous id.
        if (param == null) return;
        // Convert.ToInt32 accepts a boxed int or any other convertible value, not only an
        // unboxable int.
        curCharId = System.Convert.ToInt32(param);
        UpdateSkillInfo();
    }

    void OnSelectCharacter(int charId, SelectState state)
    {
        if (openClosePanel.IsOpened == false) return;
        // Selection events in any other show type, or in any state other than Select, are ignored.
        if (Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.Normal) return;
        if (state != SelectState.Select) return;

        // The id is stored even for an unlocked character, but the slots only refresh for a locked
        // one.
        curCharId = charId;
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        if (character.IsUnlocked == false)
        {
            UpdateSkillInfo();
        }
    }

    //刷新技能描述
    public void UpdateSkillInfo()
    {
        // cfg is used without a null check, so curCharId must have a config entry.
        CharacterConfig cfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(curCharId);  //得到角色配置表中当前职业角色
        for (int i = 0; i < skillInfoList.Count; ++i)
        {
            if (i < cfg.SkillDescription.Length)    //若是 技能描述数组下标小于数组长度，即在数组里
            {
                skillInfoList[i].gameObject.SetActive(true);
                skillInfoList[i].UpdateSkillInfo( cfg.SkillDescription[i], curCharId ); //刷新该数组中的技能描述
            }
            else
            {
                skillInfoList[i].gameObject.SetActive(false);
            }
        }
    }
}
