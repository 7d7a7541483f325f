/*
 * Offers shortcuts to ways of getting stronger after a battle. Each time the panel starts opening,
 * it picks a random subset of the configured entries whose systems are unlocked, at most one per
 * item slot, fills the slots in config order and hides the rest. Clicking a slot routes the main
 * scene UI to the matching system, with a character-specific parameter for character pages, and
 * ends the battle if one is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class IncreaseApproachPanel : MonoBehaviour
{
    [Serializable]
    public struct IncreaseInfo
    {
        public SystemType systemType;
        public string spriteName;
    }

    public UIGrid increaseGrid;
    public IncreaseItem[] increaseApproach;
    public IncreaseInfo[] increaseInfoList;

    private OpenClosePanel _openClosePanel;
    private List<int> _randomRangeList = new List<int>(); 

    public OpenClosePanel OpenClosePanel
    {
        get
        {
            return _openClosePanel; 
        }
    }

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        for (int i = 0; i < increaseApproach.Length; i++)
        {
            // This assigns rather than adds, replacing any onClick handler the item already had.
            UIEventListener.Get(increaseApproach[i].gameObject).onClick = OnIncreaseItemClick;
        }
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        RandomIncrease();
    }

    private void RandomIncrease()
    {
        SystemUnlockMgr systemUnLockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        _randomRangeList.Clear();
        for (int i = 0; i < increaseInfoList.Length; i++)
        {
            IncreaseInfo curInfo = increaseInfoList[i];
            if (!systemUnLockMgr.IsSystemUnlock(curInfo.systemType))
            {
                continue;
            }
            _randomRangeList.Add(i);
        }

        // Removes random entries until the list fits the slots; the remaining entries keep their
        // config order. Example: 5 unlocked entries and 3 slots removes 2 at random, while 2
        // unlocked entries leaves the third slot hidden.
        while (_randomRangeList.Count > increaseApproach.Length)
        {
            int removeIndex = UnityEngine.Random.Range(0, _randomRangeList.Count);
            _randomRangeList.RemoveAt(removeIndex);
        }

        for (int i = 0; i < increaseApproach.Length; i++)
        {
            IncreaseItem curItem = increaseApproach[i];
            
            if (i < _randomRangeList.Count)
            {
                int infoIndex = _randomRangeList[i];
                IncreaseInfo curInfo = increaseInfoList[infoIndex];
                curItem.SetIncreaseInfo(curInfo.systemType, curInfo.spriteName);
                curItem.gameObject.SetActive(true);
            }
            else
            {
                curItem.gameObject.SetActive(false);
            }
        }

        // Asks the grid to lay out again, because slot visibility has changed.
        increaseGrid.repositionNow = true;
    }

    private void OnIncreaseItemClick(GameObject go)
    {
        // Uses the type that SetIncreaseInfo stored on the clicked item.
        OnIncrease(go.GetComponent<IncreaseItem>().systemType);
    }

    private void OnIncrease(SystemType systemType)
    {

        int parameter = 0;
        GameManager gameManager = Singleton<GameManager>.Instance;
        int curCharId = gameManager.Mission.FightingCharacter;
        SystemType tempType = SystemType.None;
        // Character, Equip and SoulAbility all open the Character system, with the character id
        // times 1000 plus 0, 1 or 2. Example: character 12 with Equip gives 12001. SpecialTraining
        // and DeathPower pass 0, and any other type leaves None and 0.
        if (systemType == SystemType.Character)
        {
            tempType = SystemType.Character;
            parameter = curCharId * 1000;
        }
        else if (systemType == SystemType.Equip)
        {
            tempType = SystemType.Character;
            parameter = curCharId * 1000 + 1;
        }
        else if (systemType == SystemType.SoulAbility)
        {
            tempType = SystemType.Character;
            parameter = curCharId * 1000 + 2;
        }
        else if (systemType == SystemType.SpecialTraining)
        {
            tempType = SystemType.SpecialTraining;
        }
        else if (systemType == SystemType.DeathPower)
        {
            tempType = SystemType.DeathPower;
        }

        MainSceneUIManager.SetCurSystem(tempType, parameter);
        BattleMgr battle = gameManager.Battle;
        // A running battle is ended only after the target system has been set.
        if (battle.IsInBattle)
        {
            battle.EndBattle(true);
        }
    }
}

/// <summary>
/// A single shortcut slot; its public systemType is the value the panel's click handler reads.
/// </summary>
public class IncreaseItem : MonoBehaviour
{
    public UISprite increaseImg;
    public SystemType systemType;

    private void Awake()
    {
        if (increaseImg == null && Global.DEBUG)
        {
            Debug.LogError("IncreaseItem component not bind!");
        }
    }

    public void SetIncreaseInfo(SystemType systemType, string img)
    {
        this.systemType = systemType;
        increaseImg.spriteName = img;
    }
}
