// Stand-in of the Unity engine (not the engine): Screen, Resolution, SystemInfo, QualitySettings, SleepTimeout, Handheld (plain device state).
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>A 1280x720 screen; SetResolution changes it at once.</summary>
    public static class Screen
    {
        static Resolution s_resolution = new Resolution { width = 1280, height = 720 };

        public static int width { get { return s_resolution.width; } }
        public static int height { get { return s_resolution.height; } }
        public static Resolution currentResolution { get { return s_resolution; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// Unity switches resolution at the end of the frame; here it happens at once, and
        /// fullscreen is ignored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { s_resolution = new Resolution { width = width, height = height }; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>This machine as a player sees it: no graphics device, the host's processor, memory and OS.</summary>
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Only the machine name is hashed, so machines with the same name get the same
                // value, unlike Unity's device-based identifier.
                using (SHA1 sha = SHA1.Create())
                    return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
            }
        }

        public static string deviceModel { get { return "PC"; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string processorType
        {
            get
            {
                // Gives an architecture name, not the processor name that Unity gives.
                switch (RuntimeInformation.ProcessArchitecture)
                {
                    case Architecture.Arm: return "ARMv7";
                    case Architecture.Arm64: return "ARM64";
                    case Architecture.X86: return "x86";
                    default: return "x86_64";
                }
            }
        }
    }

    /// <summary>No movie player here: nothing is shown and the call returns at once.</summary>
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // Always false; the arguments are ignored.
            return false;
        }
    }
}
