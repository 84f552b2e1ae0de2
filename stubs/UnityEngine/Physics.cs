// Stand-in for the Unity engine: plain 2D physics with boxes, bodies of mass 1, contacts and triggers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only None exists in this stub, and Step never reads constraints. Unity's enum also has flags
    /// that freeze position on either axis or freeze rotation.
    /// </summary>
    public enum RigidbodyConstraints2D { None }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1, drag;
        internal float angularVelocity;
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;

        public void AddForce(Vector2 added) => force = force + added;

        /// <summary>
        /// The value goes straight into angular velocity here, while Unity scales a torque by the
        /// body's inertia and the time step.
        /// </summary>
        public void AddTorque(float torque) => angularVelocity += torque;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        const float Touch = 0.01f;
        /// <summary>Pairs that touched in the last step; the flag tells a solid contact from a trigger.</summary>
        internal static readonly HashSet<(Collider2D, Collider2D, bool solid)> contacts = new HashSet<(Collider2D, Collider2D, bool)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Colliders().Where(c =>
        {
            var (center, half) = Box(c);
            float dx = System.Math.Max(Mathf.Abs(point.x - center.x) - half.x, 0), dy = System.Math.Max(Mathf.Abs(point.y - center.y) - half.y, 0);
            return dx * dx + dy * dy <= radius * radius;
        }).ToArray();

        static List<Collider2D> Colliders() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static (Vector2 center, Vector2 half) Box(Collider2D collider)
        {
            var size = ((BoxCollider2D)collider).size;
            var scale = collider.transform.localScale;
            return (collider.transform.position, new Vector2(size.x * Mathf.Abs(scale.x) / 2, size.y * Mathf.Abs(scale.y) / 2));
        }

        /// <summary>A collider belongs to the nearest body on its object or above.</summary>
        static Rigidbody2D Body(Collider2D collider)
        {
            for (var t = collider.transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
            return null;
        }

        internal static void Step(float dt)
        {
            foreach (var body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                body.velocity = (body.velocity + (new Vector2(0, -9.81f * body.gravityScale) + body.force) * dt) * (1 / (1 + body.drag * dt));
                body.force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
                body.transform.Rotate(0, 0, body.angularVelocity * dt);
            }
            var colliders = Colliders();
            var bodies = colliders.Select(Body).ToList();
            var touching = new HashSet<(Collider2D, Collider2D, bool)>();
            // Triggers go first, so that their callbacks see the velocity a body came in with.
            foreach (bool solid in new[] { false, true })
                for (int i = 0; i < colliders.Count; i++)
                    for (int j = i + 1; j < colliders.Count; j++)
                    {
                        Collider2D a = colliders[i], b = colliders[j];
                        if (bodies[i] == bodies[j] || (a.isTrigger || b.isTrigger) == solid) continue;
                        var (ca, ha) = Box(a);
                        var (cb, hb) = Box(b);
                        float ox = ha.x + hb.x - Mathf.Abs(ca.x - cb.x), oy = ha.y + hb.y - Mathf.Abs(ca.y - cb.y);
                        float reach = solid ? -Touch : 0;
                        if (ox <= reach || oy <= reach) continue;
                        if (solid && ox > 0 && oy > 0) Separate(bodies[i], bodies[j], ca, cb, ox, oy);
                        var pair = (a, b, solid);
                        touching.Add(pair);
                        bool entered = contacts.Add(pair);
                        // Solid contacts raise only OnCollisionEnter2D in this stub. Unity also
                        // sends OnCollisionStay2D while the colliders touch and OnCollisionExit2D
                        // when they part.
                        if (solid && entered)
                        {
                            Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                            Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                        }
                        else if (!solid) { Send(a, entered ? "OnTriggerEnter2D" : "OnTriggerStay2D", b); Send(b, entered ? "OnTriggerEnter2D" : "OnTriggerStay2D", a); }
                    }
            foreach (var pair in contacts.Where(p => !touching.Contains(p)).ToList())
            {
                contacts.Remove(pair);
                if (!pair.solid) { Send(pair.Item1, "OnTriggerExit2D", pair.Item2); Send(pair.Item2, "OnTriggerExit2D", pair.Item1); }
            }
        }

        /// <summary>The moving body (the faster one, where both have bodies) is pushed out along the shorter axis and loses its speed there.</summary>
        static void Separate(Rigidbody2D bodyA, Rigidbody2D bodyB, Vector2 ca, Vector2 cb, float ox, float oy)
        {
            // Only one body is moved here, while Unity's solver pushes both dynamic bodies apart
            // according to their masses.
            bool moveA = bodyB == null || (bodyA != null && bodyA.velocity.magnitude >= bodyB.velocity.magnitude);
            var mover = moveA ? bodyA : bodyB;
            float away = moveA ? 1 : -1;
            if (ox < oy) { mover.transform.position += new Vector3((ca.x >= cb.x ? ox : -ox) * away, 0, 0); mover.velocity.x = 0; }
            else { mover.transform.position += new Vector3(0, (ca.y >= cb.y ? oy : -oy) * away, 0); mover.velocity.y = 0; }
        }

        static void Send(Collider2D to, string message, object argument)
        {
            foreach (var script in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(script, message, argument);
        }
    }
}
