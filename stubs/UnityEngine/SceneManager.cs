// Stand-in of the Unity engine (not the engine): SceneManagement (scenes by name; the host fills a scene from sceneLoaded).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene s_Active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_Active; }

        /// <summary>Loads at the end of this frame (at once outside the loop): unloads every root not kept by DontDestroyOnLoad.
        /// Application.isLoadingLevel is true while a load waits.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!PlayerLoop.s_InFrame) { Load(sceneName); return; }
            Application.s_levelsLoading++;
            PlayerLoop.s_EndOfFrame.Add(() => { Application.s_levelsLoading--; Load(sceneName); });
        }

        /// <summary>Reaches progress 0.9 in the next frame, then loads in a later frame once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            int frame = Time.frameCount;
            Application.s_levelsLoading++;
            op.CompleteLater(() =>
            {
                if (op.progress < 0.9f) { op.progress = 0.9f; return false; }
                return op.allowSceneActivation && Time.frameCount > frame + 1;
            }, () => { Application.s_levelsLoading--; Load(sceneName); });
            return op;
        }

        static void Load(string sceneName)
        {
            foreach (GameObject go in PlayerLoop.s_GameObjects.ToArray())
                if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_Asset) PlayerLoop.DestroyNow(go);
            s_Active = new Scene(sceneName);
            try { sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset() { s_Active = default(Scene); Application.s_levelsLoading = 0; }
    }
}
