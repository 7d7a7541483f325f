/*
 * Publishes this object's camera as GameSceneManager's active camera while enabled, and on disable
 * sets it to null whichever camera is active then.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SetActiveCamera : MonoBehaviour
{
    private Camera _camera;

    void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        Singleton<GameSceneManager>.Instance.ActiveCamera = _camera;
    }

    void OnDisable()
    {
        Singleton<GameSceneManager>.Instance.ActiveCamera = null;
    }
}
