// Stand-in for the Unity engine's Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider and
// PhysicMaterial (stubs/): each collider gives its world shape (box or capsule) from the Transform for Physics.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;
        PhysicMaterial m_Material;

        // Its own switch, not a Behaviour's.
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // Kept as given (Unity's getter would make an instance copy; nothing here edits it).
        public PhysicMaterial material { get { return m_Material; } set { m_Material = value; } }

        // The Rigidbody on this object or the nearest one above it.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // World axis-aligned bounds of the shape.
        public Bounds bounds
        {
            get { return GetShape(out Shape shape) ? shape.Aabb() : new Bounds(transform.position, Vector3.zero); }
        }

        // The point of the collider nearest to position (position itself when inside).
        public Vector3 ClosestPoint(Vector3 position)
        {
            return GetShape(out Shape shape) ? shape.ClosestPoint(position) : position;
        }

        // The world shape; false when there is none (a MeshCollider without a mesh).
        internal virtual bool GetShape(out Shape shape)
        {
            shape = default(Shape);
            return false;
        }

        internal Shape LocalBox(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            return Shape.Box(t.TransformPoint(center), t.rotation, Vector3.Scale(size * 0.5f, t.lossyScale));
        }

        // The local box of what this object's renderer draws, to size a collider added at run time.
        internal bool RendererBounds(out Bounds local)
        {
            var renderer = GetComponent<Renderer>();
            local = default(Bounds);
            return renderer != null && renderer.GetLocalBounds(out local);
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        Vector3 m_Size = Vector3.one;
        // Set once sized (copied by Instantiate, so a copy keeps its original's box).
        bool m_Sized;

        public Vector3 center { get { return m_Center; } set { m_Center = value; m_Sized = true; } }

        public Vector3 size { get { return m_Size; } set { m_Size = value; m_Sized = true; } }

        // As in Unity, a box added at run time takes the bounds of the object's mesh or sprite.
        void Awake()
        {
            if (m_Sized) return;
            m_Sized = true;
            if (RendererBounds(out Bounds local))
            {
                m_Center = local.center;
                m_Size = local.size;
            }
        }

        internal override bool GetShape(out Shape shape)
        {
            shape = LocalBox(m_Center, m_Size);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool GetShape(out Shape shape)
        {
            Vector3 scale = Shape.Abs(transform.lossyScale);
            Vector3 c = transform.TransformPoint(m_Center);
            shape = Shape.Capsule(c, c, m_Radius * Math.Max(scale.x, Math.Max(scale.y, scale.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;
        float m_Height = 2f;
        int m_Direction = 1;
        // Set once sized (copied by Instantiate, so a copy keeps its original's capsule).
        bool m_Sized;

        public Vector3 center { get { return m_Center; } set { m_Center = value; m_Sized = true; } }

        public float radius { get { return m_Radius; } set { m_Radius = value; m_Sized = true; } }

        public float height { get { return m_Height; } set { m_Height = value; m_Sized = true; } }

        // The axis the capsule lies along: 0 x, 1 y, 2 z (local).
        public int direction { get { return m_Direction; } set { m_Direction = value; m_Sized = true; } }

        // As in Unity, a capsule added at run time fits the object's mesh or sprite: along its
        // longest side, as thick as the wider of the other two.
        void Awake()
        {
            if (m_Sized) return;
            m_Sized = true;
            if (!RendererBounds(out Bounds local)) return;
            Vector3 size = local.size;
            m_Direction = size.x >= size.y && size.x >= size.z ? 0 : size.y >= size.z ? 1 : 2;
            m_Height = size[m_Direction];
            m_Radius = Math.Max(size[(m_Direction + 1) % 3], size[(m_Direction + 2) % 3]) * 0.5f;
            m_Center = local.center;
        }

        internal override bool GetShape(out Shape shape)
        {
            Transform t = transform;
            Vector3 scale = Shape.Abs(t.lossyScale);
            int d = Mathf.Clamp(m_Direction, 0, 2);
            float radius = m_Radius * Math.Max(scale[(d + 1) % 3], scale[(d + 2) % 3]);
            float half = Math.Max(m_Height * scale[d] * 0.5f - radius, 0f);
            Vector3 axis = Vector3.zero;
            axis[d] = 1f;
            Vector3 c = t.TransformPoint(m_Center);
            Vector3 along = t.rotation * axis * half;
            shape = Shape.Capsule(c - along, c + along, radius);
            return true;
        }
    }

    // Collides as the box of its mesh's bounds.
    public class MeshCollider : Collider
    {
        Mesh m_SharedMesh;
        bool m_Convex;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }

        public bool convex { get { return m_Convex; } set { m_Convex = value; } }

        internal override bool GetShape(out Shape shape)
        {
            if (m_SharedMesh == null)
            {
                shape = default(Shape);
                return false;
            }
            Bounds local = m_SharedMesh.bounds;
            shape = LocalBox(local.center, local.size);
            return true;
        }
    }

    // A surface asset colliders refer to; contacts use Unity's default friction whatever it holds.
    public class PhysicMaterial : Object
    {
    }
}
