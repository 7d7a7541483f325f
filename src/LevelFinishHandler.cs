/*
 * Reacts to level-finish events for the level. When a finish condition is met, it slows time and
 * can play a UI effect. Before the finish screen, it runs the configured delegates and tells the
 * manager whether it did. When finishing, it starts async preloads of the win or lose resource
 * list. It subscribes in Start and unsubscribes in OnDestroy, with null checks on the managers.
 */
using System.Collections.Generic;
using UnityEngine;

// mono script: level
public class LevelFinishHandler : MonoBehaviour
{
	// 处理结算界面
	public string defaultLevelFinishEffect = string.Empty; // 结算前调用滚镜头

	// 结算前
	public List<EventDelegate> levelPreFinishEvent; // 结算界面UI

	// 结算后退出场景
	public List<string> levelFinishWinPreloadList; // 退出战斗界面需要加载的资源
	public List<string> levelFinishLosePreloadList; // 退出战斗界面需要加载的资源

	/// <summary>
	/// These flags and the three time values below are passed straight to EffectManager.SlowTime
	/// when a finish condition is met.
	/// </summary>
	public bool enterLerp = false;
	public bool exitLerp = false;

	public float timeScale = 1;
	public float timeScaleLerpTime = 0.1f;
	public float timeScaleDelay = 0.5f;

	private void Start()
	{
		LevelFinishManager finishMgr = Singleton<LevelFinishManager>.Instance;
		if (finishMgr != null)
		{
			finishMgr.LevelMeetFinishConditionEvent += OnLevelMeetFinishCondition;
			finishMgr.LevelPreFinishEvent += OnLevelPreFinish;
		}
		Singleton<LevelManager>.Instance.LevelFinishingEvent += OnLevelFinishing;
	}

	private void OnDestroy()
	{
		LevelFinishManager finishMgr = Singleton<LevelFinishManager>.Instance;
		if (finishMgr != null)
		{
			finishMgr.LevelMeetFinishConditionEvent -= OnLevelMeetFinishCondition;
			finishMgr.LevelPreFinishEvent -= OnLevelPreFinish;
		}
		LevelManager mgr = Singleton<LevelManager>.Instance;
		if (mgr != null)
		{
			mgr.LevelFinishingEvent -= OnLevelFinishing;
		}
	}

	private void OnLevelMeetFinishCondition(LevelFinishType type)
	{
		EffectManager effectMgr = Singleton<EffectManager>.Instance;
		effectMgr.SlowTime(timeScale, timeScaleLerpTime, timeScaleDelay, enterLerp, exitLerp, true);
		// An empty name turns the UI effect off.
		if (defaultLevelFinishEffect != string.Empty)
		{
			effectMgr.PlayUIEffect(defaultLevelFinishEffect, false);
		}
	}

	private bool OnLevelPreFinish()
	{
		// Returns false when no delegates are set, so the manager knows nothing was shown.
		if (levelPreFinishEvent.Count == 0)
			return false;
		EventDelegate.Execute(levelPreFinishEvent);
		return true;
	}

	/// <summary>
	/// Forwards to LevelFinishManager.FinishLevel, and does nothing if the manager is null.
	/// </summary>
	public void FinishLevel()
	{
		LevelFinishManager finishMgr = Singleton<LevelFinishManager>.Instance;
		if (finishMgr != null)
		{
			finishMgr.FinishLevel();
		}
	}

	private void OnLevelFinishing(bool isWin)
	{
		ResourcesManager resMgr = Singleton<ResourcesManager>.Instance;
		// Only the list for the actual result is preloaded, one asynchronous Transform load per
		// entry.
		if (isWin)
		{
			for(int i=0; i<levelFinishWinPreloadList.Count; ++i)
				resMgr.PreLoadAssetAsyn<Transform>(levelFinishWinPreloadList[i]);
		}else{
			for(int i=0; i<levelFinishLosePreloadList.Count; ++i)
				resMgr.PreLoadAssetAsyn<Transform>(levelFinishLosePreloadList[i]);
		}
	}
}
