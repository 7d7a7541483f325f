// Stand-in of Hedgehog Team's EasyTouch and EasyJoystick (not the library): touch input is a device, so these keep plain state; EasyTouch reports the
// device's one finger (the host's, see EngineHost.Touch) as a touch's start, down each frame after and up; no swipe or two-finger gesture happens here.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One touch gesture as EasyTouch reports it.</summary>
public class Gesture
{
    public Vector2 position;
    public Vector2 startPosition;
    /// <summary>Seconds since the gesture started.</summary>
    public float actionTime;
    public float swipeLength;

    /// <summary>Direction from the start to the current position, in degrees; right is 0, up is 90.</summary>
    public float GetSwipeOrDragAngle()
    {
        Vector2 d = position - startPosition;
        return Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
    }
}

public class EasyTouch : MonoBehaviour
{
    public delegate void GestureHandler(Gesture gesture);

    /// <summary>A camera whose NGUI layers take touches before EasyTouch does.</summary>
    public struct NGUICamera
    {
        public Camera camera;
        public int layerMask;
    }

    static EasyTouch s_Instance;

    public bool enabledNGuiMode;
    public List<NGUICamera> nGUICameras = new List<NGUICamera>();

    /// <summary>The EasyTouch object (made on first use when the scene has none).</summary>
    public static EasyTouch instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<EasyTouch>();
                if (s_Instance == null) s_Instance = new GameObject("EasyTouch").AddComponent<EasyTouch>();
            }
            return s_Instance;
        }
    }

    public static event GestureHandler On_TouchStart;
    public static event GestureHandler On_TouchDown;
    public static event GestureHandler On_TouchUp;
    public static event GestureHandler On_TouchStart2Fingers;
    public static event GestureHandler On_TouchDown2Fingers;
    public static event GestureHandler On_TouchUp2Fingers;
    public static event GestureHandler On_SwipeStart;
    public static event GestureHandler On_Swipe;
    public static event GestureHandler On_SwipeEnd;

    Gesture _touch;

    /// <summary>The finger the host puts down is on the scene (NGUI's widgets get their touches as messages), so none is
    /// kept for the UI.</summary>
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch finger = Input.GetTouch(0);
            bool isStart = _touch == null;
            if (isStart) _touch = new Gesture { startPosition = finger.position, actionTime = -Time.unscaledDeltaTime };
            _touch.position = finger.position;
            _touch.actionTime += Time.unscaledDeltaTime;
            _touch.swipeLength = (_touch.position - _touch.startPosition).magnitude;
            GestureHandler handler = isStart ? On_TouchStart : On_TouchDown;
            if (handler != null) handler(_touch);
        }
        else if (_touch != null)
        {
            Gesture up = _touch;
            _touch = null;
            if (On_TouchUp != null) On_TouchUp(up);
        }
    }
}

namespace twn.easyJoystick
{
    /// <summary>A joystick move as EasyJoystick reports it.</summary>
    public class MovingJoystick
    {
        public string joystickName;
        /// <summary>Stick position, each axis in -1..1.</summary>
        public Vector2 joystickAxis;

        /// <summary>Angle of the stick from up, clockwise (right is 90, left is -90).</summary>
        public float Axis2Angle(bool inDegree)
        {
            float a = Mathf.Atan2(joystickAxis.x, joystickAxis.y);
            return inDegree ? a * Mathf.Rad2Deg : a;
        }
    }

    public class EasyJoystick : MonoBehaviour
    {
        public delegate void JoystickMoveHandler(MovingJoystick move);

        public static event JoystickMoveHandler On_JoystickMoveStart;
        public static event JoystickMoveHandler On_JoystickMove;
        public static event JoystickMoveHandler On_JoystickMoveEnd;
    }
}
