/*
 * Condition met when the can-upgrade state of a character's equipment agrees with IsCanUpgrade. It
 * checks at enable and always subscribes to can-upgrade changes. With IsAlwaysCheck, a met
 * condition falls back when the two disagree again.
 */
using UnityEngine;

public class EquipCanUpgradeCondition : TaskCondition
{
	/// <summary>
	/// True asks for equipment that can be upgraded; false asks for equipment that cannot.
	/// </summary>
	private bool _isCanUpgrade;
	private int _characterId;

	public EquipCanUpgradeCondition()
	{}

    public EquipCanUpgradeCondition(bool isCanUpgrade, int characterId, bool isAlwaysCheck = false)
    {
        _isCanUpgrade = isCanUpgrade;
        _characterId = characterId;
        IsAlwaysCheck = isAlwaysCheck;
    }


    public bool IsCanUpgrade
    {
        get { return _isCanUpgrade; }
        set { _isCanUpgrade = value; }
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }
	
	protected override void OnEnable ()
	{
	    GameManager gameManager = GameManager.Instance;

	    bool isCanUpgradeEquip = IsCharacterCanUpgradeEquip();

	    // Both branches reduce to the two flags being equal: IsCanUpgrade false with nothing
	    // upgradable gives success.
	    if (!_isCanUpgrade && !isCanUpgradeEquip)
	    {
	        IsSuccess = true;
	    }
	    else if (_isCanUpgrade && isCanUpgradeEquip)
	    {
	        IsSuccess = true;
	    }

	    gameManager.Equipment.OnCanUpgradeEquipChangedEvent += OnCanUpgradeEquip;
	}


    private bool IsCharacterCanUpgradeEquip()
    {
        // A CharacterId of 0 means the mission's current fighting character.
        int characterId = CharacterId == 0 ? GameManager.Instance.Mission.FightingCharacter : CharacterId;
        GameManager gameManager = GameManager.Instance;

        return gameManager.Equipment.IsCharacterCanUpgradeEquip(characterId);
    }

    private void OnCanUpgradeEquip(System.Collections.Generic.List<int> list)
    {
        bool isCan = IsCharacterCanUpgradeEquip();

        // Each branch first tries to reach success and then, only with IsAlwaysCheck, to leave it.
        if (_isCanUpgrade)
        {
            if (isCan && !IsSuccess)
            {
                IsSuccess = true;
            }
            else if (IsSuccess && IsAlwaysCheck && !isCan)
            {
                IsSuccess = false;
            }
        }
        else
        {
            if (!isCan && !IsSuccess)
            {
                IsSuccess = true;
            }
            else if (IsSuccess && IsAlwaysCheck && isCan)
            {
                IsSuccess = false;
            }
        }
    }
	
	protected override void OnDisable ()
	{
		GameManager.Instance.Equipment.OnCanUpgradeEquipChangedEvent -= OnCanUpgradeEquip;
	}
}
