/// <summary>
/// Holds process-wide settings as public static fields that other code can read and overwrite at
/// run time. Only GAME_ALIAS is a compile-time constant.
/// </summary>
public class AppConst
{
    public const string GAME_ALIAS = "wyylfrtw"; //整个游戏的名称

    public static bool IsDisableUpdate = true;//禁止更新
    public static string Channel = string.Empty;//平台
    public static string Country = string.Empty;//国家
    public static string[] ResourceUrl = null;//资源更换地址
    public static string GameVersionUrl = string.Empty;//版本信息url
    public static int LocalAppVersion = -1;
    public static GameUpdate.GameVersion ServerGameVersionCache = null;//服务端的版本信息
    public static bool IsSeparate = true; //是否分包
    public static bool IsReleaseVer = true; // 是否为发布包（这样可以忽略SDK中的一些宏定义,适合当一些编译指令无法修改的情况下使用）
}
