/*
 * Forwards pointer clicks on this image to OnClick, which subclasses can override.
 */
using UnityEngine;
using Dralavel;
using UnityEngine.EventSystems;

public class IconParts : ImageParts, IPointerClickHandler {
	[SerializeField] private bool vibrateOnTap = true;
	#region IPointerClickHandler implementation
	public void OnPointerClick(PointerEventData data) {
		OnClick();
	}
	#endregion

	protected virtual void OnClick() {
		if(vibrateOnTap) {
		}
	}

}
