/*
 * Stores a serialized list of per-level resource entries and looks them up by level id.
 * GetLevelResource scans the list in order and returns the first entry whose id matches. When no
 * entry matches, it returns a shared fallback with id 0, empty names and a zero position.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelResourceConfig : SceneSingleton<LevelResourceConfig>, ISerializationCallbackReceiver {
    [System.Serializable]
    public struct LevelResource {
		public int id;
		public string levelName;
		public string preloadPrefab;
        public string asyncPreloadPrefab;
        public Vector3 asyncPreloadPrefabBasePos;

        public LevelResource(int id, string levelName, string preloadPrefab, string asyncPreloadPrefab, Vector3 asyncPreloadPrefabBasePos) {
            this.id = id;
            this.levelName = levelName;
            this.preloadPrefab = preloadPrefab;
            this.asyncPreloadPrefab = asyncPreloadPrefab;
            this.asyncPreloadPrefabBasePos = asyncPreloadPrefabBasePos;
        }
	}

	public List<LevelResource> levelConfigs;

	private static readonly LevelResource emptyConfig = new LevelResource( 0, string.Empty, string.Empty, string.Empty, Vector3.zero );

    public void OnAfterDeserialize() {
        // Runs Awake when Unity deserializes this object as well.
        Awake();
    }

    public void OnBeforeSerialize() {
    }

	public LevelResource GetLevelResource(int id)
	{
		for(int i = 0; i < levelConfigs.Count; i++)
		{
            LevelResource cfg =  levelConfigs[i];

            // With duplicate ids, the earliest entry wins. A returned id of 0 can come either from
            // the fallback or from a real entry with id 0.
            if (cfg.id == id)
			{
				return cfg;
			}
		}

		if(Global.DEBUG)
            Debug.LogWarning("Failed to find level config: " + id);

		return emptyConfig;
	}
}
