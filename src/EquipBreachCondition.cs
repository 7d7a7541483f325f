/*
 * Condition met when Equipment reports that the character can breach equipment and that
 * character's first equip is still at stage 0. It succeeds at enable if this is already true;
 * otherwise it rechecks on each can-breach change. Once met it never reverts.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipBreachCondition : TaskCondition
{
	private const int TARGET_BREACH_NUMBER = 0;

	private int _characterId;
	private bool _isRegistEvent;

	public EquipBreachCondition()
	{}

    public EquipBreachCondition(int characterId, bool isAlwaysCheck = false)
    {
        _characterId = characterId;
        IsAlwaysCheck = isAlwaysCheck;
    }


    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }
	
	protected override void OnEnable ()
	{
	    GameManager gameManager = GameManager.Instance;

	    bool isCanBreach = IsCharacterCanBreachEquip();

	    if (isCanBreach)
	    {
	        IsSuccess = true;
	        return;
	    }

	    _isRegistEvent = true;
	    gameManager.Equipment.OnCanBreachEquipChangedEvent += OnCanBreachEquip;
	}

    private bool IsCharacterCanBreachEquip()
    {
        // A CharacterId of 0 means the mission's current fighting character.
        int characterId = CharacterId == 0 ? GameManager.Instance.Mission.FightingCharacter : CharacterId;
        GameManager gameMgr = GameManager.Instance;

        if (!gameMgr.Equipment.IsCharacterCanBreachEquip(characterId))
        {
            return false;
        }

        Character character = gameMgr.MainPlayer.FindCharacterById(characterId);
        
        List<EquipInfo> equipList = character.Info.GetEquipInfo();
        // Index 0 picks the first entry of GetEquipInfo.
        EquipInfo equip = equipList[TARGET_BREACH_NUMBER];

        // If breaching is allowed but the first equip is at stage 1 or higher, this returns false.
        return equip.Stage == 0;
    }

    void OnCanBreachEquip(List<int> list)
    {
        if (!IsSuccess && IsCharacterCanBreachEquip())
        {
            IsSuccess = true;
        }
    }
	
	protected override void OnDisable ()
	{
	    if(_isRegistEvent)
		{
			GameManager.Instance.Equipment.OnCanBreachEquipChangedEvent -= OnCanBreachEquip;
			_isRegistEvent = false;
		}
	}
}
