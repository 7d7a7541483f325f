using UnityEngine;

/// <summary>
/// The on-screen stick of the main city. NGUI sends it press and drag events; the stick offset
/// from the press point goes to OnDragCallBack (PlayerController turns it into a move direction)
/// and the release to OnDragEnd.
/// </summary>
public class Joystick : MonoBehaviour
{
    public static Callback<Vector2> OnDragCallBack;
    public static Callback OnDragEnd;

    private Vector2 _offset = Vector2.zero;

    void OnDrag(Vector2 delta)
    {
        _offset += delta;
        if (OnDragCallBack != null)
        {
            OnDragCallBack(_offset);
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            return;
        }
        _offset = Vector2.zero;
        if (OnDragEnd != null)
        {
            OnDragEnd();
        }
    }
}
