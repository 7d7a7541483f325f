/*
 * Condition met when the given character is unlocked. It succeeds at once if MainPlayer already
 * reports this, otherwise on the first Unlock change event for that character id. It never
 * reverts, and _isRegistEvent ensures OnDisable detaches only a handler that was attached.
 */
using UnityEngine;

public class CharacterUnLockedCondition : TaskCondition
{
	private int _characterId;
	private bool _isRegistEvent;

	public CharacterUnLockedCondition()
	{}

    public CharacterUnLockedCondition(int characterId, bool isAlwaysCheck = false)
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
	    MainPlayer player = GameManager.Instance.MainPlayer;

	    if (player.IsCharacterUnlocked(_characterId))
	    {
	        IsSuccess = true;
	        return;
	    }

	    _isRegistEvent = true;
	    GameManager.Instance.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
	}
	
	void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
	{
	    // Matches on the event's own character instead of querying again, so unlocking a different
	    // character is ignored.
	    if (!IsSuccess && changeType == CharacterChangedType.Unlock && character.Info.CharId == _characterId)
	    {
	        IsSuccess = true;
	    }
	}
	
	protected override void OnDisable ()
	{
	    if(_isRegistEvent)
		{
			GameManager.Instance.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
			_isRegistEvent = false;
		}
	}
}
