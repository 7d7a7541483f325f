/*
 * Keeps the main camera and the battle actors inside a horizontal scene bound. Each level load
 * caches the main and background cameras, resets pan and bound state, and stores half the visible
 * width as a camera offset. In battle levels it also starts a repeating unscaled timer that pulls
 * players and bosses back into range. Zoom and pan requests detach the CameraFollow target and
 * tween the camera root. On finish or cancel, the target may be restored and PanningFinishEvent
 * fires. EnableSceneBound and DisableSceneBound swap the bound against one backup, push new limits
 * into CameraFollow, and shake runs through DOTween on both cameras.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameSceneManager : Singleton<GameSceneManager>
{
    /// <summary>
    /// Seconds between actor position fixes, measured in unscaled time by the timer started in
    /// OnLevelLoaded.
    /// </summary>
    public const float TICK_INTERVAL = 1.0f;
    /// <summary>
    /// Default right edge of the scene bound (10000); the default left edge is its negative in
    /// _sceneBound.
    /// </summary>
    public const float MAX_SCENE_BOUND = 10.0f * 1000.0f;

    /// <summary>
    /// Vertical range for actors: an actor outside [minY, maxY] is moved to initialY rather than
    /// clamped to the nearer edge.
    /// </summary>
    public float maxY = 30.0f;
    public float minY = -10.0f;
    public float initialY = 6.0f;

    /// <summary>
    /// Index into _cameraPanCurves used when a bound change pans the camera; the index is clamped,
    /// so out-of-range values pick the first or last curve.
    /// </summary>
    public int boundChangePanningCurve;
    public float boundChangePanningDuration = 0.5f;

    #region camera config area
    /// <summary>
    /// Preset for StartCameraZooming(int): delta is added to the camera root's z, and
    /// isRestoreTarget decides whether following resumes afterwards.
    /// </summary>
    [System.Serializable]
    public struct CameraRoomConfg
    {
        public float delta;
        public bool isRestoreTarget;
        public int curveId;
        public float duration;
    }

    /// <summary>
    /// Indexed by configId in StartCameraZooming(int).
    /// </summary>
    [SerializeField]
    private CameraRoomConfg[] _cameraRoomConfigList;
    /// <summary>
    /// Zoom and pan curve ids are clamped into these arrays; an empty array means the tween runs
    /// without a custom curve.
    /// </summary>
    [SerializeField]
    private AnimationCurve[] _cameraZoomCurves;
    [SerializeField]
    private AnimationCurve[] _cameraPanCurves;
    /// <summary>
    /// Indexed by ShakeCamera(int).
    /// </summary>
    [SerializeField]
    private ShakeArguments[] cameraShakeArgumentsConfigs;

    #endregion

    Camera _mainCamera;
    Camera _backgroundCamera;

    /// <summary>
    /// Kept so a new shake can complete and kill the previous one before starting.
    /// </summary>
    Tweener _cameraShakeTweener;
    Tweener _backgroundCamerShakeTweener;

    /// <summary>
    /// Root of the main camera hierarchy; this is the transform that zoom and pan tweens move.
    /// </summary>
    Transform _cameraTransform;

    #region zoom area
    CameraFollow _cameraFollow;

    /// <summary>
    /// Follow target saved when a pan or zoom detaches it, reattached in OnPanningFinishedPrivate
    /// when _isRestTarget is set.
    /// </summary>
    Transform _target;
    bool _isRestTarget;

    /// <summary>
    /// Optional override camera; while null, ActiveCamera and ActiveCameraTransfom fall back to the
    /// main camera and its root.
    /// </summary>
    Camera _activeCamera;
    Transform _activeCameraTransform;

    /// <summary>
    /// Created once in Awake and attached as the onFinished handler of every pan or zoom tween.
    /// </summary>
    EventDelegate _panDelegate;
    TweenPosition _panAndZoomTween;
    /// <summary>
    /// True from the start of a pan or zoom until OnPanningFinishedPrivate runs, whether the move
    /// finished or was canceled.
    /// </summary>
    bool _isPanning;
    #endregion

    #region camera bound
    /// <summary>
    /// x is the left and y the right world-x limit, used for actor clamping and for camera bounds.
    /// </summary>
    Vector2 _sceneBound = new Vector2(-10.0f * 1000.0f, GameSceneManager.MAX_SCENE_BOUND);
    /// <summary>
    /// Single backup slot: a second EnableSceneBound before DisableSceneBound overwrites it with
    /// the first call's bound.
    /// </summary>
    Vector2 _sceneBoundBackUp = Vector2.zero;

    /// <summary>
    /// Holds (halfWidth, -halfWidth) so the camera centre stays half a view inside each scene edge.
    /// </summary>
    Vector2 _cameraBoundOffset = Vector2.zero;
    #endregion

    /// <summary>
    /// Argument is true when a bound is enabled and false when it is restored.
    /// </summary>
    public event Callback<bool> SceneBoundChangedEvent;
    /// <summary>
    /// Argument is true when the move was canceled and false when it completed.
    /// </summary>
    public event Callback<bool> PanningFinishEvent;

    public Camera ActiveCamera
    {
        get { return _activeCamera != null ? _activeCamera : _mainCamera; }
        set
        {
            // Assigning null reverts both getters to the main camera.
            if (_activeCamera == value) return;
            _activeCamera = value;
            _activeCameraTransform = _activeCamera != null ? _activeCamera.transform : null;
        }
    }

    public Transform ActiveCameraTransfom
    {
        get { return _activeCameraTransform != null ? _activeCameraTransform : _cameraTransform; }
    }

    public bool IsPanning
    {
        get { return _isPanning; }
    }

    public Camera MainCamera { get { return _mainCamera; } }
    public CameraFollow CameraFollow { get { return _cameraFollow; } }
    public Vector2 SceneBound { get { return _sceneBound; } }

    /// <summary>
    /// Camera lookup is deferred to OnLevelLoaded; Awake only subscribes and builds the reusable
    /// finish delegate.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        LevelManager levelManager = Singleton<LevelManager>.Instance;
        levelManager.LevelLoadedEvent += OnLevelLoaded;

        _panDelegate = new EventDelegate(OnPanningFinished);
    }

    /// <summary>
    /// LevelManager may already be gone during teardown, hence the null check; the tick timer is
    /// canceled so Tick no longer runs after destruction.
    /// </summary>
    protected override void OnDestroy()
    {
        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if (levelManager != null)
        {
            levelManager.LevelLoadedEvent -= OnLevelLoaded;
        }

        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
        base.OnDestroy();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        // Marks the midpoint of the scene bound at y = 0; with the defaults this is x = 0.
        Vector3 position = new Vector3( (_sceneBound.x + _sceneBound.y) * 0.5f, 0, 0 );
        Gizmos.DrawWireSphere(position, 0.1f);
    }

    void OnLevelLoaded()
    {
        _mainCamera = Camera.main;

        GameObject backgroundCameraGo = GameObject.FindGameObjectWithTag("BackgroundCamera");
        if (backgroundCameraGo != null)
        {
            _backgroundCamera = backgroundCameraGo.GetComponent<Camera>();
        }
        else
        {
            _backgroundCamera = null;
        }

        // Only the references are dropped here; any running shake or pan tweener is not killed.
        _cameraShakeTweener = null;

        _panAndZoomTween = null;
        _isPanning = false;

        // Every level starts with the default bound and an empty backup.
        _sceneBound = new Vector2(-10.0f * 1000.0f, GameSceneManager.MAX_SCENE_BOUND);
        _sceneBoundBackUp = Vector2.zero;

        if (_mainCamera == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Main camera not bind!");
            }
        }
        else // calculate camera bound
        {
            Transform mainTransform = _mainCamera.transform;
            // The root is moved so the whole camera rig pans and zooms together.
            _cameraTransform = mainTransform.root;
            if (_cameraTransform == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Main camera no root parent!");
                }
                _cameraTransform = mainTransform;
            }

            _cameraFollow = _cameraTransform.GetComponent<CameraFollow>();

            float halfHorizonWidth = 0.0f;

            if (_mainCamera.orthographic)
            {
                // Orthographic half width is size times aspect, e.g. size 5 at 16:9 gives about
                // 8.89.
                halfHorizonWidth = _mainCamera.orthographicSize * _mainCamera.aspect;
            }
            else
            {
                // Perspective half width at the z = 0 plane is distance × tan(fov/2) × aspect,
                // with distance -z. For example, z = -10, fov 60 and aspect 1.5 give 10 × 0.577 ×
                // 1.5 ≈ 8.66.
                halfHorizonWidth = -_cameraTransform.position.z * Mathf.Tan(0.5f * _mainCamera.fieldOfView * Mathf.Deg2Rad) * _mainCamera.aspect;
            }
            // The positive x is later added to the left bound and the negative y to the right
            // bound, narrowing the range the camera centre may occupy.
            _cameraBoundOffset = new Vector2(halfHorizonWidth, -halfHorizonWidth);
        }

        // Any tick from the previous level is canceled before a new one may be scheduled.
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if (levelManager.IsBattleLevel)
        {
            // Registered with zero delay and TICK_INTERVAL on unscaled time, so pausing time scale
            // does not stop the clamping.
            _tickEvent = Singleton<TimerEventMgr>.Instance.Add(0.0f, Tick, 0, TICK_INTERVAL, TimeType.Unscaled);
        }
    }

    void Tick()
    {
        LevelManager levelManager = Singleton<LevelManager>.Instance;
        FixActorPosition(levelManager.PlayerList);
        FixActorPosition(levelManager.BossList);
    }

    /// <summary>
    /// Clamps x into [_sceneBound.x, _sceneBound.y]. For example, x = -10005 with default bounds
    /// becomes -10000. A y outside [minY, maxY] jumps to initialY, and the transform is written
    /// only when something changed.
    /// </summary>
    void FixActorPosition(List<ActorBasicState> actorList)
    {
        for (int i = 0; i < actorList.Count; ++i)
        {
            ActorBasicState actor = actorList[i];
            Transform trans = actor.CachedTransform;
            Vector3 orignalPos = trans.position;
            Vector3 newPos = orignalPos;
            if (orignalPos.x < _sceneBound.x)
            {
                newPos.x = _sceneBound.x;
            }
            else if (orignalPos.x > _sceneBound.y)
            {
                newPos.x = _sceneBound.y;
            }

            if (orignalPos.y < minY || orignalPos.y > maxY)
            {
                newPos.y = initialY;
            }

            if (newPos != orignalPos)
            {
                trans.position = newPos;
            }
        }
    }

    public bool StartCameraZooming(int configId)
    {
        // Rejects out-of-range ids, including negatives, before indexing the preset array.
        if (configId < 0 || configId >= _cameraRoomConfigList.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid camera zoom config id: " + configId);
            }
            return false;
        }
        CameraRoomConfg config = _cameraRoomConfigList[configId];
        return this.StartCameraZooming(config.curveId, config.duration, config.delta, config.isRestoreTarget);
    }

    /// <summary>
    /// Dollies the camera root along z by delta over duration. A move already running is canceled
    /// first, which restores its target and raises PanningFinishEvent(true). Returns false only
    /// when no main camera was found at level load.
    /// </summary>
    public bool StartCameraZooming(int curveId, float duration, float delta, bool isRestoreTarget)
    {
        if (_mainCamera == null) return false;

        if (_isPanning)
        {
            CancelCameraMoving();
        }

        if (Global.LOG)
        {
            Debug.Log("Start Zooming.");
        }

        AnimationCurve panAndZoomCurve = null;
        if (_cameraZoomCurves.Length > 0)
        {
            // Out-of-range ids are clamped; with 3 curves, id 7 selects curve 2.
            curveId = Mathf.Clamp(curveId, 0, _cameraZoomCurves.Length - 1);
            panAndZoomCurve = _cameraZoomCurves[curveId];
        }

        if (_cameraFollow != null)
        {
            // The saved target is replaced only if one is currently followed, so a target detached
            // by an earlier move is kept.
            if (_cameraFollow.Target != null)
            {
                _target = _cameraFollow.Target;
            }
            _cameraFollow.Target = null;
            _isRestTarget = isRestoreTarget;
        }

        _isPanning = true;

        Vector3 pos = _cameraTransform.position;
        pos.z += delta;

        // NOTE: do not need to check if position is out of bound here ( DON'T DO IT ! )
        _panAndZoomTween = TweenPosition.Begin(_cameraTransform.gameObject, duration, pos);
        _panAndZoomTween.worldSpace = true;
        // Starting point is set explicitly to the current root position.
        _panAndZoomTween.from = _cameraTransform.position;
        // Unlike panning, a null curve is assigned here when no zoom curves exist.
        _panAndZoomTween.animationCurve = panAndZoomCurve;

        _panAndZoomTween.SetOnFinished(_panDelegate);

        // A zero or negative duration also schedules OnPanningFinished through the timer with no
        // delay.
        if (duration <= 0.0f)
        {
            Singleton<TimerEventMgr>.Instance.Add(0.0f, OnPanningFinished, TimeType.Unscaled);
        }

        return true;
    }

    /// <summary>
    /// Pans to a world point; the follow target is detached only after the private overload has
    /// started the tween.
    /// </summary>
    public bool StartCameraPanning(int curveId, float duration, Vector3 target, bool isRestoreTarget)
    {
        if (this.StartCameraPanning(curveId, duration, target))
        {
            if (_cameraFollow != null)
            {
                if (_cameraFollow.Target != null)
                {
                    _target = _cameraFollow.Target;
                }
                _cameraFollow.Target = null;
                _isRestTarget = isRestoreTarget;
            }

            if (duration <= 0.0f)
            {
                Singleton<TimerEventMgr>.Instance.Add(0.0f, OnPanningFinished, TimeType.Unscaled);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Pans toward a transform's position, clamped to CameraFollow limits when one exists. The
    /// transform itself becomes the saved target, so with isFollowTarget the camera follows it
    /// afterwards.
    /// </summary>
    public bool StartCameraPanning(int curveId, float duration, Transform target, bool isFollowTarget)
    {
        Vector3 position = target.position;
        if (_cameraFollow != null)
        {
            position = _cameraFollow.GetClampedTarget(position);
        }

        if (this.StartCameraPanning(curveId, duration, position))
        {
            if (_cameraFollow != null)
            {
                _target = target;
                _cameraFollow.Target = null;
                _isRestTarget = isFollowTarget;
            }

            if (duration <= 0.0f)
            {
                Singleton<TimerEventMgr>.Instance.Add(0.0f, OnPanningFinished, TimeType.Unscaled);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Shared pan core: it cancels any running move, starts the tween and registers the finish
    /// delegate, but leaves follow state to the callers. A custom curve is set only when one
    /// exists.
    /// </summary>
    bool StartCameraPanning(int curveId, float duration, Vector3 position)
    {
        if (_mainCamera == null) return false;

        if (_isPanning)
        {
            CancelCameraMoving();
        }

        AnimationCurve panAndZoomCurve = null;
        if (_cameraPanCurves.Length > 0)
        {
            curveId = Mathf.Clamp(curveId, 0, _cameraPanCurves.Length - 1);
            panAndZoomCurve = _cameraPanCurves[curveId];
        }

        _isPanning = true;
        _panAndZoomTween = TweenPosition.Begin(_cameraTransform.gameObject, duration, position);
        _panAndZoomTween.worldSpace = true;
        if (panAndZoomCurve != null)
        {
            _panAndZoomTween.animationCurve = panAndZoomCurve;
        }

        _panAndZoomTween.SetOnFinished(_panDelegate);

        return true;
    }

    public void CancelCameraMoving()
    {
        // No-op when nothing is moving; otherwise the tween is disabled and the finish path runs
        // with isCanceled true.
        if (!_isPanning) return;
        _panAndZoomTween.enabled = false;
        OnPanningFinishedPrivate(true);
        if (Global.LOG)
        {
            Debug.Log("Camera panning canceled.");
        }
    }

    void OnPanningFinishedPrivate(bool isCanceled)
    {
        // The target is reattached only if the caller asked for restore; otherwise the camera
        // stays detached.
        if (_cameraFollow != null && _isRestTarget)
        {
            _cameraFollow.Target = _target;
        }
        _isPanning = false;

        if (PanningFinishEvent != null)
        {
            PanningFinishEvent(isCanceled);
        }
    }

    void OnPanningFinished()
    {
        OnPanningFinishedPrivate(false);
    }

    #region scene bound area
    /// <summary>
    /// Backs up the current bound, installs the new one and recomputes camera limits.
    /// cameraBoundOffset is added on top of the half-view offset, and listeners are then notified
    /// with true.
    /// </summary>
    public void EnableSceneBound(Vector2 sceneBound, Vector2 cameraBoundOffset)
    {
        _sceneBoundBackUp = _sceneBound;
        _sceneBound = sceneBound;
        UpdateCameraBoundry(cameraBoundOffset);

        if (SceneBoundChangedEvent != null)
        {
            SceneBoundChangedEvent(true);
        }
    }

    /// <summary>
    /// Builds CameraFollow limits: x comes from the scene bound narrowed by half the view plus the
    /// extra offset, and y keeps CameraFollow's own values. For example, bound (0, 20) with half
    /// width 8.9 gives min 8.9 and max 11.1.
    /// </summary>
    void UpdateCameraBoundry(Vector2 cameraBoundOffset)
    {
        if (_cameraFollow == null) return;

        Vector2 minBound = new Vector2(_sceneBound.x, _cameraFollow.MinBound.y);
        minBound.x += _cameraBoundOffset.x + cameraBoundOffset.x;
        Vector2 maxBound = new Vector2(_sceneBound.y, _cameraFollow.MaxBound.y);
        maxBound.x += _cameraBoundOffset.y + cameraBoundOffset.y;

        // When the view is wider than the bound, both limits collapse to the midpoint. For
        // example, bound (0, 10) with half width 8.9 gives 8.9 and 1.1, so both become 5.0.
        if (minBound.x > maxBound.x)
        {
            float x = (minBound.x + maxBound.x) * 0.5f;
            minBound.x = x;
            maxBound.x = x;
        }

        _cameraFollow.MinBound = minBound;
        _cameraFollow.MaxBound = maxBound;

        // With no followed target, for example while a pan has detached it, the camera is not
        // moved back inside the new limits.
        Transform target = _cameraFollow.Target;
        if (target == null) return;

        Vector3 pos = target.position;
        pos = _cameraFollow.GetClampedTarget(pos);
        // Pans to the clamped target position and restores following afterwards.
        StartCameraPanning(boundChangePanningCurve, boundChangePanningDuration, pos, true);
    }

    /// <summary>
    /// Restores the backed-up bound with no extra offset and notifies listeners with false.
    /// </summary>
    public void DisableSceneBound()
    {
        _sceneBound = _sceneBoundBackUp;
        UpdateCameraBoundry(Vector2.zero);

        if (SceneBoundChangedEvent != null)
        {
            SceneBoundChangedEvent(false);
        }
    }
    #endregion

    #region camera shake area

    public void ShakeCamera(Vector3 strenght, float duration, float vibrato = 10.0f, float randomness = 90.0f)
    {
        if (_cameraShakeTweener != null)
        {
            // Kill(true) completes the previous shake before the new one starts.
            _cameraShakeTweener.Kill(true);
        }
        // vibrato is truncated to an int; the final true makes the shake fade out over its
        // duration.
        _cameraShakeTweener = _mainCamera.DOShakePosition(duration, strenght, (int)vibrato, randomness, true);
        if (_backgroundCamerShakeTweener != null)
        {
            _backgroundCamerShakeTweener.Kill(true);
        }
        // The background camera is shaken with the same arguments only if one was found at level
        // load.
        if (_backgroundCamera != null)
        {
            _backgroundCamerShakeTweener = _backgroundCamera.DOShakePosition(duration, strenght, (int)vibrato, randomness, true);
        }
    }

    public void ShakeCamera(int index)
    {
        int length = cameraShakeArgumentsConfigs.Length;
        if (length == 0 || index >= length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Camera shake arguments index {0} is out of bound {1}!", index, length));
            }
            return;
        }
        ShakeArguments arguments = cameraShakeArgumentsConfigs[index];
        // Config frequency is passed as vibrato, and randomness keeps its default of 90.
        this.ShakeCamera(arguments.amplitude, arguments.duration, arguments.frequency);
    }
    #endregion

    #region camera moving area with node config

    /// <summary>
    /// Source of node positions for GetNearestSceneNodePos; null means no config is set.
    /// </summary>
    SceneNodeConfig _sceneNodeConfig;

    public void SetNodeConfig(SceneNodeConfig sceneNodeConfig)
    {
        if (_sceneNodeConfig == sceneNodeConfig) return;
        _sceneNodeConfig = sceneNodeConfig;
    }

    /// <summary>
    /// Returns the x of the first node, in array order, whose x is greater than curPos, or the last
    /// node's x if none is. Without a config it returns curPos plus the integer Random.Range(-1,
    /// 1), which is -1 or 0.
    /// </summary>
    public float GetNearestSceneNodePos(float curPos)
    {
        if (_sceneNodeConfig == null)
        {
            return curPos + UnityEngine.Random.Range(-1, 1);
        }

        Vector3[] nodeList = _sceneNodeConfig.nodeList;

        int nodeCount = nodeList.Length;

        for (int i = 0; i < nodeCount; ++i)
        {
            Vector3 pos = nodeList[i];
            if (curPos < pos.x)
            {
                return pos.x;
            }
        }

        return nodeList[nodeCount - 1].x;
    }
    #endregion

    /// <summary>
    /// Handle for the battle-level Tick timer, canceled on each level load and on destroy.
    /// </summary>
    TimerEvent _tickEvent;
}
