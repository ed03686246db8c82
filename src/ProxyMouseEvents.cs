/*
 * Forwards Unity's mouse down and mouse up callbacks on this object to an assigned
 * IProxyMouseEventHandler, and ignores them while no handler is set.
 */
using UnityEngine;

public class ProxyMouseEvents : MonoBehaviour
{
    public IProxyMouseEventHandler eventHandler;

    void OnMouseDown()
    {
        if(eventHandler != null)
        {
            eventHandler.OnMouseDown();
        }
    }

    void OnMouseUp()
    {
        if (eventHandler != null)
        {
            eventHandler.OnMouseUp();
        }
    }
}
