using UnityEngine;

public class KlondikeTutorialTouchBlocker : TutorialTouchBlocker
{
    public static string tutorialTouchBlockPrefabPath = "Prefabs/Game/TutorialTouchBlockerGame";

    public UnityKlondikeHintsController hintsController;

    private int hintsCount = 0;
    private UnitySolitaireHint currentHint;
    private void Update()
    {
        //this assumes the hints controller is on a different instance. If we are showing more than "maxTutorialForces" (defined in solitaire config)
        //for the first level, we'll just stop the touch blocker until hints are requested somewhere else.
        if (hintsCount <= SolitaireConfigValues.maxTutorialForces)
        {
            if (hintsController.currentHint != null && hintsController.currentHint != currentHint)
            {
                hintsCount++;
                currentHint = hintsController.currentHint;
                AllowTouchToTransform(((UnitySolitairePlayingCard)currentHint.card.behaviour).GetRectTransform());
            }
        }

        if (currentHint != null && hintsController.currentHint == null)
        {
            //was there no hint? Or did we break because of the limit and went to no hints.
            if (hintsCount > SolitaireConfigValues.maxTutorialForces)
            {
                EndTouchBlocking();
            }
            else
            {
                currentHint = null;
                GoToFullScreenTouchBlock();
            }
        }
    }
}
