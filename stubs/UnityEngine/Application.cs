// Stand-in of the Unity engine (not the engine): Application (paths, platform, quit, log event).
namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every message logged through Debug, with its stack trace.</summary>
        public static event LogCallback logMessageReceived;

        internal static bool HasLogListeners { get { return logMessageReceived != null; } }
        internal static void CallLogCallback(string text, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(text, stackTrace, type);
        }
    }
}
