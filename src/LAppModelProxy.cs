/*
 * Wraps one LAppModel in a Unity component that runs in edit mode too: the model object is built
 * in Awake and, when path is set, loaded from streaming assets using the directory and file name
 * FileManager splits from it. Texture loading and release follow OnEnable and OnDisable, and
 * OnDestroy releases the whole model. Each frame the model is updated and drawn either in Update
 * or in OnRenderObject, chosen by its render mode. The ModelDir and ModelName setters raise a
 * change flag that LoadModel clears, and _isLoaded gates motion requests.
 */
using UnityEngine;
using live2d;

[ExecuteInEditMode]
public class LAppModelProxy : MonoBehaviour
{
    public string path = string.Empty;
    public int sceneNo;

    // 실행 시점에 모델이 바뀌면 안된다.
    private LAppModel _model;
    private bool _isVisible = true;

    /// <summary>
    /// Raised only when a setter receives a value that differs, or by ReleaseModel; cleared by a
    /// successful LoadModel.
    /// </summary>
    private bool _isModelChanged;
    private bool _isLoaded;

    private string _modelDir = string.Empty;
    private string _modelName = string.Empty;

    public string ModelDir
    {
        get { return _modelDir; }
        set
        {
            if (_modelDir != value)
            {
                _modelDir = value;
                _isModelChanged = true;
            }
        }
    }

    public string ModelName
    {
        get { return _modelName; }
        set
        {
            if (_modelName != value)
            {
                _modelName = value;
                _isModelChanged = true;
            }
        }
    }

    private void Awake()
    {
        var instance = LAppLive2DManager.Instance;

        _model = new LAppModel(this);

        if (path != string.Empty)
        {
            ModelDir = FileManager.getDirName(path);
            ModelName = FileManager.getFilename(path);

            LoadModel();
        }
    }

    private void OnEnable()
    {
        LoadModelTextures();
    }

    private void OnDisable()
    {
        ReleaseModelTextures();
    }

    private void OnDestroy()
    {
        ReleaseModel();
    }

    public void LoadModel(string dir, string name)
    {
        ModelDir = dir;
        ModelName = name;
        LoadModel();
    }

    /// <summary>
    /// Returns early unless the directory or name changed since the last load, so calling
    /// LoadModel(dir, name) again with the same values does nothing.
    /// </summary>
    private void LoadModel()
    {
        if (!_isModelChanged)
        { return; }

        _model.LoadFromStreamingAssets(ModelDir, ModelName);

        _isModelChanged = false;
        _isLoaded = true;
    }

    private void LoadModelTextures()
    {
        if (_model == null)
        { return; }

        _model.LoadTextures();
    }

    private void ReleaseModelTextures()
    {
        if (_model == null)
        { return; }

        _model.ReleaseTextures();
    }

    private void ReleaseModel()
    {
        if (_model == null)
        { return; }

        _model.Release();
        _isLoaded = false;
        // Marks the model as changed so a later LoadModel reloads it even with an unchanged
        // directory and name.
        _isModelChanged = true;
    }

    private void OnRenderObject()
    {
        if (!_isVisible || !_model.isInitialized())
            return;

        // The immediate-draw mode is updated and drawn here, after cameras render; the queued mode
        // is handled in Update, so only one of the two paths draws in a frame.
        if (_model.GetLive2DModelUnity().getRenderMode() == Live2D.L2D_RENDER_DRAW_MESH_NOW)
        {
            _model.Update();
            _model.Draw();
        }

        if (LAppDefine.DEBUG_DRAW_HIT_AREA == true)
        {
            _model.DrawHitArea();
        }
    }

    private void Update()
    {
        if (!_isVisible || !_model.isInitialized())
        { return; }

        // Counterpart of OnRenderObject: only the queued draw-mesh mode is updated and drawn here.
        if (_model.GetLive2DModelUnity().getRenderMode() == Live2D.L2D_RENDER_DRAW_MESH)
        {
            _model.Update();
            _model.Draw();
        }
    }

    public void StartRandomMotion(string name, int priority = 3)
    {
        // 로드 되지 않은 오브젝트는 동작하지 않는다.
        if (!_isLoaded)
            return;

        _model.StartRandomMotion(name, priority);
    }

    public LAppModel GetModel()
    {
        return _model;
    }

    public void SetVisible(bool isVisible)
    {
        _isVisible = isVisible;
    }

    public bool GetVisible()
    {
        return _isVisible;
    }

    #region AudioSource
    public void ResetAudioSource()
    {
        var audios = this.gameObject.GetComponents(typeof(AudioSource));

        for (int i = 0; i < audios.Length; i++)
        {
            // Removes every AudioSource on this GameObject; Destroy takes effect at the end of the
            // frame, not immediately.
            Destroy(audios[i]);
        }
    }
    #endregion
}
