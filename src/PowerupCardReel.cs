/*
 * Shows one power card slot. InitializeWithPowerup stores the drawn reward and hides the burst and
 * badges. SetupCard then fills in the reward view, name and background and decides which effects
 * apply. ShowBurst turns those effects on, and HideBurst turns them all off.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupCardReel : MonoBehaviour
{
	public Sprite blueBackground;
	public Sprite goldBackground;
	public Image backgroundImage;
	public PowerupCardReward powerupReward;
	public Text powerupName;

    public SolitaireCardRewardData powerupData;

    public GameObject StarBurst;
    public GameObject EpicBadge;
    public GameObject RareBadge;

    private bool useBurst = false;
    private bool showRare = false;
    private bool showEpic = false;

	public void InitializeWithPowerup(SolitaireCardRewardData selectedPowerUp)
	{
        this.powerupData = selectedPowerUp;
        useBurst = false;
        showEpic = false;
        showRare = false;
        StarBurst.SetActive(false);
        EpicBadge.SetActive(false);
        RareBadge.SetActive(false);
    }

	public void SetupCard()
	{
		// A slot with no reward keeps whatever it showed before.
		if (powerupData == null)
			return;
		
		powerupReward.Initialize(powerupData);

		string name = powerupData.GetName();
		name = name.Replace("Bonus ", string.Empty);	//do not display Bonus # rewards; design is okay with this.
		powerupName.text = name;

		// Wilds get the gold background with burst and epic badge, cherries get gold with only the
		// rare badge, and everything else gets blue with no effects.
		if (powerupData.rewardType == SolitaireCardRewardType.wild)
		{
			backgroundImage.sprite = goldBackground;
            useBurst = true;
            showEpic = true;
            showRare = false;
		}
		else if (powerupData.rewardType == SolitaireCardRewardType.cherry)
		{
			backgroundImage.sprite = goldBackground;
            useBurst = false;
            showEpic = false;
            showRare = true;
		}
		else
		{
			backgroundImage.sprite = blueBackground;
            useBurst = false;
            showRare = false;
            showEpic = false;
        }
	}

    public void ShowBurst()
    {
        StarBurst.SetActive(useBurst);
        EpicBadge.SetActive(showEpic);
        RareBadge.SetActive(showRare);
    }

    public void HideBurst()
    {
        StarBurst.SetActive(false);
        EpicBadge.SetActive(false);
        RareBadge.SetActive(false);
    }

}
