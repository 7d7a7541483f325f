/*
 * Shows the star-reward boxes of the current battle scene: a label with obtained versus total
 * stars, and one ChapterStarRewardItem per entry from MissionMgr.GetCurrentSceneStarRewards. Awake
 * checks the bound fields and only then subscribes to four MissionMgr events, which OnDestroy
 * removes again. A full refresh hides every child under starRewardParentTrans, reuses children by
 * index, clones child 0 when the list is longer, and then lays out the grid. A state change for
 * one reward redraws only the matching boxes, a reward grant opens the reward panel, and server
 * error codes become tip popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterStarReward : MonoBehaviour 
{	
	public UILabel curActiveValueLbl;
	
	public UIGrid uIGrid;
	public Transform starRewardParentTrans;
	
	/// <summary>
	/// Boxes filled by the last full refresh, in reward-list order; OnChapterStarRewardStateChange
	/// searches it by RewardId, so it must be rebuilt whenever the reward list changes.
	/// </summary>
	private List<ChapterStarRewardItem> _boxItems = new List<ChapterStarRewardItem>();
	
	void Awake()
	{
		// If any binding is missing, the component never subscribes, so no MissionMgr event
		// refreshes it and only direct RefreshUI calls reach it.
		if(starRewardParentTrans == null
		   || uIGrid == null
		   || curActiveValueLbl == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("ChapterStarReward bind error");
			}
			
			return;
		}
		
		BindEvent();
	}
	
	void OnDestroy()
	{
		UnBindEvent();
	}
	
	public void RefreshUI()
	{
		// An inactive panel skips the rebuild, and nothing queues it, so a later RefreshUI after
		// activation has to catch up.
		if(!gameObject.activeInHierarchy)
        {
            return;
        }
		
		RefreshChapterStarProgressValue();
	}
	
	private void RefreshChapterStarProgressValue()
	{
		MissionMgr missMgr = Singleton<GameManager>.Instance.Mission;

		int sceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;

        //总星星数
		int starMaxValue = missMgr.GetChapterStarCount(sceneId);
        //获取星星数
        int starValue = missMgr.GetChapterGetStarCount(sceneId);

		// Text 1004 is formatted with the obtained count as argument 0 and the total as argument
		// 1.
		curActiveValueLbl.text = string.Format(LanUtil.GetLanStr(1004), starValue, starMaxValue);

		//奖励
		List<SceneStarReward> rewardLists = Singleton<GameManager>.Instance.Mission.GetCurrentSceneStarRewards();
		
		// Cleared before the loop so that index i in _boxItems matches index i in rewardLists,
		// which the RefreshUI(i, ...) call below relies on.
		_boxItems.Clear();
		
		//隐藏掉 cache
		HideStarRewardTrans();
		
		bool isLastOne = false;
        for (int i = 0, max = rewardLists.Count; i < max; i++)
		{
			// Children beyond the list length stay hidden by HideStarRewardTrans; with 4 children
			// and 2 rewards, children 2 and 3 remain inactive.
			Transform itemTrans = GetStarRewardBox(i);
			
			SceneStarReward sceneStarReward = rewardLists[i];

			ScenceStarRewardConfig scenceStarRewardConfig = Singleton<ConfigManager>.Instance.ScenceStarRewardConfig.GetConfigById(sceneStarReward.RewardId);

			_boxItems.Add(itemTrans.GetComponent<ChapterStarRewardItem>());
			
			// Only the final reward gets true, which makes its item show the special box sprite;
			// with 3 rewards, i = 2 gives 2 == 3 - 1.
			isLastOne = i == (max - 1);

			_boxItems[i].RefreshUI(i, isLastOne);
			
			itemTrans.gameObject.SetActive(true);
			
		}
		
		// Laid out after all boxes are activated, so the grid reflects the final set.
		uIGrid.repositionNow = true;
		uIGrid.Reposition();
	}

    private void HideStarRewardTrans()
    {
        for (int i = 0; i < starRewardParentTrans.childCount; i++)
        {
            starRewardParentTrans.GetChild(i).gameObject.SetActive(false);
        }
    }

    private Transform GetStarRewardBox(int i)
    {
        int childCount = starRewardParentTrans.childCount;

        if (childCount > i)
        {
            return starRewardParentTrans.GetChild(i);
        }
        else
        {
            // Growing the pool clones child 0, so the parent must already hold at least one box;
            // the clone's position and scale are reset because the grid places it afterwards.
            Transform tran = GameObject.Instantiate(starRewardParentTrans.GetChild(0), starRewardParentTrans) as Transform;
            tran.localPosition = Vector3.zero;
            tran.localScale = Vector3.one;

            return tran;
        }
    }
	
	/// <summary>
	/// Redraws only boxes whose RewardId matches, each with its stored index and last-one flag; if
	/// no box matches, nothing happens.
	/// </summary>
	private void OnChapterStarRewardStateChange(int rewardId)
	{
		for(int i=0;i<_boxItems.Count;i++)
		{
			if(_boxItems[i].RewardId == rewardId)
			{
				_boxItems[i].RefreshUI();
			}
		}
	}
	
	private void OnAllStarRewardStateChangeEvent()
	{
		RefreshUI();
	}
	
	/// <summary>
	/// Does nothing while the panel is inactive or when the reward panel or its RewardPanel
	/// component cannot be found; otherwise it opens the panel and fills it with the granted items.
	/// </summary>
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
	
	/// <summary>
	/// Maps four MessageError codes to tips from the language table; any other code is ignored.
	/// </summary>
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
        else if (err == MessageError.REWARD_CAN_NOT_EXIST)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(160013), null);
        }
	}
	
	private void BindEvent()
	{
		MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
		missionMgr.OnChapterStarRewardStateChangeEvent += OnChapterStarRewardStateChange;
		missionMgr.OnAllStarRewardStateChangeEvent += OnAllStarRewardStateChangeEvent;
		missionMgr.OnGetRewardEvent += OnGetReward;
		missionMgr.OnChapterErrorEvent += OnChapterErrorEvent;
	}
	
	private void UnBindEvent()
	{
		// The GameManager instance check skips unsubscription when that object is already gone, as
		// can happen when objects are torn down together.
		if(Singleton<GameManager>.Instance)
		{
            MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
			missionMgr.OnChapterStarRewardStateChangeEvent -= OnChapterStarRewardStateChange;
			missionMgr.OnAllStarRewardStateChangeEvent -= OnAllStarRewardStateChangeEvent;
			missionMgr.OnGetRewardEvent -= OnGetReward;
			missionMgr.OnChapterErrorEvent -= OnChapterErrorEvent;
		}
	}
}
