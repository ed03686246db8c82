/*
 * Fills a text with the number of pieces to collect for the current stage's postcard, or with a
 * congratulation message once every reward tier is redeemed. The text is rewritten whenever the
 * state of the stage's complete item changes.
 */
using UnityEngine;
using System;

public class PostcardCollectionInfo : MonoBehaviour {

	public BPText bPText;

	private StageData stage;
	private string format = "BP#Collect all {0} puzzle pieces to unlock an awesome prize!";
	private string completed = "Congratulations!  You've achieved all {0} stars!";

	private void Start() {
		UpdateText(LobbyController.CurrentStage().stageRef);
	}

	private void UpdateText(string stageKey) {
		// The stage is looked up once and kept, because the observer and OnDestroy both need its
		// stageRef.
		stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
		Singleton<BingoPop>.Instance.userController.Inventory.AddStateObserverForItem(ItemConstants.Postcard.Complete(stage.stageRef), CompletedStateChanged, true);
		UpdateText();
	}

	private void UpdateText() {
		int redeemedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stage.stageRef));

		if(redeemedCount >= stage.postcardRewards.Count) {
			// The completed message is formatted directly, while the collect message goes through
			// LM.Text first.
			bPText.SetText(String.Format(completed, stage.postcardRewards.Count));
		} else {
			bPText.SetText(String.Format(LM.Text(format), stage.CurrentPostcardPieceCount()));
		}
	}
	
	public void CompletedStateChanged(object sender, object key, string state, string oldState) {
		UpdateText();
	}


	private void OnDestroy() {
		if(stage != null) {
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveStateObserverForItem(ItemConstants.Postcard.Complete(stage.stageRef), CompletedStateChanged);
		}
	}
}
