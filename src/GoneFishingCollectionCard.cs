/*
 * A single card in the fishing collection. For a caught fish it shows the name, rarity, size and
 * star rating with a gentle bob; for an uncaught fish it shows a darkened placeholder.
 * GetStarCountFromWeight turns a distribution weight into stars using the stage's starValues
 * thresholds and is shared with the progress bar. SetFish fills the card and sets both starCount
 * and previousStarCount. SetPreviousFishValue can then lower the previous count so the difference
 * shows as new stars.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GoneFishingCollectionCard : GameSummaryCardView
{
    private const string NAMEKEY = "name";
    private const string RARITYKEY = "collectible_type";
    private const string IMAGEKEY = "image";

    public const string CommonText = "Common";
    public const string UncommonText = "Uncommon";
    public const string RareText = "Rare";
    public const string VeryRareText = "Very Rare";
    public const string LegendaryText = "Legendary";

    public BPDynamicImage FishDisplay;
    public BPDynamicImage FishBG;
    public BPText NewRecordText;
    public BPText FishName;
    public BPText FishWeight;

    public Color CommonRarityBGColor;
    public Color UncommonRarityBGColor;
    public Color RareRarityBGColor;
    public Color VeryRareRarityBGColor;
    public Color LegendRarityBGColor;

    public BPText FishRarityText;
    public Image FishRarityBG;

    public FishStarController FishStar;

    public string fishItemID = "";
    public float fishWeightRating = 0;
    public int starCount = 0;
    public int previousStarCount = 0;

    Color DarkenedBG = new Color(0.5f, 0.5f, 0.5f, 1);
    /// <summary>
    /// Created on first use for an uncaught card and destroyed along with the card.
    /// </summary>
    Material DesatMaterial;

    bool FishIsActive;
    Vector3 FishStartPosition;
    Vector3 FishDeltaPosition;
    float RandomOffset;

    public static int GetStarCountFromWeight(float weight)
    {
        if (weight == 0)
        {
            return 0;
        }

        StageData stage = LobbyController.CurrentStage();
        // Scans thresholds from the second-to-last entry down and returns i + 2 for the first one
        // the weight reaches, or 1 when none is reached. With starValues 0.2, 0.5, 0.8, 1.0, a
        // weight of 0.6 fails at index 2 and passes at index 1, giving 3 stars; 0.1 gives 1 star.
        // A list with fewer than two entries gives 0.
        for (int i = stage.goneFishinStageData.starValues.Count - 2; i >= 0; i--)
        {
            if (weight >= stage.goneFishinStageData.starValues[i])
            {
                return i + 2;
            }
            else if (i == 0)
            {
                return 1;
            }
        }
        return 0;
    }

    public override void Initialize(GameObject parent, Transform startingTransform)
    {
        AddToParent(parent, startingTransform);
    }

    public void SetPreviousFishValue(int _previousValue)
    {
        previousStarCount = _previousValue;

        // The gap between the count from SetFish and the given previous value is how many of the
        // top lit stars FishStar marks to bounce, so SetFish must run first.
        int newStar = starCount - previousStarCount;
        FishStar.SetStarsAsNew(newStar);
    }

    public void SetFish(StageData stage, Item fish, string _fishItemID, RewardData _fishData, float overrideWeight = -1)
    {
        // Override weights above 1 are taken as thousandths; for example, 750 becomes 0.75.
        if (overrideWeight > 1)
        {
            overrideWeight /= 1000f;
        }
        fishItemID = _fishItemID;

        NewRecordText.gameObject.SetActive(false);
        FishBG.SetBaseSprite(stage.goneFishinStageData.collectionCardBackground, false);

        FishName.SetText(fish[NAMEKEY].ToString());
        FishDisplay.SetBaseSprite("Assets/Bundles/Auto/Sprites/Collectibles/" + fish[IMAGEKEY].ToString() + ".png", true);

        // An empty item ID marks an uncaught fish and takes the placeholder branch.
        if (_fishItemID != "")
        {
            string rarityString = fish[RARITYKEY].ToString();
            // Order matters: "uncommon" contains "common" and "very_rare" contains "rare", so the
            // longer names are tested first.
            if (rarityString.Contains("uncommon"))
            {
                FishRarityBG.color = UncommonRarityBGColor;
                FishRarityText.SetText(UncommonText);
            }
            else if (rarityString.Contains("common"))
            {
                FishRarityBG.color = CommonRarityBGColor;
                FishRarityText.SetText(CommonText);
            }
            else if (rarityString.Contains("very_rare"))
            {
                FishRarityBG.color = VeryRareRarityBGColor;
                FishRarityText.SetText(VeryRareText);
            }
            else if (rarityString.Contains("rare"))
            {
                FishRarityBG.color = RareRarityBGColor;
                FishRarityText.SetText(RareText);
            }
            else if (rarityString.Contains("legendary"))
            {
                FishRarityBG.color = LegendRarityBGColor;
                FishRarityText.SetText(LegendaryText);
            }

            float weight = overrideWeight;
            if (weight < 0)
            {
                weight = InventoryHelper.GetFishDistributionWeight(_fishItemID);
            }

            // The weight places the fish between the reward's minimum and maximum quantity; for
            // example, 0.25 between 8 and 40 gives 16.
            float fishWeight = Mathf.Lerp(_fishData.QuantityMin, _fishData.QuantityMax, weight);

            if (stage.goneFishinStageData.measurementType.Equals("weight"))
            {
                // The size is read as ounces. 40 shows as 2 lbs, while 12 gives 0 pounds and shows
                // as 12 oz. Only the pounds branch stores fishWeightRating.
                if (PoundsFromWeight(fishWeight) > 0)
                {
                    string pounds = "lbs";
                    if (PoundsFromWeight(fishWeight) == 1)
                    {
                        pounds = "lb";
                    }

                    fishWeightRating = weight;
                    FishWeight.SetText(String.Format("{0} {1}", PoundsFromWeight(fishWeight), pounds));
                }
                else
                {
                    FishWeight.SetText(String.Format("{0} oz", OuncesFromWeight(fishWeight)));
                }
            }
            else if (stage.goneFishinStageData.measurementType.Equals("wingspan"))
            {
                FishWeight.SetText(String.Format("{0} {1}", (int)fishWeight, "cm"));
            }

            // Both counts start equal, so no stars count as new until SetPreviousFishValue is
            // called.
            starCount = previousStarCount = GetStarCountFromWeight(weight);

            FishStar.SetStars(starCount);
            FishIsActive = true;
            FishStartPosition = FishDisplay.transform.localPosition;
            // A random phase keeps the cards from bobbing in step.
            RandomOffset = UnityEngine.Random.Range(-20, 20);
        }
        else
        {
            FishWeight.SetText("");
            FishName.SetText("?");
            FishRarityText.SetText(stage.goneFishinStageData.uncaughtText);
            if (DesatMaterial == null)
            {
                DesatMaterial = new Material(Shader.Find("Custom UI/Desaturation"));
            }
            DesatMaterial.SetFloat("_DesatAmount", 1f);
            FishBG.image.material = DesatMaterial;
            FishRarityBG.material = DesatMaterial;
            FishRarityBG.color = DarkenedBG;
            FishStar.SetStars(0, true);
            FishDisplay.image.color = Color.black;

            FishIsActive = false;
        }
    }

    void Update()
    {
        if (FishIsActive)
        {
            // Moves the fish up and down by up to 6 units from its start position.
            FishDeltaPosition.y = Mathf.Sin((Time.timeSinceLevelLoad + RandomOffset) * 0.5f) * 6f;
            FishDisplay.transform.localPosition = FishStartPosition + FishDeltaPosition;
        }
    }

    void OnDestroy()
    {
        if (DesatMaterial != null)
        {
            Destroy(DesatMaterial);
            DesatMaterial = null;
        }
    }

    int PoundsFromWeight(float _weight)
    {
        int pounds = (int)Mathf.Floor(_weight / 16);
        return pounds;
    }

    int OuncesFromWeight(float _weight)
    {
        int ounces = (int)(_weight % 16);
        return ounces;
    }
}
