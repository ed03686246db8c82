/*
 * Row of the prize list: on Start it shows the prize's localized name, its reel count as "x3", its
 * icon and a background tint alternating by row index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotMachinePrizeListViewItem : ListViewItem
{

    public Image background;
    public BPDynamicImage icon;
    public BPText text;
    public BPText quantity;

    private SlotMachineData.Prize Prize { get { return data as SlotMachineData.Prize; } }

    void Start()
    {
        text.SetText(Prize.GetNameWitLocalization(true));
        quantity.SetText("x" + Prize.reels);
        icon.SetBaseSprite(Prize.ImagePath());
        background.color = (index % 2 == 0 ? new Color(0.5f, 0.5f, 0f, 0.3f) : new Color(1f, 1f, 1f, 0.2f));
    }

    public override Vector2 GetSize()
    {
        // Height is the background sprite's height times its vertical scale; width is fixed at 1.
        return new Vector2(1f, background.sprite.bounds.size.y * background.transform.localScale.y);
    }
}
