/*
 * Pages the ScrollRect's content by setting its horizontal normalized position to index /
 * (pageCount - 1), either at once or by easing a third of the remaining distance each Update until
 * within 0.001. Both entry points clamp the index and raise OnPageChanged only when the page
 * differs; Awake must run before either.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages through the ScrollRect's content, one child a page.
/// </summary>
public class PageView : MonoBehaviour
{
    public event System.Action<int> OnPageChanged;

    public int currentPageIndex;

    private ScrollRect scrollRect;
    private float targetPosition;
    private bool moving;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    void Update()
    {
        if (!moving)
            return;
        // Covers a third of the way left each frame, then snaps.
        float position = scrollRect.horizontalNormalizedPosition;
        position += (targetPosition - position) / 3;
        if (System.Math.Abs(targetPosition - position) < 0.001f)
        {
            position = targetPosition;
            moving = false;
        }
        scrollRect.horizontalNormalizedPosition = position;
    }

    public void pageTo(int index)
    {
        index = clampPage(index);
        moving = false;
        scrollRect.horizontalNormalizedPosition = pagePosition(index);
        setPage(index);
    }

    public void smoothPageTo(int index)
    {
        index = clampPage(index);
        targetPosition = pagePosition(index);
        moving = true;
        setPage(index);
    }

    private int clampPage(int index)
    {
        // With no children the upper bound is 0, so every index becomes 0.
        return System.Math.Clamp(index, 0, System.Math.Max(scrollRect.content.childCount - 1, 0));
    }

    private float pagePosition(int index)
    {
        int pageCount = scrollRect.content.childCount;
        // With 3 pages, page 1 sits at 0.5; a single page, or none, sits at 0.
        return pageCount > 1 ? (float)index / (pageCount - 1) : 0;
    }

    private void setPage(int index)
    {
        if (index == currentPageIndex)
            return;
        currentPageIndex = index;
        if (OnPageChanged != null)
            OnPageChanged(index);
    }
}
