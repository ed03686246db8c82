/*
 * List item for one collectible; its data string is the inventory key used for both the sprite
 * path and the quantity observer. Setup points its animator at the mountain and themes its
 * background. When the owned quantity drops, the item plays a flight animation sized to the number
 * of items lost.
 */
using System;
using UnityEngine;

public class CollectiblesListViewItem : ListViewItem
{
    public Vector2 itemSize;
    public BPText number;
    public BPDynamicImage picture;
    public BPDynamicImage background;
    public CollectibleAnimator pathAnimator;

    public string inventoryKey
    {
        get
        {
            // This is null when data is not a string.
            return data as string;

        }
    }

    public void Setup(GameObject collectibleMountainImage, ThemeNotifier themeNotifier)
    {
        this.pathAnimator.mountainDestination = collectibleMountainImage.gameObject;
        this.background.SetThemeNotifier(themeNotifier);
    }

    void Start()
    {
        Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(inventoryKey, OnQuantityChanged, true);
        // The sprite path is built from the key: a key of star gives
        // Assets/Bundles/Auto/Sprites/Collectibles/star.png.
        picture.SetBaseSprite("Assets/Bundles/Auto/" + "Sprites/Collectibles/" + inventoryKey + ".png");
    }

    void OnDestroy()
    {
        if (Singleton<BingoPop>.Instance != null)
        {
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(inventoryKey, OnQuantityChanged);
        }
    }

    void OnQuantityChanged(object sender, System.Object key, int value, int oldValue)
    {
        // The label reads the quantity from the inventory again instead of using value.
        var number = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(inventoryKey).ToString();
        this.number.SetText(number);

        // Only decreases animate: going from 7 to 4 flies 3 copies, while an increase just updates
        // the number.
        if (value < oldValue)
        {
            this.pathAnimator.SetupAndPlayCollectibleAnimation(oldValue - value);
        }
    }

    public override Vector2 GetSize()
    {
        return itemSize;
    }
}
