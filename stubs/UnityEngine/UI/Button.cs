// Stand-in for the Unity engine's Selectable, ColorBlock and Button (UnityEngine.UI): a click runs onClick while the button is active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public float fadeDuration;
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private ColorBlock m_Colors = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f),
            pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f),
            fadeDuration = 0.1f,
        };

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }

        // As the editor does when the component is added, the target graphic defaults to the one
        // on the same object.
        public Image image
        {
            get
            {
                if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic as Image;
            }
            set => m_TargetGraphic = value;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !interactable) return;
            m_OnClick.Invoke();
        }
    }
}
