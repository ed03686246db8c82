using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BDPowerupCardSpin : ButtonDelegate 
{
	//Send reference of parent powerupCardView along with the current card spin which is controlled using the index.
	//Create an object for placing the arrow image.
	//tutorialMap and tutorialObject uses reference for the pos Position in the editor.
	public PowerCardsView powerupCardView;
	public PowerupCardReel cardReel;
	public Button powerupButton;
	public int index;
	private List<TutorialController.TutorialStep> tutorialMap = new List<TutorialController.TutorialStep>();

	private void Start()
	{
		tutorialMap.Add(TutorialController.TutorialStep.ClickedPowerupCard1);
		tutorialMap.Add(TutorialController.TutorialStep.ClickedPowerupCard2);
		tutorialMap.Add(TutorialController.TutorialStep.ClickedPowerupCard3);

		if(!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(tutorialMap[index]))
		{
			GameObject arrow = Singleton<BingoPop>.Instance.tutorialController.InstantiateArrow(tutorialMap[index], 0, 0, 180);
			arrow.transform.SetParent(transform, false);
			arrow.transform.position = transform.position;
			arrow.GetRectTransform ().anchoredPosition = new Vector2(arrow.GetRectTransform(). anchoredPosition.x, 110);
			arrow.transform.localScale = arrow.transform.localScale / 1.8f;
		}
	}

	//Sending parameters to the board controller HandleSpin function to start spinning process.
	public override void OnClick() {
		powerupCardView.HandleSpin (cardReel, index, powerupButton);
		Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(tutorialMap[index], true);
	}
}
