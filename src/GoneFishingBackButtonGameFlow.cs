// The game's own: the back button of the gone-fishing collection: closes the collection, whose closing brings the card select back.
public class GoneFishingBackButtonGameFlow : ButtonDelegate
{
	private GoneFishingCollectionView collectionView;

	public void SetCollectionView(GoneFishingCollectionView aCollectionView)
	{
		collectionView = aCollectionView;
	}

	public override void OnClick()
	{
		collectionView.Hide(0);
		base.OnClick();
	}
}
