/*
 * Shows the pointer cursor while the pointer is over this object and restores the default cursor
 * when it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverCursor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    string cursorDir = "Sprites/Mouse/pointer";

    void Awake()
    {
    }

    // Allows us to change the cursor when hovering over a mouse button using the event system
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        BPCursor.SetCursor(cursorDir);
    }

    // Allows us to change the cursor when hovering over a mouse button using the event system
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        BPCursor.SetCursor();
    }
}
