/*
 * Runs onTriggerEnter or onTriggerExit when a 2D collider enters or leaves this object's trigger.
 * Contacts are filtered by an optional tag and by which side of this object the other collider is
 * on. With isTriggerOnce, each of the two events fires only for the first qualifying contact until
 * Reset clears the flags. TriggeredCollider exposes the collider behind the last event that ran.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Collider2DTrigger : MonoBehaviour
{
    /// <summary>
    /// Bit flags, so All (3) matches either side through a bitwise AND.
    /// </summary>
    public enum Direction
    {
        Left = 1 << 0,
        Right = 1 << 1,
        All = Left | Right
    }

    public List<EventDelegate> onTriggerEnter;

    public List<EventDelegate> onTriggerExit;

    public Direction enterDirection = Direction.All;
    /// <summary>
    /// Side filter applied to exits, used the same way enterDirection is used for enters.
    /// </summary>
    public Direction existDirection = Direction.All;

    public string colliderTag;

    public bool isTriggerOnce = false;

    private bool _isEnterTriggered = false;
    private bool _isExitTriggered = false;

    private Transform _cachedTransform;

    private Collider2D _triggeredCollider;

    /// <summary>
    /// Return the triggered collider2d.
    /// </summary>
    public Collider2D TriggeredCollider
    {
        get
        {
            return _triggeredCollider;
        }
    }

	// Use this for initialization
	void Awake () 
    {
        _cachedTransform = transform;
	}
	
    /// <summary>
    /// Clear the triggered state of this component.
    /// </summary>
    public void Reset()
    {
        _isEnterTriggered = false;
        _isExitTriggered = false;
    }

    /// <summary>
    /// Enable this trigger component.
    /// </summary>
    public void Enable()
    {
        enabled = true;
    }

    /// <summary>
    /// Disable this trigger component.
    /// </summary>
    public void Disable()
    {
        enabled = false;
    }

    /// <summary>
    /// Raises the trigger enter2 d event.
    /// </summary>
    /// <param name="other">Other.</param>
    void OnTriggerEnter2D(Collider2D other)
    {
        // Checked here because Unity still sends trigger messages to a disabled component.
        if (enabled == false)
            return;
        if (_isEnterTriggered && isTriggerOnce)
            return;
        if (!string.IsNullOrEmpty(colliderTag) && !other.CompareTag(colliderTag))
        {
            return;
        }
        // The once flag is set before the side test, so with isTriggerOnce a contact from a
        // rejected side still uses up the single enter.
        _isEnterTriggered = true;

        Direction scrDir = Direction.Left;
        // The side comes from x positions. With this object at x 5 and the other at x 8, 5 - 8 < 0
        // gives Right; equal x counts as Left.
        if (_cachedTransform.position.x - other.transform.position.x < 0f)
        {
            scrDir = Direction.Right;
        }

        if ((enterDirection & scrDir) == 0)
            return;

        _triggeredCollider = other;
        EventDelegate.Execute(onTriggerEnter);
    }

    /// <summary>
    /// Raises the trigger exit2 d event.
    /// </summary>
    /// <param name="other">Other.</param>
    void OnTriggerExit2D(Collider2D other)
    {
        if (enabled == false)
            return;
        if (_isExitTriggered && isTriggerOnce)
            return;
        if (!string.IsNullOrEmpty(colliderTag) && !other.CompareTag(colliderTag))
        {
            return;
        }
        // As with enter, the exit flag is set even when the side filter then rejects the exit.
        _isExitTriggered = true;

        Direction scrDir = Direction.Left;
        if (_cachedTransform.position.x - other.transform.position.x < 0f)
        {
            scrDir = Direction.Right;
        }

        if ((existDirection & scrDir) == 0)
            return;

        _triggeredCollider = other;

        EventDelegate.Execute(onTriggerExit);
    }
}
