/*
 * Handles the server's debug message and, when Global.DEBUG is on at construction, collects Unity
 * log output into a capped in-memory list that Save writes to Cache/LogOut.txt. A debug message
 * either stores its settings as DebugMode JSON in Cache/DebugMode.txt and shows them in a tip, or
 * deletes that file. The constructor subscribes to the protocol event and the log callback, and
 * Destroy removes both under the same conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using Newtonsoft.Json;

public class GMMgr : GameSystem {
    public const int MAX_LOG_COUNT = 2000;

    // 打印进来的log,需要写入之前本地Cache文件的log文本中.需要限制log的数量
    private List<string> _logList = new List<string>();

    public GMMgr() {
        UnityNetWork unNetWork = Singleton<UnityNetWork>.Instance;
        Protocol protocol = unNetWork.Protocol;
        protocol.OnResDebugMessage += new MessageEvent.MessageDelegate(ResDebug);
        if (Global.DEBUG) {
            Application.logMessageReceived += HandleLog;
        }
    }

    public override void Destroy() {
        UnityNetWork unNetWork = Singleton<UnityNetWork>.Instance;
        if (unNetWork != null) {
            Protocol protocol = unNetWork.Protocol;
            protocol.OnResDebugMessage -= new MessageEvent.MessageDelegate(ResDebug);
        }
        if (Global.DEBUG) {
            Application.logMessageReceived -= HandleLog;
        }
    }

    private void ResDebug(Message msg) {
        var debugMsg = msg as ResDebugMessage;
        string cdn1 = string.IsNullOrEmpty(debugMsg.Cdn1) ? string.Empty : debugMsg.Cdn1;
        string cdn2 = string.IsNullOrEmpty(debugMsg.Cdn2) ? string.Empty : debugMsg.Cdn2;
        string serverlistUrl = string.IsNullOrEmpty(debugMsg.ServerlistUrl) ? string.Empty : debugMsg.ServerlistUrl;
        string gameVersion = string.IsNullOrEmpty(debugMsg.GameVersion) ? string.Empty : debugMsg.GameVersion;
        string debugInfo = string.Format("cdn1:{0}\n cdn2:{1}\n serverlistUrl:{2}\n gameVersion:{3},debug:{4}",
            cdn1, cdn2, serverlistUrl, gameVersion, debugMsg.Debug);
        Debug.Log(debugInfo);

        // A Debug value of 0 turns debug mode on; any other value deletes the saved file instead.
        bool debug = debugMsg.Debug == 0;

        if (debug) {
            DebugMode debugMode = new DebugMode(debugMsg.Cdn1, debugMsg.Cdn2, debugMsg.ServerlistUrl, debugMsg.GameVersion, debugMsg.Debug);
            string debugInfoJson = JsonConvert.SerializeObject(debugMode, Formatting.None);
            ResourceManager.SaveTextFile("Cache/DebugMode", debugInfoJson, ".txt");
            Singleton<AlertMgr>.Instance.OpenSimpleTips(debugInfo, null);
        } else {
            // Global.defaultStringBuilder is shared, so it is cleared before use and turned into a
            // string before anything else can reuse it.
            StringBuilder path = Global.defaultStringBuilder;
            path.Clear();
            path = path.Append("Cache/DebugMode").Append(".txt");
            ResourceManager.DeleteFile(path.ToString(), false);
        }
    }

    public override void Save() {
        if (Global.DEBUG) {
            StringBuilder context = Global.defaultStringBuilder;
            context.Clear();
            // Entries are joined with no separator, since each one already ends in a newline from
            // HandleLog.
            for (int i = 0; i < _logList.Count; i++) {
                string logMsg = _logList[i];
                context.Append(logMsg);
            }
            ResourceManager.SaveTextFile("Cache/LogOut", context.ToString(), ".txt");
        }
    }

    void HandleLog(string context, string stackTrace, LogType type) {
        // Assert messages are not captured; the four other log types are.
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Warning || type == LogType.Log) {
            DateTime time = System.DateTime.Now;
            string title = string.Format("time:{0}\n", string.Format("{0:HH:mm:ss}", time));
            StringBuilder msgSb = Global.defaultStringBuilder;
            msgSb.Clear();
            msgSb.Append(title).Append("\n");
            msgSb.Append(context).Append("\n");
            msgSb.Append(stackTrace).Append("\n");
            // The oldest entry is dropped only when the list already holds more than MAX_LOG_COUNT
            // entries, so the list stays at MAX_LOG_COUNT + 1 entries (2001 here) at most.
            if (_logList.Count > MAX_LOG_COUNT) {
                _logList.RemoveAt(0);
            }
            _logList.Add(msgSb.ToString());
        }
    }
}
