// Stand-in for the Unity engine's 2D physics types (stubs/): holders only, as src merely declares handlers
// taking them; nothing in this stand-in makes 2D contacts.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        readonly Collider2D m_Collider;

        internal Collision2D(Collider2D collider)
        {
            m_Collider = collider;
        }

        // The other collider's Transform.
        public Transform transform { get { return m_Collider.transform; } }
    }
}
