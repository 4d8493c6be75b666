// Stand-in for the engine's 2D physics, kept plain: boxes only, axis-aligned bounds around the
// turned box, push-out along the axis of least penetration, fixed joints that move their bodies
// together, and the collision, trigger and joint-break messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f, drag, angularDrag = 0.05f;
        /// <summary>
        /// Velocity and spin are internal here, so game code cannot read or set them, unlike
        /// Unity's public velocity and angularVelocity properties.
        /// </summary>
        internal Vector2 velocity;
        internal float angularVelocity; // degrees a second
        [NonSerialized] internal Vector2 force, directDv;
        [NonSerialized] internal float torque;
        [NonSerialized] internal int group;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f; // mass 1
            else force += f;
        }

        public void AddTorque(float t) => torque += t;
    }

    public class Collider2D : Behaviour
    {
        static int ids;
        [NonSerialized] internal int id = ++ids;
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => Vector2.zero;
        internal Rigidbody2D Body => GetComponentInParent<Rigidbody2D>();

        internal Box Bounds()
        {
            var t = transform;
            Vector2 c = t.position + t.rotation * (Vector3)offset;
            double a = t.rotation.zAngle * Math.PI / 180;
            float cos = (float)Math.Abs(Math.Cos(a)), sin = (float)Math.Abs(Math.Sin(a));
            float hx = (cos * Size.x + sin * Size.y) / 2, hy = (sin * Size.x + cos * Size.y) / 2;
            return new Box { minX = c.x - hx, maxX = c.x + hx, minY = c.y - hy, maxY = c.y + hy };
        }

        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results)
        {
            var box = Bounds();
            var body = Body;
            int n = 0;
            foreach (var o in Physics2D.Colliders())
            {
                if (n == results.Length) break;
                if (o == this || !o.isActiveAndEnabled || (o.isTrigger && !filter.useTriggers)) continue;
                if (filter.useLayerMask && (filter.layerMask.value & (1 << o.gameObject.layer)) == 0) continue;
                var ob = o.Body;
                if (!(ob is null) && ob == body) continue;
                if (box.Overlaps(o.Bounds(), 0)) results[n++] = o;
            }
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    internal struct Box
    {
        public float minX, maxX, minY, maxY;
        public bool Overlaps(Box o, float tolerance) =>
            minX < o.maxX + tolerance && o.minX < maxX + tolerance && minY < o.maxY + tolerance && o.minY < maxY + tolerance;
        public Box Moved(Vector2 d) => new Box { minX = minX + d.x, maxX = maxX + d.x, minY = minY + d.y, maxY = maxY + d.y };
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
        /// <summary>
        /// Step compares only breakForce, and breakTorque is never read, whereas Unity also breaks
        /// a joint on torque.
        /// </summary>
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
    }

    public class FixedJoint2D : Joint2D { }

    /// <summary>
    /// Only the other game object is carried here, while Unity's Collision2D also gives colliders,
    /// contact points and relative velocity.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Cube" };
        public int value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static List<Collider2D> cache = new List<Collider2D>();
        static int cacheFrame = -1, frames;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>(), triggers = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { gravity = new Vector2(0, -9.81f); Clear(); }
        internal static void Clear() { contacts.Clear(); triggers.Clear(); cacheFrame = -1; }

        internal static List<Collider2D> Colliders()
        {
            // The list is rebuilt at most once per Step, on the first call after it, and holds
            // only colliders enabled at that time. A collider added or enabled later is missed by
            // OverlapCollider and OverlapCircleAll until the next Step, whereas Unity's queries
            // find it at once.
            if (cacheFrame != frames)
            {
                cache = Engine.FindAll<Collider2D>().Where(c => c.enabled).ToList();
                cacheFrame = frames;
            }
            return cache;
        }

        /// <summary>
        /// Triggers are always skipped here, while Unity by default includes them. The distance is
        /// taken to the axis-aligned bounds: a point at x 3 beside a box spanning 0 to 1 gets dx =
        /// max(-3, 2) = 2, and a point inside gets 0.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var found = new List<Collider2D>();
            foreach (var c in Colliders())
            {
                if (c.isTrigger || !c.isActiveAndEnabled) continue;
                var b = c.Bounds();
                float dx = Math.Max(b.minX - point.x, Math.Max(0, point.x - b.maxX));
                float dy = Math.Max(b.minY - point.y, Math.Max(0, point.y - b.maxY));
                if (dx * dx + dy * dy <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        class Shape { public Collider2D c; public Rigidbody2D body; public Box box; }

        static void SetPose(Rigidbody2D b, Vector2 p, float angle)
        {
            b.transform.position = new Vector3(p.x, p.y, b.transform.position.z);
            b.transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
        }

        // Turns a group of bodies about its centre.
        static void Turn(List<Rigidbody2D> g, float delta)
        {
            var c = g.Aggregate(Vector2.zero, (s, b) => s + (Vector2)b.transform.position) / g.Count;
            var q = Quaternion.AngleAxis(delta, new Vector3(0, 0, 1));
            foreach (var b in g) SetPose(b, c + (Vector2)(q * (Vector3)((Vector2)b.transform.position - c)), b.transform.rotation.zAngle + delta);
        }

        internal static void Step(float dt)
        {
            frames++;
            var bodies = Engine.FindAll<Rigidbody2D>().ToList();
            var joints = Engine.FindAll<FixedJoint2D>()
                .Where(j => j.isActiveAndEnabled && j.connectedBody != null && j.connectedBody.gameObject.activeInHierarchy && j.GetComponent<Rigidbody2D>() != null).ToList();

            // Forces, gravity and drag.
            foreach (var b in bodies)
            {
                b.velocity += (gravity * b.gravityScale + b.force) * dt;
                b.velocity = b.velocity * (1f / (1f + dt * b.drag));
                b.angularVelocity += b.torque * 6f * dt * 57.29578f; // a unit box turns 6 rad/s² for a unit torque
                b.angularVelocity *= 1f / (1f + dt * b.angularDrag);
                b.force = Vector2.zero; b.torque = 0; b.directDv = Vector2.zero;
                b.group = -1;
            }

            // Jointed bodies move as one group.
            var groups = new List<List<Rigidbody2D>>();
            foreach (var b in bodies)
            {
                if (b.group >= 0) continue;
                var g = new List<Rigidbody2D> { b };
                b.group = groups.Count;
                for (int i = 0; i < g.Count; i++)
                    foreach (var j in joints)
                    {
                        var a = j.GetComponent<Rigidbody2D>();
                        var other = a == g[i] ? j.connectedBody : j.connectedBody == g[i] ? a : null;
                        if (!(other is null) && other.group < 0 && bodies.Contains(other)) { other.group = b.group; g.Add(other); }
                    }
                groups.Add(g);
            }
            var jointForce = joints.ToDictionary(j => j, j => (j.GetComponent<Rigidbody2D>().velocity - j.connectedBody.velocity).magnitude / 2);
            foreach (var g in groups)
            {
                var v = g.Aggregate(Vector2.zero, (s, b) => s + b.velocity) / g.Count;
                float w = g.Sum(b => b.angularVelocity) / g.Count;
                foreach (var b in g) { b.velocity = v; b.angularVelocity = w; }
                foreach (var b in g) SetPose(b, (Vector2)b.transform.position + v * dt, b.transform.rotation.zAngle);
                if (w != 0) Turn(g, w * dt);
            }

            // Push-out, lowest groups first, so a pile settles from the bottom.
            var all = Colliders().Where(c => c.isActiveAndEnabled).ToList();
            var solids = all.Where(c => !c.isTrigger).Select(c => new Shape { c = c, body = c.Body, box = c.Bounds() }).ToList();
            var touched = new HashSet<int>();
            var order = groups.Select((g, i) => i).OrderBy(i => groups[i].Min(b => b.transform.position.y)).ToList();
            var rank = new int[groups.Count];
            for (int i = 0; i < order.Count; i++) rank[order[i]] = i;
            for (int iter = 0; iter < 4; iter++)
            {
                bool moved = false;
                foreach (int gi in order)
                {
                    var mine = solids.Where(s => !(s.body is null) && s.body.group == gi).ToList();
                    foreach (var s in mine)
                        foreach (var o in solids)
                        {
                            // A group is pushed out of the ground and of the groups below it only.
                            if (!(o.body is null) && rank[o.body.group] >= rank[gi]) continue;
                            var a = s.box; var bx = o.box;
                            float px = Math.Min(a.maxX - bx.minX, bx.maxX - a.minX), py = Math.Min(a.maxY - bx.minY, bx.maxY - a.minY);
                            if (px <= 1e-4f || py <= 1e-4f) continue;
                            Vector2 n = px < py
                                ? new Vector2(a.minX + a.maxX < bx.minX + bx.maxX ? -1 : 1, 0)
                                : new Vector2(0, a.minY + a.maxY < bx.minY + bx.maxY ? -1 : 1);
                            var push = n * (Math.Min(px, py) + 1e-5f);
                            foreach (var b in groups[gi]) SetPose(b, (Vector2)b.transform.position + push, b.transform.rotation.zAngle);
                            foreach (var m in mine) m.box = m.box.Moved(push);
                            float on = o.body is null ? 0 : Vector2.Dot(o.body.velocity, n);
                            float vn = Vector2.Dot(s.body.velocity, n);
                            if (vn < on)
                            {
                                s.body.directDv += n * (on - vn);
                                foreach (var b in groups[gi]) b.velocity += n * (on - Vector2.Dot(b.velocity, n));
                            }
                            if (touched.Add(gi))
                            {
                                // A box that touches something stops spinning and settles to a quarter turn.
                                foreach (var b in groups[gi]) b.angularVelocity = 0;
                                float angle = groups[gi][0].transform.rotation.zAngle;
                                float delta = (float)Math.Round(angle / 90) * 90 - angle;
                                if (Math.Abs(delta) > 0.01f)
                                {
                                    Turn(groups[gi], delta);
                                    foreach (var m in mine) m.box = m.c.Bounds();
                                }
                            }
                            moved = true;
                        }
                }
                if (!moved) break;
            }

            // Joints past their break force break and tell their object.
            foreach (var j in joints)
            {
                // The force here is not the solver reaction force Unity reports. It is half the
                // relative speed taken before the group averaging, plus half the difference in
                // push-out speed changes, with mass 1. For speeds 2 and 0 and no push-out, f = 1;
                // at dt 0.02, f/dt = 50, so any breakForce below 50 breaks the joint.
                float f = jointForce[j] + (j.GetComponent<Rigidbody2D>().directDv - j.connectedBody.directDv).magnitude / 2;
                if (f / dt > j.breakForce)
                {
                    Engine.DestroyComponent(j);
                    Engine.Send(j.gameObject, "OnJointBreak2D", j);
                }
            }

            // Contacts and triggers, with their messages to both sides.
            foreach (var s in solids) s.box = s.c.Bounds();
            var nowContacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < solids.Count; i++)
                for (int k = i + 1; k < solids.Count; k++)
                {
                    Shape a = solids[i], b = solids[k];
                    if ((a.body is null && b.body is null) || a.body == b.body || !a.box.Overlaps(b.box, 0.02f)) continue;
                    if (!Unjoined(a.body, b.body)) nowContacts.Add((a.c, b.c));
                }
            var nowTriggers = new HashSet<(Collider2D, Collider2D)>();
            foreach (var t in all.Where(c => c.isTrigger))
            {
                var tb = t.Body;
                var box = t.Bounds();
                foreach (var o in solids)
                    if (!(tb is null && o.body is null) && tb != o.body && box.Overlaps(o.box, 0)) nowTriggers.Add((t, o.c));
            }
            foreach (var (t, o) in triggers.Except(nowTriggers).OrderBy(p => p.Item1.id).ThenBy(p => p.Item2.id).ToList())
            {
                if (!t.destroyed) Engine.Send(t.gameObject, "OnTriggerExit2D", o);
                if (!o.destroyed) Engine.Send(o.gameObject, "OnTriggerExit2D", t);
            }
            foreach (var (t, o) in nowTriggers.OrderBy(p => p.Item1.id).ThenBy(p => p.Item2.id))
            {
                string name = triggers.Contains((t, o)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                if (!t.destroyed) Engine.Send(t.gameObject, name, o);
                if (!o.destroyed) Engine.Send(o.gameObject, name, t);
            }
            // No OnCollisionExit2D is ever sent when a contact ends, unlike Unity; only enter and
            // stay messages come from here.
            foreach (var (a, b) in nowContacts.OrderBy(p => p.Item1.id).ThenBy(p => p.Item2.id))
            {
                string name = contacts.Contains((a, b)) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                if (!a.destroyed && !b.destroyed) Engine.Send(a.gameObject, name, new Collision2D { gameObject = b.gameObject });
                if (!a.destroyed && !b.destroyed) Engine.Send(b.gameObject, name, new Collision2D { gameObject = a.gameObject });
            }
            contacts = nowContacts;
            triggers = nowTriggers;
        }

        // Bodies held by a joint that does not let them collide send no messages to each other.
        static bool Unjoined(Rigidbody2D a, Rigidbody2D b) =>
            !(a is null) && !(b is null) &&
            (a.gameObject.components.OfType<Joint2D>().Any(j => j.enabled && !j.enableCollision && j.connectedBody == b) ||
             b.gameObject.components.OfType<Joint2D>().Any(j => j.enabled && !j.enableCollision && j.connectedBody == a));
    }
}
