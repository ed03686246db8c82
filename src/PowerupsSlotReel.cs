/*
 * One reel of a powerup slot machine. Initialize takes a shuffled copy of the slot view's
 * powerups. SpinButtonPressed opens the door if needed, clears the rare background, starts a spin
 * and stores the powerup to land on. The owner calls UpdateSpin with the current time, flipping
 * one image per interval through the list until the flips run out. The reel then shows the
 * selected powerup, plays stars and shines, sets the rarity background and reports to the slot
 * view for the finish sound.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PowerupsSlotReel : MonoBehaviour {

	public BPDynamicImage powerupImage;
    public int reelIndex;
	public GameObject powerupRareBackground;
	public GameObject topPanel;
	public GameObject bottomPanel;
	public Animator starsAnimator;
	public List<Animator> shines;

	public PowerUpData selectedPowerUp;
	public Animator doorAnimation;
	protected bool _spinning;
	protected List<PowerUpData> powerupList;
	protected int spinsleft;
	protected int currentIndex;
	protected float lastImageFlipTime;
	protected PowerupsSlotView powerupsSlotView; 

	/// <summary>
	/// Each reel flips 22 + 6 × reelIndex times, 0.06 s apart. Reel 0 stops after about 1.32 s and
	/// reel 2 after 34 flips, about 2.04 s, so reels stop left to right.
	/// </summary>
	protected float imageFlipInterval = 0.06f;
	protected int numberOfFlipsPerIndex = 6;
	protected int numberOfFlips = 22;

	public bool spinning
	{
		get
		{
			return _spinning;
		}

		set
		{
			_spinning = value;
		}
	}

	public void Initialize(PowerupsSlotView powerupsSlotView)
	{
		this.powerupsSlotView = powerupsSlotView;
		powerupList = new List<PowerUpData>(powerupsSlotView.powerupDict.Values);
		powerupList.Shuffle();
		powerupRareBackground.SetActive(false);
    }

	public void SpinButtonPressed(float time, PowerUpData powerUpData)
	{
		if (!spinning)
		{
            // The door animation is skipped when the door is already in its open state.
            if (!doorAnimation.GetCurrentAnimatorStateInfo(0).IsName("open"))
            {
                doorAnimation.Play("doorOpenAnimation");
            }
       
			ResetBackground();
			Spin(time);
			selectedPowerUp = powerUpData;
		}
	}

	public void Spin(float time)
	{
        // Starts at a random image; the list must not be empty, or indexing it fails.
        currentIndex = UnityEngine.Random.Range(0, powerupList.Count);

        spinsleft = numberOfFlips + numberOfFlipsPerIndex  * reelIndex;
		lastImageFlipTime = time;
        SetImageBasedOnIndex();
		spinning = true;


    }

    public void UpdateSpin(float time)
    {
        // Advances by a fixed interval rather than jumping to the current time, and flips at most
        // once per call, so a slow frame delays the spin rather than skipping images.
        if (spinning && lastImageFlipTime + imageFlipInterval <= time)
        {
            lastImageFlipTime += imageFlipInterval;
            IncrementCurrentIndex();
            SetImageBasedOnIndex();

        }
    }

	public void SetSelectedPowerUpFromPreviousSpin(PowerUpData powerupData)
	{
        selectedPowerUp = powerupData;
        powerupImage.SetBaseSprite(selectedPowerUp.Image(), false, false);
        // Jumps straight to the open state, then hides the door object, so no door animation
        // plays.
        doorAnimation.Play("open"); // Open without animating the doors
        doorAnimation.gameObject.SetActive(false);
	}

    void SetImageBasedOnIndex()
    {
        string imageName;

        // Once the flips run out, the selected powerup is drawn instead of the cycling list.
        if(spinsleft <= 0)
        {
            imageName = selectedPowerUp.Image();
        }
        else
        {
            imageName = powerupList[currentIndex].Image();
        }

        powerupImage.SetBaseSprite(imageName, false, false);
    }

    void IncrementCurrentIndex()
    {
        ++currentIndex;
        if (currentIndex >= powerupList.Count)
		{
			currentIndex = 0;
		}

        --spinsleft;
		// Completion fires on the flip that reaches zero, before that flip's image is set, so the
		// last image drawn is the selected powerup.
		if (spinsleft <= 0)
		{
			HandleSpinComplete();
		}
    }

	void HandleSpinComplete()
	{   
        spinning = false;

		if (starsAnimator != null)
			starsAnimator.Play("ReelComplete");

		foreach (Animator shine in this.shines)
		{
			shine.Play("Shine");
		}
		SetBackgroundBasedOnRarity();
		powerupsSlotView.PlaySpinFinishSound(this);
	}

	public void ResetBackground()
	{
        if (powerupRareBackground == null)
        {
            return;
        }
		powerupRareBackground.SetActive(false);
	}

    public void SetBackgroundBasedOnRarity()
    {
        if (powerupRareBackground == null)
        {
            return;
        }
       
        // Both the "Rare" and "EPIC!" labels light the rare background; common powerups turn it
        // off.
        if (PowerupSimpleListItem.GetRarityString(selectedPowerUp.InventoryKey()) == PowerupSimpleListItem.uncommonPowerupText || PowerupSimpleListItem.GetRarityString(selectedPowerUp.InventoryKey()) == PowerupSimpleListItem.rarePowerupText)
        {
            powerupRareBackground.SetActive(true);
        }
        else
        {
            powerupRareBackground.SetActive(false);
        }
    }
   	

}
