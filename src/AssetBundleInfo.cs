using System.Collections.Generic;

/// <summary>
/// AssetBundle打包信息
/// </summary>
[System.Serializable]
public struct AssetBundleInfo
{
    /// <summary>
    /// 资源名
    /// </summary>
    public string name;

    /// <summary>
    /// 依赖项列表(改成从AssetBundleMainAsset的dependencies获取)
    /// Unity的AssetBundle支持依赖(引用)关系(MainAssetBundle上有个dependencies属性，包含依赖的AssetBundle名)
    /// </summary>
    public List<string> dependencyList;

    /// <summary>
    /// 杂项标记
    /// </summary>
    public int miscFlag;
}
