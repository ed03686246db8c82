// The game's own: the window of a collection event; adds all the player's collectibles of the collection to its points.
public class GlobalCollectionView : WindowController
{
	public static string GlobalCollectionViewPrefab = "Prefabs/CollectionView/GlobalCollectionView";

	public BPText pointsLabel;

	private CollectionData collectionData;

	public static GlobalCollectionView InstantiateWindowView(CollectionData aCollectionData)
	{
		GlobalCollectionView view = (GlobalCollectionView)WindowController.InstantiateWindowView(GlobalCollectionViewPrefab, ViewDescriptionHelper.GetView("GlobalCollectionView"));
		view.collectionData = aCollectionData;
		view.title = aCollectionData.displayName;
		view.UpdatePoints();
		return view;
	}

	/// <summary>
	/// Turns every collectible of the collection the player holds into the collection's points.
	/// </summary>
	public void AddAllItems()
	{
		collectionData.RedeemCollectibles();
		UpdatePoints();
	}

	private void UpdatePoints()
	{
		int points = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(collectionData.currency);
		pointsLabel.SetText(points + " / " + collectionData.GetTotalPointsForCollection(), false);
	}
}
