/*
 * Makes a scroll view act as a round joystick, with the dragged content kept inside a circle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollCircle : ScrollRect
{
    protected float mRadius;
    protected override void Start()
    {
        base.Start();
        // The radius is half the width of this rect, so the circle fits the view when it is
        // square.
        mRadius = (transform as RectTransform).sizeDelta.x * 0.5f;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        Vector2 contentPosition = content.anchoredPosition;
        // Pulls the content back onto the circle along the same direction. With radius 50, (60,
        // 80) has length 100 and becomes (30, 40).
        if (contentPosition.magnitude > mRadius)
        {
            contentPosition = contentPosition.normalized * mRadius;
            SetContentAnchoredPosition(contentPosition);
        }
    }
}
