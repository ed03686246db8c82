/*
 * Keeps a window's dimmed backdrop and side gradients hidden until the window finishes showing. It
 * then restores the backdrop's designed color and enables the gradients, and clears them again
 * when hiding starts.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(WindowController))]
public class WindowViewLightCone : MonoBehaviour {
    public Image BGDim;
    public GradientImage LeftGrad;
    public GradientImage RightGrad;

    Color BGColor;

    WindowController windowController;

    void Awake() {
        windowController = GetComponent<WindowController>();
        windowController.OnShowComplete.AddListener(ShowComplete);
        // Saves the designed color before clearing it so ShowComplete can put it back.
        BGColor = BGDim.color;
        BGDim.color = Color.clear;
        LeftGrad.enabled = false;
        RightGrad.enabled = false;
    }

    void ShowComplete() {
        // The hide listener is attached only after a show completes, so HideStarted only runs for
        // a window that has fully appeared.
        windowController.OnHideStarted.AddListener(HideStarted);
        BGDim.color = BGColor;
        LeftGrad.enabled = true;
        RightGrad.enabled = true;
    }

    void HideStarted() {
        BGDim.color = Color.clear;
        LeftGrad.enabled = false;
        RightGrad.enabled = false;
    }
} 
