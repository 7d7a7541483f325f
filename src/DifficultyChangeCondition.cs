/*
 * Condition met when the mission difficulty changes to the configured value while the condition is
 * enabled.
 */
using UnityEngine;

public class DifficultyChangeCondition : TaskCondition
{
	private LevelDifficulty _difficulty;
	private bool _isRegistEvent;

	public DifficultyChangeCondition()
	{}

    public DifficultyChangeCondition(LevelDifficulty difficulty)
    {
        _difficulty = difficulty;
    }

	
	public LevelDifficulty difficulty
	{
		get{return _difficulty;}
		set{_difficulty = value;}
	}

	
	protected override void OnEnable ()
	{
		MissionMgr missionMgr = GameManager.Instance.Mission;

		_isRegistEvent = true;
		// No check is made here, so a difficulty that already matches at enable does not count;
		// only a later change event can satisfy it.
		missionMgr.OnDifficultyChangedEvent += OnDifficultyChange;
	}
	
	void OnDifficultyChange()
	{
	    if(!IsSuccess)
	    {
			if(GameManager.Instance.Mission.Difficulty == _difficulty)
			{
				IsSuccess = true;
			}
	    }
	}
	
	protected override void OnDisable ()
	{
		if(_isRegistEvent)
		{
			GameManager.Instance.Mission.OnDifficultyChangedEvent -= OnDifficultyChange;
			_isRegistEvent = false;
		}
	}
}
