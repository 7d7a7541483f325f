using UnityEngine;

/// <summary>
/// Turns a drag on this widget into a swipe: when the press ends after a drag longer than
/// minDistance, onSwipe gets the drag's main direction.
/// </summary>
public class UISwipeRecognizer : MonoBehaviour
{
    public float minDistance = 50f;
    public Callback<SwipeDirection> onSwipe;

    Vector2 _drag;

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            _drag = Vector2.zero;
            return;
        }
        SwipeDirection dir = Direction(_drag);
        if (dir != SwipeDirection.None && onSwipe != null)
        {
            onSwipe(dir);
        }
    }

    void OnDrag(Vector2 delta)
    {
        _drag += delta;
    }

    SwipeDirection Direction(Vector2 drag)
    {
        if (drag.magnitude < minDistance)
        {
            return SwipeDirection.None;
        }
        if (Mathf.Abs(drag.x) >= Mathf.Abs(drag.y))
        {
            return drag.x > 0f ? SwipeDirection.Right : SwipeDirection.Left;
        }
        return drag.y > 0f ? SwipeDirection.Up : SwipeDirection.Down;
    }
}
