// The game's web image (missing from the first commit): downloads the image at Url and shows it as a
// sprite in its Image.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UrlSpriteRenderer : MonoBehaviour
{
	public Image image;

	private string url;
	public string Url
	{
		get { return url; }
		set
		{
			url = value;
			if (!string.IsNullOrEmpty(url) && isActiveAndEnabled)
			{
				StartCoroutine(Download(url));
			}
		}
	}

	private IEnumerator Download(string requestedUrl)
	{
		WWW www = new WWW(requestedUrl);
		yield return www;

		// A newer Url or a failed download leaves the image as it is.
		if (requestedUrl != url || !string.IsNullOrEmpty(www.error) || www.texture == null)
		{
			yield break;
		}
		Texture2D texture = www.texture;
		image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}
}
