/*
 * Holds the debug settings the server pushes (two CDN addresses, a server list URL, a game version
 * and a debug value) in a form Newtonsoft.Json can serialize as plain public fields. It also has a
 * static switch that turns on the global debug and logging flags.
 */
using Newtonsoft.Json;
using UnityEngine;

public class DebugMode {
    public DebugMode(string cdn1, string cdn2, string serverlistUrl, string gameVersion, int debug) {
        this.cdn1 = cdn1;
        this.cdn2 = cdn2;
        this.serverlistUrl = serverlistUrl;
        this.gameVersion = gameVersion;
        this.debug = debug;
    }

    [JsonIgnore]
    public string[] DownloadURL {
        get {
            // Each slot is filled from cdn1 or cdn2 only while it is still empty, so once set it
            // keeps its value even if the fields change later. Every read also writes both
            // addresses to the Unity log.
            if (string.IsNullOrEmpty(_downloadURL[0])) {
                _downloadURL[0] = cdn1;
            }
            if (string.IsNullOrEmpty(_downloadURL[1])) {
                _downloadURL[1] = cdn2;
            }
            Debug.Log(string.Format("main CDN:{0} spare CDN:{1}", _downloadURL[0], _downloadURL[1]));
            return _downloadURL;
        }
    }

    [JsonIgnore]
    public bool IsValidCDNUrl {
        get {
            string[] downloadUrls = DownloadURL;
            for (int i = 0; i < downloadUrls.Length; ++i) {
                if (string.IsNullOrEmpty(downloadUrls[i])) {
                    return false;
                }
            }
            return true;
        }
    }

    public string cdn1;
    public string cdn2;
    public string serverlistUrl;
    public string gameVersion;
    public int debug;

    private string[] _downloadURL = new string[2];

    public static void EnableDebug() {
        Global.DEBUG = true;
        Global.LOG = true;
        Global.DATA_LOG = true;
        Debug.Log("start debug mode----------->");
    }
}
