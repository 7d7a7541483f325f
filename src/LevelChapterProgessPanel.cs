/*
 * Lays out one LevelChapterProgressItem per chapter in a horizontal strip centred on _parentTrans,
 * and shows how many chapters in an unbroken run from the first are Unlocked at the current
 * difficulty. RefreshUI reuses children by index, clones child 0 when there are more chapters than
 * children, refreshes each child with a 1-based chapter id, and places it from its own width and
 * the previous item's width. It subscribes to MissionMgr for per-chapter reward changes, reward
 * grants and error codes; the grant and error handlers behave like those in ChapterStarReward.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelChapterProgessPanel : MonoBehaviour 
{
	public Transform _parentTrans;
	public LevelChapterProgressItem _item;
	public UILabel _chapterPassInfoLbl;

	/// <summary>
	/// Space between the edges of neighbouring items, in local units.
	/// </summary>
	public int _gapWidth;
	
	private List<LevelChapterProgressItem> _cacheItemList = new List<LevelChapterProgressItem>();		
	
	void Awake()
	{
		if(_parentTrans == null 
		   || _item == null
		   || _chapterPassInfoLbl == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("LevelChapterProgessPanel bind error");
			}
			
			return;
		}
		
		BindEvent();
	}
	
	
	void OnDestroy()
	{
		UnBindEvent();
	}
	
	private void OnPanelStartOpen(object arg1)
	{
		RefreshUI();
	}
	
	public void RefreshUI()
	{
		if(!gameObject.activeInHierarchy)
        {
            return;
        }
		
		_cacheItemList.Clear();

        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;

        List<SceneConfig> chapterConfigList = missionMgr.LevelChapterConfigLists;
		
		int allWith = 0;

        // find turns true at the first chapter whose state is not Unlocked, and passCount counts
        // only the run before it; the states Unlocked, Unlocked, other, Unlocked give 2.
        bool find = false;

        int passCount = 0;
		
		for(int i=0;i<chapterConfigList.Count;i++)
		{
			Transform itemTrans = GetItemTrans(i);
			LevelChapterProgressItem item = itemTrans.GetComponent<LevelChapterProgressItem>();
			// Must run before the width is read, since it sets ItemWidth from the pixel-perfect
			// sprite.
			item.RefreshUI(i + 1);
            if (!find)
            {
                find = missionMgr.GetLevelSceneState(i + 1, missionMgr.Difficulty) != LevelSceneState.Unlocked;
                if (!find)
				{
					passCount++;
				}
            }

			Vector3 pos = itemTrans.localPosition;
			if(i != 0)
			{
				// Centres are spaced by half of each neighbour's width plus the gap, using integer
				// halves; widths 40 and 60 with a gap of 10 put the second centre 20 + 10 + 30 =
				// 60 past the first.
				allWith += _cacheItemList[i - 1].ItemWidth/2 + _gapWidth + item.ItemWidth/2;
			}

			pos.x = allWith;
			itemTrans.localPosition = pos;
			
			_cacheItemList.Add(item);
			
			itemTrans.gameObject.SetActive(true);
		}
		
		Vector3 parentPos = _parentTrans.localPosition;
		// Shifting the parent left by half the span centres the strip; a last centre at 60 moves
		// the parent to -30.
		parentPos.x = allWith / -2f;

		_parentTrans.localPosition = parentPos;

		_chapterPassInfoLbl.text = string.Format(LanUtil.GetLanStr(1004), passCount, chapterConfigList.Count);
	}
	
	private Transform GetItemTrans(int i)
	{
		int childCount = _parentTrans.childCount;
		if(childCount > i)
		{
			return _parentTrans.GetChild(i);
		}
		else
		{
			Transform tran = GameObject.Instantiate(_parentTrans.GetChild(0), _parentTrans) as Transform;
			tran.localPosition = Vector3.zero;
			tran.localScale = Vector3.one;

			return tran;
		}
	}
	
	private void OnChapterRewardStateChange(int chapterId)
	{
		// Redraws matching items in place and keeps the positions set by the last full RefreshUI.
		for(int i=0;i<_cacheItemList.Count;i++)
		{
			if(_cacheItemList[i].ChapterId == chapterId)
			{
				_cacheItemList[i].RefreshUI();
			}
		}
	}
	
	private void OnAllStarRewardStateChangeEvent()
	{
		RefreshUI();
	}
	
	private void OnGetReward(List<ItemInfo> rewardList)
	{
		if(!gameObject.activeInHierarchy)
        {
            return;
        }
		
		OpenClosePanel rewardPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
		if(rewardPanel == null)
		{
			return;
		}
		
		RewardPanel rewardPanelIns = rewardPanel.GetComponent<RewardPanel>();
		if(rewardPanelIns == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("RewardPanel is missing");
			}
			
			return;
		}
		
		rewardPanel.Open(false, null, null);
		rewardPanelIns.UpdateReward(rewardList, null, null, false);
	}
	
	private void OnChapterErrorEvent(int errorId)
	{
		if(!gameObject.activeInHierarchy)
        {
            return;
        }
		
		MessageError err = (MessageError)errorId;
		
		if(err == MessageError.SCENE_NOT_EXIST)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160010), null);
        }
        else if(err == MessageError.REWARD_CAN_NOT_RECEIVE)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160011), null);
        }
		else if(err == MessageError.SCENE_NOT_FOUND)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160012), null);
        }
         else if(err == MessageError.REWARD_CAN_NOT_EXIST)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160013), null);
        }
	}
	
	private void BindEvent()
	{
		Singleton<GameManager>.Instance.Mission.OnChapterRewardStateChangeEvent += OnChapterRewardStateChange;
		Singleton<GameManager>.Instance.Mission.OnGetRewardEvent += OnGetReward;
		Singleton<GameManager>.Instance.Mission.OnChapterErrorEvent += OnChapterErrorEvent;
		
	}
	
	private void UnBindEvent()
	{
		if(Singleton<GameManager>.Instance)
		{
			Singleton<GameManager>.Instance.Mission.OnChapterRewardStateChangeEvent -= OnChapterRewardStateChange;
			Singleton<GameManager>.Instance.Mission.OnGetRewardEvent -= OnGetReward;
			Singleton<GameManager>.Instance.Mission.OnChapterErrorEvent -= OnChapterErrorEvent;
		}
	}
}
