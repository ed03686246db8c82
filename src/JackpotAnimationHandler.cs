/*
 * Coordinates jackpot celebration effects: two light strips that can be shown, hidden and switched
 * on or off, plus particle groups started one at a time. ShowLights resets the group counter, and
 * each FlipLightsOn starts the next group until the groups run out.
 */
using UnityEngine;

public class JackpotAnimationHandler : MonoBehaviour
{
	public GameObject[] ParticleParents;

	public JackpotLightsController topLightsController;

	public JackpotLightsController botLightsController;

	private int particleGroup;

	public void ShowLights()
	{
		particleGroup = 0;
		topLightsController.ShowLights();
		botLightsController.ShowLights();
		FlipLightsOn();
	}

	public void FlipLightsOn()
	{
		FlipLights(lit: true);
		ShowParticles();
	}

	public void FlipLightsOff()
	{
		FlipLights(lit: false);
	}

	public void FlipLights(bool lit)
	{
		topLightsController.FlipLights(lit);
		botLightsController.FlipLights(lit);
	}

	public void HideLights()
	{
		topLightsController.HideLights();
		botLightsController.HideLights();
	}

	public void ShowParticles()
	{
		// After the last group, further calls do nothing until ShowLights resets the counter.
		if (particleGroup >= ParticleParents.Length)
		{
			return;
		}
		BPParticleSystem[] componentsInChildren = ParticleParents[particleGroup].GetComponentsInChildren<BPParticleSystem>();
		foreach (BPParticleSystem bPParticleSystem in componentsInChildren)
		{
			bPParticleSystem.StartEmitting(true);
		}
		particleGroup++;
	}
}
