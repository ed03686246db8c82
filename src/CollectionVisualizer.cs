/*
 * Base component for showing a collection's progress. Setup stores the collection, the text and
 * completion setters write straight to their linked objects, and the tier, sprite and progress
 * methods are virtual hooks with empty default bodies for subclasses to override.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionVisualizer : MonoBehaviour
{
    /// <summary>
    /// Sprite paths for two chest icons, available to subclasses as protected constants.
    /// </summary>
    protected const string RedChestPath = "Assets/Resources/Sprites/Icons/chestRed.png";
    protected const string BrownChestPath = "Assets/Resources/Sprites/Icons/chestBrown.png";

    public float currentProgress;
    public float targetProgress;
    public GameObject MountainCompleteText;

    public BPText mainText;
    public BPText progressText;
    public CollectionData collection;

    public virtual void Setup(CollectionData _collection)
	{
        collection = _collection;
    }

    public virtual void UpdateRewardTiers(List<CollectionRewardData> _tierList) {
    }

    public virtual void SetSprites(String imagePath) {
    }

    public virtual void SetProgress(float percent, bool animated) {
    }
    
    public virtual void SetMountainComplete(bool _val) {
        // MountainCompleteText must be linked before this call.
        MountainCompleteText.SetActive(_val);
    }

	public virtual void SetMainText(String _text, bool _loc = false) {
		// _loc is passed through to BPText.SetText unchanged.
		mainText.SetText(_text, _loc);
	}

	public virtual void SetProgressText(String _text, bool _loc = false) {
		progressText.SetText(_text, _loc);
	}
}
