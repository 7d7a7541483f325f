/*
 * Singleton holding WeRec settings, plus GetSDKVersion, which reads Android's
 * Build.VERSION.SDK_INT through JNI.
 */
using UnityEngine;

public class WeRecSDK : Singleton<WeRecSDK>{

    public int gameId = 10001;

    // 录屏专用悬浮按钮开关
    public bool showFloatView = true;

    /// <summary>
    /// 获取手机系统SDK版本
    /// </summary>
    /// <returns>手机系统SDK版本</returns>
    public static int GetSDKVersion() {
        // The $ names the nested VERSION class of android.os.Build for the Java class lookup.
        AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION");
        return version.GetStatic<int>("SDK_INT");
    }
}
