// The game's image cache for dynamic limited-time offers (missing from the first commit): loads an
// offer's images (web addresses are downloaded, other names are loaded from the resources) before the
// offer is shown, and keeps them until the lobby is left.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class DynamicLTOImages
{
	private static Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

	// Loads every image not cached yet, then calls onComplete; an image that fails to load is left out.
	public static void Download(List<string> imageNames, Action onComplete)
	{
		Singleton<BingoPop>.Instance.StartCoroutine(DownloadAll(imageNames, onComplete));
	}

	public static Sprite GetSprite(string imageName)
	{
		Sprite sprite;
		if (imageName != null && cache.TryGetValue(imageName, out sprite))
		{
			return sprite;
		}
		return null;
	}

	public static void clearCache()
	{
		cache.Clear();
	}

	private static IEnumerator DownloadAll(List<string> imageNames, Action onComplete)
	{
		foreach (string imageName in imageNames)
		{
			if (string.IsNullOrEmpty(imageName) || cache.ContainsKey(imageName))
			{
				continue;
			}

			if (!imageName.Contains("http"))
			{
				Sprite resource = Resources.Load<Sprite>(imageName);
				if (resource != null)
				{
					cache[imageName] = resource;
				}
				continue;
			}

			WWW www = new WWW(imageName);
			yield return www;
			if (string.IsNullOrEmpty(www.error) && www.texture != null)
			{
				Texture2D texture = www.texture;
				cache[imageName] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}
}
