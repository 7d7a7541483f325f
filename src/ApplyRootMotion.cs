/*
 * Drives a Rigidbody2D from an animated rootMotion transform's local offset. OnAnimatorMove only
 * notices when the layer-0 animator state changes and sets a flag. FixedUpdate then records the
 * body position as the origin and the root offset as the baseline. On each later fixed step where
 * the offset has moved, the body is placed at the origin plus the offset, with x mirrored when the
 * actor faces left. The step after a move, velocity is zeroed.
 */
using UnityEngine;

/// <summary>
/// 为 RootMotion 提供支持
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(ActorOrienter))]
[RequireComponent(typeof(Rigidbody2D))]
public class ApplyRootMotion : MonoBehaviour
{
    public Transform rootMotion;

    private Animator _animator;
    private int _curStateNameHash;
    private bool _isStateChanged;
    private ActorOrienter _actorOrienter;
    private Rigidbody2D _rigidbody;

    private bool _isApplyed;

    private const float EPSILON = 0.00001f;

    private Vector2 _initialPostion = Vector2.zero;

    private Vector3 _lastRootPosition = Vector3.zero;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _actorOrienter = GetComponent<ActorOrienter>();
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        if (rootMotion == null && Global.DEBUG)
        {
            Debug.LogWarning(name + ": Dependencies not bind properly!");
        }
    }

    private void OnAnimatorMove()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        // Compares full path hashes so that only entering a new state sets the flag; position work
        // happens in FixedUpdate.
        if (stateInfo.fullPathHash == _curStateNameHash)
            return;

        _curStateNameHash = stateInfo.fullPathHash;
        _isStateChanged = true;
    }

    private void FixedUpdate()
    {
        if (rootMotion == null)
            return;

        // Clears velocity left over from the previous step's MovePosition.
        if (_isApplyed)
        {
            _rigidbody.velocity = Vector2.zero;
            _isApplyed = false;
        }

        // While a transition runs nothing is applied, so the origin capture waits until the new
        // state settles.
        if (_animator.IsInTransition(0))
            return;

        Vector3 newRootPositon = rootMotion.localPosition;

        if (_isStateChanged)
        {
            _isStateChanged = false;
            _initialPostion = (Vector2)_rigidbody.position;
            _lastRootPosition = newRootPositon;
        }

        //Check whether action is currently running
        if ((newRootPositon - _lastRootPosition).sqrMagnitude < EPSILON)
        {
            // sqrMagnitude below 0.00001 means a move under about 0.0032 units, which counts as no
            // root motion this step.
            return;
        }

        //RootMotion was added in this frame
        _lastRootPosition = newRootPositon;

        //Apply to root
        _isApplyed = true;

        // The position is absolute from the origin, not incremental. Example: an offset of 2 while
        // facing left puts the body 2 units left of the origin.
        Vector2 newPosition = _initialPostion;

        newPosition.x += _actorOrienter.IsFacingRight ? _lastRootPosition.x : -_lastRootPosition.x;

        newPosition.y += _lastRootPosition.y;


        _rigidbody.MovePosition(newPosition);
    }
}
