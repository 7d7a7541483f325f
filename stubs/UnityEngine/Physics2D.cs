// Stand-in of the Unity engine (not the engine): 2D physics parts, plain state (velocity moves nothing, casts hit nothing).
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        /// <summary>The body's position is its transform's (x, y); setting it moves the transform at once. Velocity moves nothing.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            set { Transform t = transform; t.position = new Vector3(value.x, value.y, t.position.z); }
        }

        public void MovePosition(Vector2 position) { this.position = position; }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask) { return 0; }
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask) { return 0; }
    }
}
