/*
 * Restarts the Android app by getting an instance from a Java helper class and calling its restart
 * method with an empty argument.
 */
using UnityEngine;

public static class RestartUtil
{
    public static void Restart()
    {
        using (var unityPlayer = new AndroidJavaClass("com.aldano.Util.RestartUtil"))
        {
            using (var currentActivity = unityPlayer.CallStatic<AndroidJavaObject>("getInstance"))
            {
                currentActivity.Call("restart", string.Empty);
            }
        }
    }
}
