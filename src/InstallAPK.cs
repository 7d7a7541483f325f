/// <summary>
/// Installing a downloaded app package is the device's job; there is no installer here, so every
/// install reports that it could not start.
/// </summary>
public static class InstallAPK
{
    public static bool InstallApk(string path)
    {
        UnityEngine.Debug.LogWarning(string.Format("InstallApk: no installer on this platform, {0} not installed", path));
        return false;
    }
}
