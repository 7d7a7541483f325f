/*
 * Shows the characters currently picked to assist in a battle as a row of head icons, with lock
 * markers on slots that are not yet open. The icons are rebuilt from the manager's temporary fight
 * list on UpdateAssistInfo, and whenever the fight-selection event fires while this object is
 * active. Clicking an icon removes the character at the same position in that list. Opening the
 * selection panel needs at least two own characters.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssistFightCharacter : MonoBehaviour
{
    public List<CharacterHeadIcon> curAssistFightCharacterList;
    public List<UISprite> lockStateList;

    private BattleSystemType _curSystemType;
    private void Awake()
    {
        Singleton<GameManager>.Instance.AssistCharacterMgr.OnAssitFightCharacterChangeEvent += OnAssistFightCharacterChange;
    }

    private void OnDestroy()
    {
        if (Singleton<GameManager>.Instance != null)
        {
            Singleton<GameManager>.Instance.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnAssistFightCharacterChange;
        }
    }

    private void OnAssistFightCharacterChange(BattleSystemType type)
    {
        // Any system type triggers the refresh, but an inactive object skips it.
        if (!gameObject.activeInHierarchy) { return; }
        UpdateFightCharacter();
    }

    private void UpdateLockState()
    {
        if (lockStateList.Count == 0) { return; }
        AssistCharacterMgr assistCharacterMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        var list = assistCharacterMgr.GetAssistCharacterList(AssistCharacterGroup.SelfCharacter);
        var num = lockStateList.Count;
        // Slots below the own-character count minus one stay unlocked: with 3 own characters
        // listNum is 2, so slots 0 and 1 are open and slot 2 onward show the lock.
        var listNum = list.Count - 1;
        for (var i = 0; i < num; i++)
        {
            lockStateList[i].gameObject.SetActive(i >= listNum);
        }
    }

    public void UpdateAssistInfo()
    {
        UpdateLockState();
        UpdateFightCharacter();
    }

    public void UpdateFightCharacter()
    {
        AssistCharacterMgr assistCharacterMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        List<AssistCharacter> list = assistCharacterMgr.GetAssistTempFightCharacterList();

        // A null or empty list leaves every icon in the unknown state.
        if (list == null || list.Count == 0)
        {
            for (int i = 0; i < curAssistFightCharacterList.Count; i++)
            {
                curAssistFightCharacterList[i].SetUnknowState();
            }
            return;
        }
        for (int i = 0; i < curAssistFightCharacterList.Count; i++)
        {
            if (i < list.Count)
            {
                curAssistFightCharacterList[i].UpdateHead(list[i].CharacterId, list[i].GetStage(), list[i].GetGrowthLevel(), true);
            }
            else
            {
                curAssistFightCharacterList[i].SetUnknowState();
            }
        }
    }

    /// <summary>
    /// Button callback. The clicked icon's index in curAssistFightCharacterList selects the same
    /// index in the temporary fight list; an icon not in the list, or an index past the end of the
    /// fight list, does nothing.
    /// </summary>
    public void CancelFight()
    {
        CharacterHeadIcon characterHeadIcon = UIButton.current.gameObject.GetComponent<CharacterHeadIcon>();
        int index = curAssistFightCharacterList.IndexOf(characterHeadIcon);
        if (index != -1)
        {
            AssistCharacterMgr assistCharacterMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
            List<AssistCharacter> list = assistCharacterMgr.GetAssistTempFightCharacterList();
            if (list != null && list.Count > index)
            {
                assistCharacterMgr.DelAssistFightCharacter(list[index]);
            }
        }
    }

    public void OpenAssistCharacterPanel()
    {
        AssistCharacterMgr assistCharacterMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        List<AssistCharacter> selfList = assistCharacterMgr.GetAssistCharacterList(AssistCharacterGroup.SelfCharacter);

        // With fewer than two own characters the panel is not opened.
        if (selfList.Count < 2)
        {
            return;
        }

        Singleton<UIManager>.Instance.OpenPanel (PanelType.AssistCharacterPanel);
    }
}
