/*
 * A button that raises or lowers the high-stakes bet per card through the bidding controller,
 * depending on its increment flag, and drives the tutorial step for increasing that bet. While
 * that step is incomplete, Start and SetInteractable show or hide a pointing arrow, and only the
 * increment button creates one. The first click marks the step complete and opens the card-select
 * help window. Static helpers open the lobby, game and card-select help windows from fixed sprite
 * paths.
 */
using UnityEngine;
using UnityEngine.UI;


public class BDBetPerCard : ButtonDelegate
{
	public AudioClip soundButtonPressed;
	public HighStakesBiddingController highStakesBiddingController;
	/// <summary>
	/// Created lazily by ShowTutorialHelper and parented to this button; OnDestroy hands it back to
	/// the tutorial controller.
	/// </summary>
	private GameObject tutorialArrow = null;

	public bool increment = true;

	void Start ()
	{
		if (!BingoPop.Instance.tutorialController.GetIsTutorialStepComplete (TutorialController.TutorialStep.IncreasedHighStakesBet)) {
			ShowTutorialHelper(uiButton.interactable);
		}
	}

	void OnDestroy ()
	{
		// The singleton is checked as well so no call is made through a missing instance during
		// teardown.
		if (tutorialArrow != null && BingoPop.Instance != null) {
			BingoPop.Instance.tutorialController.RemoveArrow (TutorialController.TutorialStep.IncreasedHighStakesBet, tutorialArrow);
		}
	}

	public void SetInteractable(bool interactable)
	{
		uiButton.interactable = interactable;
		// Grey marks a disabled button and green an enabled one; the cast assumes the button is a
		// BPUIButton.
		if(!interactable) {
			((BPUIButton)uiButton).SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
		} else {
			((BPUIButton)uiButton).SetBackgroundColor(BPButtonColor.BPButtonColors.Green);
		}

		if (!BingoPop.Instance.tutorialController.GetIsTutorialStepComplete (TutorialController.TutorialStep.IncreasedHighStakesBet)) {
			ShowTutorialHelper(interactable);
		}
	}

	public override void OnClick()
	{
		if(increment) {
			highStakesBiddingController.IncrementBetPerCard(true, soundButtonPressed);
		} else {
			highStakesBiddingController.DecrementBetPerCard(true, soundButtonPressed);
		}

		// Either button's first click completes the step, so later clicks skip the help window.
		if (!BingoPop.Instance.tutorialController.GetIsTutorialStepComplete (TutorialController.TutorialStep.IncreasedHighStakesBet)) {
			BingoPop.Instance.tutorialController.UpdateTutorialStatus (TutorialController.TutorialStep.IncreasedHighStakesBet, true);
			ShowBetHelp();
		}
	}
	
	public static PowerCardsHelpView ShowLobbyHelp()
	{
		var helpDialog = PowerCardsHelpView.InstantiateWindowView("Sprites/Game/help/SOLITAIRE-WILD_lobby_help");
		helpDialog.Show();
		return helpDialog;
	}
	
	public static PowerCardsHelpView ShowGameHelp()
	{
		var helpDialog = PowerCardsHelpView.InstantiateWindowView("Sprites/Game/help/SOLITAIRE-WILD_gamescene_help");
		helpDialog.Show();
		return helpDialog;
	}
	
	public static PowerCardsHelpView ShowBetHelp()
	{
		var helpDialog = PowerCardsHelpView.InstantiateWindowView("Sprites/Game/help/SOLITAIRE-WILD_cardselect_help");
		helpDialog.Show();
		return helpDialog;
	}

	public void ShowTutorialHelper(bool visible)
	{
		// Decrement buttons return here and never create or toggle an arrow.
		if (!increment) {
			return;
		}
		if (visible) {
			if (tutorialArrow == null) {
				tutorialArrow = BingoPop.Instance.tutorialController.InstantiateArrow (TutorialController.TutorialStep.IncreasedHighStakesBet, 0.0f, 0.0f, 180.0f);
				tutorialArrow.transform.SetParent (this.transform, false);
				tutorialArrow.transform.position = this.transform.position;
				// Keeps the arrow's horizontal anchor and lifts it to 110 on y; the next line
				// shrinks it to 1/1.8 of its prefab scale.
				tutorialArrow.GetRectTransform ().anchoredPosition = new Vector2 (tutorialArrow.GetRectTransform ().anchoredPosition.x, 110f);
				Vector3 currentScale = tutorialArrow.transform.localScale / 1.8f;

				if (increment) {
					tutorialArrow.transform.localScale = new Vector3 (currentScale.x, currentScale.y, currentScale.z);
				} else {
					tutorialArrow.transform.localScale = new Vector3 (-currentScale.x, currentScale.y, currentScale.z);
				}
			}

			// Showing it again reuses the existing arrow rather than creating a second one.
			tutorialArrow.SetActive (true);
		} else {
			if (tutorialArrow != null) {
				tutorialArrow.SetActive (false);
			}
		}
	}
}
