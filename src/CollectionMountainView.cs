/*
 * Obsolete mountain view whose lifecycle, theme and tier methods have empty bodies. The rest of
 * its code derives the mountain points key from the stored theme and reads that item's quantity
 * from the inventory.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Obsolete attribute makes the compiler warn at every use of this type.
/// </summary>
[System.Obsolete]
public class CollectionMountainView : MonoBehaviour
{
    private List<MountainTierLineView> mountainTiers = new List<MountainTierLineView>();
    public WindowController windowView;
    public ThemeNotifier themeNotifier;
    public BPDynamicImage foreground;
    public BPDynamicImage background;
    private string theme;
    private const string LinePrefab = "Prefabs/CollectionView/MountainTierLine";
    private float percentFilled;
    private float targetPercentFilled;
    private const float PercentChangeMultiplier = 2.5f;
    public HudItemView cherriesHud { get; set; }
    public HudItemView coinsHud { get; set; }

    string mountainPointsKey
    {
        get {
            // The key is built by ItemConstants from the stored theme.
            return ItemConstants.Collection.Mountain(theme);
        }
    }

    int mountainPoints
    {
        get {
            // The quantity is read from the inventory on every access rather than cached.
            return Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(mountainPointsKey);
        }
    }

    void Start()
    {
    }

    private void FadeSpriteIn(GameObject gameObject)
    {
            
    }

    void OnDestroy()
    {
    }

    void Update()
    {
    }

    private void OnThemeChange(object sender, object key, string value, string oldValue)
    {
    }

    private void InstantiateMountainTier(float percentage, string rewardLevel)
    {
    }

    public void AnimateTiersOut()
    {
    }

    void OnItemValueChange(object sender, object key, int value, int oldValue)
    {
    }

    void Restyle()
    {
    }
}
