/*
 * Plays a collectible daub animation on parent and the collect sound. The animation object is
 * instantiated from a prefab and destroys itself when it finishes. Every call uses the default
 * 29-frame sprite sequence, whatever reward is passed.
 */
using UnityEngine;

public class RVCollectible
{
    private const string SoundPath = "Audio/Game/PowerUps/collectGlobalCollectible";
    private const string PrefabPath = "Prefabs/GameView/daubAnimation";
    private const string ParticleAnimationPath = "Sprites/Collectibles/DaubAnimations/";

    private const string DefaultParticleAnimationPath = "Sprites/Collectibles/DaubAnimations/defaultDaubAnimation";
    private const int DefaultParticleAnimationFrames = 29;

    public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
    {
        GameObject daubObj = Resources.Load(PrefabPath) as GameObject;
        daubObj = Object.Instantiate(daubObj) as GameObject;

        // Parented without keeping world position, so the animation sits at the cell's local
        // origin.
        daubObj.transform.SetParent(parent.transform, false);
        
        DynamicKeyframeAnimation daub = daubObj.GetComponent<DynamicKeyframeAnimation>();
        // Without this callback, each collectible would leave a finished animation object in the
        // scene.
        daub.onFinish = delegate
        {
            Object.Destroy(daubObj);
        };

        daub.totalAnimationFrames = DefaultParticleAnimationFrames;
        daub.baseSpritePath = DefaultParticleAnimationPath; 

        Singleton<BingoPop>.Instance.audioManager.PlaySound(SoundPath, "sound_effects");
    }
}
