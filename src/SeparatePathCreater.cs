using UnityEngine;

/// <summary>
/// Bundle paths of a game split into packages: a bundle downloaded into the persistent folder wins
/// over the copy shipped under StreamingAssets. Both roots are the AssetBundles folders.
/// </summary>
public class SeparatePathCreater : NormalPathCreater
{
    public SeparatePathCreater()
        : base(Application.persistentDataPath + "/AssetBundles/", Application.streamingAssetsPath + "/AssetBundles/")
    {
    }
}
