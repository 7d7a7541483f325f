/*
 * Condition met when a given character sits exactly one stage below StageLevel and MainPlayer
 * reports that it can stage up. If that already holds at enable, it succeeds at once without
 * subscribing. Otherwise it rechecks on each can-stage-up change until met. _isRegistEvent records
 * the subscription, so OnDisable removes only what was added.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCanStageUpCondition : TaskCondition
{
	private int _characterId;
	private int _stageLevel;
	private bool _isRegistEvent;

      public CharacterCanStageUpCondition()
      {
      }

      public CharacterCanStageUpCondition(int characterId, int stageLevel, bool isAlwaysCheck = false)
    {
        _characterId = characterId;
        _stageLevel = stageLevel;
        IsAlwaysCheck = isAlwaysCheck;
    }


    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public int StageLevel
    {
        get { return _stageLevel; }
        set { _stageLevel = value; }
    }

    protected override void OnEnable ()
    {
        GameManager gameManager = GameManager.Instance;
        bool isAlreadyCanStageUp = IsCharacterCanStageUp();

        if (isAlreadyCanStageUp)
        {
            IsSuccess = true;
            return;
        }
        else
        {
            _isRegistEvent = true;
            gameManager.MainPlayer.OnCanStageUpCharacterChangedEvent += OnCanStageUpCharacterChange;
        }
    }

    private bool IsCharacterCanStageUp()
    {
        GameManager gameManager = GameManager.Instance;
        Character targetChar = gameManager.MainPlayer.FindCharacterById(_characterId);

        // With StageLevel 3 the character must be at stage 2. A character already at stage 3 does
        // not match, and neither does a missing one.
        if (targetChar != null
            && targetChar.Stage == _stageLevel - 1
            && gameManager.MainPlayer.IsCharacterCanStageUp(_characterId))
        {
            return true;
        }

        return false;
    }

	private void OnCanStageUpCharacterChange(List<int> list)
	{
		// IsAlwaysCheck is not consulted here, so once met the condition stays met.
		if(!IsSuccess && IsCharacterCanStageUp())
		{
			IsSuccess = true;
		}
	}
	
	protected override void OnDisable ()
	{
		if(_isRegistEvent)
		{
			GameManager.Instance.MainPlayer.OnCanStageUpCharacterChangedEvent -= OnCanStageUpCharacterChange;
			_isRegistEvent = false;
		}
	}
}
