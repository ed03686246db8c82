/*
 * Keeps a stack of overlay objects in which the most recently registered one is the front.
 * RegisterOverlay pushes an overlay and records its original color. It hides the previous front
 * either at once or after fading it out while the new one fades in. UnregisterOverlay removes an
 * overlay; if it was the front, the one underneath is shown again with its recorded color. Colors
 * are looked up per GameObject, so an overlay must be registered before it is unregistered.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Velrilix.Framework.Animation;

public class OverlayManager : BaseController
{
	/// <summary>
	/// The last element is the front overlay.
	/// </summary>
	private List<GameObject> overlayOrder = new List<GameObject>();
	/// <summary>
	/// Original colors captured at registration, used to restore overlays after fades to clear.
	/// </summary>
	private Dictionary<GameObject, Color> overlayColor = new Dictionary<GameObject, Color>();
	/// <summary>
	/// Overlays fading out during unregister; each is removed when its fade completes.
	/// </summary>
	private List<GameObject> animatingOutOverlays = new List<GameObject>();

	public void RegisterOverlay(GameObject overlay, float animationDuration)
	{
		//order stuff
		GameObject previousOverlay = null;
		if (overlayOrder.Count > 0)
		{
			previousOverlay = overlayOrder[overlayOrder.Count-1];
		}
		overlayOrder.Add(overlay);
		
		//animation state
		Image overlayImage = overlay.GetComponent<Image>();
		if (overlayImage != null)
		{
			overlayColor[overlay] = overlayImage.color;
		}
		else
		{
			// An overlay without an Image must have a Renderer, whose material color is recorded
			// instead.
			overlayColor[overlay] = overlay.GetComponent<Renderer>().material.color;
		}
		
		overlay.SetActive(true);
		
		//no animation requested
		if (animationDuration == 0)
		{
			if (previousOverlay != null)
			{
				previousOverlay.SetActive(false);
			}
		}
		//animated in
		else
		{
			//fade in
			if (overlayImage != null)
			{
				// Starts from clear and fades to the recorded color over animationDuration.
				overlayImage.color = Color.clear;
				Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor(
					overlayImage,
					overlayColor[overlay],
					animationDuration,
					null,
					0.0f,
					VelrilixAnimCurveType.Linear
				);
			}
			
			//fade out
			if (previousOverlay != null && previousOverlay.GetComponent<Image>() != null)
			{
				Velrilix.Framework.Animation.VelrilixAnimCurveType linear = Velrilix.Framework.Animation.VelrilixAnimCurveType.Linear;
				System.Action complete = delegate
				{
					// Unity's == treats a destroyed object as null, so a previous overlay
					// destroyed during the fade is skipped.
					if (previousOverlay != null)
					{
						previousOverlay.SetActive(false);
					}
				};

				Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor(
					previousOverlay.GetComponent<Image>(),
					Color.clear, 
					animationDuration,
					complete,
					0,
					linear
				);
			}
			else if (previousOverlay != null)
			{
				// A previous overlay without an Image cannot fade, so it is hidden at once.
				previousOverlay.SetActive(false);
			}
		}
	}

	public void UnregisterOverlay(GameObject overlay, float animationDuration, string dialogName = "")
	{
		//are we unregistering the front overlay?
		bool isFrontOverlay = false;
		if (overlayOrder.Count == 0)
		{
			return;
		}
		// Only removing the front overlay changes what is shown; a lower one is simply dropped
		// from the order and its color entry.
		if (overlay == overlayOrder[overlayOrder.Count-1])
		{
			isFrontOverlay = true;
		}
		
		//can unregister it fully
		overlayOrder.Remove(overlay);

		//animate the unregister if we need to
		if (isFrontOverlay)
		{
			GameObject newOverlay = null;
			if (overlayOrder.Count > 0)
			{
				newOverlay = overlayOrder[overlayOrder.Count-1];
			}
			
			//no animation requested
			if (animationDuration == 0)
			{
				if (newOverlay != null)
				{
					newOverlay.SetActive(true);
					Image newOverlayImage = newOverlay.GetComponent<Image>();
					if (newOverlayImage != null)
					{
						// Restores the recorded color, since an earlier fade-out left this overlay
						// clear.
						newOverlayImage.color = overlayColor[newOverlay];
					}
					else
					{
						newOverlay.GetComponent<Renderer>().material.color = overlayColor[newOverlay];
					}
				}
			}
			//animated out
			else
			{	
				// Captured now because the overlayColor entry is removed at the end of this call,
				// before the fade completes.
				Color originalColor = overlayColor[overlay];
				animatingOutOverlays.Add(overlay);
				Image overlayImage = overlay.GetComponent<Image>();
				if(overlayImage != null)
				{
					Velrilix.Framework.Animation.VelrilixAnimCurveType linear = Velrilix.Framework.Animation.VelrilixAnimCurveType.Linear;
					System.Action complete = delegate
					{
						animatingOutOverlays.Remove(overlay);
						if(overlayImage != null)
						{
							// Resetting the color after the fade means a later registration
							// records the real color instead of clear.
							overlayImage.color = originalColor;
							overlay.SetActive(false);
						}
					};

					Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor(
						overlayImage, 
						Color.clear, 
						animationDuration,
						complete,
						0,
						linear
					);
				}
				else
				{
					animatingOutOverlays.Remove(overlay);
					overlay.SetActive(false);
				}
			
				//fade in
				if (newOverlay != null)
				{
					newOverlay.SetActive(true);
					Image newOverlayImage = newOverlay.GetComponent<Image>();
					if (newOverlayImage != null)
					{
						newOverlayImage.color = Color.clear;
						Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor(
							newOverlayImage, 
							overlayColor[newOverlay], 
							animationDuration,
							null,
							0,
							VelrilixAnimCurveType.Linear
						);
					}
				}
			}
		}
		
		//unregister color
		overlayColor.Remove(overlay);
	}

	public bool IsObjectInFrontOfAllOverlays(GameObject obj)
	{
		if (overlayOrder.Count == 0)
		{
			return true;
		}
		
		Image img = obj.GetComponent<Image>();
		if (img == null)
		{
			img = obj.gameObject.GetComponentInChildren<Image>();
		}
		// Objects without any Image count as in front.
		if (img == null) return true; //no image so not a layer
		Image frontImage = overlayOrder[overlayOrder.Count-1].GetComponent<Image>();
		if (frontImage == null) return true; //front overlay has no image layer
		// A greater depth counts as in front; an equal depth does not.
		return (img.depth > frontImage.depth);
	}
}
