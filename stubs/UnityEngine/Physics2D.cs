// Stand-in of the Unity engine (not the engine): 2D physics as far as the scripts use it, with no solver: each fixed step a
// Rigidbody2D's velocity moves its transform, then the trigger messages (OnTriggerEnter2D/Stay2D/Exit2D) follow the overlaps
// of the colliders' world boxes; casts test those boxes and the objects' layers. No gravity, forces or collisions.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        /// <summary>The body's position is its transform's (x, y); setting it moves the transform at once.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            set { Transform t = transform; t.position = new Vector3(value.x, value.y, t.position.z); }
        }

        public void MovePosition(Vector2 position) { this.position = position; }
        /// <summary>As Box2D's: a body put to sleep stops (its velocity is zero) until it is moved again.</summary>
        public void Sleep() { velocity = Vector2.zero; }
        public void WakeUp() { }
    }

    /// <summary>A collider's box: its offset and size (BoxCollider2D) placed by its transform; a trigger or not.</summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;
        [SerializeField] internal bool m_IsTrigger;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        internal virtual Vector2 Size { get { return Vector2.zero; } }

        /// <summary>Enabled, on an active object, not destroyed.</summary>
        internal bool Live { get { return !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }

        /// <summary>As Unity's attachedRigidbody: the first Rigidbody2D on its object or up its parents.</summary>
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    Rigidbody2D body = t.m_GameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The world box (x, y) around the collider's corners as its transform places them (position, rotation, scale
        /// and its sign, so a turned or flipped actor's box is mirrored).</summary>
        internal void WorldBox(out Vector2 min, out Vector2 max)
        {
            Vector2 half = Size * 0.5f;
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = transform.TransformPoint(new Vector3(m_Offset.x + ((i & 1) == 0 ? -half.x : half.x), m_Offset.y + ((i & 2) == 0 ? -half.y : half.y), 0f));
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector2 Size { get { return m_Size; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        /// <summary>As Unity's: the transform of the collider's Rigidbody2D, else the collider's own.</summary>
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody2D body = collider.Body;
                return body != null ? body.transform : collider.transform;
            }
        }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>The project's layer collision matrix: the camps' attack layers meet only the other camp's hurt layer (an
        /// attack takes what it touches for a hurt collider one level under an actor, AttackHandler.OnAttack); all other
        /// layers meet.</summary>
        static readonly bool[,] s_Ignore = IgnoreMatrix();

        static bool[,] IgnoreMatrix()
        {
            bool[,] ignore = new bool[32, 32];
            int hurt = LayerMask.NameToLayer("HurtCollider"), enemyHurt = LayerMask.NameToLayer("EnemyHurtCollider");
            foreach (string attack in new[] { "HitCollider", "HitCollider1", "EnemyAttackCollider", "EnemyAttackCollider1" })
            {
                int a = LayerMask.NameToLayer(attack);
                int meets = attack.StartsWith("Hit") ? enemyHurt : hurt;
                for (int b = 0; b < 32; b++)
                    if (b != meets) ignore[a, b] = ignore[b, a] = true;
            }
            return ignore;
        }

        /// <summary>The colliders in layerMask that the box (size, centred at origin) meets on its way along direction over
        /// distance, the nearest first (those it starts in at 0).</summary>
        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            return Cast(origin, direction.normalized, distance, size * 0.5f, results, layerMask);
        }

        /// <summary>The colliders in layerMask that the segment meets, the nearest to start first.</summary>
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
        {
            Vector2 d = end - start;
            float length = d.magnitude;
            return Cast(start, length > 0f ? d / length : Vector2.zero, length, Vector2.zero, results, layerMask);
        }

        static int Cast(Vector2 origin, Vector2 direction, float distance, Vector2 half, RaycastHit2D[] results, int layerMask)
        {
            List<KeyValuePair<float, Collider2D>> hits = new List<KeyValuePair<float, Collider2D>>();
            foreach (Collider2D c in PlayerLoop.s_Colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 min, max;
                c.WorldBox(out min, out max);
                float t;
                if (Sweep(origin, direction, distance, min - half, max + half, out t)) hits.Add(new KeyValuePair<float, Collider2D>(t, c));
            }
            int n = 0;
            foreach (KeyValuePair<float, Collider2D> hit in Sorted(hits))
            {
                if (n == results.Length) break;
                results[n++] = new RaycastHit2D { collider = hit.Value };
            }
            return n;
        }

        static List<KeyValuePair<float, Collider2D>> Sorted(List<KeyValuePair<float, Collider2D>> hits)
        {
            List<KeyValuePair<float, Collider2D>> sorted = new List<KeyValuePair<float, Collider2D>>(hits);
            sorted.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : hits.IndexOf(a).CompareTo(hits.IndexOf(b)));
            return sorted;
        }

        /// <summary>Where along the ray (0..distance) it first enters the box, if it does.</summary>
        static bool Sweep(Vector2 origin, Vector2 direction, float distance, Vector2 min, Vector2 max, out float t)
        {
            float t0 = 0f, t1 = distance;
            t = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis], d = direction[axis];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float a = (min[axis] - o) / d, b = (max[axis] - o) / d;
                if (a > b) { float s = a; a = b; b = s; }
                t0 = Mathf.Max(t0, a);
                t1 = Mathf.Min(t1, b);
                if (t0 > t1) return false;
            }
            t = t0;
            return true;
        }

        static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> s_Touching = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>One fixed step (the loop's, after FixedUpdate; none while time stands still): bodies move by their velocity
        /// over Time.fixedDeltaTime, then the trigger messages.</summary>
        internal static void Simulate()
        {
            if (Time.timeScale == 0f) return;
            foreach (Rigidbody2D body in PlayerLoop.s_Bodies.ToArray())
                if (!body.m_Destroyed && body.m_GameObject.activeInHierarchy && body.velocity != Vector2.zero)
                    body.position = body.position + body.velocity * Time.fixedDeltaTime;
            Contacts();
        }

        /// <summary>As Unity: a pair of colliders of two bodies (at least one), one of them a trigger, on layers that meet, gets
        /// OnTriggerEnter2D on both objects the step their boxes begin to overlap, OnTriggerStay2D each step after, and
        /// OnTriggerExit2D the step they stop, or one is disabled, deactivated or destroyed.</summary>
        static void Contacts()
        {
            List<Collider2D> live = PlayerLoop.s_Colliders.FindAll(c => c.Live);
            Vector2[] min = new Vector2[live.Count], max = new Vector2[live.Count];
            Rigidbody2D[] bodies = new Rigidbody2D[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                live[i].WorldBox(out min[i], out max[i]);
                bodies[i] = live[i].Body;
            }
            Dictionary<long, KeyValuePair<Collider2D, Collider2D>> touching = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            List<long> order = new List<long>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!a.m_IsTrigger && !b.m_IsTrigger) continue;
                    if ((bodies[i] == null && bodies[j] == null) || ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (s_Ignore[a.m_GameObject.layer & 31, b.m_GameObject.layer & 31]) continue;
                    if (max[i].x <= min[j].x || max[j].x <= min[i].x || max[i].y <= min[j].y || max[j].y <= min[i].y) continue;
                    long key = Key(a, b);
                    touching[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    order.Add(key);
                }
            Dictionary<long, KeyValuePair<Collider2D, Collider2D>> was = s_Touching;
            s_Touching = touching;
            foreach (long key in order)
            {
                KeyValuePair<Collider2D, Collider2D> pair = touching[key];
                string message = was.Remove(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(pair.Key, message, pair.Value);
                Send(pair.Value, message, pair.Key);
            }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in was.Values)
            {
                Send(pair.Key, "OnTriggerExit2D", pair.Value);
                Send(pair.Value, "OnTriggerExit2D", pair.Key);
            }
        }

        static long Key(Collider2D a, Collider2D b) { return ((long)a.GetHashCode() << 32) | (uint)b.GetHashCode(); }

        /// <summary>The message to every script of the collider's object (disabled ones too, as Unity does), while it lives.</summary>
        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to.m_GameObject == null || to.m_GameObject.m_Destroyed) return;
            foreach (Component c in to.m_GameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken) continue;
                MethodInfo m = Messages.Find(mb.GetType(), message, typeof(Collider2D));
                if (m != null) Messages.Invoke(mb, m, new object[] { other });
            }
        }

        /// <summary>Forgets the overlaps (EngineHost.Reset).</summary>
        internal static void Reset() { s_Touching = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>(); }
    }
}
