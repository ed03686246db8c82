/*
 * Image tile for a collection set that can emit particles of its icon toward a target object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionImageView : MonoBehaviour
{
    public Image backgroundImage;
    public Image icon;
    public BPText numOwnedText;
    public BPText pointsPrizeText;
	public BPParticleWell particleWell;
    public RewardData setData;

	public void SetParticleTarget(GameObject target)
	{
		// Reparenting is skipped when the well is already under the target, so repeated calls do
		// not move it back to this tile's position.
		if (particleWell.gameObject.transform.parent == target.transform)
			return;
		particleWell.gameObject.transform.SetParent(target.transform);
		particleWell.gameObject.transform.position = transform.position;
    }

	public void EmitParticles(GameObject target, int count)
	{
		// Each particle uses the icon's current sprite, and count caps how many are emitted.
		particleWell.particleSprite = this.icon.sprite;
		particleWell.well = target;
		particleWell.maxParticles = count;
		particleWell.enabled = true;
        particleWell.StartEmitting(true);
	}

}
