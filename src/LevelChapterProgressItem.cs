/*
 * Shows one chapter marker in the progress strip and handles clicks on it. RefreshUI picks the
 * sprite from whether the chapter has rewards at the current difficulty and whether they can be
 * claimed, resizes it pixel-perfect, greys it out unless the chapter is Unlocked, and records the
 * resulting width for the parent's layout. Clicking a reward chapter either sends a receive
 * request or shows its reward list; chapters without rewards ignore clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelChapterProgressItem : MonoBehaviour 
{
	public UISprite _stateSp;
	
	/// <summary>
	/// Sprite names: _smallSpName for chapters without rewards, _canReceiveSpName for claimable
	/// rewards, and _receiveName for any other reward state.
	/// </summary>
	public string _smallSpName;
	public string _canReceiveSpName;
	public string _receiveName;
	
	private int _chapterId;
	
	private bool _isGiftLevel;
	
	private bool _chapterIsUnlock;
	
	private int _itemWidth;

    public int ItemWidth
    {
        get {
            return _itemWidth;
        }
    }

    public int ChapterId
    {
        get{
             return _chapterId;
        }
    }
	
	void Awake()
	{
		if(_stateSp == null 
		   || _smallSpName == null
		   || _canReceiveSpName == null
		   || _receiveName == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("LevelChapterProgressItem bind error");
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
		RefreshUI(_chapterId);
	}
	
	public void RefreshUI(int chapterId)
	{
		_chapterId = chapterId;

		MissionMgr missMgr = Singleton<GameManager>.Instance.Mission;
		SceneConfig sceneConfig = missMgr.LevelChapterConfigDics[chapterId];

		// A chapter is a gift level when its reward array for the current difficulty is non-empty;
		// every difficulty other than Normal uses HardRewardItems.
		_isGiftLevel = missMgr.Difficulty == LevelDifficulty.Normal ? sceneConfig.NormalRewardItems.Length > 0 : sceneConfig.HardRewardItems.Length > 0;
        _chapterIsUnlock = missMgr.GetLevelSceneState(_chapterId, missMgr.Difficulty) == LevelSceneState.Unlocked;

		SceneReward sceneReward = missMgr.GetSceneRewardById(chapterId);

        
		_stateSp.spriteName = _isGiftLevel ? (sceneReward.State == ChapterRewardState.CanGet ? _canReceiveSpName : _receiveName) : _smallSpName;
		// Runs before the width is read, so _itemWidth reflects the size of the sprite just
		// chosen.
		_stateSp.MakePixelPerfect();
		_stateSp.CustomMaterial = _chapterIsUnlock ? null : Singleton<UIManager>.Instance.DesaturateMaterial;

        _itemWidth = _stateSp.width;
	}
	
	private void OnGameGoClick(GameObject go)
	{
		// The flag comes from the last RefreshUI, so a click before any refresh is ignored.
		if(!_isGiftLevel)
		{
			return;
		}

		MissionMgr missMgr = Singleton<GameManager>.Instance.Mission;
		SceneReward sceneReward = missMgr.GetSceneRewardById(_chapterId);
		if(sceneReward.State == ChapterRewardState.CanGet) //可领取
		{
			missMgr.ReqReceiveLevelRewardMessage(_chapterId);
		}
		else
		{
			SceneConfig sceneConfig = missMgr.LevelChapterConfigDics[_chapterId];
			RewardItem[] rewardItems = missMgr.Difficulty == LevelDifficulty.Normal ? sceneConfig.NormalRewardItems : sceneConfig.HardRewardItems;

			List<RewardItem> tempList = new List<RewardItem>();
			tempList.AddRange(rewardItems);
			
			ItemIconInfo.ShowTipsPanel(ItemTipsType.SimpleRewardListTips, 0, 0, tempList);	
		}
	}
	
	private void BindEvent()
	{
		// Assigns rather than adds, so this replaces any existing click handler on the object.
		UIEventListener.Get(gameObject).onClick = OnGameGoClick;
	}
	
	private void UnBindEvent()
	{
		
	}
}
