/*
 * Fills a set of map decoration slots with random icons, either map assets or wave assets, loaded
 * by a padded index path. The caller's System.Random drives every choice, so a generator in the
 * same state gives the same layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class POIController : MonoBehaviour {

    private const string MapAssetsLocation = "Assets/Bundles/Auto/Sprites/Pirates/MapPieces/map-asset";
    private const string WaveAssetsLocation = "Assets/Bundles/Auto/Sprites/Pirates/WavePieces/wave_asset";

    private const int ForceCount = 5;

    public BPDynamicImage[] myPOIs;

    public bool UseWaves;

    private int AssetCount;
    
    public void SetPOIs(System.Random _random)
    {
        List<int> usedPOIs = new List<int>();
        List<int> usedImages = new List<int>();

        if (UseWaves)
        {
            AssetCount = 6;
        }
        else
        {
            AssetCount = 31;

            // Map mode first collects ForceCount distinct indices; a slot whose index is among
            // them is never hidden below.
            for (int f = 0; f < ForceCount && f < myPOIs.Length; f++)
            {
                int imageindex = _random.Next(0, myPOIs.Length);
                while (usedPOIs.Contains(imageindex))
                {
                    imageindex = _random.Next(0, myPOIs.Length);
                }
                usedPOIs.Add(imageindex);
            }
        }

        for (int i = 0; i < myPOIs.Length; i++)
        {

            // Any other slot is hidden with a 50% chance.
            if (!usedPOIs.Contains(i) && _random.NextDouble() > 0.5f)
            {
                myPOIs[i].image.color = Color.clear;
            }
            else
            {
                // Generate a unique asset spawns
                int AssetIndex = _random.Next(1, AssetCount);
                // Next's upper bound is exclusive, so map icons come from 1–30 and wave icons from
                // 1–5; only map mode rejects repeats.
                while (usedImages.Contains(AssetIndex) && !UseWaves)
                {
                    AssetIndex = _random.Next(1, AssetCount);
                }
                usedImages.Add(AssetIndex);

                string texturePath = AssetIndex.ToString();
                // Pads to two digits, e.g. 7 becomes "07" and the path ends ".../map-asset07.png".
                texturePath = texturePath.PadLeft(2, char.Parse("0"));
                if (UseWaves)
                {
                    texturePath = WaveAssetsLocation + texturePath;
                }
                else
                {
                    texturePath = MapAssetsLocation + texturePath;
                }
                myPOIs[i].SetBaseSprite(texturePath + ".png",true);
                myPOIs[i].image.color = Color.white;
            }
        }
        
    }

}
