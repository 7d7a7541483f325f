/*
 * Gives world-space attach points (floor, middle, roof and a specific point) by transforming the
 * stored local offsets through baseTransform; Awake makes baseTransform default to this object's
 * transform. FixPosition moves baseTransform so that its floor point lands on a given position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ActorAttachPoint : MonoBehaviour {
    public Transform baseTransform;

    public Vector3 floorOffset;
    public Vector3 middleOffset;
    public Vector3 roofOffset;
    public Vector3 specificOffset;
    public float actorSize = 1;
    public float specificScalingSize = 2;

    public float ActorSize { get { return actorSize; } }
    public float SpecificScalingSize { get { return specificScalingSize; } }
    public Transform BaseTransform { get { return baseTransform; } }
    public Vector3 LocalFloorOffset { get { return floorOffset; } }
    public Vector3 FloorPoint { get { return baseTransform.TransformPoint(floorOffset); } }
    public Vector3 MiddlePoint { get { return baseTransform.TransformPoint(middleOffset); } }
    public Vector3 LocalMiddleOffset { get { return middleOffset; } }
    public Vector3 RoofPoint { get { return baseTransform.TransformPoint(roofOffset); } }
    public Vector3 LocalRoofOffset { get { return roofOffset; } }
    public Vector3 SpecificPoint { get { return baseTransform.TransformPoint(specificOffset); } }

    /// <summary>
    /// Unrecognised types return the world origin.
    /// </summary>
    public Vector3 GetAttachPoint(AttachPointType type) {
        switch (type) {
            case AttachPointType.Floor: return FloorPoint;
            case AttachPointType.Middle: return MiddlePoint;
            case AttachPointType.Roof: return RoofPoint;
            case AttachPointType.Specific: return SpecificPoint;
            default: break;
        }

        return Vector3.zero;
    }

    public void FixPosition(Vector3 position) {
        // Example: base at (0,0,0) with floor offset (0,-1,0) and no rotation or scale gives a
        // FloorPoint of (0,-1,0); for a target position of (2,0,0) the base moves to (2,1,0), so
        // the floor point sits at (2,0,0).
        Vector3 newPos = position + (baseTransform.position - FloorPoint);
        baseTransform.position = new Vector3(newPos.x, newPos.y, newPos.z);
    }

    private void Awake() {
        if (baseTransform == null) {
            baseTransform = transform;
        }
    }

    /// <summary>
    /// Only the floor, middle and roof points are drawn; the specific point is not.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if (baseTransform == null)
            return;

        float size = 0.05f;
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(FloorPoint, size);
        Gizmos.DrawSphere(MiddlePoint, size);
        Gizmos.DrawSphere(RoofPoint, size);
    }
}
