/*
 * Prepares a level as its scene loads: Awake collects memory, sets the UI group before
 * LevelManager.OnLevelLoaded, applies the actor auto-unload setting and starts high-priority loads
 * of the listed panels; Start sets the default music before calling LevelManager.OnLevelStart.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelInitializer : MonoBehaviour {   

	public List<PanelType> preloadPanelList;

	public bool isAutoUnloadActorPrefab;

	public string backGroundMusic;

    public UIGroupType uiGroup = UIGroupType.Count;

    private void Awake() {
        
        MemoryManager.GCCollect();

        Singleton<UIManager>.Instance.CurUiGroupType = uiGroup; 

        if (Global.DATA_LOG) { Debug.LogFormat("Before LevelInitializer Awake:{0}", Time.realtimeSinceStartup); }
		
        Singleton<LevelManager>.Instance.OnLevelLoaded();

        if (Global.DATA_LOG) { Debug.LogFormat("After LevelInitializer Awake:{0}", Time.realtimeSinceStartup); }
		
        Singleton<ActorResourceManager>.Instance.IsAutoUnload = isAutoUnloadActorPrefab;

        PreLoadPanel();
	}

	private void PreLoadPanel() {
		
		UIManager uiManager = Singleton<UIManager>.Instance;

		// Each panel request is only started here and not waited on.
		for (int i = 0; i < preloadPanelList.Count; i++) {
			
			PanelType panelType = preloadPanelList[i];
			
			uiManager.LoadPanelAsync(panelType, ResourcePriority.High);
		}
	}

	private void Start() {
		
		if (Global.DATA_LOG) { Debug.LogFormat("LevelInitializer Start:{0}", Time.realtimeSinceStartup); }
				
		Singleton<LevelBackgroundMusic>.Instance.DefaultMusic = backGroundMusic;
		
		Singleton<LevelManager>.Instance.OnLevelStart();
	}
}
