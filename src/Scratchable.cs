/*
 * One cell of a scratch card: a foil layer over a call number or a powerup icon. Until the cell is
 * revealed, Update reads the ScratchableImage's revealed share each frame. Past 70% it plays a
 * random daub sound, starts the reveal animation and reports the number or powerup to the bingo
 * card. The card's answer picks the good or bad daub marker. Reset relocks the foil, so scratching
 * counts only after the card calls SetLocked(false).
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Scratchable : MonoBehaviour
{
    public BPText Number;
    /// <summary>
    /// Holds -1 until SetNumber assigns a call number.
    /// </summary>
    private int number = -1;

    public Animator RevealAnimation;
    public ScratchableImage FoilImage;

    public GameObject goodDaub;
    public GameObject badDaub;

    public BingoCard bingoCard;

    public GameObject SingleDaubPowerup;
    public GameObject DoubleDaubPowerup;

    public List<AudioSource> DaubSounds;

    BingoCard.PowerupType powerupType;

    /// <summary>
    /// Returns the cell to its unscratched state, with black number text and a locked foil; the
    /// stored number is kept.
    /// </summary>
    public void Reset()
    {
        FoilImage.Reset();
        hasBeenRevealed = false;
        goodDaub.SetActive(false);
        badDaub.SetActive(false);
        RevealAnimation.enabled = false;
        powerupType = BingoCard.PowerupType.None;
        Number.GetTextComponent().color = Color.black;
        Number.GetTextComponent().enabled = true;
        SetLocked(true);
    }

    public void SetLocked(bool value)
    {
        FoilImage.bIsLocked = value;
    }
    private bool hasBeenRevealed = false;
    public bool IsRevealed()
    {
        return hasBeenRevealed;
    }
    public bool IsBeingScratched()
    {
        return FoilImage.IsBeingScratched();
    }
    /// <summary>
    /// Clears any powerup, so a cell that should carry one needs SetPowerup called after this.
    /// </summary>
    public void SetNumber(int callNumber)
    {
        number = callNumber;
        Number.SetText(number.ToString(), false,false);
        Number.GetTextComponent().enabled = true;
        SetPowerup(BingoCard.PowerupType.None);
    }

    /// <summary>
    /// Whenever a powerup is set, the text shows DummyNumber (default 0), while SetNumber's value
    /// stays in number.
    /// </summary>
    public void SetPowerup(BingoCard.PowerupType type, int DummyNumber = 0)
    {
        powerupType = type;
        switch (type)
        {
            case BingoCard.PowerupType.DoubleDaub:
                {
                    SingleDaubPowerup.SetActive(false);
                    DoubleDaubPowerup.SetActive(true);
                }
                break;

            case BingoCard.PowerupType.SingleDaub:
                {
                    DoubleDaubPowerup.SetActive(false);
                    SingleDaubPowerup.SetActive(true);
                }
                break;

            case BingoCard.PowerupType.None:
            default:
                {
                    DoubleDaubPowerup.SetActive(false);
                    SingleDaubPowerup.SetActive(false);
                }
                break;
        }
        if (type != BingoCard.PowerupType.None)
        {
            Number.GetTextComponent().text = DummyNumber.ToString();
            Number.GetTextComponent().enabled = true;
        }
    }

    // Use this for initialization
    void Start()
    {
  
    }

    // Update is called once per frame
    void Update()
    {
        if (!hasBeenRevealed)
        {
            float perc = FoilImage.PercentRevealed();
            // Example: with 10,000 foil pixels, 7,001 scratched gives 0.7001 and triggers the
            // reveal. hasBeenRevealed stops this running again until Reset.
            if (perc > 0.7f)
            {
                if (!Singleton<BingoPop>.Instance.audioManager.CategoryMuted("sound_effects"))
                {
                    // Random.Range with int arguments excludes the upper bound, so every entry in
                    // DaubSounds can be picked.
                    int RandomSound = Random.Range(0, DaubSounds.Count);
                    DaubSounds[RandomSound].gameObject.SetActive(true);
                    DaubSounds[RandomSound].Play();
                }
                RevealAnimation.enabled = true;

                hasBeenRevealed = true;
                // Stamps one more brush near the cell's centre; this does nothing while the foil
                // is locked.
                FoilImage.Reveal();

                if (powerupType != BingoCard.PowerupType.None)
                {
                    if (bingoCard.OnPowerupCalled(powerupType))
                    {
                        goodDaub.SetActive(true);
                    }
                    else
                    {
                        badDaub.SetActive(true);
                    }
                    // Powerup cells hide their text whatever the card answers; number cells keep
                    // it and turn it white on a good daub.
                    Number.GetTextComponent().enabled = false;
                }
                else
                {
                    if (bingoCard.OnNumberCalled(number))
                    {
                        goodDaub.SetActive(true);
                        Number.GetTextComponent().color = Color.white;
                    }
                    else
                    {
                        badDaub.SetActive(true);
                    }
                }
            }
        }
    }

}
