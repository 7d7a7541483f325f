using UnityEngine.Events;
using Object = UnityEngine.Object;

/// <summary>
/// Loads assets by name for ResourcesManager and keeps them until UnLoadAsset. A name that failed
/// to load is not tried again until ClearFailedMap.
/// </summary>
public abstract class ResLoader
{
    public abstract void Init();

    public abstract T LoadAsset<T>(string assetName) where T : Object;

    /// <summary>
    /// Calls callBack with the asset (null on failure), at once when it is already loaded. Returns
    /// false when the name is known to fail.
    /// </summary>
    public abstract bool LoadAssetAsyn<T>(string assetName, UnityAction<string, T, object> callBack, object param) where T : Object;

    public abstract bool PreLoadAssetAsyn<T>(string assetName) where T : Object;

    public abstract bool PreLoadAsset<T>(string assetName) where T : Object;

    /// <summary>
    /// True once a load of the name has ended, loaded or failed.
    /// </summary>
    public abstract bool IsFinishLoad(string assetName);

    /// <summary>
    /// The asset if it is loaded; never starts a load.
    /// </summary>
    public abstract T FindAsset<T>(string assetName) where T : Object;

    public abstract T GetAsset<T>(string assetName) where T : Object;

    public abstract bool HaveAsset(string assetName);

    public abstract void UnLoadAsset(string assetName);

    public abstract void UnLoadUnUseAsset();

    public abstract void ClearFailedMap();
}
