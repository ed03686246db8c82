/*
 * Holds one bait option's type and cost, shows the cost as text, and passes both to the bait view
 * when its button is pressed.
 */
using UnityEngine;

public class GoneFishingBaitPanel : MonoBehaviour
{
    [Header("Visual Components")]
    public BPText BaitCost;
    public BPDynamicImage BaitCurrency;
    public BPText BaitGrade;
    public BPText BaitDescription;
    public BaitView baitView;

    string baitType;
    int baitCost;
    public void SetBaitType(string ibaitType, int ibaitCost)
    {
        baitType = ibaitType;
        baitCost = ibaitCost;
        // A cost of zero or below is shown as Free.
        BaitCost.SetText(ibaitCost > 0 ? ibaitCost.ToString() : "Free", true, false);
    }

    public void BaitButtonPressed()
    {
        baitView.BaitButtonPressed(baitCost, baitType);
    }
}
