/*
 * Freezes and restores one object's physics and animation when LevelManager raises its time-stop
 * event. On stop, the Rigidbody2D's velocity is saved and zeroed, and the body is made kinematic
 * and put to sleep. On resume, the saved velocity is restored and the body is made dynamic and
 * woken. The animator speed is set to 0 or 1, and OnTimeStopEvent then passes the same flag to
 * local listeners such as the move components.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class TimeStopHandler : MonoBehaviour
{
    Animator _animator = null;
    /// <summary>
    /// The Rigidbody2D is optional, while the Animator is required, so only physics handling is
    /// guarded.
    /// </summary>
    Rigidbody2D _rigidbody2d = null;
    /// <summary>
    /// The velocity captured at the last stop, restored on resume.
    /// </summary>
    Vector2 _oldVelocity;
    bool _isStopped = false;

    public event Callback<bool> OnTimeStopEvent;

    void Start()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.TimeStopEvent += OnGlobalTimeStop;

        _rigidbody2d = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();
    }

    void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;

        // Unsubscribing is skipped when no LevelManager instance is returned.
        if (levelMgr != null)
        {
            levelMgr.TimeStopEvent -= OnGlobalTimeStop;
        }
    }

    void OnGlobalTimeStop(bool isTimeStoped)
    {
        // Inactive objects skip the stop; the resume only applies to objects that were stopped,
        // including those deactivated mid-stop.
        if (isTimeStoped ? !gameObject.activeInHierarchy : !_isStopped)
            return;
        _isStopped = isTimeStoped;

        if (_rigidbody2d != null)
        {
            if (isTimeStoped)
            {
                _oldVelocity = _rigidbody2d.velocity;
                _rigidbody2d.velocity = Vector2.zero;
                // Kinematic mode keeps physics from moving the body during the stop, and move
                // components check it to skip their updates.
                _rigidbody2d.isKinematic = true;
                _rigidbody2d.Sleep();
            }
            else
            {
                _rigidbody2d.velocity = _oldVelocity;
                _rigidbody2d.isKinematic = false;
                _rigidbody2d.WakeUp();
            }
        }
        
        // Resume always sets the speed to 1, so any other animator speed set before the stop is
        // not restored.
        _animator.speed = isTimeStoped ? 0 : 1;

        // Raised after the body and animator are updated, so listeners see the frozen or restored
        // state.
        if (OnTimeStopEvent != null)
        {
            OnTimeStopEvent(isTimeStoped);
        }
    }
}
