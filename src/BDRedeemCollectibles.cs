/*
 * Clicking tells the linked collection view to add all items.
 */
using UnityEngine;

public class BDRedeemCollectibles : ButtonDelegate {

    public GlobalCollectionView collectionView;

    public override void OnClick() {

        collectionView.AddAllItems();

    }

}
