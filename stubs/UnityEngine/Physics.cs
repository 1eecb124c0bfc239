// Stand-in for Unity's physics: box colliders, rigidbodies, raycasts and the trigger/collision messages of the fixed step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Vector2 textureCoord;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;

        public GameObject gameObject => collider.gameObject;
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 lo = min, hi = max, olo = o.min, ohi = o.max;
            // Strict comparisons mean boxes that only touch at a face do not intersect here.
            // Unity's Bounds.Intersects counts touching as intersecting.
            return lo.x < ohi.x && olo.x < hi.x && lo.y < ohi.y && olo.y < hi.y && lo.z < ohi.z && olo.z < hi.z;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds { center = transform.position };

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }
    }

    // A box that turns only about the y axis (the stage and the cubes stand upright).
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
                float yaw = transform.eulerAngles.y * Mathf.PI / 180f;
                float cos = Mathf.Abs(Mathf.Cos(yaw)), sin = Mathf.Abs(Mathf.Sin(yaw));
                Vector3 extents = new Vector3(cos * half.x + sin * half.z, half.y, sin * half.x + cos * half.z);
                return new Bounds { center = transform.position + Turn(Vector3.Scale(center, s), yaw), size = extents * 2f };
            }
        }

        // u runs along the box's own x axis and v along its z axis, 0 to 1 across its size.
        internal Vector2 TextureCoord(Vector3 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 local = Turn(point - transform.position, -transform.eulerAngles.y * Mathf.PI / 180f);
            float u = (local.x / s.x - center.x) / size.x + 0.5f;
            float v = (local.z / s.z - center.z) / size.z + 0.5f;
            // Unity gives a zero textureCoord for any collider other than a MeshCollider. Here a
            // box yields a coordinate measured across its x and z size.
            return new Vector2(Mathf.Clamp01(u), Mathf.Clamp01(v));
        }

        static Vector3 Turn(Vector3 v, float yaw)
        {
            float cos = Mathf.Cos(yaw), sin = Mathf.Sin(yaw);
            return new Vector3(v.x * cos + v.z * sin, v.y, -v.x * sin + v.z * cos);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // The velocity changes at once here, while Unity accumulates forces and applies them
            // during the next physics step.
            switch (mode)
            {
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.deltaTime;
                    break;
                default:
                    velocity += force * Time.deltaTime / mass;
                    break;
            }
        }
    }

    public static class Physics
    {
        class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static List<Contact> touching = new List<Contact>();

        static Physics()
        {
            Engine.Resetting += () => touching = new List<Contact>();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        // Hits the nearest box the ray enters within maxDistance; a box holding the origin and layer 2 (Ignore Raycast)
        // are passed through, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            BoxCollider nearest = null;
            // Only BoxColliders can be hit, and other collider types are skipped, unlike Unity's
            // Raycast.
            foreach (BoxCollider box in Live().OfType<BoxCollider>())
            {
                Bounds b = box.bounds;
                if (box.gameObject.layer == 2 || b.Contains(origin) || !Enter(origin, d, b, out float t) || t > best)
                {
                    continue;
                }
                best = t;
                nearest = box;
            }
            if (nearest == null)
            {
                return false;
            }
            hitInfo.point = origin + d * best;
            hitInfo.distance = best;
            hitInfo.collider = nearest;
            hitInfo.textureCoord = nearest.TextureCoord(hitInfo.point);
            return true;
        }

        static bool Enter(Vector3 o, Vector3 d, Bounds b, out float tEnter)
        {
            Vector3 lo = b.min, hi = b.max;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            tEnter = 0f;
            float tExit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < los[i] || os[i] > his[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
                tEnter = Mathf.Max(tEnter, Mathf.Min(t1, t2));
                tExit = Mathf.Min(tExit, Mathf.Max(t1, t2));
            }
            return tEnter <= tExit;
        }

        static List<Collider> Live() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

        // One fixed step: bodies move by their velocity, then overlaps send OnTrigger*/OnCollision* to both objects
        // (triggers need a rigidbody on either side, collisions a non-kinematic one).
        public static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                // No gravity is applied, unlike Unity's default Rigidbody, and overlapping bodies
                // are not pushed apart. The contacts found below only produce messages.
                rb.velocity = rb.velocity * (1f / (1f + rb.drag * dt));
                rb.transform.position += rb.velocity * dt;
            }
            List<Collider> live = Live();
            var now = new List<Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool eligible = trigger ? ra || rb : ra && !ra.isKinematic || rb && !rb.isKinematic;
                    if (a.gameObject != b.gameObject && eligible && a.bounds.Intersects(b.bounds))
                    {
                        now.Add(new Contact { a = a, b = b, trigger = trigger });
                    }
                }
            }
            List<Contact> before = touching;
            touching = now;
            foreach (Contact c in now)
            {
                bool stays = before.Any(p => Same(p, c));
                Send(c, c.trigger ? (stays ? "OnTriggerStay" : "OnTriggerEnter") : (stays ? "OnCollisionStay" : "OnCollisionEnter"));
            }
            foreach (Contact c in before.Where(p => !now.Any(n => Same(p, n))))
            {
                if (c.a && c.b && c.a.gameObject.activeInHierarchy && c.b.gameObject.activeInHierarchy && c.a.enabled && c.b.enabled)
                {
                    Send(c, c.trigger ? "OnTriggerExit" : "OnCollisionExit");
                }
            }
        }

        static bool Same(Contact p, Contact q) =>
            p.trigger == q.trigger && (ReferenceEquals(p.a, q.a) && ReferenceEquals(p.b, q.b) || ReferenceEquals(p.a, q.b) && ReferenceEquals(p.b, q.a));

        static void Send(Contact c, string message)
        {
            Bounds ba = c.a.bounds, bb = c.b.bounds;
            Vector3 lo = new Vector3(Mathf.Max(ba.min.x, bb.min.x), Mathf.Max(ba.min.y, bb.min.y), Mathf.Max(ba.min.z, bb.min.z));
            Vector3 hi = new Vector3(Mathf.Min(ba.max.x, bb.max.x), Mathf.Min(ba.max.y, bb.max.y), Mathf.Min(ba.max.z, bb.max.z));
            // Holds one point, the centre of the two boxes' overlap, where Unity reports the
            // solver's contact points.
            var contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f } };
            SendTo(c.a, c.trigger ? c.b : new Collision { collider = c.b, contacts = contacts }, message);
            SendTo(c.b, c.trigger ? c.a : new Collision { collider = c.a, contacts = contacts }, message);
        }

        static void SendTo(Collider receiver, object other, string message)
        {
            if (!receiver || other is Collider o && !o || other is Collision col && !col.collider)
            {
                return;
            }
            // Only scripts on the collider's own object are called. Unity also sends these
            // messages to the object holding the attached Rigidbody.
            foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour>())
            {
                if (mb)
                {
                    Engine.Invoke(mb, message, other);
                }
            }
        }
    }
}
