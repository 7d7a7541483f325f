/*
 * Condition met when MainPlayer reports that the given character can be unlocked. It succeeds at
 * enable if this is already true; otherwise it subscribes and rechecks on each change to the
 * can-unlock list. Once met it never reverts, and _isRegistEvent makes OnDisable remove the
 * handler only when it was attached.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCanUnLockCondition : TaskCondition
{
	private int _characterId;
	private bool _isRegistEvent;

	public CharacterCanUnLockCondition()
	{}

    public CharacterCanUnLockCondition(int characterId)
    {
        _characterId = characterId;
    }


    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }
	
	protected override void OnEnable ()
	{
	    GameManager gameManager = GameManager.Instance;

	    if (gameManager.MainPlayer.IsCharacterCanUnlock(_characterId))
	    {
	        IsSuccess = true;
	        return;
	    }
	    else
	    {
	        _isRegistEvent = true;
	        gameManager.MainPlayer.OnCanUnlockCharactersChangedEvent += OnCanUnlockCharactersChanged;
	    }
	}

	/// <summary>
	/// The passed list is not read; the answer comes from IsCharacterCanUnlock.
	/// </summary>
	void OnCanUnlockCharactersChanged(List<int> list)
	{
	    if (!IsSuccess)
	    {
	        GameManager gameManager = GameManager.Instance;

	        if (gameManager.MainPlayer.IsCharacterCanUnlock(_characterId))
	        {
	            IsSuccess = true;
	        }
	    }
	}
	
	protected override void OnDisable ()
	{
		if(_isRegistEvent)
		{
			GameManager.Instance.MainPlayer.OnCanUnlockCharactersChangedEvent -= OnCanUnlockCharactersChanged;
			_isRegistEvent = false;
		}
	}
}
