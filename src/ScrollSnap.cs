/*
 * Turns a Unity ScrollRect into a paged scroller: pages are evenly spaced normalized positions,
 * and a released drag is eased onto the nearest page. InitPages fixes the spacing. OnEndDrag
 * rounds the current position into hIndex and vIndex and starts snapping, and Update lerps toward
 * targetPosition each frame until it is close enough, then reports the page. The three events let
 * callers react to drag start, drag end and snap end. InitPages must run before any drag, since
 * every page index is a position divided by the per-page step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ScrollSnap : ScrollRect
{
    public int horizontalPages = 1;
    public int verticalPages = 1;

    public int hIndex { get; private set; }
    public int vIndex { get; private set; }

    public float smooth = 9f;
    public Transform contentParent;
    public int hOffset;

    public event Action OnStartDrag;
    public event Action<int> OnFinishDrag;
    public event Action<int> OnFinishSnap;

    private Vector2 targetPosition;

    private float hPerPage;
    private float vPerPage;
    private bool snapping = false;

    public bool forcePositionUpdate = false;

    public void InitPages(int xPages, int yPages)
    {
        // Step between neighbouring pages in normalized space; for example 5 pages give 0.25, so
        // page 2 sits at 0.5.
        hPerPage = 1f / (xPages - 1);
        vPerPage = 1f / (yPages - 1);

        horizontalPages = xPages;
        verticalPages = yPages;

        targetPosition = GetSnapPosition();
    }

    public void SetPagePosition(int xPage, int yPage)
    {
        // hIndex and vIndex are not changed here, so the forced branch in Update recomputes
        // targetPosition from the indices stored by the last drag.
        this.normalizedPosition = new Vector2(xPage * hPerPage, yPage * vPerPage);
        forcePositionUpdate = true;
        Update();
    }

    private void Update()
    {
        if (snapping) {
            // Exponential easing: each frame covers a fraction smooth * deltaTime of the remaining
            // distance, so motion slows near the target and needs the distance threshold below to
            // end.
            normalizedPosition = Vector2.Lerp(normalizedPosition, targetPosition, smooth * Time.deltaTime);

            if (Vector2.Distance(normalizedPosition, targetPosition) < 0.009f) {
                normalizedPosition = targetPosition;
                // Converts back to a page number, e.g. 0.5 / 0.25 gives page 2, then clamps it to
                // the valid range.
                int x = Mathf.RoundToInt(normalizedPosition.x / hPerPage);
                OnFinishSnap?.Invoke(Mathf.Clamp(x, 0, horizontalPages - 1));
                snapping = false;
            }
        }

        if (forcePositionUpdate)
        {
            forcePositionUpdate = false;
            targetPosition = GetSnapPosition();
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        snapping = false;
        OnStartDrag?.Invoke();
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        UpdateIndex();

        targetPosition = GetSnapPosition();
        snapping = true;

        // Reports the target page as soon as the drag ends, before the snap animation has run.
        OnFinishDrag?.Invoke(Mathf.RoundToInt(targetPosition.x / hPerPage));
    }

    private void UpdateIndex()
    {
        int x = -1;
        int y = -1;

        if (horizontal && horizontalPages > 0)
        {
            // For 5 pages a released position of 0.6 gives 2.4, which rounds to page 2.
            float xPosition = normalizedPosition.x / hPerPage;
            x = Mathf.RoundToInt(xPosition);

            int tempIndex = Mathf.Clamp(x, 0, horizontalPages - 1);
            x = tempIndex;

            hIndex = tempIndex;
        }

        if (vertical && verticalPages > 0)
        {
            float yPosition = normalizedPosition.y / vPerPage;
            y = Mathf.RoundToInt(yPosition);

            int tempIndex = Mathf.Clamp(y, 0, verticalPages - 1);
            y = tempIndex;

            vIndex = tempIndex;
        }
    }

    private Vector2 GetSnapPosition()
    {
        float xPosition;
        if (horizontal && horizontalPages > 0)
        {
            xPosition = hIndex * hPerPage;
        }
        else
        {
            // Axes that don't page keep their current position, so snapping leaves them untouched.
            xPosition = normalizedPosition.x;
        }

        float yPosition;
        if (vertical && verticalPages > 0)
        {
            yPosition = vIndex * vPerPage;
        }
        else
        {
            yPosition = normalizedPosition.y;
        }

        return new Vector2(xPosition, yPosition);
    }
}
