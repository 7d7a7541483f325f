/*
 * Draws one star-reward box and handles clicks on it. RefreshUI(index, isLastOne) stores the box's
 * place in the current scene's reward list, reads that entry's reward id and star threshold, shows
 * the normal or special sprite, and greys both out unless the reward can be claimed. A click
 * re-reads the same list entry: a claimable reward sends a receive request, and any other state
 * opens a tips panel listing the rewards for the current difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterStarRewardItem : MonoBehaviour 
{
	public UISprite _boxNormalSp;
	public UISprite _boxSpecialSp;
	public UILabel _valLbl;
	
	/// <summary>
	/// A position in GetCurrentSceneStarRewards, not a reward id; the parameterless RefreshUI and
	/// OnBoxClick both reuse it, so it must stay valid for the current list.
	/// </summary>
	private int _index;
	private bool _isLastOne;
	private int _rewardId;

    public int Index{
        get{
            return _index;
        }
    }

    public int RewardId{
        get{
            return _rewardId;
        }
    }
	
	void Awake()
	{
		if(_boxNormalSp == null 
		   || _boxSpecialSp == null
		   || _valLbl == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("ChapterStarRewardItem bind error");
			}
			
			return;
		}
		
        // The click handler is attached only when both sprites and the label are bound.
        UIEventListener.Get(gameObject).onClick = OnBoxClick;
	}

	public void RefreshUI()
	{
		// Redraws with the stored index and flag; the parent calls this when a single reward's
		// state changes.
		RefreshUI(_index, _isLastOne);
	}
	
	public void RefreshUI(int index, bool isLastOne)
	{	
		_index = index;
		_isLastOne = isLastOne;
		
		List<SceneStarReward> rewardLists = Singleton<GameManager>.Instance.Mission.GetCurrentSceneStarRewards();
		// The index must be below the list count; the parent passes i from its loop over this same
		// list.
		SceneStarReward sceneStarReward = rewardLists[_index];

        _rewardId = sceneStarReward.RewardId;
		ScenceStarRewardConfig scenceStarRewardConfig = Singleton<ConfigManager>.Instance.ScenceStarRewardConfig.GetConfigById(_rewardId);
	
		_valLbl.text = scenceStarRewardConfig.StarNum.ToString();

        _boxNormalSp.gameObject.SetActive(!isLastOne);
		_boxSpecialSp.gameObject.SetActive(isLastOne);
		
		// Both sprites get the same material so the last-one flag can flip without leaving a stale
		// grey; null restores the default look, and DesaturateMaterial greys out any reward that
		// is not claimable.
		_boxNormalSp.CustomMaterial = sceneStarReward.State == ChapterRewardState.CanGet ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
		_boxSpecialSp.CustomMaterial = sceneStarReward.State == ChapterRewardState.CanGet ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
	}

    private void OnBoxClick(GameObject go)
    {
        List<SceneStarReward> rewardLists = Singleton<GameManager>.Instance.Mission.GetCurrentSceneStarRewards();
        SceneStarReward sceneStarReward = rewardLists[_index];
        if (sceneStarReward.State == ChapterRewardState.CanGet) //可领取
        {
            Singleton<GameManager>.Instance.Mission.ReqReceiveLevelStarRewardMessage(sceneStarReward.RewardId);
        }
        else
        {
            List<RewardItem> tempList = new List<RewardItem>();
            ScenceStarRewardConfig scenceStarRewardConfig = Singleton<ConfigManager>.Instance.ScenceStarRewardConfig.GetConfigById(sceneStarReward.RewardId);
            // Every difficulty other than Normal falls back to HardRewardItems.
            tempList.AddRange(Singleton<GameManager>.Instance.Mission.Difficulty == LevelDifficulty.Normal ? scenceStarRewardConfig.NormalRewardItems : scenceStarRewardConfig.HardRewardItems);

            ItemIconInfo.ShowTipsPanel(ItemTipsType.SimpleRewardListTips, 0, 0, tempList);
        }
    }
}
