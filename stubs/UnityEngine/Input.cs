// Stand-in of the Unity engine (not the engine): Input, plain device state: no keys; no touch until the host puts a finger
// down (EngineHost.Touch), the mouse following the finger ("Mouse X"/"Mouse Y": its move this frame at the input
// manager's default sensitivity, 0.1 a pixel).
namespace UnityEngine
{
    public static class Input
    {
        static Touch? s_touch;

        public static int touchCount { get { return s_touch.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !s_touch.HasValue) throw new System.ArgumentException("Index out of bounds.");
            return s_touch.Value;
        }
        public static Vector3 mousePosition { get { return s_touch.HasValue ? new Vector3(s_touch.Value.position.x, s_touch.Value.position.y, 0f) : Vector3.zero; } }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static float GetAxis(string axisName)
        {
            if (!s_touch.HasValue) return 0f;
            if (axisName == "Mouse X") return s_touch.Value.deltaPosition.x * 0.1f;
            if (axisName == "Mouse Y") return s_touch.Value.deltaPosition.y * 0.1f;
            return 0f;
        }

        internal static void SetTouch(Touch? touch) { s_touch = touch; }
    }

    public static partial class EngineHost
    {
        /// <summary>The device's finger, until lifted: at position (screen pixels) in phase, moved by delta since the last frame.</summary>
        public static void Touch(Vector2 position, TouchPhase phase, Vector2 delta)
        {
            Input.SetTouch(new Touch { position = position, phase = phase, deltaPosition = delta });
        }

        /// <summary>Lifts the device's finger.</summary>
        public static void Lift() { Input.SetTouch(null); }
    }
}
