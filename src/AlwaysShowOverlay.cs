/*
 * Each frame, reactivates the dialog's overlay if it is inactive in the hierarchy.
 */
using UnityEngine;

public class AlwaysShowOverlay : MonoBehaviour
{
    public DialogView view;

    void Update()
    {
        if(view != null && view.overlay != null && !view.overlay.activeInHierarchy)
        {
            view.overlay.SetActive(true);
        }
    }
}
