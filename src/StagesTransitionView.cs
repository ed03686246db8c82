/*
 * Transition view for the stages screen. Enabling the view and both transition-in paths refresh
 * the controller's booster icons. The full TransitionIn also calls the controller's transition-in
 * handler, which DoQuickTransitionIn skips. TransitionOut computes its target from outTransform
 * offset by the scroll content's position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StagesTransitionView : TransitionView {
    public BPScrollPanel scrollPanel;
    public StagesController stagesController;

    private void OnEnable() {
        // Called directly with null arguments; it only refreshes booster icons when a controller
        // is set.
        OnEventsUpdate(null, null);
    }

    private void OnDisable() {
    }

    private void OnEventsUpdate(object sender, object key) {
        if (stagesController != null) {
            stagesController.UpdateBoosterIcons();
        }
    }
    
    public float DoQuickTransitionIn(bool animated = true) {
        if (stagesController != null) {
            stagesController.UpdateBoosterIcons();
        }
        return base.TransitionIn(animated);
    }

    public override float TransitionIn(bool animated = true) {
        if (stagesController != null) {
            stagesController.UpdateBoosterIcons();
            stagesController.HandleOnTransitionIn();
        }

        return base.TransitionIn(animated);
    }

    public override float TransitionOut(Action completion = null) {
        if (outTransform == null) {
            VelrilixDebug.LogError("TransitionOut: outTransform not set");
            // Without outTransform it logs an error and returns 1; no transition runs and
            // completion is not invoked.
            return 1;
        }

        Vector3 positionOut = outTransform.GetRectTransform().anchoredPosition;
        // Subtracts the scroll content's x offset; an out position of 100 with content at -300
        // gives 400.
        positionOut.x -= scrollPanel.content.localPosition.x;

        return TransitionOut(positionOut, outTransform.rotation, completion);
    }
}
