/*
 * Shows a tooltip object while the pointer hovers over or presses this object, and hides it on
 * exit or release. The tooltip is hidden on Awake, so it must be assigned before the object
 * becomes active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    public GameObject toolTipObject;

    void Awake()
    {
        toolTipObject.SetActive(false);
    }

    void Update()
    {
        //Failsafe to hide tooltips if a platform registers a drag event without the touch registering
        if (Input.touchSupported && Input.touchCount == 0)
        {
            toolTipObject.SetActive(false);
        }
    }

    // Allows us to enable a tooltip when hovering over a button using the event system
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        toolTipObject.SetActive(true);
    }

    // Allows us to disable a tooltip when hovering over a button using the event system
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        toolTipObject.SetActive(false);
    }

    // Allows us to disable a tooltip when hovering over a button using the event system
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        toolTipObject.SetActive(false);
    }

    // Allows us to disable a tooltip when hovering over a button using the event system
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        toolTipObject.SetActive(true);
    }
}
