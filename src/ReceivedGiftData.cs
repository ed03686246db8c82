/*
 * One gift received by the player, with its sender, currency or power-up, amount and display text.
 * Helpers give the inventory key, display name, source label and icon path.
 */
using System.Collections.Generic;

public class ReceivedGiftData
{
    public int giftId;
    public string senderFacebookId;
    public string senderName;
    public string currency;
    public int amount;
    public string powerup;

    public string description;
    public string descriptionLocalized;
    public string descriptionLocalizedPluralized;
    public string imageName;

    public bool IsVelrilixGift
    {
        get { return senderFacebookId == "velrilix"; }
    }

    private static Dictionary<string, int> wl;

    public ReceivedGiftData() { }


    public string InventoryKey()
    {
        // For a power-up gift the power-up name is the key; otherwise the currency itself is, such
        // as cash.
        return currency == "powerup" ? powerup : currency;
    }

    public void PopulateFakeData()
    {
        // Random.Range with int bounds excludes 100, so n runs from 0 to 99 and each branch has an
        // even chance. Both branches set the sender id that the gift property above tests.
        int n = UnityEngine.Random.Range(0, 100);
        if (n < 50)
        {
            currency = "tokens";
            amount = 10;
            powerup = null;
            description = "BP.items#Cherry";
            descriptionLocalized = "BP.items#{n}Cherries";
            imageName = "iconTokens";
            senderName = "Bingo Cherrystone";
        }
        else
        {
            currency = "cash";
            amount = 5000;
            powerup = null;
            description = "BP.items#Coin";
            descriptionLocalized = "BP.items#{n} Coins";
            imageName = "iconSlots200Coins";
            senderName = "Bingo Coinsmith";
        }

        senderFacebookId = "velrilix";
    }

    public string GetNameWitLocalization(bool localized = true)
    {
        string name = description;
        int amount = this.amount;
        // Only an amount above 1 with a pluralized key is formatted: if the key's text is {0}
        // Coins and the amount is 5000, the result is 5000 Coins. An amount of 1 with a singular
        // key returns that key's text; every other case returns description.
        if (localized && !descriptionLocalized.IsNullOrEmptyOrTextNull() && amount == 1)
        {
            name = LM.Text(descriptionLocalized, description);
        }
        else if (localized && !descriptionLocalizedPluralized.IsNullOrEmptyOrTextNull() && amount > 1)
        {
            name = string.Format(LM.Text(descriptionLocalizedPluralized, description), amount);
        }

        return name;
    }

    public string GetEventName()
    {
        return "gift";
    }

    public string GetSourceSink()
    {
        string sourceSink = "friend_gift";

        if (senderName != null)
        {
            // A non-null senderName always wins. Otherwise a gift from the fixed sender gives
            // velrilix_gift, and any other gift gives friend_gift.
            sourceSink = senderName;
        }
        else if (IsVelrilixGift)
        {
            sourceSink = "velrilix_gift";
        }

        return sourceSink;
    }

    public string ImagePath()
	{
		string fullPath = "Sprites/Icons/";
		// An unknown currency leaves just Sprites/Icons/.
		switch ( currency )
		{
		case "tokens": 
			fullPath += "iconGiantCherry"; break;
		case "cash": 
			fullPath += "iconGiantCash"; break;
		case "powerup": 
			fullPath += "iconGiantPowerUp"; break;							
		}
		
		return fullPath; 
	}	

    public ReceivedGiftData Clone()
    {
        // A shallow copy: every instance field is an int or a string, so setting the copy's fields
        // leaves the original unchanged.
        return (ReceivedGiftData)this.MemberwiseClone();
    }
}
