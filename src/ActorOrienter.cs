/*
 * Turns a transform to face left or right by setting its Y rotation to 0 or 180. It raises
 * OnFacingChangedEvent on each change so that child orienters attached through SetParent follow.
 * isFlip inverts every facing written to it.
 */
using UnityEngine;

public class ActorOrienter : MonoBehaviour
{
    public bool isFlip;

    public bool isFacingRight = true; // 仅当没有 parent 的时候优先生效

    private ActorOrienter _parent;
    private bool _isFacingRight = true;

    void OnEnable()
    {
        // 重置状态
        _isFacingRight = !(isFacingRight ^ isFlip);
        // The stored flag is first set to the opposite of what the setter will compute, so the
        // setter never returns early here and always applies the rotation and raises the event on
        // enable.
        IsFacingRight = isFacingRight;
    }

    void OnDestroy()
    {
        if (_parent != null)
        {
            _parent.OnFacingChangedEvent -= OnParentFacingChanged;
        }
    }

    public ActorOrienter Parent { get { return _parent; } }
    public void SetParent(ActorOrienter parent)
    {
        // Returning on the same parent avoids subscribing twice.
        if (_parent == parent)
        {
            return;
        }
        if (_parent != null)
        {
            _parent.OnFacingChangedEvent -= OnParentFacingChanged;
        }
        _parent = parent;
        // A replaced parent is unsubscribed, and the current one is unsubscribed on destroy.
        // Passing null throws here.
        _parent.OnFacingChangedEvent += OnParentFacingChanged;
    }

    void OnParentFacingChanged(bool isFacingRight)
    {
        IsFacingRight = isFacingRight;
    }

    public event Callback<bool> OnFacingChangedEvent;
    public bool IsFacingRight
    {
        get { return _isFacingRight; }
        set
        {
            // The stored facing is value XOR isFlip, so with isFlip set, assigning true stores and
            // reports false.
            var facing = value ^ isFlip;
            if (facing == _isFacingRight)
            {
                return;
            }
            _isFacingRight = facing;
            var eulerAngles = transform.localEulerAngles;
            var angleZ = _isFacingRight ? 0 : 180;
            // X rotation is reset to zero and Z is kept.
            transform.localEulerAngles = new Vector3(0, angleZ, eulerAngles.z);
            if (OnFacingChangedEvent != null)
            {
                // Listeners receive the stored, already flipped value, and a child then applies
                // its own isFlip on top.
                OnFacingChangedEvent(_isFacingRight);
            }
        }
    }
}
