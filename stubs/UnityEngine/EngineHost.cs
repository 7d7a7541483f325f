// Stand-in of the Unity engine (not the engine): EngineHost, the host's entry that drives the player loop (frames, quit, reset).
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>Seconds per frame when above 0 (repeatable runs); 0 means real time.</summary>
        public static float FrameStep { get; set; }
        public static bool QuitRequested { get; private set; }
        /// <summary>The thread that runs the loop (the last to call Step or Reset).</summary>
        public static Thread MainThread { get; private set; }

        public static void RequestQuit() { QuitRequested = true; }

        /// <summary>Runs the given number of frames on the calling thread.</summary>
        public static void Step(int frames = 1)
        {
            MainThread = Thread.CurrentThread;
            for (int i = 0; i < frames; i++) PlayerLoop.RunFrame();
        }

        /// <summary>Starts what was enabled since the last frame's Start phase, as a frame does before its Update, where
        /// the device's input arrives (the Player's hands deliver between frames).</summary>
        public static void RunStarts() { PlayerLoop.RunStarts(); }

        /// <summary>Runs frames until Application.Quit or maxFrames (0: no limit); returns frames run. On quit, as in Unity,
        /// OnApplicationQuit is sent and then every object is destroyed (OnDisable, OnDestroy).
        /// In real time (FrameStep 0) frames are paced to Application.targetFrameRate (30 when unset, the mobile default).</summary>
        public static int RunUntilQuit(int maxFrames)
        {
            int frames = 0;
            while (!QuitRequested && (maxFrames <= 0 || frames < maxFrames))
            {
                double start = PlayerLoop.s_Clock.Elapsed.TotalSeconds;
                Step();
                frames++;
                if (FrameStep <= 0f)
                {
                    int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                    int rest = (int)((1.0 / fps - (PlayerLoop.s_Clock.Elapsed.TotalSeconds - start)) * 1000);
                    if (rest > 0) Thread.Sleep(rest);
                }
            }
            if (QuitRequested)
            {
                foreach (MonoBehaviour mb in PlayerLoop.s_Behaviours.ToArray())
                    if (mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnApplicationQuit");
                foreach (GameObject go in PlayerLoop.s_GameObjects.ToArray())
                    if (go.transform.m_Parent == null) PlayerLoop.DestroyNow(go);
            }
            return frames;
        }

        /// <summary>The app goes to the background (true) or comes back (false): as in Unity, every awake script gets OnApplicationPause.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in PlayerLoop.s_Behaviours.ToArray())
            {
                MethodInfo m = mb.m_Awoken && !mb.m_Destroyed ? Messages.Find(mb.GetType(), "OnApplicationPause", typeof(bool)) : null;
                if (m != null) Messages.Invoke(mb, m, new object[] { paused });
            }
        }

        /// <summary>Destroys every object, clears scenes, scheduled work and time, and the quit request (for tests).</summary>
        public static void Reset()
        {
            MainThread = Thread.CurrentThread;
            PlayerLoop.Reset();
            SceneManagement.SceneManager.Reset();
            QuitRequested = false;
        }
    }
}
