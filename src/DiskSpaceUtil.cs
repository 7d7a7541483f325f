/*
 * Wraps static calls on an Android Java helper class to read free disk space, delete a path and
 * delete media-store video info. Each method opens its own Java class handle and disposes it when
 * the call returns.
 */
using UnityEngine;

public class DiskSpaceUtil
{
    const string DISK_SPACE_JAVA_CLASS = "com.aldano.reachability.DiskSpaceUtil";

	public static int GetFreeSpace()
	{
        using (AndroidJavaClass diskSpaceJavaClass = new AndroidJavaClass(DISK_SPACE_JAVA_CLASS))
        {
            // The Java method returns a long, and it is cast to int before being returned.
            return (int)diskSpaceJavaClass.CallStatic<long>("getFreeSpace");
        }
	}

    public static void DeletePath(string path)
    {
        using (AndroidJavaClass diskSpaceJavaClass = new AndroidJavaClass(DISK_SPACE_JAVA_CLASS))
        {
            diskSpaceJavaClass.CallStatic("deletePath", path);
        }
    }

    public static void DeleteMediaStoreVideoInfo(AndroidJavaObject activityContext)
    {
        using (AndroidJavaClass diskSpaceJavaClass = new AndroidJavaClass(DISK_SPACE_JAVA_CLASS))
        {
            diskSpaceJavaClass.CallStatic("deleteMediaStoreVideoInfo", activityContext);
        }
    }
}
