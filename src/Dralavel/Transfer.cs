/*
 * Clickable image part. Pointer clicks go to the virtual OnClick, which does nothing here and is
 * overridden by subclasses such as TitleTransfer. Activation turns the raycast target on so the
 * image can receive clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Dralavel
{
    public class Transfer : ImageParts, IPointerClickHandler
    {
        protected override void OnActivate()
        {
            base.OnActivate();
            UpdateRaycastTarget(true);
        }

        public void OnPointerClick(PointerEventData data)
        {
            OnClick();
        }

        public virtual void OnClick()
        {

        }
    }
}
