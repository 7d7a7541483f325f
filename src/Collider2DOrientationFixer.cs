/*
 * Keeps direct children tagged AttackCollider or HurtCollider, and their BoxCollider2D offsets,
 * mirrored to match ActorOrienter's facing. Start collects the children once. While the actor
 * faces left, LateUpdate negates each child's local x, turns it 180 degrees about y and negates
 * both offset components, comparing with the last value it wrote so it does not mirror its own
 * output twice. On the frame the actor turns back right, these changes are undone once.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ActorOrienter))]
public class Collider2DOrientationFixer : MonoBehaviour
{
    private class ColliderItem
    {
        public BoxCollider2D collider;
        /// <summary>
        /// Starts at MaxValue so the first comparison always differs and the first left-facing
        /// frame mirrors the offset.
        /// </summary>
        public Vector2 preCenter = new Vector2(float.MaxValue, float.MaxValue);

        public ColliderItem(BoxCollider2D collider)
        {
            this.collider = collider;
        }
    }

    private class ColliderNode
    {
        public Transform transform;

        /// <summary>
        /// Same sentinel for the position, so the first left-facing frame always mirrors it.
        /// </summary>
        public float prePositionX = float.MaxValue;

        public List<ColliderItem> items = new List<ColliderItem>();

        public ColliderNode(Transform transform)
        {
            this.transform = transform;

            BoxCollider2D[] colliders = this.transform.GetComponents<BoxCollider2D>();
            for (int i = 0, length = colliders.Length; i < length; i++)
            {
                items.Add(new ColliderItem(colliders[i]));
            }
        }
    }

    private bool lastIsFacingRight;
    private const float Epsilon = 0.001f;
    private List<ColliderNode> _colliders = new List<ColliderNode>();
    private Vector3 fixedEulerAngles = new Vector3();
    private Vector3 fixedPosition = new Vector3();
    private ActorOrienter _actorOrienter;

    private void Start()
    {
        // Only direct children present at Start are tracked.
        foreach (Transform t in this.transform)
        {
            if (t.CompareTag("AttackCollider") || t.CompareTag("HurtCollider"))
            {
                ColliderNode colliderNode = new ColliderNode(t);
                _colliders.Add(colliderNode);
            }
        }

        _actorOrienter = GetComponent<ActorOrienter>();
        lastIsFacingRight = _actorOrienter.IsFacingRight;
    }

    private void LateUpdate()
    {
        if (!_actorOrienter.IsFacingRight)
        {
            for (int i = 0, length = _colliders.Count; i < length; i++)
            {
                ColliderNode colliderNode = _colliders[i];
                Transform t = colliderNode.transform;

                // Mirrors only when the current x differs from the last written one. Example:
                // animation sets 0.5, -0.5 is written and stored; the next frame sees -0.5 and
                // skips; if animation sets 0.5 again, it is mirrored again.
                if (Mathf.Abs(colliderNode.prePositionX - t.localPosition.x) >= Epsilon)
                {
                    fixedPosition = t.localPosition;
                    fixedPosition.x = -fixedPosition.x;
                    colliderNode.prePositionX = fixedPosition.x;
                    t.localPosition = fixedPosition;
                }

                // A y angle of 0 marks a child not yet turned; z becomes 180 minus z, and x stays
                // 0 because fixedEulerAngles.x is never assigned.
                if (t.localEulerAngles.y == 0)
                {
                    fixedEulerAngles.y = 180f;
                    fixedEulerAngles.z = 180f - t.localEulerAngles.z;
                    t.localEulerAngles = fixedEulerAngles;
                }

                for (int j = 0, length2 = colliderNode.items.Count; j < length2; j++)
                {
                    ColliderItem colliderItem = colliderNode.items[j];
                    Vector2 c = colliderItem.collider.offset;
                    // An offset that still equals the last written value was already mirrored, so
                    // it is left alone.
                    if ((colliderItem.preCenter - c).sqrMagnitude < Epsilon)
                    {
                        continue;
                    }

                    c.x = -c.x;
                    c.y = -c.y;
                    colliderItem.preCenter = c;

                    colliderItem.collider.offset = c;
                }
            }
        }
        else
        {
            // Runs only on the first right-facing frame after facing left, undoing position,
            // rotation and offsets once without comparing cached values.
            if (!lastIsFacingRight)
            {

                for (int i = 0, length = _colliders.Count; i < length; i++)
                {
                    ColliderNode colliderNode = _colliders[i];
                    Transform t = colliderNode.transform;

                    fixedPosition = t.localPosition;
                    fixedPosition.x = -fixedPosition.x;
                    t.localPosition = fixedPosition;

                    fixedEulerAngles.y = 0f;
                    fixedEulerAngles.z = 180f - t.localEulerAngles.z;
                    t.localEulerAngles = fixedEulerAngles;

                    for (int j = 0, length2 = colliderNode.items.Count; j < length2; j++)
                    {
                        ColliderItem colliderItem = colliderNode.items[j];
                        Vector2 c = colliderItem.collider.offset;      
                        c.x = -c.x;
                        c.y = -c.y;

                        colliderItem.collider.offset = c;
                    }
                }
            }
        }

        // Recorded every frame so the undo branch fires only on the turn itself.
        lastIsFacingRight = _actorOrienter.IsFacingRight;
    }
}
