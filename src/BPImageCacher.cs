using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PendingDownload
{
	public WWW www;
	public List<Action<bool>> onCompleteCBs = new List<Action<bool>>();
}

public class BPImageCacher : MonoBehaviour
{
	public Dictionary<string, Sprite> cachedImages = new Dictionary<string, Sprite>();
	public Dictionary<string, PendingDownload> pendingDownloads = new Dictionary<string, PendingDownload>();
	
	#region Public Methods
	
	public void DownloadImage(string url, Action<bool> onComplete, float pixelsPerUnit = 100.0f, bool callCompletionOnEachDownload = true)
	{
		DownloadImages(new List<string>() {url}, onComplete, pixelsPerUnit, callCompletionOnEachDownload);
	}
	
	public void DownloadImages(List<string> urls, Action<bool> onComplete, float pixelsPerUnit = 100.0f, bool callCompletionOnEachDownload = true)
	{
		StartCoroutine(DoDownloadImages(urls, onComplete, pixelsPerUnit, callCompletionOnEachDownload));
	}
	
	public bool isDownloading(string url)
	{
		return pendingDownloads.ContainsKey(url);
	}
	
	#endregion
	
	#region Private Methods
	
	IEnumerator DownloadImage(string url, Action<bool> onComplete, bool callCompletionOnEachDownload = true, float pixelsPerUnit = 100.0f)
	{
		bool success	= true;
		
		if(pendingDownloads.ContainsKey(url))
		{
			pendingDownloads[url].onCompleteCBs.Add(onComplete);
			
			if(!callCompletionOnEachDownload)
			{
				//If we're not formatting onComplete callbacks one by one, defer it until the download operation is finished.
				while(pendingDownloads.ContainsKey(url))
				{
					yield return null;
				}
			}

            yield break;
		}
		
		//Create a new download operation
		PendingDownload newDownload     = new PendingDownload();
		newDownload.www                 = new WWW(url);
		newDownload.onCompleteCBs.Add(onComplete);
		pendingDownloads.Add(url, newDownload);

        //Wait for it to finish
        yield return newDownload.www;

        //Try and parse the texture                  
        Sprite sprite   = null;
		
		try
		{
			if(string.IsNullOrEmpty(newDownload.www.error) && newDownload.www.bytes.Length > 0)
			{
				Texture2D texture   = newDownload.www.texture;
				sprite              = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
			}
			else
			{
				throw new Exception("Image downloading failed, Error Message: " + newDownload.www.error);
			}
		}
		catch
		{
			//Signal to the callback there was an error with the download.
			VelrilixDebug.LogError("Download Failed: " + url);
			success = false;
		}
		
		if(sprite != null)
			cachedImages.Add(url, sprite);
		
		//Clean up the pending downloads
		pendingDownloads.Remove(url);
		
		foreach(var onCompleteCB in newDownload.onCompleteCBs)
		{
			if(onCompleteCB != null)
				onCompleteCB(success);
		}
		
		newDownload.www.Dispose();
	}
	
	IEnumerator DoDownloadImages(List<string> urls, Action<bool> onComplete, float pixelsPerUnit = 100.0f, bool callCompletionOnEachDownload = true)
	{
		bool allSucceeded = true;
		
		foreach(string url in urls)
		{
			//If we have a cached sprite, return it with the success flag==true
			if(!cachedImages.ContainsKey(url))
			{
				if(callCompletionOnEachDownload)
				{
					//Standard path - a DownloadImage call that calls upon its own completion for each call made in the foreach()
					StartCoroutine(DownloadImage(url, onComplete, callCompletionOnEachDownload, pixelsPerUnit));
				}
				else
				{
					//Delayed callback. Wait for each download to finish before moving on.
					yield return StartCoroutine(DownloadImage(url, ok => { if(!ok) allSucceeded = false; }, callCompletionOnEachDownload, pixelsPerUnit));
				}
			}
			else if(callCompletionOnEachDownload)
			{
				//Send it back. This one's already in the cache.
				if(onComplete != null)
					onComplete(true);
			}
		}
		
		if(!callCompletionOnEachDownload && onComplete != null)
		{
			//Signal completion once every download has finished.
			onComplete(allSucceeded);
		}
	}
	#endregion
}
