using UnityEngine;

/// <summary>
/// Keeps this object (the camera rig) on its target every frame, inside the bounds MinBound and
/// MaxBound (x and y). A null target leaves the camera where it is, e.g. during a pan.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform Target;
    public Vector2 MinBound = new Vector2(float.MinValue, float.MinValue);
    public Vector2 MaxBound = new Vector2(float.MaxValue, float.MaxValue);

    public Vector3 GetClampedTarget(Vector3 position)
    {
        position.x = Mathf.Clamp(position.x, MinBound.x, MaxBound.x);
        position.y = Mathf.Clamp(position.y, MinBound.y, MaxBound.y);
        return position;
    }

    void LateUpdate()
    {
        if (Target != null)
        {
            transform.position = GetClampedTarget(Target.position);
        }
    }
}
