// Stand-in for the Unity engine: 2D bodies, circle colliders and the contact messages they raise.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        internal Vector2 force;
        internal Vector2? target;

        /// <summary>
        /// Degrees about z, read from and written to the transform.
        /// </summary>
        public float rotation
        {
            get { return transform.rotation.eulerAngles.z; }
            set { transform.rotation = Quaternion.AngleAxis(value, Vector3.forward); }
        }

        /// <summary>
        /// Moves the body there at the next physics step, in place of its velocity's move.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            target = position;
        }

        public void AddForce(Vector2 force)
        {
            this.force += force;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        /// <summary>
        /// The body on this object, else the nearest one above it.
        /// </summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }

        internal Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Vector2 _gravity = new Vector2(0f, -9.81f);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Object.FindObjectsOfType<CircleCollider2D>()
                .Where(c => ((Vector2)c.transform.position - point).magnitude <= radius + c.radius).ToArray();
        }

        /// <summary>
        /// Moves the bodies, then sends enter and stay messages for the circles that now overlap.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // Force acts as acceleration, as on a body of mass 1 with no drag, whereas Unity
                // divides it by the body's mass.
                body.velocity += (_gravity * body.gravityScale + body.force) * dt;
                body.force = Vector2.zero;
                Vector2 moved = body.target ?? (Vector2)body.transform.position + body.velocity * dt;
                body.target = null;
                body.transform.position = new Vector3(moved.x, moved.y, body.transform.position.z);
            }

            // Circles only report contact and are never pushed apart, unlike Unity, which resolves
            // overlaps between non-trigger colliders.
            CircleCollider2D[] colliders = Object.FindObjectsOfType<CircleCollider2D>();
            List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a.attachedRigidbody != b.attachedRigidbody
                        && ((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude <= a.radius + b.radius)
                    {
                        touching.Add((a, b));
                    }
                }
            }

            foreach ((Collider2D a, Collider2D b) in touching)
            {
                bool isNew = !contacts.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, isNew ? "OnTriggerEnter2D" : "OnTriggerStay2D", b);
                    Send(b, isNew ? "OnTriggerEnter2D" : "OnTriggerStay2D", a);
                }
                else if (isNew)
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D(b));
                    Send(b, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        /// <summary>
        /// A message goes to the behaviours on the collider's own object while it is active.
        /// </summary>
        private static void Send(Collider2D to, string message, object arg)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken && to.gameObject.activeInHierarchy)
                {
                    b.Send(message, arg);
                }
            }
        }
    }
}
