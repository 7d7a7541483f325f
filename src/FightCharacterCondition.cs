/*
 * Condition met when the mission's fighting character equals Character. It is checked at enable
 * and on each fighting character change.
 */
using UnityEngine;

public class FightCharacterCondition : TaskCondition
{
	private int _character;

	public FightCharacterCondition()
	{}

    public FightCharacterCondition(int character, bool isAlwaysCheck = false)
    {
        _character = character;
        IsAlwaysCheck = isAlwaysCheck;
    }


    public int Character
    {
        get { return _character; }
        set { _character = value; }
    }
	
	protected override void OnEnable ()
	{
	    MissionMgr missionMgr = GameManager.Instance.Mission;

	    if (_character == missionMgr.FightingCharacter)
	    {
	        IsSuccess = true;
	    }

        missionMgr.OnFightingCharacterChangedEvent += OnFightingCharacterChanged;
	}

    private void OnFightingCharacterChanged(int character)
    {
        if (!IsSuccess && _character == character)
        {
            IsSuccess = true;
        }
        else if (IsSuccess && _character != character && IsAlwaysCheck)
        {
            IsSuccess = false;
        }
    }
	
	protected override void OnDisable ()
	{
	    GameManager gameMgr = GameManager.Instance;
        // Unlike OnEnable, this tolerates a null GameManager.Instance, and in that case the
        // handler is not detached.
        if (gameMgr != null)
		{
			gameMgr.Mission.OnFightingCharacterChangedEvent -= OnFightingCharacterChanged;
		}
	}
}
