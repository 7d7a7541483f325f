/*
 * On Start, forces a garbage collection, then forwards LevelLoader's stored target scene to either
 * an async or an immediate load. The start event is suppressed because LoadLevelAsyncPreview has
 * already sent it.
 */
using UnityEngine;

public class LoadNewLevel : MonoBehaviour {
    void Start () {
        MemoryManager.GCCollect();

        LevelLoader loader = LevelLoader.Instance;
        if (Global.LOG)
            Debug.Log("Start load new level: " + loader.NewLevel);

        if (loader.IsAsyncLoad) {
            loader.LoadLevelAsync(loader.NewLevel, loader.IsAutoActive, false);
        } else {
            loader.LoadLevel(loader.NewLevel, false, true);
        }
    }
}
