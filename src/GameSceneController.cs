// The game's own: the root of the bingo round's scene; holds the round's views and starts and stops the game controller's round as the scene arrives and leaves.
using UnityEngine;

/// <summary>
/// The game controller is the one that runs the round. This scene hands itself to it on the way in
/// and tells it when the scene leaves.
/// </summary>
public class GameSceneController : StackableViewController
{
	public static string sceneName = "GameScene";

	public TopBarController topBarController;
	public CardArea cardArea;
	public GameObject cardContainer;
	public CallBoardView callBoard;
	public CallRunwayView callRunway;
	public BingosRemainingCounter bingoCounter;
	public GameObject powerUpCounter;
	public GameObject powerUpMeterAnchor;
	public GameObject powerUpMeterButton;
	public GameObject themeNotifier;
	public BPDynamicImage gameBackground;
	public GameObject gameLogicObject;

	void Awake()
	{
		// Sets gameSceneID as soon as the object wakes, before it is enabled or transitioned.
		gameSceneID = UserController.GameSceneState.GameView;
	}

	void OnEnable()
	{
		Singleton<BingoPop>.Instance.userController.SetScene(UserController.GameSceneState.GameView);
	}

	public override void TransitionIn(StackableViewController fromView, System.Action completion, bool animated = true)
	{
		GameController gameController = Singleton<BingoPop>.Instance.gameController;
		// The controller gets this scene before InitializeGame runs, and both happen before the
		// base transition-in starts.
		gameController.gameSceneController = this;
		gameController.InitializeGame();

		base.TransitionIn(fromView, completion, animated);
	}

	protected override void TransitionInComplete(System.Action completion)
	{
		// The base completion runs first. PrepareForGame follows only once the scene has finished
		// coming in.
		base.TransitionInComplete(completion);

		Singleton<BingoPop>.Instance.gameController.PrepareForGame();
	}

	public override void TransitionOut(StackableViewController toView, System.Action completion, bool animated = true)
	{
		// The game controller winds down before the base class transitions this view out.
		Singleton<BingoPop>.Instance.gameController.TransitionOut();

		base.TransitionOut(toView, completion, animated);
	}
}
