/*
 * Starts a camera zoom through the game scene manager and runs onFinished when the zoom completes
 * without being canceled. The finish handler is attached only if StartCameraZooming returns true.
 * It detaches itself on the first finish, canceled or not.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraZooming : MonoBehaviour
{
    /// <summary>
    /// Restore the camera target on zooming finished or not
    /// </summary>
    public bool isRestoreTarget = false;

    public int curveId;

    /// <summary>
    /// Zooming field of view delta
    /// </summary>
    public float delta = 1f;

    public float duration = 1f;

    /// <summary>
    /// Execute when the zooming is finished
    /// </summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    #region MonoBehaviour

    void Start()
    {
    }

    /// <summary>
    /// Unsubscribing here covers the component being destroyed before the zoom ends.
    /// </summary>
    void OnDestroy()
    {
        var gameSceneMgr = Singleton<GameSceneManager>.Instance;
        if (gameSceneMgr != null)
        {
            gameSceneMgr.PanningFinishEvent -= OnZoomingFinish;
        }
    }

    #endregion

    public void StartZooming()
    {
        var gameSceneMgr = Singleton<GameSceneManager>.Instance;
        if (gameSceneMgr.StartCameraZooming(curveId, duration, delta, isRestoreTarget))
        {
            // The handler listens on PanningFinishEvent, so any raise of that event ends the wait,
            // including one that comes from a pan.
            gameSceneMgr.PanningFinishEvent += OnZoomingFinish;
        }
    }

    private void OnZoomingFinish(bool isCanceled)
    {
        if (isCanceled == false)
        {
            EventDelegate.Execute(onFinished);
        }
        var gameSceneMgr = Singleton<GameSceneManager>.Instance;
        if (gameSceneMgr != null)
        {
            gameSceneMgr.PanningFinishEvent -= OnZoomingFinish;
        }
    }
}
