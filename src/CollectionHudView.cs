// The game's own: a lobby HUD button for a collection event, whose identifier is the collection's name; opens that collection's window.
public class CollectionHudView : HudView
{
	public override void OnClick()
	{
		ShowCollection();
	}

	public void ShowCollection()
	{
		HudItemView cherriesHud = BingoPop.Instance.lobbyController.lobbySceneController.iconTokensHud.GetComponent<HudItemView>();
		CollectionWindowView window = CollectionWindowView.InstantiateWindowView(cherriesHud, cherriesHud, ViewDescriptionHelper.GetView("CollectionWindowView"), identifier);
		window.Show();
	}
}
