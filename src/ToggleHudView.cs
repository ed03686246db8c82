/*
 * A HUD button that switches the lobby to its lobby key, showing a locked state until the stage
 * that unlocks that lobby is unlocked. Initialize looks up that stage and styles the icon and lock
 * state; Update re-checks it every frame and restyles only on change. An unlocked click with no
 * lobby transition running switches lobbies and completes the lobby-switch tutorial step; a locked
 * click shows a popup with the unlock value. After transition-in, a tutorial arrow is added if
 * that step is incomplete and the lobby unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ToggleHudView : HudView
{
	[Header("Project References")]
	public Sprite HighRollersIcon;
	public Sprite LobbyIcon;
 
	[Header("Prefab Visual Components")]
	public Image icon;
	public BPText text;
	
	public Animator SheenAnim;

	[Header("Messages")]
	public string lockedText;
	public string unlockedText;
	public string popupText;
	
	[Header("Other")]
	public Color LockedIconColor;
	
	private LobbyStagesController stageController;
	/// <summary>
	/// Defaults to unlocked; Initialize forces the real state through initializePass.
	/// </summary>
	private bool isUnlocked = true;
	public string lobbyKey;
	/// <summary>
	/// Null when the lobby key has no unlock stage, which keeps the button unlocked.
	/// </summary>
	private StageData unlockingStage;
	private GameObject tutorialArrow = null;

	public void Initialize(LobbyStagesController _stageController, string aLobbyKey)
	{
		lobbyKey = aLobbyKey;
		unlockingStage = BingoPop.Instance.userController.stages.GetUnlockStageForLobbyKey (lobbyKey);
		identifier = aLobbyKey;
		stageController = _stageController;
		// SetUnlocked, reached through UpdateLockedState next, sets the sheen again from the real
		// lock state.
		SetLobbyState();
		UpdateLockedState (true);

		transitionView.OnTransitionInComplete.AddListener (TransitionInComplete);
	}

	void OnDestroy ()
	{
		if (BingoPop.Instance != null && tutorialArrow != null) {
			BingoPop.Instance.tutorialController.RemoveArrow (TutorialController.TutorialStep.ClickedLobbySwitch, tutorialArrow);
			tutorialArrow = null;
		}
	}

	private void TransitionInComplete ()
	{
		transitionView.OnTransitionInComplete.RemoveListener (TransitionInComplete);

		AddTutorialArrow ();
	}

	public void AddTutorialArrow ()
	{
		if (!BingoPop.Instance.tutorialController.GetIsTutorialStepComplete (TutorialController.TutorialStep.ClickedLobbySwitch) && tutorialArrow == null && unlockingStage != null && unlockingStage.IsStageUnlocked ()) {

			tutorialArrow = BingoPop.Instance.tutorialController.InstantiateArrow(TutorialController.TutorialStep.ClickedLobbySwitch, 0.0f, 180.0f, 325f);
			tutorialArrow.transform.SetParent(this.transform, false);
			tutorialArrow.transform.position = this.transform.position;
			// Places the arrow 90 right and 90 down of its anchor and shrinks it to 1/1.428 of its
			// scale.
			tutorialArrow.GetRectTransform().anchoredPosition = new Vector2(90.0f, -90f);
			tutorialArrow.transform.localScale /= 1.428f;
		}		
	}

	private void Update()
	{
		this.UpdateLockedState(false);
	}

	public override void OnClick()
	{
		if(isUnlocked && !BingoPop.Instance.lobbyController.lobbyIsTransitioning) {
			stageController.SwitchLobbyStage(lobbyKey);
			base.OnClick();

			BingoPop.Instance.tutorialController.UpdateTutorialStatus (TutorialController.TutorialStep.ClickedLobbySwitch, true);

			// Drops the reference without destroying the arrow, so OnDestroy does not hand it back
			// to the tutorial controller.
			tutorialArrow = null;
		}

		// Checked separately, so an unlocked click during a transition does nothing.
		if (!isUnlocked){
			// popupText is formatted with the unlock stage's unlockValue as its one argument.
			GenericWindowView dialog = GenericWindowView.InstantiateGenericWindowView( 
				string.Format(popupText, unlockingStage.unlockValue), 
				ViewDescriptionHelper.GetView("HighRollerLevel2") , "Sprites/Dialogs/Modals/uhOh", false, false,
				"BP#Ok");
			dialog.SetAutoCloseOnConfirm(true);
			dialog.Show ();
		}
	}

	public void SetLobbyState()
	{
		if(lobbyKey == "default") {
			icon.sprite = LobbyIcon;
			SheenAnim.enabled = false;
		} else {
			icon.sprite = HighRollersIcon;
			if(isUnlocked) {
				SheenAnim.enabled = true;
			} else {
				SheenAnim.enabled = false;
			}
		}
	}

	public void SetUnlocked(bool unlocked) 
	{
		isUnlocked = unlocked;
		if(isUnlocked) {
			text.SetText(unlockedText);
			icon.color = Color.white;
			// Only a non-default lobby's icon gets the sheen.
			SheenAnim.enabled = lobbyKey != "default";
		} else {
			text.SetText(lockedText);
			icon.color = LockedIconColor;
			SheenAnim.enabled = false;
		}
	}

	private void UpdateLockedState(bool initializePass) 
	{
		// No unlock stage means the lobby is always open.
		if (unlockingStage == null) {
			SetUnlocked(true);
			return;
		}

		bool unlocked = unlockingStage.IsStageUnlocked();
		// Restyles only when the result changes, except on the initialize pass.
		if(isUnlocked != unlocked || initializePass) {
			SetUnlocked(unlocked);
		}
	}
}
