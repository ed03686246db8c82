/*
 * Enters the solitaire game scene. It loads the current stage's game background, then on
 * completion starts a new game with the shared solitaire data and plays the stage's music.
 */
using UnityEngine;
using UnityEngine.UI;

public class SolitaireGameSceneController : StackableViewController 
{
    public SolitaireGameController controller;
    public Image gameBackground;
    public TutorialTouchBlocker touchBlocker;

    public static bool RanGameDirectlyFromGameScene = true;
    public override void TransitionIn( StackableViewController fromView, System.Action completion, bool animated = true ) 
    {
        // The sprite is assigned whether or not the load succeeded, and the base transition starts
        // without waiting for it.
        ResourceHelper.LoadSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + Singleton<BingoPop>.Instance.lobbyController.currentStageKey + "/backgroundGame.jpg", 
            (bool success, Sprite sprite) => {
            gameBackground.sprite = sprite;
        }, false);

        base.TransitionIn( fromView, completion, animated);
    }

    protected override void TransitionInComplete(System.Action completion)
    {
        RanGameDirectlyFromGameScene = false; //init this before we create the game so we know if we skipped lobby or not on creation

        base.TransitionInComplete(completion);

        controller.NewGame(Singleton<BingoPop>.Instance.gameController.solitaireGameData);
        StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(Singleton<BingoPop>.Instance.lobbyController.currentStageKey);

        controller.stageData = stageData;
        string musicPath = stageData.GetBackgroundMusicPath();
        // Falls back to a stock track when the stage's music clip does not exist.
        if (!ResourceHelper.Exists<AudioClip>(musicPath))
        {
            musicPath = "Assets/Resources/Audio/Music/RoundBG3";
        }
        Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic(musicPath);
    }
}
