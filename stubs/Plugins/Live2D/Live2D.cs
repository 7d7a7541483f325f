// Stand-in of the Live2D Cubism 2 SDK and its Unity sample framework (not the library): a renderer, kept as plain state; nothing is loaded or drawn.
using System.IO;
using UnityEngine;

namespace live2d
{
    public class Live2D
    {
        public const int L2D_RENDER_DRAW_MESH_NOW = 0;
        public const int L2D_RENDER_DRAW_MESH = 1;
    }

    public class Live2DModelUnity
    {
        public int getRenderMode() { return Live2D.L2D_RENDER_DRAW_MESH; }
    }
}

public static class LAppDefine
{
    public static bool DEBUG_DRAW_HIT_AREA = false;
}

public static class FileManager
{
    public static string getDirName(string path) { return Path.GetDirectoryName(path); }

    public static string getFilename(string path) { return Path.GetFileName(path); }
}

public class LAppLive2DManager
{
    static LAppLive2DManager s_Instance;

    public static LAppLive2DManager Instance { get { return s_Instance ?? (s_Instance = new LAppLive2DManager()); } }
}

/// <summary>A model of the sample framework: initialized once loaded; nothing is drawn or moved.</summary>
public class LAppModel
{
    live2d.Live2DModelUnity _model;

    public LAppModel(MonoBehaviour proxy) { }

    public bool isInitialized() { return _model != null; }

    public live2d.Live2DModelUnity GetLive2DModelUnity() { return _model; }

    public void LoadFromStreamingAssets(string dir, string name)
    {
        _model = new live2d.Live2DModelUnity();
    }

    public void LoadTextures() { }

    public void ReleaseTextures() { }

    public void Release() { _model = null; }

    public void Update() { }

    public void Draw() { }

    public void DrawHitArea() { }

    public void StartRandomMotion(string name, int priority) { }
}
