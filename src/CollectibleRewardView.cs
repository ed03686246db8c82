/*
 * Flags a collectible reward as stolen. Setting the flag to true pauses the reward's tween chain
 * and moves the reward up one level in the hierarchy.
 */
using UnityEngine;

public class CollectibleRewardView : MonoBehaviour
{
	public GoTweenChain chain;

	private bool _stolen;
	public bool stolen
	{
		get { return this._stolen; }
		set { 
			if (!value)
			{
				this._stolen = false;
				return;
			}
			if (this.chain != null)
			{
				this.chain.pause();
			}
			// The reward moves to its grandparent only when both parent levels exist. The flag is
			// set either way.
			if ((this.transform.parent != null) && (this.transform.parent.parent != null)) {
				this.transform.SetParent (this.transform.parent.parent);
			}
			this._stolen = true;
		}
	}
}
