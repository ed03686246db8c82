/*
 * Describes a stage's slot machine: its prizes, reel elements and ticker text. Each prize carries
 * the reward bundle it grants and an icon under the shared slot icon path. Its names are readable
 * only through GetNameWitLocalization, which picks a singular or plural localized form from the
 * first bundle element's quantity. Factory methods build the fallback prize and the two tutorial
 * spin prizes.
 */
using System;
using System.Collections.Generic;

public class SlotMachineData
{
	public const string SlotIconPath = "Sprites/Icons/SlotMachine/";
	public string slotKey;
	public string stageKey;
	public List<Prize> prizes;
	public Dictionary<string, string> reelElements;
	public string tickerText;
	public bool tickerTextLocalized;
    public bool forcePostcard;
	
	/// <summary>
	/// Matches on the unlocalized name. A prize whose bundle is empty returns an empty name, so it
	/// only matches an empty prizeName.
	/// </summary>
	public Prize PrizeWithName(string prizeName) {
		foreach(Prize prize in prizes) {
			if(prize.GetNameWitLocalization(false) == prizeName) {
				return prize;
			}
		}
		return null;
	}
	
	public class Prize 
	{ 
		/// <summary>
		/// The getters are private, so outside code reads names only through
		/// GetNameWitLocalization.
		/// </summary>
		public string name{private get; set;}
		public string nameLocalized{private get; set;}
		public string nameLocalizedPluralized{private get; set;}

		public float probability;
		public ContextualGameRewardData gameRewardData;
		public string image;
		public int reels;

		public string ImagePath()
		{
			return SlotIconPath + image;
		}

		/// <summary>
		/// A quantity of exactly 1 uses nameLocalized, and above 1 uses nameLocalizedPluralized,
		/// formatting the quantity into the text. A quantity of 0 or below, a missing key, or
		/// localized set to false returns the raw name.
		/// </summary>
		public string GetNameWitLocalization(bool localized = true){
			string returnString = name;
			if(this.gameRewardData.bundle.Count < 1){
				return string.Empty;
			}
			int numItems = this.gameRewardData.bundle[0].quantity;
			if( localized && !StringExtensions.IsNullOrEmptyOrTextNull(nameLocalized) && numItems == 1 ) {
				returnString = string.Format( LM.Text(nameLocalized, name), numItems );
			} else if( localized && !StringExtensions.IsNullOrEmptyOrTextNull(nameLocalizedPluralized) && numItems > 1 ) {
				returnString = string.Format( LM.Text(nameLocalizedPluralized, name), numItems );
			}
			return returnString;
		}
		
		/// <summary>
		/// Grants 300 cash with reels set to 1.
		/// </summary>
		public static Prize DefaultPrize()
		{
			Prize prize = new Prize();
			prize.name = "300 Coins";
			prize.nameLocalized = "BP.items#Coin";
			prize.nameLocalizedPluralized = "BP.items#{n} Coins";
			prize.probability = 35f;
			prize.image = "iconSlots100Coins";
			prize.reels = 1;

			ContextualGameRewardData data = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.SlotMachine);
			data.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.SlotMachine, "inventory", "cash", 300));
			prize.gameRewardData = data;
			return prize;
		}

        /// <summary>
        /// First tutorial prize: 1000 cash with reels set to 3.
        /// </summary>
        public static Prize TutorialSpin1Prize()
        {
            Prize prize = new Prize();
            prize.name = "1000 Coins";
            prize.nameLocalized = "BP.items#Coin";
			prize.nameLocalizedPluralized = "BP.items#{n} Coins";
            prize.probability = 35f;
            prize.image = "iconSlots100Coins";
            prize.reels = 3;

            ContextualGameRewardData data = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.SlotMachine);
            data.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.SlotMachine, "inventory", "cash", 1000));
            prize.gameRewardData = data;
            return prize;
        }

        /// <summary>
        /// Second tutorial prize: one unmerged postcard piece for the given stage.
        /// </summary>
        public static Prize TutorialSpin2Prize(string stageKey)
        {
            Prize prize = new Prize();
            prize.name = "Postcard Piece";
            prize.nameLocalized = "BP.items#Postcard Piece";
			prize.nameLocalizedPluralized = "BP.items#{n} Postcard Pieces";
            prize.probability = 35f;
            prize.image = "iconSlots1PostcardPiece";
            prize.reels = 3;

            ContextualGameRewardData data = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.SlotMachine);
            data.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.SlotMachine, "inventory", ItemConstants.Postcard.Unmerged(stageKey), 1));
            prize.gameRewardData = data;
            return prize;
        }
	}
}
