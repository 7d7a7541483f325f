using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Executes camera panning on trigger
/// </summary>
public class CameraPanning : MonoBehaviour
{
    /// <summary>
    /// Is it the target player's transform
    /// </summary>
    public bool isTargetPlayer;
    /// <summary>
    /// Target the current boss or not
    /// If it's true, the first boss of the level is used
    /// </summary>
    public bool isTargetBoss;
    /// <summary>
    /// The target position, only used if neither the player nor the boss is targeted
    /// </summary>
    public Vector3 target;
    /// <summary>
    /// Follow the target after panning or not
    /// </summary>
    public bool isFollowTarget = true;
    /// <summary>
    /// Restore the camera target on panning finished or not
    /// </summary>
    public bool isRestoreTarget = false;

    /// <summary>
    /// Using the world space version of the target
    /// </summary>
    public bool useWorldSpace = true;

    public float duration = 1f;
    public int curveId;

    /// <summary>
    /// Execute when the panning to target is finished
    /// </summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private Vector3 _worldPos;

    private TimerEvent _timerEvent;
    private bool _isTeleport = false;

    #region MonoBehaviour

    void Awake()
    {
        // A local target is converted once here, so moving this object later doesn't move the pan
        // point at runtime.
        _worldPos = useWorldSpace ? target : transform.TransformPoint(target);
    }

    void OnDestroy()
    {
        var gameSceneMgr = Singleton<GameSceneManager>.Instance;
        if (gameSceneMgr != null)
        {
            gameSceneMgr.PanningFinishEvent -= OnPanningFinish;
        }

        var timerEventMgr = Singleton<TimerEventMgr>.Instance;
        if (timerEventMgr != null && _timerEvent != null)
        {
            // A pending delayed pan is cancelled so the timer can't call Panning after this object
            // is destroyed.
            timerEventMgr.Cancel(_timerEvent);
            _timerEvent = null;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        // Recomputed for the gizmo so it follows editor edits. This also overwrites _worldPos.
        _worldPos = useWorldSpace ? target : transform.TransformPoint(target);
        Gizmos.DrawSphere(_worldPos, 0.5f);
    }

    #endregion

    public void StartPanning(bool isTeleport = false, float delay = 0f)
    {
        _isTeleport = isTeleport;
        // Teleport ignores the delay and pans at once with zero duration.
        if (delay > 0f && isTeleport == false)
        {
            var timerEventMgr = Singleton<TimerEventMgr>.Instance;
            // Any pending delayed pan is dropped, so repeated calls keep only the latest.
            if (_timerEvent != null)
            {
                timerEventMgr.Cancel(_timerEvent);
                _timerEvent = null;
            }
            _timerEvent = timerEventMgr.Add(delay, Panning, TimeType.Unscaled);
        }
        else
        {
            Panning();
        }
    }

    void Panning()
    {
        // Clears the timer whether the timer or a direct call got here, so a delayed pan can't run
        // again after an immediate one.
        if (_timerEvent != null)
        {
            Singleton<TimerEventMgr>.Instance.Cancel(_timerEvent);
            _timerEvent = null;
        }
        float time = _isTeleport ? 0f : duration;

        var gameSceneMgr = Singleton<GameSceneManager>.Instance;
        bool ret = false;
        if (isTargetPlayer || isTargetBoss)
        {
            var levelMgr = Singleton<LevelManager>.Instance;
            Transform target = null;
            // If both flags are set, the player takes precedence over the boss.
            if (isTargetPlayer)
            {
                ActorBasicState mainPlayer = levelMgr.MainPlayer;
                if (mainPlayer != null)
                {
                    target = mainPlayer.CachedTransform;
                }
            }
            else if (isTargetBoss)
            {
                var bossList = Singleton<LevelManager>.Instance.BossList;
                if (bossList.Count > 0)
                {
                    target = bossList[0].CachedTransform;
                }
            }

            if (target == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("cur panning target is null");
                }
                // With no target nothing pans and onFinished never runs.
                return;
            }
            // For a transform target the last argument is isFollowTarget. For a fixed point it is
            // isRestoreTarget.
            ret = gameSceneMgr.StartCameraPanning(curveId, time, target, isFollowTarget);
        }
        else
        {
            ret = gameSceneMgr.StartCameraPanning(curveId, time, _worldPos, isRestoreTarget);
        }

        if (ret)
        {
            // Subscribes only when the manager accepted the pan. The handler removes itself after
            // the first finish.
            gameSceneMgr.PanningFinishEvent += OnPanningFinish;
        }
    }

    private void OnPanningFinish(bool isCanceled)
    {
        // A cancelled pan skips onFinished but still unsubscribes.
        if (isCanceled == false)
        {
            EventDelegate.Execute(onFinished);
        }
        var gameSceneMgr = Singleton<GameSceneManager>.Instance;
        if (gameSceneMgr != null)
        {
            gameSceneMgr.PanningFinishEvent -= OnPanningFinish;
        }
    }
}
