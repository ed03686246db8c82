/*
 * Runs the postcard window for the current lobby stage. On start it tags the theme with the stage
 * key, prepares the postcard view, and shows the active merged pieces without animation. Each
 * transition in logs an open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(ThemeNotifier))]
public class PostcardWindowState : WindowState
{
	public PostcardView postcardView;
	/// <summary>
	/// Total time over which piece flights are staggered. PuzzlePieceAnimator divides it by the
	/// number of flights, and UnmergedCount's countdown uses the same 0.55 seconds.
	/// </summary>
	public const float AddPiecesAnimationDuration = 0.55f;

	protected override void Start()
	{
		base.Start();

		string stageKey = Singleton<BingoPop>.Instance.lobbyController.currentStageKey;
		GetComponent<ThemeNotifier>().theme = stageKey;

		postcardView.Setup(GameController.CurrentStage());
		postcardView.UpdatePuzzleTextures();

		int merged = Singleton<BingoPop>.Instance.userController.Inventory.ActiveMergedPostcardPieces(stageKey);
		postcardView.SetPieces(merged, false);
	}

	public override void TransitionViewsIn(bool animated, Action<WindowState> configureWindowStateBlock = null)
	{
		new PostcardLogger(Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(Singleton<BingoPop>.Instance.lobbyController.currentStageKey)).LogOpen();

		base.TransitionViewsIn(animated, configureWindowStateBlock);
	}

	public override void TransitionViewsOut(Action completion)
	{
		base.TransitionViewsOut(completion);
	}
}
