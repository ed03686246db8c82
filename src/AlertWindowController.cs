// The game's alert window (missing from the first commit): shows an alert's image from the web; when it
// closes the alert counts as seen and its promo items are given.
using UnityEngine;

public class AlertWindowController : WindowController
{
	public static string AlertWindowPrefab = "Prefabs/Dialogs/AlertWindowController";

	public UrlSpriteRenderer alertImage;

	public Alert alert;

	public static AlertWindowController InstantiateWindowView(Alert alert)
	{
		AlertWindowController window = (AlertWindowController)WindowController.InstantiateWindowView(AlertWindowPrefab, ViewDescriptionHelper.GetView("AlertWindowView"));
		window.alert = alert;
		return window;
	}

	public override void Start()
	{
		base.Start();
		alertImage.Url = alert.ImageUrl;
	}

	public override void Hide(float delay = 0)
	{
		if (!alert.Seen)
		{
			alert.Seen = true;
			if (alert.HasPromoItems())
			{
				alert.AwardPromoItems();
			}
		}
		base.Hide(delay);
	}
}
