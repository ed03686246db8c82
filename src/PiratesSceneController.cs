/*
 * Controls how the Pirates scene is entered and left. Transitions between this scene and the lobby
 * crossfade a full lobby background image over 1.2 seconds, while other transitions complete at
 * once. The transition views move in or out alongside. Entering ends by moving the game flow to
 * its next step.
 */
using System;
using Velrilix.Framework.Animation;
using UnityEngine.UI;
using UnityEngine;

public class PiratesSceneController : StackableViewController
{
    public TransitionView[] transitionableViews;
    public Image lobbyBackground;
    public Image gameBackground;
    float transitionOutTime = 1.2f;
    float transitionInTime = 1.2f;

    void Awake()
    {
        gameSceneID = UserController.GameSceneState.Pirates;
    }

    public static string sceneName = "Pirates";

    public override void TransitionOut(StackableViewController toView, System.Action completion, bool animated = true)
    {
        TransitionOutStart();
        TransitionViewsOut();
        // Only an animated exit to the lobby fades the lobby image from transparent to opaque
        // before completing. Every other exit completes immediately.
        if(animated && toView.gameSceneID == UserController.GameSceneState.LobbyView)
        {
            lobbyBackground.gameObject.SetActive(true);
            lobbyBackground.color = new UnityEngine.Color(1, 1, 1, 0);
            Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor(lobbyBackground, new UnityEngine.Color(1, 1, 1, 1), transitionOutTime, ()=>{
                TransitionOutComplete(completion);
            });
        }else{
            TransitionOutComplete(completion);
        }
    }

    /// <summary>
    /// Hides the lobby image, brings the views in, completes the transition and only then advances
    /// the game flow.
    /// </summary>
    void TransitionInFinalize(System.Action completion)
    {
        lobbyBackground.gameObject.SetActive(false);
        TransitionViewsIn();
        TransitionInComplete(completion);
        Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
    }

    public override void TransitionIn(StackableViewController fromView, System.Action completion, bool animated)
    {
        TransitionInStart();
        if(animated)
        {
            // An animated arrival from the lobby starts with the lobby image opaque and fades it
            // out over the scene. Other arrivals finalize at once.
            if(fromView.gameSceneID == UserController.GameSceneState.LobbyView)
            {
                lobbyBackground.color = new UnityEngine.Color(1, 1, 1, 1);
                lobbyBackground.gameObject.SetActive(true);
                Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor(lobbyBackground, new UnityEngine.Color(1, 1, 1, 0), transitionInTime, ()=>{
                    TransitionInFinalize(completion);
                });
            }else{
                TransitionInFinalize(completion);
            }
        }else
        {
            TransitionInFinalize(completion);
        }
    }

    /// <summary>
    /// Both load callbacks keep the current sprite when loading fails.
    /// </summary>
    void OnBackgroundLoaded(bool success, Sprite sprite) 
    {
        if(success)
        {
            gameBackground.sprite = sprite;
        }
    }

    void OnLobbyBackgroundLoaded(bool success, Sprite sprite)
    {
        if(success)
        {
            lobbyBackground.sprite = sprite;
        }
    }



    void OnEnable()
	{		
		Singleton<BingoPop>.Instance.userController.SetScene(UserController.GameSceneState.Pirates);
	}

    /// <summary>
    /// Null entries are skipped, and views move in animated.
    /// </summary>
    public virtual void TransitionViewsIn()
    {
        foreach(TransitionView view in transitionableViews)
        {
            if(view != null)
            {
                view.TransitionIn(animated: true);
            }
        }
    }

    public virtual void TransitionViewsOut()
    {
        foreach(TransitionView view in transitionableViews)
        {
            if(view != null)
            {
                // No completion is passed, so the scene's exit does not wait on these views.
                view.TransitionOut(null);
            }
        }
    }
}
