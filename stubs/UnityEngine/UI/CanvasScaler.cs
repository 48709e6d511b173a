// Stand-in for the Unity engine's CanvasScaler (UnityEngine.UI): the reference resolution is held; nothing is scaled since nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }
}
