/*
 * Shows or hides a power-ups indicator through the Animator bool Visible. Observers on the
 * power-up meter level, its cooldown end and the stage key drive it. Style sets Visible when the
 * meter is below 1 and not in cooldown, and a change to the cooldown end also schedules a restyle
 * just after the cooldown ends. The whole object is deactivated for stage modes without power-ups.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class TotalPowerUpsView : MonoBehaviour {

	#region Members

	// Private members
	private Animator animator;

	#endregion

	#region Lifecycle

	public TotalPowerUpsView() {

	}

	private void Start() {

		// Fetched before the observers are registered, because Style dereferences it.
		animator = GetComponent<Animator>();
		GameController.KV().AddValueObserver<float>(GameData.KV.PowerUpMeterLevel, OnPowerUpMeterLevelChange, true);
		GameController.KV().AddValueObserver<float>(GameData.KV.PowerUpMeterCooldownEnd, OnCooldownEndChange, true);
		GameController.KV().AddValueObserver<string>(GameData.KV.StageKey, StageKeyHasChanged, true);
	}

	private void OnDestroy() {
		if (BingoPop.Instance != null) {
			GameController.KV().RemoveValueObserver<float>(GameData.KV.PowerUpMeterLevel, OnPowerUpMeterLevelChange);
			GameController.KV().RemoveValueObserver<float>(GameData.KV.PowerUpMeterCooldownEnd, OnCooldownEndChange);
			GameController.KV().RemoveValueObserver<string>(GameData.KV.StageKey, StageKeyHasChanged);
		}
	}

	#endregion

	#region Observing

	private void OnPowerUpMeterLevelChange(object sender, object key, float value, float oldValue) {
		Style();
	}

	private void OnCooldownEndChange(object sender, object key, float value, float oldValue) {
		Style();

		// Example: a cooldown ending at game time 40 while gameTime is 35 schedules Style in 5.5
		// s. The extra half second lands the check after the cooldown is over.
		if (value > BingoPop.Instance.gameController.data.gameTime) {
			// Need to refresh style once the cooldown is ended
			BPTimerController.ScheduleTimer(value - BingoPop.Instance.gameController.data.gameTime + 0.5f, Style);
		}
	}

	public void StageKeyHasChanged(object sender, object key, string value, string oldValue) {
		// Deactivating the object does not remove its observers, so later meter changes still call
		// Style on the inactive view.
		if (!GameController.CurrentStage().Mode().HasPowerups()) {
			this.gameObject.SetActive(false);
		}
		else {		
			this.gameObject.SetActive(true);
		}
	}

	private void Style() {
		animator.SetBool("Visible", BingoPop.Instance.gameController.data.powerUpMeterLevel < 1.0f && !BingoPop.Instance.gameController.data.IsPowerUpMeterInCooldown());
	}

	#endregion
	
}
