/*
 * Activates a GlobalGameObject found by name unless guides are skipped or the game is running
 * automatically, then completes at once.
 */
using UnityEngine;

public class GameObjectActiveAction : TaskAction
{
	private string _targetName;
	private GameObject _target;
	
	public GameObjectActiveAction(){}

	public GameObjectActiveAction(string targetName)
	{
		_targetName = targetName;
	}

	public string TargetName
	{
		get { return _targetName; }
		set { _targetName = value; }
	}
	
	protected override void OnEnable ()
	{
		if(_targetName != string.Empty)
		{
			_target = GlobalGameObject.FindGameObject(_targetName);
			if(_target != null && !IsSkin)
			    _target.SetActive(true);
		}
		
		IsSuccess = true;
	}
	
	protected override void OnDisable ()
	{
		// Deactivates whatever object was found, even one that OnEnable left inactive because
		// IsSkin was true.
		if(_target != null)
			_target.SetActive(false);
	}

    private bool IsSkin
    {
        get
        {
            return GameManager.Instance.TaskMgr.IsSkipGuide || AutoGameManager.Instance.IsAutoGame;
        }
    }

}
