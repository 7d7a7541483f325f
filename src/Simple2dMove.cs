/*
 * Gives a Rigidbody2D a launch velocity at an angle, then adds constant acceleration for a limited
 * time, mirroring both on the x axis when the ActorOrienter faces left. The launch is applied on
 * the first non-kinematic FixedUpdate after enabling, and OnEnabled resets both the launch flag
 * and the acceleration clock. Kinematic bodies are skipped entirely, so TimeStopHandler's freeze
 * also pauses this motion. Optionally the sprite is rotated to point along the velocity.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(ActorOrienter))]
public class Simple2dMove : Base2dMove
{
    public float direction = 0f;
    public float velocity = 0f;
    public float accDirection = 0f;
    public float acceleration = 0f;
    /// <summary>
    /// Acceleration continues while the elapsed time is at most this value. Because the check runs
    /// before the increment, a value of 0 still yields one step.
    /// </summary>
    public float accTime = 0f;
    public bool isOrientToVelocity = false;

    float _accelerateTime = 0f;
    Vector2 _accDirection = Vector2.zero;
	Vector2 _fixedAccDirection = Vector2.zero;
    bool _isVelocityApplied = false;
    Rigidbody2D _rigidbody2D;
    ActorOrienter _orienter;
	Vector3 _forward = Vector3.zero;
    TimeStopHandler _timeStop;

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

    protected override void OnEnabled()
    {
        _isVelocityApplied = false;
        _accelerateTime = 0f;

        float rad = Mathf.Deg2Rad * accDirection;
        // Angles are degrees counterclockwise from +x; for example, 90 gives (0, 1). The vector is
        // cached here and mirrored per step.
        _accDirection = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }

    protected override void OnDisabled()
    {
        // reset velocity
        if (clearVelocityWhenDisable)
        {
            _rigidbody2D.velocity = Vector2.zero;
        }
    }

    void OnTimeStop(bool isTimeStop)
    {
        // stop motion immediately
        if (!isTimeStop && !_isUpdating)
        {
            _rigidbody2D.velocity = Vector2.zero;
        }
    }

    void FixedUpdate()
    {
        if (!_isUpdating)
            return;

        // A body frozen by a time stop is kinematic, so neither the launch nor acceleration runs.
        // The acceleration clock also does not advance.
        if (_rigidbody2D.isKinematic)
        {
            return;
        }

        if (!_isVelocityApplied)
        {
            _isVelocityApplied = true;

            // velocity
            float rad = Mathf.Deg2Rad * direction;
            Vector2 velocityDirection = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));

            // Only x is mirrored. Direction 30 with velocity 10 facing left gives roughly (-8.66,
            // 5).
            velocityDirection.x *= _orienter.IsFacingRight ? 1f : -1f;
            _rigidbody2D.velocity = velocityDirection * velocity;

            FixOrientation();
        }

        if (_accelerateTime <= accTime)
        {
            // acceleration
            float deltaTime = Time.fixedDeltaTime;
            _accelerateTime += deltaTime;

            _fixedAccDirection = _accDirection;
            _fixedAccDirection.x *= _orienter.IsFacingRight ? 1f : -1f;
            float deltaMotion = acceleration * deltaTime;
            // Adds acceleration times the fixed step to the current velocity, so gravity or
            // collisions stay in effect alongside it.
            _rigidbody2D.velocity += deltaMotion * _fixedAccDirection;

            FixOrientation();
        }
    }

    void FixOrientation()
    {
        if (isOrientToVelocity)
        {
			Vector2 velocity = _rigidbody2D.velocity;

            // Building forward as (0, -vy, vx) makes LookRotation's pitch equal the velocity's
            // climb angle; for example, a velocity of (1, 1) gives 45 degrees.
            _forward.y = -velocity.y;
            _forward.z = velocity.x;
            float angle = Quaternion.LookRotation(_forward).eulerAngles.x;

            // The angle is negated when facing left, matching the x mirroring applied to the
            // motion.
            angle *= _orienter.IsFacingRight ? 1f : -1f;

            Vector3 rotation = transform.eulerAngles;
            rotation.z = angle;

            transform.eulerAngles = rotation;
        }
    }
}
