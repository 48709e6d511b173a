using UnityEngine.EventSystems;

namespace Dralavel
{
    /// <summary>
    /// An image part that takes clicks: a click on it runs OnClick.
    /// </summary>
    public class ButtonParts : ImageParts, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }

        protected virtual void OnClick()
        {
        }
    }
}
