// Stand-in for the Unity engine's Physics, RaycastHit, Collision and QueryTriggerInteraction (stubs/): queries
// (raycast, sphere/box cast, overlaps) over the live colliders, and Simulate: bodies move, rest on what they
// meet, and the OnTrigger*/OnCollision* messages go out as pairs start, keep and stop touching.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;

        public Vector3 point { get { return m_Point; } }

        public Vector3 normal { get { return m_Normal; } }

        public float distance { get { return m_Distance; } }

        public Collider collider { get { return m_Collider; } }

        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        // The Rigidbody's Transform when the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }
    }

    // What a receiver touched: the other collider and its Rigidbody.
    public class Collision
    {
        readonly Collider m_Collider;
        readonly Rigidbody m_Rigidbody;

        internal Collision(Collider collider, Rigidbody rigidbody)
        {
            m_Collider = collider;
            m_Rigidbody = rigidbody;
        }

        public Collider collider { get { return m_Collider; } }

        public Rigidbody rigidbody { get { return m_Rigidbody; } }

        // The other Rigidbody's object when there is one, else the other collider's.
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }

        public Transform transform { get { return gameObject.transform; } }
    }

    public static class Physics
    {
        // Pairs this close count as touching, so a body resting on a surface stays in contact.
        const float ContactDistance = 0.005f;
        // Unity's default dynamic friction.
        const float Friction = 0.6f;
        const int Passes = 4;
        // How far apart pairs are looked at before the pushes.
        const float PushRoom = 0.1f;

        static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

        // ---- queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, direction.normalized, 0f, maxDistance, layerMask, out RaycastHit _);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, out hitInfo);
        }

        // Colliders the sphere overlaps where it starts are not hit, as in Unity.
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, out hitInfo);
        }

        // Sweeps the box; capsules and spheres are met as their bounding boxes, and colliders the box
        // overlaps where it starts are not hit.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
        {
            Shape box = Shape.Box(center, orientation, halfExtents);
            Vector3 move = direction.normalized * maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Queried(c, layerMask, QueryTriggerInteraction.UseGlobal, out Shape shape)) continue;
                if (Shape.Penetration(box, shape, out Vector3 _) > 0f) continue;
                if (Shape.SweptBoxHits(box, move, shape.BoundingBox())) return true;
            }
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Overlap(Shape.Capsule(position, position, radius), layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(Shape.Box(center, orientation, halfExtents), layerMask, queryTriggerInteraction);
        }

        // Live, in the mask and, unless the query ignores triggers, trigger or not (Unity hits triggers by default).
        static bool Queried(Collider c, int layerMask, QueryTriggerInteraction triggers, out Shape shape)
        {
            shape = default(Shape);
            return c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
                && !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore) && c.GetShape(out shape);
        }

        static Collider[] Overlap(Shape query, int layerMask, QueryTriggerInteraction triggers)
        {
            var found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (Queried(c, layerMask, triggers, out Shape shape) && Shape.Penetration(query, shape, out Vector3 _) >= 0f) found.Add(c);
            }
            return found.ToArray();
        }

        // The nearest hit of a ray (unit direction) swelled by radius.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Queried(c, layerMask, QueryTriggerInteraction.UseGlobal, out Shape shape)) continue;
                if (!shape.Raycast(origin, direction, radius, out float distance, out Vector3 normal)) continue;
                if (distance > maxDistance || (hit && distance >= hitInfo.m_Distance)) continue;
                hit = true;
                hitInfo = new RaycastHit
                {
                    m_Collider = c, m_Distance = distance, m_Normal = normal,
                    m_Point = origin + direction * distance - normal * radius
                };
            }
            return hit;
        }

        // ---- simulation ----

        sealed class Entry
        {
            public Collider Collider;
            public Rigidbody Body;
            public bool HasBody, Dynamic, Trigger;
            public Shape Shape;
            public Vector3 Min, Max;

            // False when the collider has no shape.
            public bool Refresh()
            {
                if (!Collider.GetShape(out Shape)) return false;
                Bounds box = Shape.Aabb();
                Min = box.min;
                Max = box.max;
                return true;
            }
        }

        // Two colliders touching, with the Rigidbodies they had then.
        sealed class Contact
        {
            public Collider A, B;
            public Rigidbody BodyA, BodyB;
            public bool Trigger;
        }

        // Pairs touching after the last step (runtime state, never copied).
        [NonSerialized] static Dictionary<(Collider, Collider), Contact> s_Touching = new Dictionary<(Collider, Collider), Contact>();

        // One fixed step: (1) bodies take their pending moves and integrate; (2) dynamic bodies are pushed
        // out of the solid colliders they entered and lose the velocity into them; (3) Enter/Stay/Exit
        // messages for the pairs that touch (a pair needs a Rigidbody on some side, not the same one on
        // both; a solid pair needs a non-kinematic one).
        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Integrate(step, s_Gravity);

            var entries = new List<Entry>();
            var byBody = new Dictionary<Rigidbody, List<Entry>>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                var e = new Entry { Collider = c };
                if (!c.enabled || !e.Refresh()) continue;
                Rigidbody body = c.attachedRigidbody;
                e.Body = body;
                e.HasBody = body != null;
                e.Dynamic = e.HasBody && body.IsDynamic;
                e.Trigger = c.isTrigger;
                entries.Add(e);
                if (!e.HasBody) continue;
                if (!byBody.TryGetValue(body, out var list)) byBody.Add(body, list = new List<Entry>());
                list.Add(e);
            }

            // Pairs found once with room for the pushes; the contacts below look again.
            List<(Entry, Entry)> candidates = Candidates(entries, PushRoom);
            for (int pass = 0; pass < Passes; pass++)
            {
                bool moved = false;
                foreach (var (a, b) in candidates)
                {
                    if (a.Trigger || b.Trigger || !(a.Dynamic || b.Dynamic)) continue;
                    float depth = Shape.Penetration(a.Shape, b.Shape, out Vector3 normal);
                    if (depth <= 0f) continue;
                    Separate(a, b, normal, depth, byBody);
                    moved = true;
                }
                if (!moved) break;
            }

            var touching = new Dictionary<(Collider, Collider), Contact>();
            var events = new List<(Contact, string)>();
            foreach (var (a, b) in Candidates(entries, ContactDistance))
            {
                bool trigger = a.Trigger || b.Trigger;
                if (!trigger && !(a.Dynamic || b.Dynamic)) continue;
                if (Shape.Penetration(a.Shape, b.Shape, out Vector3 _) < -ContactDistance) continue;
                bool ordered = a.Collider.GetInstanceID() < b.Collider.GetInstanceID();
                var contact = new Contact
                {
                    A = ordered ? a.Collider : b.Collider, B = ordered ? b.Collider : a.Collider,
                    BodyA = ordered ? a.Body : b.Body, BodyB = ordered ? b.Body : a.Body, Trigger = trigger
                };
                var key = (contact.A, contact.B);
                touching[key] = contact;
                if (s_Touching.TryGetValue(key, out Contact before) && before.Trigger == trigger)
                {
                    events.Add((contact, "Stay"));
                }
                else
                {
                    if (before != null) events.Add((before, "Exit"));
                    events.Add((contact, "Enter"));
                }
            }
            // Pairs no longer touching, including those whose collider was disabled, deactivated or destroyed.
            foreach (var pair in s_Touching)
            {
                if (!touching.ContainsKey(pair.Key)) events.Add((pair.Value, "Exit"));
            }
            s_Touching = touching;

            foreach (var (contact, phase) in events)
            {
                string message = (contact.Trigger ? "OnTrigger" : "OnCollision") + phase;
                Deliver(message, contact.Trigger, contact.A, contact.BodyA, contact.B, contact.BodyB);
                Deliver(message, contact.Trigger, contact.B, contact.BodyB, contact.A, contact.BodyA);
            }
        }

        // To the collider's object and, when its Rigidbody sits on another object, to that one too;
        // a destroyed collider's side hears nothing (SendMessage skips inactive objects).
        static void Deliver(string message, bool trigger, Collider self, Rigidbody selfBody, Collider other, Rigidbody otherBody)
        {
            if (self == null) return;
            object arg = trigger ? other : new Collision(other, otherBody);
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (selfBody != null && selfBody.gameObject != self.gameObject)
            {
                selfBody.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Pushes the dynamic side(s) of an overlapping solid pair apart along the normal (from b to a),
        // sharing by inverse mass, and takes out the closing velocity with friction on the sliding part.
        static void Separate(Entry a, Entry b, Vector3 normal, float depth, Dictionary<Rigidbody, List<Entry>> byBody)
        {
            float inverseA = a.Dynamic ? 1f / a.Body.mass : 0f, inverseB = b.Dynamic ? 1f / b.Body.mass : 0f;
            float total = inverseA + inverseB;
            if (a.Dynamic) Shift(a.Body, normal * (depth * inverseA / total), byBody);
            if (b.Dynamic) Shift(b.Body, normal * (-depth * inverseB / total), byBody);

            Vector3 velocityA = a.Dynamic ? a.Body.velocity : Vector3.zero, velocityB = b.Dynamic ? b.Body.velocity : Vector3.zero;
            Vector3 relative = velocityA - velocityB;
            float closing = Vector3.Dot(relative, normal);
            if (closing >= 0f) return;
            float impulse = -closing / total;
            Vector3 sliding = relative - normal * closing;
            float slide = sliding.magnitude;
            Vector3 push = normal * impulse;
            if (slide > 1e-6f) push -= sliding * (Math.Min(slide / total, Friction * impulse) / slide);
            if (a.Dynamic) Stop(a.Body, push * inverseA, impulse * inverseA);
            if (b.Dynamic) Stop(b.Body, -push * inverseB, impulse * inverseB);
        }

        static void Shift(Rigidbody body, Vector3 move, Dictionary<Rigidbody, List<Entry>> byBody)
        {
            move = body.FreezeLinear(move);
            if (move.sqrMagnitude == 0f) return;
            body.transform.position += move;
            foreach (Entry e in byBody[body]) e.Refresh();
        }

        // The velocity change of a contact; the contact's friction also slows the spin.
        static void Stop(Rigidbody body, Vector3 change, float normalChange)
        {
            body.velocity = body.FreezeLinear(body.velocity + change);
            body.angularVelocity *= Math.Max(0f, 1f - Friction * normalChange);
        }

        // Pairs whose boxes (grown by room) meet and that may interact: some side has a Rigidbody and
        // the sides do not share one. Sweep along the axis the colliders spread most on.
        static List<(Entry, Entry)> Candidates(List<Entry> entries, float room)
        {
            var pairs = new List<(Entry, Entry)>();
            if (entries.Count < 2) return pairs;
            Vector3 low = entries[0].Min, high = low;
            foreach (Entry e in entries)
            {
                low = Vector3.Min(low, e.Min);
                high = Vector3.Max(high, e.Min);
            }
            Vector3 spread = high - low;
            int axis = spread.x >= spread.y && spread.x >= spread.z ? 0 : spread.y >= spread.z ? 1 : 2;
            var starts = new float[entries.Count];
            for (int i = 0; i < starts.Length; i++) starts[i] = entries[i].Min[axis];
            Entry[] sorted = entries.ToArray();
            Array.Sort(starts, sorted);

            // Open boxes: those with a body are met by everything, those without only by ones with a body.
            var withBody = new List<Entry>();
            var without = new List<Entry>();
            foreach (Entry e in sorted)
            {
                Meet(e, withBody, axis, room, pairs);
                if (e.HasBody) Meet(e, without, axis, room, pairs);
                (e.HasBody ? withBody : without).Add(e);
            }
            return pairs;
        }

        // Pairs e with the open boxes that meet it, dropping those that ended before it starts.
        static void Meet(Entry e, List<Entry> open, int axis, float room, List<(Entry, Entry)> pairs)
        {
            float start = e.Min[axis] - room;
            for (int i = open.Count - 1; i >= 0; i--)
            {
                Entry o = open[i];
                if (o.Max[axis] < start)
                {
                    open[i] = open[open.Count - 1];
                    open.RemoveAt(open.Count - 1);
                    continue;
                }
                if (e.Min.x - room > o.Max.x || o.Min.x - room > e.Max.x) continue;
                if (e.Min.y - room > o.Max.y || o.Min.y - room > e.Max.y) continue;
                if (e.Min.z - room > o.Max.z || o.Min.z - room > e.Max.z) continue;
                if (e.HasBody && o.HasBody && ReferenceEquals(e.Body, o.Body)) continue;
                pairs.Add((e, o));
            }
        }
    }
}
