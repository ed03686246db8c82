/// <summary>
/// A card reward of the collection type that carries a collectible reference string. The private
/// copy constructor backs Clone, and GetItemKey returns that reference as the item key.
/// </summary>
public class CollectibleSolitaireCardRewardData : SolitaireCardRewardData
{
  public string collectibleRef;

  private CollectibleSolitaireCardRewardData(CollectibleSolitaireCardRewardData data)
    : base(data)
  {
    this.collectibleRef = data.collectibleRef;
  }

  public CollectibleSolitaireCardRewardData(Rank aRank, string aCollectibleRef)
    : base(aRank, SolitaireCardRewardType.collection)
  {
    this.collectibleRef = aCollectibleRef;
  }

  public override SolitaireCardRewardData Clone()
  {
    return new CollectibleSolitaireCardRewardData(this);
  }

  public override string GetItemKey()
  {
    return this.collectibleRef;
  }
}
