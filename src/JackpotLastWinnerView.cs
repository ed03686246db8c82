/*
 * On start, shows the last jackpot winner's name for the current stage, with Arabic alphabet
 * conversion enabled.
 */
using UnityEngine;

public class JackpotLastWinnerView : MonoBehaviour
{
	public BPText text;

	private void Start()
	{
		string lastWinName = Singleton<BingoPop>.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey(LobbyController.CurrentStage().stageRef).lastWinName;
		text.SetText(lastWinName, useArabicAlphabetConversion: true);
	}

	private void Update()
	{
	}
}
