// Stand-in of the Unity engine (not the engine): Application (paths, platform, quit, log event).
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every message logged through Debug on the main thread, with its stack trace.</summary>
        public static event LogCallback logMessageReceived;

        internal static bool HasLogListeners { get { return logMessageReceived != null; } }
        internal static void CallLogCallback(string text, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(text, stackTrace, type);
        }

        static string s_dataPath;

        /// <summary>The checkout's src/ folder (GAME_DATA_PATH overrides), found by walking up to src/Game.csproj.</summary>
        public static string dataPath
        {
            get
            {
                if (s_dataPath != null) return s_dataPath;
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); path == null && dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj"))) path = Path.Combine(dir.FullName, "src");
                return s_dataPath = (path ?? AppContext.BaseDirectory).Replace('\\', '/').TrimEnd('/');
            }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        /// <summary>The writable folder the host sets through EngineHost.PersistentDataPath; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = EngineHost.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/').TrimEnd('/');
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { EngineHost.RequestQuit(); }

        /// <summary>Scene loads under way; SceneManager counts its asynchronous loads here.</summary>
        internal static int s_levelsLoading;
        public static bool isLoadingLevel { get { return s_levelsLoading > 0; } }

        /// <summary>No browser here.</summary>
        public static void OpenURL(string url) { }
    }

    public static partial class EngineHost
    {
        static string s_persistentDataPath;

        /// <summary>Application.persistentDataPath; by default a folder under the system temp folder.</summary>
        public static string PersistentDataPath
        {
            get { return s_persistentDataPath ?? Path.Combine(Path.GetTempPath(), "Game", "persistent"); }
            set { s_persistentDataPath = value; }
        }
    }
}
