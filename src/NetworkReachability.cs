/*
 * Reads the device's network state from an Android Java singleton, fetched once in the static
 * constructor. It maps the integer that singleton returns onto NetworkStatus. The PascalCase
 * methods forward to the camelCase ones, and the start and stop notifier methods have empty
 * bodies.
 */
using UnityEngine;

public class NetworkReachability
{
    /// <summary>
    /// GetCurReachabilityStatus casts the raw Java integer straight to this enum, so these numeric
    /// values must match the ones the Java side returns.
    /// </summary>
    public enum NetworkStatus
    {
        NotReachable = 0,
        ReachableViaWiFi = 1,
        ReachableViaWWAN = 2,
    }

    static AndroidJavaObject _reachabilityJavaObj;

    /// <summary>
    /// Runs once, before first use of the class, so every later status query goes through the same
    /// Java instance.
    /// </summary>
    static NetworkReachability()
    {
        using (AndroidJavaClass reachabilityJavaCls = new AndroidJavaClass("com.aldano.reachability.Reachability"))
        {
            _reachabilityJavaObj = reachabilityJavaCls.CallStatic<AndroidJavaObject>("getInstance");
        }
    }
    
    public static void startReachabilityNotifier()
    {

    }

    public static void stopReachabilityNotifier()
    {

    }

    public static int getCurReachabilityStatus()
    {
        // Each call asks the Java object directly; no value is cached on the C# side.
        return _reachabilityJavaObj.Call<int>("getCurReachabilityStatus");
    }

    /// <summary>
    /// 启动监听
    /// </summary>
    public static void StartReachabilityNotifier()
    {
        NetworkReachability.startReachabilityNotifier();
    }

    /// <summary>
    /// 停止监听
    /// </summary>
    public static void StopReachabilityNotifier()
    {
        NetworkReachability.stopReachabilityNotifier();
    }

    /// <summary>
    /// 获取设备当前联网状态
    /// </summary>
    public static NetworkReachability.NetworkStatus GetCurReachabilityStatus()
    {
        return (NetworkReachability.NetworkStatus)NetworkReachability.getCurReachabilityStatus();
    }
}
