/*
 * Condition met when the first equipment of an unlocked character reaches at least Level: the
 * given character, or any unlocked one when CharacterId is 0. It checks at enable, always
 * subscribes to equipment info changes, and rechecks only on Breach or Level changes. With
 * IsAlwaysCheck it can return to unmet.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipUpgradeCondition : TaskCondition
{
	private int _characterId;
	private int _level;

	public EquipUpgradeCondition()
	{}

    public EquipUpgradeCondition(int characterId, int level, bool isAlwaysCheck = false)
    {
        _characterId = characterId;
        _level = level;
        IsAlwaysCheck = isAlwaysCheck;
    }


    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    protected override void OnEnable ()
    {
        bool isReachLevel = IsEquipReachLevel(_characterId);

        if (isReachLevel)
        {
            IsSuccess = true;
        }

        GameManager.Instance.Equipment.OnEquipInfoChangedEvent += OnEquipInfoChanged;
    }

    protected override void OnDisable ()
    {
        GameManager.Instance.Equipment.OnEquipInfoChangedEvent -= OnEquipInfoChanged;
    }

    private void OnEquipInfoChanged(int characterId, Equipment equip, EquipmentAttributeType type)
    {
        // Changes to other attribute types leave the result as it was.
        if (type == EquipmentAttributeType.Breach || type == EquipmentAttributeType.Level)
        {
            bool isReachLevel = IsEquipReachLevel(_characterId);

            if (!IsSuccess && isReachLevel)
            {
                IsSuccess = true;
            }
            else if (IsSuccess && IsAlwaysCheck)
            {
                if (!isReachLevel)
                {
                    IsSuccess = false;
                }
            }
        }
    }

    private bool IsEquipReachLevel(int characterId)
    {
        bool isReachLevel = false;
        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;

        // With Level 5 and CharacterId 0, the condition is met as soon as any unlocked character's
        // first equipment is at level 5 or above; locked characters are skipped.
        if (_characterId != 0)
        {
            Character character = mainPlayer.FindCharacterById(_characterId);

            // A missing or locked character counts as not reached.
            if (character != null && character.IsUnlocked)
            {
                // Only index 0 of EquipmentList is compared.
                Equipment equip = character.EquipmentList[0];

                if (equip.Level >= _level)
                {
                    isReachLevel = true;
                }
            }
        }
        else
        {
            List<Character> charList = mainPlayer.CharacterList;

            for (int i = 0; i < charList.Count; i++)
            {
                Character character = charList[i];
                if (!character.IsUnlocked)
                {
                    continue;
                }

                Equipment equip = character.EquipmentList[0];
                if (equip.Level >= _level)
                {
                    isReachLevel = true;
                    break;
                }
            }
        }

        return isReachLevel;
    }
}
