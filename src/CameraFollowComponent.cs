/*
 * Keeps the main camera of a MainSafeRole at a fixed offset from the player. Start points the
 * camera along a fixed tilted direction and places it. Each LateUpdate moves the camera toward the
 * target, snapping when it is more than SMOOTHNESS_MAX_DISTANCE away.
 */
using UnityEngine;

public class CameraFollowComponent : MonoBehaviour
{
    public const float MAX_DISTANCE = -25f;
    public const float MIN_DISTANCE = -12f;
    public const float SMOOTHNESS_MAX_DISTANCE = 5f;

    private Transform m_PlayerTransform;
    private Vector3 m_CameraDirection;
    private MainSafeRole m_MainSafeRole;
    /// <summary>
    /// A negative distance along the downward-looking direction puts the camera behind and above
    /// the player; -16 at a 45 degree pitch lifts it about 11.3 units.
    /// </summary>
    private float m_Distance = -16f;
    private float m_Angle = 45f;

    private void Awake()
    {
        m_PlayerTransform = transform;
        m_MainSafeRole = GetComponent<MainSafeRole>();
    }

    private void Start()
    {
        SetupCamera();
    }

    public void SetCameraAngle(float angle)
    {
        m_Angle = angle;
    }

    private void LateUpdate()
    {
        Vector3 currentPos = m_MainSafeRole.MainCameraTrans.position;
        Vector3 targetPos = GetCameraTargetPosition();
        // Gaps over 5 units snap at once. Smaller gaps close by at most 0.2 units per frame, so
        // the follow speed depends on frame rate.
        if (Vector3.Distance(currentPos, targetPos) > SMOOTHNESS_MAX_DISTANCE)
        {
            m_MainSafeRole.MainCameraTrans.position = targetPos;
        }
        else
        {
            m_MainSafeRole.MainCameraTrans.position = Vector3.MoveTowards(currentPos, targetPos, 0.2f);
        }
    }

    private void SetupCamera()
    {
        // The direction is fixed at 45 degrees pitch and -40 degrees yaw. It is set only here, so
        // GetCameraTargetPosition returns the bare player position before Start runs.
        m_CameraDirection = Quaternion.Euler(45f, -40f, 0f) * Vector3.forward;
        m_MainSafeRole.MainCameraTrans.forward = m_CameraDirection;
        m_MainSafeRole.MainCameraTrans.position = GetCameraTargetPosition();
    }

    public Vector3 GetCameraTargetPosition()
    {
        Vector3 playerPos = m_PlayerTransform.position;
        return playerPos + m_CameraDirection * m_Distance;
    }
}
