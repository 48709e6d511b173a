/*
 * Receives pointer-down events on its UI object and does nothing with them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NativeAdClickHandler : MonoBehaviour, IPointerDownHandler {
    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
