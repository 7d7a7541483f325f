/*
 * Win screen for an activity instance: shows the first fighter's portrait and fills a grid of
 * reward icons, reusing existing icon children and cloning the first one when more are needed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(OpenClosePanel))]
public class ActivityInstaceWinPanel : MonoBehaviour {

	public PortraitController characters;

	public UIGrid gridReward;

	private OpenClosePanel _selfOpenClosePanel;
	private SystemType _type;
	private int _playLevel;

	private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

	public OpenClosePanel OpenClosePanel
	{
		get 
		{
			return _selfOpenClosePanel;
		}
	}

	void Awake ()
	{
		if(characters == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError ("Bind Error: bind objects can not be null.");
			}
			return;
		}
		
		_selfOpenClosePanel = GetComponent<OpenClosePanel> ();
	}

	void Start ()
	{

	}

	public void ShowAvatar ()
	{
		FighterMin fightMin = Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.FighterList [0];
		int id = fightMin.Id;
		int stage = fightMin.Stage;
		characters.SetPortraitByCharacterId (id, stage, false);
		characters.gameObject.SetActive (true);
	}

	public void UpdateReward (ItemInfo[] rewards)
	{
		_rewardList.Clear ();
		// Slots are collected again from all children, inactive ones included, on each call, so
		// clones made by an earlier call are reused rather than cloned again.
		_rewardList.AddRange (GetComponentsInChildren<ItemIconInfo> (true));

		for(int i = 0; i < rewards.Length; i ++)
		{
			ItemIconInfo item = null;
			if(i < _rewardList.Count)
			{
				item = _rewardList[i];
			}
			else
			{	
				// Clones slot 0 into the same parent with its position, rotation and scale, so at
				// least one ItemIconInfo child must exist. With 3 slots and 5 rewards, two clones
				// are added.
				Transform t = _rewardList[0].transform;
				item = Instantiate(_rewardList[0], t.position, t.rotation) as ItemIconInfo;
				item.transform.parent = t.parent;
				item.transform.localScale = t.localScale;
				_rewardList.Add (item);
			}
			
			item.gameObject.SetActive(true);
			item.SetItem(rewards[i].ItemId, rewards[i].ItemCount, null, 0);
		}
		// Leftover slots are hidden; for example, 2 rewards with 4 slots hides slots 2 and 3.
		for(int i = rewards.Length; i < _rewardList.Count; i ++)
		{
			_rewardList[i].gameObject.SetActive(false);
		}
		gridReward.Reposition();
		gridReward.repositionNow = true;
	}

}
