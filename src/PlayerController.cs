/*
 * Drives the player from joystick input. Each drag callback turns the role toward the stick
 * direction and moves it by speed times frame time through the navigation agent. The drag-end
 * callback stops it.
 */
using UnityEngine;

public class PlayerController : RoleController
{
    private Vector3 JoyDir = Vector3.zero;

    void Start()
    {
        // Assigning to the static Joystick fields replaces any callbacks set there before.
        Joystick.OnDragCallBack = new Callback<Vector2>(OnJoystickDrag);
        Joystick.OnDragEnd = new Callback(OnJoystickDragEnd);
    }

    private void OnJoystickDrag(Vector2 vector2)
    {
        m_Role.RoleMoveController.SetMoveFlag(MoveType.Joystick);
        // Stick x and y map to world x and z; for example, stick (3,4) normalizes to (0.6, 0, 0.8)
        // when forward has no vertical part.
        JoyDir = new Vector3(vector2.x, m_Transform.forward.y, vector2.y);
        JoyDir = JoyDir.normalized;

        if (JoyDir == Vector3.zero)
        {
            return;
        }

        float fDistanceOffset = Time.deltaTime * m_Role.GetMoveSpeed();
        var currenet = m_Transform.forward;
        currenet.y = 0;
        if (currenet != JoyDir)
        {
            // Blends forward toward the stick direction by deltaTime times 20 per call, which is
            // about a third of the way per frame at 60 frames per second.
            currenet = Vector3.Lerp(m_Transform.forward, JoyDir, Time.deltaTime * 20);
            currenet.y = m_Transform.forward.y;
            m_Transform.forward = currenet;
        }
        MoveToMovement(JoyDir * fDistanceOffset);

        m_Role.OnMove();
    }

    private void OnJoystickDragEnd()
    {
        m_Role.RoleMoveController.SetMoveFlag(MoveType.Stop);
    }

}
