// Stand-in for the Unity engine's Rigidbody, ForceMode and RigidbodyConstraints (stubs/): a body moved by
// Physics.Simulate (gravity, forces, drag, constraints, MovePosition/MoveRotation); its pose is the Transform's.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        // Unity's default cap on the spin of a body (radians per second).
        const float MaxAngularVelocity = 7f;

        float m_Mass = 1f;
        float m_Drag;
        float m_AngularDrag = 0.05f;
        bool m_UseGravity = true;
        bool m_IsKinematic;
        RigidbodyConstraints m_Constraints;
        [NonSerialized] Vector3 m_Velocity, m_AngularVelocity;
        // Asked for since the last step: accelerations (per second) and velocity changes, linear and angular.
        [NonSerialized] Vector3 m_Acceleration, m_VelocityChange, m_AngularAcceleration, m_AngularVelocityChange;
        [NonSerialized] bool m_MovePending, m_TurnPending;
        [NonSerialized] Vector3 m_MoveTarget;
        [NonSerialized] Quaternion m_TurnTarget;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        // World axis, radians per second.
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1e-7f); } }

        public float drag { get { return m_Drag; } set { m_Drag = value; } }

        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }

        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

        // Takes effect at the next physics step.
        public void MovePosition(Vector3 position)
        {
            m_MovePending = true;
            m_MoveTarget = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            m_TurnPending = true;
            m_TurnTarget = rot;
        }

        // Applied at the next physics step; a kinematic body ignores it.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            Add(force, mode, ref m_Acceleration, ref m_VelocityChange);
        }

        // Turns about the world axis of the torque; the body's inertia is taken as its mass.
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            Add(torque, mode, ref m_AngularAcceleration, ref m_AngularVelocityChange);
        }

        void Add(Vector3 amount, ForceMode mode, ref Vector3 acceleration, ref Vector3 velocityChange)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += amount / m_Mass; break;
                case ForceMode.Acceleration: acceleration += amount; break;
                case ForceMode.Impulse: velocityChange += amount / m_Mass; break;
                default: velocityChange += amount; break;
            }
        }

        internal bool IsDynamic { get { return !m_IsKinematic; } }

        // Step 1 of Physics.Simulate: pending moves, then (unless kinematic) forces, gravity, drag and
        // constraints into the velocities, which move and turn the body.
        internal void Integrate(float dt, Vector3 gravity)
        {
            Transform t = transform;
            if (m_MovePending) t.position = m_MoveTarget;
            if (m_TurnPending) t.rotation = m_TurnTarget;
            m_MovePending = m_TurnPending = false;
            if (!m_IsKinematic)
            {
                Vector3 v = m_Velocity + m_Acceleration * dt + m_VelocityChange;
                if (m_UseGravity) v += gravity * dt;
                m_Velocity = FreezeLinear(v * Math.Max(0f, 1f - m_Drag * dt));

                Vector3 w = m_AngularVelocity + m_AngularAcceleration * dt + m_AngularVelocityChange;
                w = FreezeAngular(w * Math.Max(0f, 1f - m_AngularDrag * dt));
                if (w.magnitude > MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
                m_AngularVelocity = w;

                if (m_Velocity.sqrMagnitude > 0f) t.position += m_Velocity * dt;
                float angle = w.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, w) * t.rotation;
            }
            m_Acceleration = m_VelocityChange = m_AngularAcceleration = m_AngularVelocityChange = Vector3.zero;
        }

        // Position constraints hold world axes.
        internal Vector3 FreezeLinear(Vector3 v)
        {
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        // Rotation constraints hold the body's own axes.
        internal Vector3 FreezeAngular(Vector3 w)
        {
            if ((m_Constraints & RigidbodyConstraints.FreezeRotation) == 0) return w;
            Quaternion rot = transform.rotation;
            Vector3 local = Quaternion.Inverse(rot) * w;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) local.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) local.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) local.z = 0f;
            return rot * local;
        }
    }
}
