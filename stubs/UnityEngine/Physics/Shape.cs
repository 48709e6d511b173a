// Stand-in for the Unity engine's collision geometry (stubs/): a collider in world space as an oriented
// box or a capsule (a sphere is a capsule of zero length), with overlap depth, closest point and ray tests.
using System;

namespace UnityEngine
{
    internal struct Shape
    {
        public bool IsBox;
        // Box: centre, unit axes and half extents along them.
        public Vector3 Center, AxisX, AxisY, AxisZ, Half;
        // Capsule: the segment's ends and the radius.
        public Vector3 P0, P1;
        public float Radius;

        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            return new Shape
            {
                IsBox = true, Center = center, Half = Abs(half),
                AxisX = rotation * Vector3.right, AxisY = rotation * Vector3.up, AxisZ = rotation * Vector3.forward
            };
        }

        public static Shape Capsule(Vector3 p0, Vector3 p1, float radius)
        {
            return new Shape { P0 = p0, P1 = p1, Radius = Math.Abs(radius), Center = (p0 + p1) * 0.5f };
        }

        public static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        Vector3 Axis(int i) { return i == 0 ? AxisX : i == 1 ? AxisY : AxisZ; }

        // Half the box's extent along a direction.
        float BoxRadius(Vector3 l)
        {
            return Half.x * Math.Abs(Vector3.Dot(AxisX, l)) + Half.y * Math.Abs(Vector3.Dot(AxisY, l)) + Half.z * Math.Abs(Vector3.Dot(AxisZ, l));
        }

        // World axis-aligned box around the shape.
        public Bounds Aabb()
        {
            if (!IsBox)
            {
                var b = new Bounds(P0, Vector3.zero);
                b.Encapsulate(P1);
                b.extents += Vector3.one * Radius;
                return b;
            }
            return new Bounds(Center, new Vector3(BoxRadius(Vector3.right), BoxRadius(Vector3.up), BoxRadius(Vector3.forward)) * 2f);
        }

        // The box that holds a capsule (for box casts).
        public Shape BoundingBox()
        {
            if (IsBox) return this;
            Vector3 axis = P1 - P0;
            float half = axis.magnitude * 0.5f;
            Quaternion rotation = half > 1e-6f ? Quaternion.FromToRotation(Vector3.up, axis) : Quaternion.identity;
            return Box(Center, rotation, new Vector3(Radius, half + Radius, Radius));
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // The point of the shape nearest to p; p itself when inside.
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (IsBox)
            {
                Vector3 d = p - Center, q = Center;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = Axis(i);
                    q += axis * Mathf.Clamp(Vector3.Dot(d, axis), -Half[i], Half[i]);
                }
                return q;
            }
            Vector3 s = ClosestOnSegment(P0, P1, p);
            Vector3 v = p - s;
            float dist = v.magnitude;
            return dist <= Radius ? p : s + v * (Radius / dist);
        }

        // Overlap depth of a into b: positive when they overlap (then moving a by normal * depth
        // separates them), negative (about the gap) when apart. The normal points from b towards a.
        public static float Penetration(Shape a, Shape b, out Vector3 normal)
        {
            if (a.IsBox && b.IsBox) return BoxBox(a, b, out normal);
            if (!a.IsBox && !b.IsBox) return CapsuleCapsule(a, b, out normal);
            if (!a.IsBox) return CapsuleBox(a, b, out normal);
            float depth = CapsuleBox(b, a, out normal);
            normal = -normal;
            return depth;
        }

        // Separating axes; the axis of least overlap gives the normal (face axes are preferred
        // over edge axes of about the same overlap).
        static float BoxBox(Shape a, Shape b, out Vector3 normal)
        {
            float best = float.MaxValue;
            normal = Vector3.up;
            Vector3 between = a.Center - b.Center;
            for (int k = 0; k < 15; k++)
            {
                Vector3 l;
                if (k < 3) l = a.Axis(k);
                else if (k < 6) l = b.Axis(k - 3);
                else
                {
                    l = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
                    if (l.sqrMagnitude < 1e-8f) continue;
                    l = l.normalized;
                }
                float dist = Vector3.Dot(between, l);
                float overlap = a.BoxRadius(l) + b.BoxRadius(l) - Math.Abs(dist);
                if (k < 6 ? overlap < best : overlap + 1e-3f < best)
                {
                    best = overlap;
                    normal = dist < 0f ? -l : l;
                }
            }
            return best;
        }

        static float CapsuleCapsule(Shape a, Shape b, out Vector3 normal)
        {
            ClosestBetweenSegments(a.P0, a.P1, b.P0, b.P1, out Vector3 pa, out Vector3 pb);
            Vector3 d = pa - pb;
            float dist = d.magnitude;
            normal = dist > 1e-6f ? d / dist : Vector3.up;
            return a.Radius + b.Radius - dist;
        }

        // Capsule a against box b; the normal pushes the capsule out of the box.
        static float CapsuleBox(Shape a, Shape b, out Vector3 normal)
        {
            // The squared distance from the segment to the box is convex along the segment.
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                Vector3 p1 = Vector3.LerpUnclamped(a.P0, a.P1, m1), p2 = Vector3.LerpUnclamped(a.P0, a.P1, m2);
                if ((p1 - b.ClosestPoint(p1)).sqrMagnitude <= (p2 - b.ClosestPoint(p2)).sqrMagnitude) hi = m2;
                else lo = m1;
            }
            Vector3 p = Vector3.LerpUnclamped(a.P0, a.P1, (lo + hi) * 0.5f);
            Vector3 q = b.ClosestPoint(p);
            float dist = (p - q).magnitude;
            if (dist > 1e-5f)
            {
                normal = (p - q) / dist;
                return a.Radius - dist;
            }
            // The segment enters the box: least overlap over the box axes and segment x box axes.
            Vector3 halfSegment = (a.P1 - a.P0) * 0.5f;
            Vector3 between = a.Center - b.Center;
            float best = float.MaxValue;
            normal = Vector3.up;
            for (int k = 0; k < 6; k++)
            {
                Vector3 l = k < 3 ? b.Axis(k) : Vector3.Cross(halfSegment, b.Axis(k - 3));
                if (k >= 3)
                {
                    if (l.sqrMagnitude < 1e-8f) continue;
                    l = l.normalized;
                }
                float d = Vector3.Dot(between, l);
                float overlap = Math.Abs(Vector3.Dot(halfSegment, l)) + a.Radius + b.BoxRadius(l) - Math.Abs(d);
                if (overlap < best)
                {
                    best = overlap;
                    normal = d < 0f ? -l : l;
                }
            }
            return best;
        }

        static void ClosestBetweenSegments(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
            float s, t;
            if (a < 1e-12f && e < 1e-12f)
            {
                s = t = 0f;
            }
            else if (a < 1e-12f)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        // Does box a, moved from its place by `move`, meet box b on the way? (Separating axes of the
        // swept box against b.)
        public static bool SweptBoxHits(Shape a, Vector3 move, Shape b)
        {
            Vector3 halfMove = move * 0.5f;
            Vector3 between = a.Center + halfMove - b.Center;
            Vector3 dir = move.normalized;
            for (int k = 0; k < 21; k++)
            {
                Vector3 l;
                if (k < 3) l = a.Axis(k);
                else if (k < 6) l = b.Axis(k - 3);
                else if (k < 15) l = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
                else if (k < 18) l = Vector3.Cross(a.Axis(k - 15), dir);
                else l = Vector3.Cross(b.Axis(k - 18), dir);
                if (l.sqrMagnitude < 1e-8f) continue;
                l = l.normalized;
                float reach = a.BoxRadius(l) + Math.Abs(Vector3.Dot(halfMove, l)) + b.BoxRadius(l);
                if (Math.Abs(Vector3.Dot(between, l)) > reach) return false;
            }
            return true;
        }

        // First hit of the ray (unit direction) on the shape grown by `grow`; none when the origin
        // starts inside, as with Unity's casts.
        public bool Raycast(Vector3 origin, Vector3 dir, float grow, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (IsBox)
            {
                float enter = float.MinValue, exit = float.MaxValue;
                bool inside = true;
                Vector3 d = origin - Center;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = Axis(i);
                    float o = Vector3.Dot(d, axis), v = Vector3.Dot(dir, axis), h = Half[i] + grow;
                    if (Math.Abs(o) > h) inside = false;
                    if (Math.Abs(v) < 1e-9f)
                    {
                        if (Math.Abs(o) > h) return false;
                        continue;
                    }
                    float t1 = (-h - o) / v, t2 = (h - o) / v;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter)
                    {
                        enter = t1;
                        normal = v > 0f ? -axis : axis;
                    }
                    exit = Math.Min(exit, t2);
                }
                if (inside || enter > exit || enter < 0f) return false;
                distance = enter;
                return true;
            }
            float r = Radius + grow;
            if ((origin - ClosestOnSegment(P0, P1, origin)).sqrMagnitude <= r * r) return false;
            float best = float.MaxValue;
            Vector3 axisVec = P1 - P0;
            float len = axisVec.magnitude;
            if (len > 1e-6f)
            {
                // The side of the cylinder between the ends.
                Vector3 u = axisVec / len, m = origin - P0;
                Vector3 mp = m - u * Vector3.Dot(m, u), dp = dir - u * Vector3.Dot(dir, u);
                float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(mp, dp), qc = mp.sqrMagnitude - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                    float s = Vector3.Dot(m + dir * t, u);
                    if (t >= 0f && s >= 0f && s <= len) best = t;
                }
            }
            SphereHit(P0, r, origin, dir, ref best);
            SphereHit(P1, r, origin, dir, ref best);
            if (best == float.MaxValue) return false;
            distance = best;
            Vector3 hit = origin + dir * best;
            normal = (hit - ClosestOnSegment(P0, P1, hit)).normalized;
            return true;
        }

        static void SphereHit(Vector3 c, float r, Vector3 origin, Vector3 dir, ref float best)
        {
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, dir), disc = b * b - (m.sqrMagnitude - r * r);
            if (disc < 0f) return;
            float t = -b - (float)Math.Sqrt(disc);
            if (t >= 0f && t < best) best = t;
        }
    }
}
