/*
 * Lets a touch drag pan the home-scene camera horizontally. Update turns a moved first touch over
 * the MainCityGround layer into a clamped target x. FixedUpdate eases the camera's local x toward
 * that target only in the Home scene while the main panel was the last opened. ForceDrag jumps
 * straight to a clamped x.
 */
using UnityEngine;

public class MainCityDrag : MonoBehaviour
{
    public static MainCityDrag Instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// Set in Awake; the most recently awakened instance wins.
    /// </summary>
    private static MainCityDrag _instance;
    public float sensitivity = 6.0f;
    public float smooth = 3.0f;
    /// <summary>
    /// Target local x between thresholdLefX and thresholdRightX, eased toward by FixedUpdate.
    /// </summary>
    public float _targetX;
    public float thresholdLefX = -18.6f;
    public float thresholdRightX = 10.3f;
    private float _direction;
    private Vector3 _targetPos;
    private float _moveDistance;
    private Camera mainCamera;
    private Transform mainCameraTrans;
    private Ray _ray;
    void Awake()
    {
        mainCamera = Camera.main;
        mainCameraTrans = mainCamera.transform;
        _targetPos = mainCameraTrans.localPosition;
        _instance = this;
    }
    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                _ray = mainCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // Raycast reaches 100 units and only the MainCityGround layer, so drags off the
                // ground are ignored.
                if (Physics.Raycast(_ray, out hit, 100, 1 << LayerMask.NameToLayer("MainCityGround")))
                {
                    _direction = Input.GetAxis("Mouse X");
                    _moveDistance = _direction * sensitivity;
                    // The target is measured from the current eased x, not the previous target.
                    // For example, x = 0, Mouse X 0.5 and sensitivity 6 give -3.
                    _targetX = _targetPos.x - _moveDistance;
                    if (_targetX > thresholdRightX)
                    {
                        _targetX = thresholdRightX;
                    }
                    if (_targetX < thresholdLefX)
                    {
                        _targetX = thresholdLefX;
                    }
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Skips easing outside the Home scene; when no scene manager exists, easing proceeds.
        if (SceneSingleton<MainSceneManager>.Instance && SceneSingleton<MainSceneManager>.Instance.CurSceneType != SceneType.Home)
            return;

        if (Singleton<UIManager>.Instance && Singleton<UIManager>.Instance.IsMainPanelLastOpened)
        {
            // Each fixed step covers smooth × deltaTime of the remaining gap, e.g. 3 × 0.02 = 6%.
            _targetPos.x = Mathf.Lerp(_targetPos.x, _targetX, smooth * Time.deltaTime);
            mainCameraTrans.localPosition = _targetPos;
        }
    }

    /// <summary>
    /// Sets the target without clamping to the thresholds.
    /// </summary>
    public void SetTargetX(float v)
    {
        _targetX = v;
    }

    public void ForceDrag(float targetX)
    {
        if (SceneSingleton<MainSceneManager>.Instance && SceneSingleton<MainSceneManager>.Instance.CurSceneType != SceneType.Home)
            return;

        if (targetX > thresholdRightX)
        {
            targetX = thresholdRightX;
        }
        if (targetX < thresholdLefX)
        {
            targetX = thresholdLefX;
        }
        _targetX = targetX;
        // Moves the camera immediately and sets the target equal to it, so FixedUpdate has no gap
        // to ease.
        _targetPos.x = targetX;
        mainCameraTrans.localPosition = _targetPos;
    }
}
