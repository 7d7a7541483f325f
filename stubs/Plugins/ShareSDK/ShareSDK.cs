// Stand-in of MobTech ShareSDK for Unity (not the SDK): a share service; nothing is shared and no result is reported.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { QZone, WeChat, WeChatMoments, QQ }

    public class ShareSDK : MonoBehaviour
    {
        public void Init(string appKey, string appSecret) { }

        /// <summary>Hands the content to the platform; here nothing is sent and no callback comes.</summary>
        public void ShareContent(int reqID, PlatformType platform, Hashtable content) { }
    }
}
