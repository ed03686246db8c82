/*
 * Builds the runway of called balls. On each CurrentBall change it creates a BallView under
 * ballAnchor for every newly called ball and plays the caller sound for the newest one. Each
 * BallView then positions itself. The view also loads its theme sprites and places a tutorial
 * arrow.
 */
using UnityEngine;
using UnityEngine.UI;

public class CallRunwayView : MonoBehaviour
{
    public GameObject ballAnchor;
    public GameObject callRunwayMask;
    public GameObject powerUpCounter;
    public Image runwayImage;
    public Image runwayMaskImage;

    private void Start()
    {
        GameController.KV().AddValueObserver<int>(GameData.KV.CurrentBall, new KVObserver<int>(CurrentBallChanged), false);
    }

    private void OnDestroy()
    {
        if (Singleton<BingoPop>.Instance != null)
        {
            GameController.KV().RemoveValueObserver<int>(GameData.KV.CurrentBall, new KVObserver<int>(CurrentBallChanged));
        }
    }

    public void SetSprites(string key)
    {
        StageData stage = GameController.CurrentStage();
        Singleton<BingoPop>.Instance.userController.stages.SetSpriteOfStageImage("Assets/Bundles/Auto/Sprites/Stages/Themes/" + key + "/callRunwayAll.png", key, stage.modeKey, runwayImage, null);
        Singleton<BingoPop>.Instance.userController.stages.SetSpriteOfStageImage("Assets/Bundles/Auto/Sprites/Stages/Themes/" + key + "/callRunwayMask.png", key, stage.modeKey, runwayMaskImage, "default");
    }

    public void CurrentBallChanged(object sender, object key, int index, int lastIndex)
    {
        StageData stage = GameController.CurrentStage();

        // Runs from lastIndex + 1 through index inclusive, so a jump of several balls creates each
        // one. For example, -1 to 2 creates balls 0, 1 and 2.
        for (int i = lastIndex + 1; i <= index; i ++)
        {
            BallData ball = Singleton<BingoPop>.Instance.gameController.data.GetBallData(i);

            BallView newBall = BallView.InstantiateView(stage.Mode().GetBallStyle(ball), ball);
            newBall.gameObject.transform.SetParent(ballAnchor.transform, false);
            // As the first sibling, the new ball is drawn before, and so beneath, the older balls
            // under the anchor.
            newBall.transform.SetAsFirstSibling();
        }

        // Only one caller sound plays per change, for the newest ball, and none plays while the
        // index is negative.
        if (index >= 0)
        {
            BallData ball = Singleton<BingoPop>.Instance.gameController.data.GetBallData(index);
            stage.PlayCallerSoundForBall(ball);
        }
    }

    public void ShowTutorialHelper()
    {
        GameObject tutorialArrow = Singleton<BingoPop>.Instance.tutorialController.InstantiateArrow(TutorialController.TutorialStep.UsedPowerup);
        // The arrow is parented here first so that it can be placed at the power-up counter, moved
        // to x = 150 in anchored space and scaled to 1/1.2. It is then moved to the canvas,
        // keeping its world position.
        tutorialArrow.transform.SetParent(transform, false);
        tutorialArrow.transform.position = powerUpCounter.transform.position;
        tutorialArrow.GetRectTransform().anchoredPosition = new Vector2(150f, tutorialArrow.GetRectTransform().anchoredPosition.y);
        tutorialArrow.transform.localScale = tutorialArrow.transform.localScale / 1.2f;
        tutorialArrow.transform.SetParent(ViewStackController.GetCanvas().transform, true);
    }
}
