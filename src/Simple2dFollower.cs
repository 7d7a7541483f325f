/*
 * Moves a Rigidbody2D toward a target Transform plus offset, axis by axis, in FixedUpdate. Each
 * axis moves only while its gap exceeds the margin, at up to speed units per second. Movement is
 * suspended while a TimeStopHandler reports time stopped. SetParent swaps the target and can link
 * this object's orientation to the target's ActorOrienter.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(ActorOrienter))]
public class Simple2dFollower : Base2dMove
{
    public Transform target = null;
    public bool isFollowParentOrientation = false;
    /// <summary>
    /// Per-axis dead zone. Because movement stops once the gap is within the margin, the follower
    /// settles up to this far from target plus offset rather than on it.
    /// </summary>
    public Vector2 margin = new Vector2(2f, 2f);
    public Vector2 speed = new Vector2(8f, 8f);
    public Vector2 offset = Vector2.zero;

    /// <summary>
    /// Only the sign of each component is used, as the step direction.
    /// </summary>
    Vector2 _speed = Vector2.one;
    bool _isPaused = false;
    Rigidbody2D _rigidbody2D = null;
    ActorOrienter _orienter = null;
    TimeStopHandler _timeStop = null;

    void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _orienter = GetComponent<ActorOrienter>();
        _timeStop = GetComponent<TimeStopHandler>();

        if (_timeStop != null)
        {
            _timeStop.OnTimeStopEvent += OnTimeStop;
        }
    }

    void OnDestroy()
    {
        if (_timeStop != null)
        {
            _timeStop.OnTimeStopEvent -= OnTimeStop;
        }
    }

    protected override void OnDisabled()
    {
        // Clears the pause flag so the follower is not left paused after re-enabling.
        _isPaused = false;

        // reset velocity
        if (clearVelocityWhenDisable)
        {
            _rigidbody2D.velocity = Vector2.zero;
        }
    }

    void OnTimeStop(bool isTimeStop)
    {
        // On resume while the component is not updating, velocity is zeroed so leftover velocity
        // cannot move the body.
        _isPaused = isTimeStop;

        // stop motion immediately
        if (!isTimeStop && !_isUpdating)
        {
            _rigidbody2D.velocity = Vector2.zero;
        }
    }

    void Start()
    {
        // Re-applies an inspector-assigned target through SetParent so that orientation linking
        // also happens for it.
        SetParent(target);
    }

    bool CheckXMargin()
    {
        return Mathf.Abs(_rigidbody2D.position.x - target.position.x - offset.x) > margin.x;
    }

    bool CheckYMargin()
    {
        return Mathf.Abs(_rigidbody2D.position.y - target.position.y - offset.y) > margin.y;
    }

    void FixedUpdate()
    {
        if (!_isUpdating || _isPaused || target == null)
        {
            return;
        }

        Vector2 position = _rigidbody2D.position;
        float distance = 0f;
        float deltaTime = 0f;

        // X
        if (CheckXMargin())
        {
            distance = target.position.x + offset.x - _rigidbody2D.position.x;
            _speed.x = distance > 0f ? 1 : -1;
            // With speed.x 8 and a 0.02 s fixed step, the step is 0.16. From a gap of 2.1 with
            // margin 2, one step leaves 1.94, and the axis then stops.
            deltaTime = _speed.x * speed.x * Time.fixedDeltaTime;
            // Clamps the step so a small margin cannot cause overshoot past target plus offset.
            if (Mathf.Abs(deltaTime) > Mathf.Abs(distance))
            {
                deltaTime = distance;
            }
            position.x += deltaTime;
        }

        // Y
        if (CheckYMargin())
        {
            distance = target.position.y + offset.y - _rigidbody2D.position.y;
            _speed.y = distance > 0f ? 1 : -1;
            deltaTime = _speed.y * speed.y * Time.fixedDeltaTime;
            if (Mathf.Abs(deltaTime) > Mathf.Abs(distance))
            {
                deltaTime = distance;
            }
            position.y += deltaTime;
        }

        // Both axes are applied in one MovePosition, so diagonal catch-up can move faster than
        // either speed component alone.
        _rigidbody2D.MovePosition(position);
    }

    public override void SetParent(Transform parent)
    {
        // A null parent is ignored, and the previous target is kept.
        if (parent == null)
            return;

        ActorOrienter orienter = parent.GetComponent<ActorOrienter>();

        // The orientation link is made only when the option is set and the parent has an
        // ActorOrienter. The target is replaced either way.
        if (isFollowParentOrientation && orienter != null)
        {
            _orienter.SetParent(orienter);
        }

        target = parent;
    }
}
