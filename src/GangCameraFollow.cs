/*
 * Moves this object's x toward a target's x with damping, stepping only when the gap exceeds
 * margin.x. The target comes from GangHomeSceneManager's player spawn event. Only x is driven; y
 * and z stay where they were when the target was set.
 */
using UnityEngine;

public class GangCameraFollow : MonoBehaviour
{
    public static readonly Vector3 MIN_MARGIN = new Vector3(0.0025f, 0.0025f, 0.0025f);

    // margin magnitude
    public static readonly float MIN_MARGIN_MAGINITUDE = 0.01f;

    Transform _target;

    Transform _cachedTransform;

    /// <summary>
    /// Margins whose magnitude is below MIN_MARGIN_MAGINITUDE are replaced by MIN_MARGIN in Awake.
    /// </summary>
    public Vector3 margin = MIN_MARGIN;
    public float smooth = 10;

    Vector3 _targetPos = Vector3.zero;

    public Transform Target
    {
        get { return _target; }
        set 
        {
            if (_target == value) return;
            _target = value;
            // Reseeds _targetPos from the current position so a new target keeps the present y and
            // z.
            _targetPos = _cachedTransform.position;
        }
    }

    public Vector3 Position { get { return _cachedTransform.position; } }

    void Awake()
    {
        SceneSingleton<GangHomeSceneManager>.Instance.PlayerSpawnEvent += OnPlayerSpawn;
        if (margin.magnitude < MIN_MARGIN_MAGINITUDE)
        {
            margin = MIN_MARGIN;
        }
        _cachedTransform = transform;
        _targetPos = _cachedTransform.position;
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        if (SceneSingleton<GangHomeSceneManager>.Instance != null)
        {
            SceneSingleton<GangHomeSceneManager>.Instance.PlayerSpawnEvent -= OnPlayerSpawn;
        }
    }

    void OnPlayerSpawn(Transform targetTrans)
    {
        // Null spawns are ignored so the current target is kept.
        if (targetTrans == null) return;
        Target = targetTrans;
    }

    void FixedUpdate()
    {
        Follow();
    }

    void Follow()
    {
        if (_target == null)
        {
            return;
        }

        float deltaTime = Time.deltaTime;

        float targetXPos = _target.position.x;

        float deltaX = Mathf.Abs(
            _cachedTransform.position.x - targetXPos);

        if (deltaX > margin.x)
        {
            // Lerp factor is smooth × deltaTime; inside FixedUpdate deltaTime is the fixed step.
            // For example, 10 × 0.02 = 0.2 covers 20% of the gap each step.
            _targetPos.x = Mathf.Lerp(_cachedTransform.position.x, targetXPos , smooth * deltaTime);
            _cachedTransform.position = _targetPos;
        }
    }
}
