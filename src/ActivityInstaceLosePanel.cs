/*
 * Shows the player's first fighter portrait on the activity-instance loss screen and exposes the
 * required OpenClosePanel so a controller can open it.
 */
using UnityEngine;

[RequireComponent (typeof(OpenClosePanel))]
public class ActivityInstaceLosePanel : MonoBehaviour {

	public PortraitController characterInfos;
	private OpenClosePanel _selfOpenClosePanel;

	private int _playLevel;

	public OpenClosePanel OpenClosePanel
	{
		get 
		{
			return _selfOpenClosePanel;
		}
	}

	void Awake ()
	{
		if(characterInfos == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError ("Bind Error: bind objects can not be null.");
			}
			return;
		}
		
		_selfOpenClosePanel = GetComponent<OpenClosePanel> ();
	}
	
	public void ShowAvatar ()
	{
		// Reads index 0 of the self group's fighter list, so the group must hold at least one
		// fighter before this is called.
		FighterMin fightMin = Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.FighterList [0];
		int id = fightMin.Id;
		int stage = fightMin.Stage;
		characterInfos.SetPortraitByCharacterId (id, stage, false);
		characterInfos.gameObject.SetActive (true);
	}
}
