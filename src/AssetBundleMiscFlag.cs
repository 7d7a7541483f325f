/// <summary>
/// AssetBundle杂项标记(按位与)
/// </summary>
public enum AssetBundleMiscFlag
{
    /// <summary>
    /// Test a flag with (miscFlag &amp; flag) != 0; Resident | Encrypted gives 3.
    /// </summary>
    None = 0,
    /// <summary>
    /// 常驻包(不缓存)
    /// </summary>
    Resident = 1 << 0,
    /// <summary>
    /// 是否加密(AssetBundle的加解密)
    /// </summary>
    Encrypted = 1 << 1,
    Reside = Resident,
}
