/*
 * Plays the sound, animation and particles for a card landing on a foundation 0.4 seconds after
 * OnFoundationAnimation is called; an animateTime of -1 means nothing is pending. A second call
 * before the effects fire moves the time and combo, so only one set of effects plays.
 */
using UnityEngine;

public class CardOnFoundationAnimation : MonoBehaviour
{
	public Animator animator;
	public BPParticleSystem particle1;
    public BPParticleSystem particle2;
    public ScalableParticleConfiguration scalableParticles;
    float animateTime = -1.0f;
	float particleDelay = 0.4f;
    private int comboIndex = 0;
	
	public void OnFoundationAnimation(int aComboIndex)
	{
		animateTime = Time.time + particleDelay;
        comboIndex = aComboIndex;
	}
	
	void Update ()
	{
		if(animateTime > 0 && animateTime < Time.time)
        {
            if (!SolitaireGameSceneController.RanGameDirectlyFromGameScene)
            {
                BPAudioManager.OverrideSoundConfig osc = null;
                // Combo 0 keeps the default pitch. From combo 1, pitch starts at 0.85 and rises
                // 0.08 per step, capped by comboPitchUpSoundMax; for example, combo 3 gives 1.01
                // when the cap is at least 2.
                if (comboIndex > 0)
                {
                    osc = new BPAudioManager.OverrideSoundConfig();
                    osc.pitchMin = osc.pitchMax = 0.85f + Mathf.Min(SolitaireConfigValues.comboPitchUpSoundMax, (float)(comboIndex - 1)) * 0.08f;
                }
                
                Singleton<BingoPop>.Instance.audioManager.PlayAudio("foundation_thud", "game_general", string.Empty, "sound_effects", false);
                Singleton<BingoPop>.Instance.audioManager.PlayAudio("card_hit_foundation", "game_general", string.Empty, "sound_effects", false, false, osc);
            }
            
            if (SolitaireConfigValues.ShowCardAnimations)
            {
                animator.enabled = SolitaireConfigValues.ShowCardAnimations;
                if (SolitaireConfigValues.ShowCardAnimations)
                {
                    // Sets the trigger only when the animator is not already in that state, so
                    // rapid landings don't restart it.
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("CardOnFoundation"))
                        animator.SetTrigger("cardOnFoundation");
                }

                particle1.StartEmitting(true);
                particle2.StartEmitting(true);
            }
            // Resetting to -1 makes the effects fire once per call.
            animateTime = -1.0f;
        }
	}
}
