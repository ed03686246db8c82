/*
 * Shares a link to Facebook with this button's title, description and image. If the account is not
 * connected, it connects first and shares only when the account is connected after the connect
 * callback. SetShareInfo fills the three fields before a click.
 */
using System;
using System.Collections;
using Facebook.Unity;

public class BDShare : ButtonDelegate
{
	public string title;
	public string description;
	public string imageURL;
	public ShareWindowView shareWindowView;

	private void Start()
	{
	}

	public override void OnClick()
	{
		if (Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected()) {
			Share ();
		} else {
			// The success argument is not read; only the connection state after the callback
			// decides whether Share runs.
			Singleton<BingoPop>.Instance.authenticator.ConnectFacebook ((success) => {
				if (Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected ()) {
					Share ();
				}
			});
		}
	}
		
	public void Share() 
	{
		// imageURL must hold an absolute URI, because the Uri constructor throws on an empty, null
		// or relative string before ShareLink is called.
		FB.ShareLink(new Uri("https://links.example/bp"), title, description, new Uri(imageURL), 
			delegate(IShareResult result) 
			{
				var jsonDict = (Hashtable)Velrilix.Framework.MiniJSON.MiniJSON.jsonDecode(result.RawResult);
				if (string.IsNullOrEmpty(result.Error) && jsonDict != null && jsonDict.ContainsKey("id"))
				{
				}
			}
		);
	}

	public void SetShareInfo(string title, string description, string imageURL)
	{
		this.title = title;
		this.description = description;
		this.imageURL = imageURL;
	}

}
