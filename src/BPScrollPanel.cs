/*
 * Animates a ScrollRect's content to a target anchored position over a fixed 0.8 seconds. An
 * optional BPScrollSnap is paused during the scroll so it cannot pull the content elsewhere, and
 * it is turned back on when the scroll ends. SetAutoScrollTarget arms the scroll, and Update moves
 * the content each frame until it finishes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (ScrollRect))]
public class BPScrollPanel : MonoBehaviour
{
    public BPScrollSnap scrollSnap;
    public ScrollRect scrollRect;

    private Vector2 targetPosition;
    private bool isAutoScrolling = false;
    private bool shouldReenableSnap;
    private float autoScrollArriveTime;
    private float autoScrollTime = 0.8f;

    public RectTransform content
    {
        get
        {
            return scrollRect.content;
        }
    }

    private void Awake()
    {
        if(scrollRect == null)
        {
            scrollRect = gameObject.GetOrAddComponent<ScrollRect>();
        }

        targetPosition = scrollRect.content.anchoredPosition;
    }

    public void SetAutoScrollTarget(float x)
    {
        SetAutoScrollTarget(x, scrollRect.content.anchoredPosition.y);
    }

    public void SetAutoScrollTarget(float x, float y)
    {
        targetPosition = new Vector2(x, y);

        if (scrollSnap != null)
        {
            scrollSnap.snapEnabled = false;
            shouldReenableSnap = true;
        }

        autoScrollArriveTime = Time.time + autoScrollTime;

        isAutoScrolling = true;
    }

    private void Update()
    {
        if (isAutoScrolling)
        {
            if (!scrollRect.content.anchoredPosition.Equals(targetPosition))
            {
                // t is the elapsed fraction of the scroll, 0 at the start and 1 at arrival. Each
                // frame lerps from the current position rather than the start, so movement eases
                // out. Example: 0.4 s in, t is 0.5 and the content covers half of the gap that
                // remains.
                float t = (Time.time - (autoScrollArriveTime - autoScrollTime)) / autoScrollTime;
                scrollRect.content.anchoredPosition = Vector2.Lerp(scrollRect.content.anchoredPosition, targetPosition, t);

                float currentPositionForDirection = scrollRect.horizontal ? scrollRect.horizontalNormalizedPosition : scrollRect.verticalNormalizedPosition;
                // The scroll ends when time runs out or the content passes its scrollable range (a
                // normalized position outside 0 to 1), and the content then snaps exactly to the
                // target.
                if (currentPositionForDirection < 0 || currentPositionForDirection > 1 || Time.time > autoScrollArriveTime)
                {
                    scrollRect.content.anchoredPosition = targetPosition;
                    
                    if (shouldReenableSnap)
                    {
                        scrollSnap.snapEnabled = true;
                        shouldReenableSnap = false;
                    }
                    isAutoScrolling = false;
                }
            }
            else
            {
                if (shouldReenableSnap)
                {
                    scrollSnap.snapEnabled = true;
                    shouldReenableSnap = false;
                }
                isAutoScrolling = false;
            }
        }
    }
}
