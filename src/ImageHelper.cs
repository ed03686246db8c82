// The game's image helpers: themed variants of sprite paths and sizing an Image to its new sprite.
using UnityEngine;
using UnityEngine.UI;

public static class ImageHelper
{
	// A theme's variant of an image sits in a folder named after the theme beside it: "Sprites/Hud/coin" → "Sprites/Hud/xmas/coin".
	public static string GenerateThemedResourcePath(string path, string theme)
	{
		int slash = path.LastIndexOf('/');
		return slash >= 0 ? path.Substring(0, slash + 1) + theme + path.Substring(slash) : theme + "/" + path;
	}

	// autoResize: the image takes its sprite's size; envelopeParent: then it is scaled, keeping its shape, to cover its parent.
	public static void SetDynamicSprite(GameObject gameObject, ref Image image, bool envelopeParent, bool autoResize)
	{
		if (image == null)
		{
			image = gameObject.GetComponent<Image>();
		}
		if (image == null || image.sprite == null)
		{
			return;
		}
		RectTransform rectTransform = gameObject.GetRectTransform();
		Vector2 size = rectTransform.sizeDelta;
		if (autoResize || envelopeParent)
		{
			size = new Vector2(image.sprite.rect.width, image.sprite.rect.height);
		}
		RectTransform parent = gameObject.transform.parent as RectTransform;
		if (envelopeParent && parent != null && size.x > 0f && size.y > 0f)
		{
			float scale = Mathf.Max(parent.rect.width / size.x, parent.rect.height / size.y);
			size *= scale;
		}
		rectTransform.sizeDelta = size;
	}
}
