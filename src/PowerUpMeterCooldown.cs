/*
 * Plays a cooldown animation driven by game time rather than the animator's own clock. A new
 * non-zero cooldown end shows the object and works out the start point. Each game-time change maps
 * the elapsed fraction onto the Cooldown state and hides the object once that fraction reaches 1.
 */
using UnityEngine;

public class PowerUpMeterCooldown : MonoBehaviour
{

	public Animator animator;

	private float coolDownStart;
	private float coolDownEnd;

	public void Awake ()
	{
		GameController.KV().AddValueObserver (GameData.KV.GameTime, GameTimeChanged, true);
		GameController.KV().AddValueObserver (GameData.KV.PowerUpMeterCooldownEnd, CooldownEndChanged, true);
		gameObject.SetActive (false);
	}

	public void OnDestroy ()
	{
		if (Singleton<BingoPop>.Instance != null) {
			GameController.KV().RemoveValueObserver(GameData.KV.GameTime, GameTimeChanged);
			GameController.KV().RemoveValueObserver(GameData.KV.PowerUpMeterCooldownEnd, CooldownEndChanged);
		}
	}

	public void StartCooldownAnimation()
	{
		animator.speed = 0;
	}

	public void GameTimeChanged(object sender, object key, float time, float lastTime)
	{
		// Example: with start 10 and end 20, time 15 gives 0.5; times before the start clamp to 0
		// and leave the animation untouched.
		float percent = Mathf.Clamp01((time - coolDownStart) / (coolDownEnd - coolDownStart));
		
		if(percent == 1)
		{
			gameObject.SetActive(false);
		}
		else if(percent > 0)
		{
			animator.Play ("Cooldown", -1, percent);
		}
	}
	
	public void CooldownEndChanged(object sender, object key, float time, float lastTime)
	{
		if(time != 0f)
		{
			animator.speed = 1;
			gameObject.SetActive(true);
			coolDownEnd = time;
			// The start is derived from the stage mode's cooldown duration, shifted 0.5 later.
			coolDownStart = coolDownEnd - GameController.CurrentStage().Mode().powerUpCooldownDuration + 0.5f;
		}
		else
		{
			gameObject.SetActive(false);
		}
		
	}

}
