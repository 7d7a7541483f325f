// Stand-in of the Unity engine (not the engine): Debug (log to the console) and LogType.
using System;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Writes to the console; Application.logMessageReceived hears only the main thread's messages, as in Unity.</summary>
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, Text(message)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message)); }
        public static void LogError(object message) { Write(LogType.Error, Text(message)); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        /// <summary>The engine logs an exception thrown by a script message this way and goes on.</summary>
        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(LogType type, string text, string stackTrace = null)
        {
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else Console.Error.WriteLine("[" + type + "] " + text);
            Thread main = EngineHost.MainThread;
            if (Application.HasLogListeners && (main == null || main == Thread.CurrentThread))
                Application.CallLogCallback(text, stackTrace ?? new StackTrace(2, true).ToString(), type);
        }
    }
}
