/*
 * Carries a level's preload setup: one prefab name loaded directly, one loaded asynchronously and
 * the base position for that asynchronous one; Clear resets all three to empty and zero.
 */
using UnityEngine;

public struct LevelContext {

	public string preloadPrefab;
    public string asyncPreloadPrefab;
	public Vector3 asyncPreloadPrefabBasePos;

    public LevelContext(string preloadPrefab,string asyncPreloadPrefab, Vector3 asyncPreloadPrefabBasePos) {

		this.preloadPrefab = preloadPrefab;
        this.asyncPreloadPrefab = asyncPreloadPrefab;
		this.asyncPreloadPrefabBasePos = asyncPreloadPrefabBasePos;
	}

	public void Clear() {

		preloadPrefab = string.Empty;
        asyncPreloadPrefab = string.Empty;
		asyncPreloadPrefabBasePos = Vector3.zero;
	}
}
