/*
 * Places a pooled LevelItemController in one level slot and forwards clicks to it. InitLevelItem
 * reads the level state for the current difficulty, toggles the path lines, takes a controller of
 * this slot's type from LevelItemManager, attaches it as a child and updates it.
 */
using UnityEngine;

public class LevelItemInfo : MonoBehaviour 
{
	private const string SELECT_LEVEL_CALLBACK = "OnSelectLevel";

	public LevelItemType type;
	public int portraitResourceId;
	public GameObject unlockLineGo;
	public GameObject lockLineGo;

	private LevelItemController _levelItemController;
	
	private void OnClick()
	{
		if(_levelItemController != null)
		{
			// SendMessage calls OnSelectLevel on the controller's object, and DontRequireReceiver
			// keeps a missing handler from logging an error.
			_levelItemController.SendMessage(SELECT_LEVEL_CALLBACK, null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void Clear()
	{
		_levelItemController = null;
	}
	
	public void InitLevelItem(LevelConfig config)
	{
		LevelItemManager levelItemMgr = SceneSingleton<LevelItemManager>.Instance;

		MissionMgr missMgr = Singleton<GameManager>.Instance.Mission;
		LevelState levelState = missMgr.GetLevelState(config.Id,missMgr.Difficulty);
		
		SetLevelLine(levelState);
		
		_levelItemController = levelItemMgr.GetLevelItem(type);
		NGUITools.AttachChild(gameObject, _levelItemController.gameObject);
		_levelItemController.UpdateLevel(levelState, config, portraitResourceId);
	}
	
	private void SetLevelLine(LevelState levelType)
	{
		if(unlockLineGo != null)
		{
			unlockLineGo.SetActive(levelType != LevelState.Locked);
			lockLineGo.SetActive(levelType == LevelState.Locked);
		}
	}
	
	public void AutoGame()
	{
		// Simulates a click only while auto game mode is on.
		if (!Singleton<AutoGameManager>.Instance.IsAutoGame) return;
		OnClick();
	}
}
