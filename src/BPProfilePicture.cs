/*
 * Shows a profile image by cloning templatePicture for each new picture and swapping the clones in
 * and out, with an optional 0.2 second fade. A picture can come from a sprite or from a sprite
 * path, which is either loaded through ResourceHelper or handed to BPDynamicImage for dynamic
 * resolution. It can also come from a Facebook id: the Graph picture endpoint returns an image
 * URL, and BPImageCacher downloads it. downloadPictureOnEnable keeps a pending download alive
 * across deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BPProfilePicture: MonoBehaviour
{
	public GameObject templatePicture;
	public Vector2 templateSize;
	public float templatePixelsPerUnit;
	public int facebookPictureWidth = FacebookPictureWidth;
	/// <summary>
	/// Starts as the template itself and later points at the current clone. RemoveOldPicture hides
	/// the template but destroys a clone.
	/// </summary>
	public GameObject profilePicture { get; private set; }
	
	public BPImageCacher imageCacher;

	private string facebookId;
	private Color _profileColor = Color.white;
	public Color profileColor { 
		get { 
			return _profileColor;  
		}
		// Needs a BPDynamicImage on the current picture. This color is also the target that
		// ShowNewPicture fades in to.
		set {
			_profileColor = value;
			profilePicture.GetComponent<BPDynamicImage>().image.color = value;
		}
	}

	private static float AnimationDuration = 0.2f;
	private static int FacebookPictureWidth = 200;
	private bool downloadPictureOnEnable;

	void Awake()
	{
		profilePicture = templatePicture;
	}

	void OnEnable()
	{
		if (downloadPictureOnEnable && facebookId != null)
		{
			DownloadFacebookPicture(facebookId);
		}
	}

	public void SetSprite( string spritePath, bool animated = false, bool dynamicResolution = false, bool refreshDynamicResolutionData = false)
	{
		if (dynamicResolution)
		{
			RemoveOldPicture(animated);
			profilePicture = PrepareSpriteObject(dynamicResolution); 
			if (profilePicture != null) profilePicture.GetComponent<BPDynamicImage>().SetBaseSprite(spritePath);
			ShowNewPicture(animated);
		}
		else
		{
			ResourceHelper.LoadSprite(spritePath, (success,sprite) => {
				if (sprite != null) { SetSprite(sprite, animated); }
			});
		}
	}

	public void SetSprite( Sprite sprite, bool animated = false)
	{
		RemoveOldPicture(animated);
		profilePicture = PrepareSpriteObject(false);
		if (profilePicture !=null) profilePicture.GetComponent<Image>().sprite = sprite;
		ShowNewPicture(animated);
	}

	public void SetFacebookId( string facebookId, bool forced = true )
	{
		// forced defaults to true, so the same id downloads again unless the caller passes false.
		if ( (this.facebookId != facebookId) || forced)
		{
			this.facebookId = facebookId;
			if (gameObject.activeInHierarchy)
			{
				DownloadFacebookPicture(this.facebookId);
			}
			else
			{
				downloadPictureOnEnable = true;
			}
		}
	}

	/// <summary>
	/// Without animation the old picture is removed at once. With animation the old reference is
	/// captured, so the fade callback still removes that object after profilePicture has moved on
	/// to the new clone.
	/// </summary>
	private void RemoveOldPicture(bool animated)
	{
		if (animated == false)
		{
			if (profilePicture == templatePicture)
			{
				if (templatePicture)
				{
					templatePicture.SetActive(false);
				}
			}
			else
			{
				NotifyAndDestroy.Object(this.profilePicture);
			}
			return;
		}


		if (this.profilePicture != null)
		{
			GameObject oldPicture = this.profilePicture;
			BPDynamicImage oldBPDynamicPicture = oldPicture.GetComponent<BPDynamicImage>();
			if (oldBPDynamicPicture != null)
			{
				
				Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor(oldBPDynamicPicture.image, Color.clear, AnimationDuration, () => { 
					if(oldPicture == templatePicture)
					{
						templatePicture.SetActive(false);
					}
					else
					{
						NotifyAndDestroy.Object(oldPicture);
					}
				});
			}
			else
			{
				VelrilixDebug.LogError("Couldn't find BPDynamicImage on profilePicture reference. [" + facebookId + "]");
			}
		}
	}

	private void ShowNewPicture(bool animated)
	{
		if (animated)
		{
			this.profilePicture.GetComponent<BPDynamicImage>().image.color = Color.clear;
			Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor(this.profilePicture.GetComponent<BPDynamicImage>().image, this.profileColor, AnimationDuration);
		}
	}

	private GameObject PrepareSpriteObject(bool dynamicResolution)
	{
		if (templatePicture)
		{
			var newPicture = Instantiate(templatePicture) as GameObject;
			
			newPicture.name = "_profilePicture";
			// SetParent with one argument keeps the world pose, which can change local scale and
			// offsets; the copies below restore the template's layout.
			newPicture.GetRectTransform().SetParent( templatePicture.transform.parent );
			// As first sibling the clone draws behind its siblings, so the old picture stays on
			// top while it fades out.
			newPicture.GetRectTransform().SetAsFirstSibling();
			
			//Copy values from original object rect transform setting
			newPicture.GetRectTransform().localScale  	= templatePicture.GetRectTransform().localScale;
			newPicture.GetRectTransform().anchorMax 	= templatePicture.GetRectTransform().anchorMax;
			newPicture.GetRectTransform().anchorMin 	= templatePicture.GetRectTransform().anchorMin;
			newPicture.GetRectTransform().offsetMax 	= templatePicture.GetRectTransform().offsetMax;
			newPicture.GetRectTransform().offsetMin 	= templatePicture.GetRectTransform().offsetMin;
			
			newPicture.SetActive(true);
			return newPicture;
		}

		
		return null;
		
	}

	private void DownloadFacebookPicture( string facebookId)
	{
		// Set before starting, so that if the object is deactivated mid-download and the coroutine
		// stops, the next OnEnable retries; the download callback clears it.
		downloadPictureOnEnable = true;

		if(this.imageCacher == null)
		{
			this.imageCacher = this.gameObject.AddComponent<BPImageCacher>();
		}

		// Width is capped at 120, so the default 200 gives 120. Height follows the template's
		// aspect ratio and is also capped: a 100 by 150 template gives 180, capped to 120.
		int pictureWidth = Mathf.Min(120, this.facebookPictureWidth);
		int pictureHeight = Mathf.Min(120, (int)(pictureWidth*this.templateSize.y/this.templateSize.x));
		string getPictureUrl = string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={2}&redirect=false", facebookId, pictureWidth, pictureHeight);		
		
		// Pixels per unit keep the sprite at the template's size in units. A width of 120 over a
		// 100-wide template at 100 units gives 120, so 120 pixels span 1 unit, as the template
		// does.
		StartCoroutine(this.GetDownloadURLThenDownloadImage(getPictureUrl, ((float)pictureWidth / this.templateSize.x) * this.templatePixelsPerUnit));
	}

	private IEnumerator GetDownloadURLThenDownloadImage( string url, float pixelsPerUnit = 100f)
	{
		WWW www = new WWW(url);
		yield return www;

		
		if (!string.IsNullOrEmpty(www.error))
		{
			www.Dispose();
			yield break; //not found or broken, quit coroutine
		}
		
		// With redirect=false the endpoint answers with JSON whose data.url holds the image
		// address.
		Dictionary<string, object> dict = JSONHelper.Parse( www.text ) as Dictionary<string, object>;
		www.Dispose();
		Dictionary<string, object> dataDict = dict["data"] as Dictionary<string, object>;
		
		this.imageCacher.DownloadImage(dataDict["url"].ToString(), (success) => { 
			if (success && this.imageCacher.cachedImages.ContainsKey(dataDict["url"].ToString()))
			{
				Sprite newSprite = this.imageCacher.cachedImages[dataDict["url"].ToString()];
				newSprite.name = "facebook sprite";
				if (newSprite != null)
				{
					SetSprite(newSprite);
				}
			}
			this.downloadPictureOnEnable = false;
			
		}, pixelsPerUnit, true);
	}
}
