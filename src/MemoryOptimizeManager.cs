/*
 * Makes level start and level finish wait while portrait textures and a global resource list
 * finish loading asynchronously, and reacts to level and UI events. Awake subscribes its handlers
 * only when the static isOpen flag is set and MemoryManager.EnableOptimize is on; OnDestroy checks
 * the same two conditions before unsubscribing. When a level finishes, a coroutine pauses the
 * finish and resumes it only once the loads report completion. When loading starts for a level
 * other than the main one, or 0.2 seconds after the BattleShared UI group loads,
 * UnloadGlobalTexture is called.
 */
using UnityEngine;
using System.Collections;

public class MemoryOptimizeManager : Singleton<MemoryOptimizeManager>
{
	/// <summary>
	/// Static, so it applies to every instance; false skips all event subscriptions and their
	/// removal.
	/// </summary>
	private static bool isOpen = true;

	public ResourceListProxy globalResourceList;

	protected override void Awake()
	{
		base.Awake();
		if(!isOpen)
			return;
		MemoryManager memMgr = Singleton<MemoryManager>.Instance;
		
		if(!memMgr.EnableOptimize)
			return;
		
		// Only a warning in debug builds; the coroutines still call LoadAsync on this field.
		if (globalResourceList == null && Global.DEBUG)
			Debug.LogWarning(string.Format("Global resource list not bind!"));

		LevelManager levelMgr = Singleton<LevelManager>.Instance;
		levelMgr.LevelLoadedEvent += OnLevelLoaded;
		levelMgr.LevelFinishingEvent += OnLevelPreFinish;
		// 其实LevelUnloadedEvent、LevelFinishingEvent已经有类似的功能。但LevelFinishingEvent是在LevelEnding之前触发的。
		// 所以不需要监听LevelUnloadedEvent。
		levelMgr.LevelStartLoadingEvent += OnLevelUnload;

		Singleton<UIManager>.Instance.UIGroupLoadedEvent += OnUIGroupLoaded;
	}
	
	protected override void OnDestroy()
	{
		// These checks mirror Awake, so handlers are removed only under the same conditions that
		// added them.
		if(!isOpen)
			return;
		MemoryManager memMgr = Singleton<MemoryManager>.Instance;
		if (memMgr != null && memMgr.EnableOptimize)
		{
			LevelManager tmpLvlMgr = Singleton<LevelManager>.Instance;
			if (tmpLvlMgr != null)
			{
				tmpLvlMgr.LevelLoadedEvent -= OnLevelLoaded;
				tmpLvlMgr.LevelFinishingEvent -= OnLevelPreFinish;
				// 其实LevelUnloadedEvent、LevelFinishingEvent已经有类似的功能。但LevelFinishingEvent是在LevelEnding之前触发的。
				// 所以不需要监听LevelUnloadedEvent。
				tmpLvlMgr.LevelStartLoadingEvent -= OnLevelUnload;
			}

			UIManager uiMgr = Singleton<UIManager>.Instance;
			if (uiMgr != null)
			{
				uiMgr.UIGroupLoadedEvent -= OnUIGroupLoaded;
			}
		}
		
		base.OnDestroy();
	}
	
	void OnLevelLoaded()
	{
		if (Singleton<LevelManager>.Instance.IsMainLevel)
		{
		}
	}

	IEnumerator LevelStartPreload()
	{
		CharacterPortraitConfigs portraitConfig = CharacterPortraitConfigs.GetConfigs(1);
		if(portraitConfig == null)
			yield break;
		LevelManager levelMgr = Singleton<LevelManager>.Instance;
		// LevelStartResume runs only after both loads report done, so the level start stays paused
		// until then.
		levelMgr.LevelStartPause();
		portraitConfig.LoadTexturesAsync();
		
		globalResourceList.LoadAsync();

		while (!portraitConfig.IsFinishAsyncLoading || !globalResourceList.IsLoaded)
		{
			yield return null;
		}
		
		levelMgr.LevelStartResume();
	}

	/// <summary>
	/// Returning to the main level keeps the global texture; any other target, including an empty
	/// name, unloads it.
	/// </summary>
	void OnLevelUnload(string newLevel)
	{
		//断线重连的时候，新level可能为空，因为loading场景切换从断线重连那边卸载场景，所以这里不能直接监听那个事件
		if (Singleton<LevelManager>.Instance.MainLevel == newLevel)
			return;

		UnloadGlobalTexture();
	}

	void UnloadGlobalTexture()
	{
	}

	void OnLevelPreFinish(bool isSuccess)
	{
		StartCoroutine(LevelFinishPreload(isSuccess));
	}

	IEnumerator LevelFinishPreload(bool isSuccess)
	{
		CharacterPortraitConfigs portraitConfig = CharacterPortraitConfigs.GetConfigs(1);
		if(portraitConfig == null)
			yield break;
		LevelManager levelMgr = Singleton<LevelManager>.Instance;
		
		// LevelFinishResume is reached only after the waits below complete, so the finish is held
		// until then.
		levelMgr.LevelFinishPause();
		BattlePrepareMgr battlePrepareMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;

		if (isSuccess)
		{
			globalResourceList.LoadAsync();

			while (!portraitConfig.IsFinishAsyncLoading || !globalResourceList.IsLoaded)
			{
				yield return null;
			}
		}
		else
		{
			// On failure the global list is not requested, and portrait loading is not started
			// here either; the loop only polls the flag.
			while (!portraitConfig.IsFinishAsyncLoading)
			{
				yield return null;
			}
		}
		
		levelMgr.LevelFinishResume();
	}


	void OnUIGroupLoaded(UIGroupType group)
	{
		
		if (group == UIGroupType.BattleShared)
		{
			StartCoroutine(UnloadGlobalTextureAfterSeconds());
		}
	}
	
	IEnumerator UnloadGlobalTextureAfterSeconds()
	{
		// WaitForSeconds counts scaled game time, so a zero time scale keeps the unload waiting.
		yield return new WaitForSeconds(0.2f);

		UnloadGlobalTexture();
	}
}
