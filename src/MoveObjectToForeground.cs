/*
 * At Start, moves ForegroundObject into the foreground of the window view that StateObject's
 * controller refers to. It does nothing when no window controller is linked.
 */
using UnityEngine;

public class MoveObjectToForeground : MonoBehaviour
{
    public GameObject ForegroundObject;
    public WindowState StateObject;

    // Use this for initialization
    void Start()
    {
        if (StateObject.windowStateController.WindowControllerRef != null)
        {
            StateObject.windowStateController.WindowControllerRef.view.AddToForeground(ForegroundObject);
        }
    }
}
