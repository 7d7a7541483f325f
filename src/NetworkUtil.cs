using UnityEngine;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using GameUpdate;

#if UNITY_ANDROID
using ICSharpCode.SharpZipLib.Zip;
#elif UNITY_IOS
using Ionic.Zlib;
#endif

public class NetworkUtil
{
	public static void OpenWifi() {
	}
}
