/*
 * Drives the high-stakes game scene's entry and exit. It cross-fades a full-screen lobby
 * background image when the neighbouring view is the lobby, and it pushes each listed transition
 * view in or out. TransitionIn starts loading the stage's game and lobby background sprites, fades
 * if needed, and then finalizes. Finalizing hides the lobby image, completes the transition and
 * advances the game flow by one step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Velrilix.Framework.Animation;

public class HighStakesSceneController : StackableViewController
{
	public TransitionView[] transitionableViews;

	public static string sceneName						= "HighStakes";
	public static string highRollerBG					= "Resources/Sprites/Lobby/LobbyBGSquare";
	public static string commonLobbyBG				= "Resources/Sprites/Lobby/LobbyStatic";
	private float transitionOutTime					= 1.2f;
	private float transitionInTime						= 1.2f;
	public bool allowOverride;
	public Image lobbyBackground;
	public Image gameBackground;

	void Awake()
	{
		// An inspector-set allowOverride keeps whatever scene id was configured instead of forcing
		// the high-stakes id.
		if( !allowOverride )
		{
			gameSceneID = UserController.GameSceneState.HighStakes;
		}
	}

	public override void TransitionOut( StackableViewController toView, System.Action completion, bool animated )
	{
		TransitionOutStart();
		
		TransitionViewsOut();
		// Only a move to the lobby fades in the lobby background, from alpha 0 to 1 over
		// transitionOutTime (1.2 s), before completion runs; any other target completes at once.
		if( toView.gameSceneID == UserController.GameSceneState.LobbyView )
		{
			lobbyBackground.gameObject.SetActive( true );
			lobbyBackground.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
			Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor( lobbyBackground, new Color( 1.0f, 1.0f, 1.0f, 1.0f ), transitionOutTime, () => 
        { 
                TransitionOutComplete(completion); 
        }, 0.0f, VelrilixAnimCurveType.Linear );
		}
		else
		{
			TransitionOutComplete( completion );
		}
	}
    
    /// <summary>
    /// Runs after any fade-in or at once. The lobby image is hidden here because TransitionIn
    /// leaves it fully transparent but still active.
    /// </summary>
    void TransitionInFinalize(System.Action completion)
    {
		lobbyBackground.gameObject.SetActive( false );
		TransitionViewsIn();
        TransitionInComplete( completion );
        Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
    }

	public override void TransitionIn( StackableViewController fromView, System.Action completion, bool animated )
	{
		if( gameBackground != null )
		{
			// The game background path is built from the current stage's theme name, and the
			// sprite is applied only if the load reports success.
			ResourceHelper.LoadSprite ( "Assets/Bundles/Auto/Sprites/Stages/Themes/" + LobbyController.CurrentStage().style.theme + "/backgroundGame.jpg",  OnBackgroundLoaded, false );
		}

		// The lobby key "high_roller" picks the square lobby background; every other key uses the
		// common lobby image.
		if( LobbyController.CurrentStage().lobbyKey == "high_roller" )
		{
			ResourceHelper.LoadSprite ( highRollerBG,  OnLobbyBackgroundLoaded, false );
		}
		else
		{
			ResourceHelper.LoadSprite ( commonLobbyBG,  OnLobbyBackgroundLoaded, false );
		}

		TransitionInStart();
		
		if( animated )
		{
			// Coming from the lobby, the lobby image starts opaque and fades to alpha 0 so the
			// lobby appears to dissolve into this scene.
			if( fromView.gameSceneID == UserController.GameSceneState.LobbyView )
			{
				lobbyBackground.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
				lobbyBackground.gameObject.SetActive( true );
				Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor( lobbyBackground, new Color( 1.0f, 1.0f, 1.0f, 0.0f ), transitionInTime, () => 
        	    {
                    TransitionInFinalize(completion); 
        		}, 0.0f, VelrilixAnimCurveType.Linear );
			}
			else
			{
				TransitionInFinalize(completion);
			}
		}
		else
		{
			TransitionInFinalize(completion);
		}
	}

	void OnBackgroundLoaded( bool success, Sprite sprite )
	{
		if( success )
		{
			gameBackground.sprite = sprite;
		}
	}
	
	void OnLobbyBackgroundLoaded( bool success, Sprite sprite )
	{
		if( success )
		{
			lobbyBackground.sprite = sprite;
		}
	}

    void OnEnable()
    {
        Singleton<BingoPop>.Instance.userController.SetScene( UserController.GameSceneState.HighStakes );
    }

	public virtual void TransitionViewsIn()
	{
		foreach( TransitionView tView in transitionableViews )
		{
			// Null slots in the inspector array are skipped here.
			if( tView != null )
			{
				tView.TransitionIn();
			}
		}
	}
	
	public virtual void TransitionViewsOut()
	{
		foreach( TransitionView tView in transitionableViews )
		{
			tView.TransitionOut();
		}
	}
}
