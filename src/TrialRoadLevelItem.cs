/*
 * Shows one trial level row. Init stores the trial id and fills the gold, trial currency and
 * health rewards, the name and the reward multiplier from SoulTrialMgr and the trial config.
 * SetFinishState compares the stored id with the manager's current trial to mark the row done or
 * selected. The row also follows the manager's multiplier event from Awake until OnDestroy, so the
 * multiplier badge updates without another Init.
 */
using UnityEngine;
using System;
using System.Diagnostics;

/// <summary>
/// TrialRoad关卡单元类.
/// </summary>
public class TrialRoadLevelItem : MonoBehaviour
{
	/// <summary>
	/// 关卡名字
	/// </summary>
	public UILabel levelName;
	
	/// <summary>
	/// 奖励的金币
	/// </summary>
	public ItemIconInfo goldItem;

    public ItemIconInfo soulTrialCurrencyItem;
	
	/// <summary>
	/// 恢复的生命;
	/// </summary>
	public ItemIconInfo healthItem;
	
	/// <summary>
	/// 英雄试炼物品奖励部分;
	/// </summary>
	public UIGrid rewardGrid;
	
	/// <summary>
	/// 奖励物品系数;
	/// </summary>
	public GameObject multiplyRewardObj;
	
	/// <summary>
	/// 奖励物品系数文本;
	/// </summary>
	public UILabel multiplyRewardLab;
	
	/// <summary>
	/// 完成的状态图片;
	/// </summary>
	public GameObject finishObj;
	
	/// <summary>
	/// 当前的选中状态;
	/// </summary>
	public GameObject curSelectObj;
	
	/// <summary>
	/// 内塔的试炼Id;
	/// </summary>
	private int _soulTrialId;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		if (levelName == null
		    || goldItem == null
            || soulTrialCurrencyItem == null
		    || healthItem == null
		    || rewardGrid == null
		    || multiplyRewardObj == null
		    || multiplyRewardLab == null
		    || finishObj == null
		    || curSelectObj == null)
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning("TrialRoadLevelItem bind error");
			}			
			// With any binding missing, the multiplier event is never subscribed, and removing the
			// handler in OnDestroy then does nothing.
			return;
		}	
		GameManager gameMgr = GameManager.Instance;
		gameMgr.SoulTrialMgr.OnRewardMultiplyChangeEvent += OnRewardMultiplyChange;
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{		
		GameManager gameMgr = GameManager.Instance;
		// GameManager may already be gone during teardown, so the handler is only removed while it
		// exists.
		if (gameMgr!=null)
		{
			gameMgr.SoulTrialMgr.OnRewardMultiplyChangeEvent -= OnRewardMultiplyChange;
		}
	}
	
	/// <summary>
	/// 初始化关卡item.
	/// </summary>
	public void Init(int soulTrialId)
	{
		_soulTrialId = soulTrialId;
		
		SoulTrialMgr soulTrialMgr = GameManager.Instance.SoulTrialMgr;
		
		float goldReward = soulTrialMgr.GetGoldReward(soulTrialId);
		goldItem.Type = ItemIconType.Simple;
		// The float reward is truncated by the cast, e.g. 12.9 shows 12.
		goldItem.SetItem(2, (int)goldReward);
		
		int healthReward = 0;
        int soulReward = 0;
		SoulTrialConfig soulTrialConfig = SoulTrialMgr.GetSoulTrialConfig(soulTrialId);
		if (soulTrialConfig != null)
		{
			soulReward = soulTrialConfig.TrialPoint;
			healthReward = soulTrialConfig.EnergyReward;
		}
		
		// Only trials whose config has a positive EnergyReward show the health item; with no
		// config both rewards stay 0 and both items are hidden.
		bool isFinalReward = healthReward > 0;
		healthItem.gameObject.SetActive(isFinalReward);
		if(isFinalReward)
		{
            healthItem.SetItem(7, healthReward);
		}

        if (soulReward > 0)
        {
            soulTrialCurrencyItem.SetItem(9, soulReward);
            soulTrialCurrencyItem.gameObject.SetActive(true);
        }
        else
        {
            soulTrialCurrencyItem.gameObject.SetActive(false);
        }
		
		levelName.text = LanUtil.GetLanStr(soulTrialConfig.Name);
		
		// Laid out again after the health and currency items are toggled above.
		rewardGrid.Reposition();
		
		UpdateRewardMultiply();
	}
	
	private void UpdateRewardMultiply()
	{
		int multiply = GameManager.Instance.SoulTrialMgr.RewardMulitply;
		// The badge appears only for a multiplier above 1; 1, 0 or a negative value hides it.
		if (multiply > 1)
		{
			multiplyRewardObj.SetActive(true);
			multiplyRewardLab.text = string.Format(LanUtil.GetLanStr(101001), multiply);
		}
		else
		{
			multiplyRewardObj.SetActive(false);
		}
	}
	
	private void OnRewardMultiplyChange()
	{
		UpdateRewardMultiply();
	}
	
	/// <summary>
	/// 设置已经通过的状态;
	/// </summary>
	public bool SetFinishState()
	{
		var soulTrialMgr = GameManager.Instance.SoulTrialMgr;
		// After every trial is passed, each row shows as finished and none as selected.
		if (soulTrialMgr.SoulTrialGlobalState == SoulTrialGlobalState.PassAll)
		{
			finishObj.SetActive(true);
			curSelectObj.SetActive(false);
			
			return true;
		}
		
		// Ids below the current one count as passed, e.g. current 5 marks 1 to 4 finished and
		// selects 5; the return value lets the panel find the first unfinished row.
		bool isFinish = _soulTrialId < soulTrialMgr.CurSoulTrialId;
		finishObj.SetActive(isFinish);	
		curSelectObj.SetActive(_soulTrialId == soulTrialMgr.CurSoulTrialId);
		
		return isFinish;
	}
}
