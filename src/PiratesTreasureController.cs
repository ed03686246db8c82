using UnityEngine;

// this controller handles the logic for animating the treasure chest and showing the redeem window.
public class PiratesTreasureController : MonoBehaviour
{
	public Animator MapTreasureAnimator;

	private Vector3 chestPosition;

	public UnityEngine.Events.UnityEvent OnRedeemComplete = new UnityEngine.Events.UnityEvent();

	// remembers where the chest goes and schedules its appearance.
	public void TriggerChestAnimations(Vector3 _position)
	{
		chestPosition = _position;
		BPTimerController.ScheduleTimer (2f, ActivateTreasureChest);
	}

	private void ActivateTreasureChest()
	{
		MapTreasureAnimator.transform.position = chestPosition;
		MapTreasureAnimator.gameObject.SetActive (true);
		BPTimerController.ScheduleTimer (1f, HideTreasureChest);
    }

    private void HideTreasureChest()
	{
        Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Menu/MapChestSequence/pirates_chest_flight", "sound_effects");

        Go.to (MapTreasureAnimator.gameObject.GetRectTransform(), 0.5f, new GoTweenConfig().localPosition(new Vector3(0f,1000f,0f), true).setEaseType(GoEaseType.QuadIn).onComplete(TreasureChestHidden));
	}

    // just show the 'ta-daaa' window.
    private void TreasureChestHidden(AbstractGoTween _t)
	{
		MapTreasureAnimator.SetBool ("Show", false);

		TreasureChestRedeemWindow window = TreasureChestRedeemWindow.InstantiateWindowView (GameController.CurrentStage ());
		window.Show ();
		window.OnWindowClosed.AddListener(RedeemComplete);
	}

    // after the ta-da window closes, reset the chest and hide it manually.
	private void RedeemComplete()
	{
		MapTreasureAnimator.SetBool ("Show", true);
		MapTreasureAnimator.gameObject.SetActive (false);

		OnRedeemComplete.Invoke ();
		OnRedeemComplete.RemoveAllListeners ();
	}
}
