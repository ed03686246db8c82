/*
 * Creates CardCount card instances for one collection row, adds a LayoutElement to each and
 * parents it under this row.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoneFishingCardRow : MonoBehaviour
{
    public GoneFishingCollectionCard CardSelectPrefab;
    public int CardCount;

    public GoneFishingCollectionCard[] cardsInRow;

    public void PopulateSelf()
    {
        cardsInRow = new GoneFishingCollectionCard[CardCount];
        for (int i = 0; i < CardCount; i++)
        {
            cardsInRow[i] = Instantiate(CardSelectPrefab);           
            cardsInRow[i].gameObject.AddComponent<LayoutElement>();
            // Passing false keeps each card's local transform values instead of its world
            // position.
            cardsInRow[i].transform.SetParent(transform, false);
        }
    }
}
