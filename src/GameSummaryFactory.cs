/*
 * Turns reward elements into game-summary rows and tallies them into the game's summary log. The
 * constructor keeps the two prefabs and the containers. BuildSummaryWinningsView picks the prefab,
 * icon, names, order and particle image from the reward context and item, and it reads the current
 * stage for stage-specific items. LogReward adds each reward's quantity to summary log counters
 * chosen by context and item. InitializeView and InitializeMedalView finish setting up views built
 * elsewhere.
 */
using System;

using UnityEngine;

public class GameSummaryFactory
{
	/// <summary>
	/// The medal prefab replaces the winnings prefab only for BingoMedal rewards; both containers
	/// are handed to card views by InitializeView.
	/// </summary>
	private GameObject _winningsPrefab;
	private GameObject _medalPrefab;
	private GameObject _parentContainer;
	private Transform _winningsContainer;

	public GameSummaryFactory(GameObject winningsPrefab, GameObject medalPrefab, GameObject parentContainer, Transform winningsContainer) {
		_winningsPrefab = winningsPrefab;
		_medalPrefab = medalPrefab;
		_parentContainer = parentContainer;
		_winningsContainer = winningsContainer;
	}

	public GameSummaryWinningsView BuildSummaryWinningsView(ContextualGameRewardDataElement reward, String context = "") {
		StageData stageData = LobbyController.CurrentStage();
		
		// A context not matched below leaves these defaults: order 0, not animated, and empty icon
		// and names.
		int order = 0;
		string icon = string.Empty;
		string name = string.Empty;
		string pluralName = string.Empty;
		bool isAnimated = false;
		string extra = string.Empty;
		string particleImage = string.Empty;
		string groupName = string.Empty;

		GameObject winningsPrefab = _winningsPrefab;

		// Order values are 0 to 3 for the bingo tiers, 9 for special hidden objects, 10 for other
		// hidden objects, 20 for collectibles, 30 for puzzle pieces, 40 for daubs, 50 for medals,
		// 60 for tiles and 70 for slots.
		switch (reward.context) {
			case RewardConstants.Context.FoundationCards:
				isAnimated = true;
				order = 0;
				icon = "Assets/Resources/Sprites/Game/cardReward.png";
				name = "Card";
				pluralName = "Cards";
				break;
			case RewardConstants.Context.Bingo:
				isAnimated = true;
				order = 0;
				icon = "Assets/Resources/Sprites/Icons/iconBingo.png";
				name = LM.Text("BP#Bingo");
				pluralName = LM.Text("BP#Bingos");
				break;
			case RewardConstants.Context.DoubleBingo:
				isAnimated = true;
				order = 1;
				icon = "Assets/Resources/Sprites/Icons/iconDoubleBingo.png";
				name = "Double Bingo";
				pluralName = "Double Bingos";
				break;
			case RewardConstants.Context.TripleBingo:
				isAnimated = true;
				order = 2;
				icon = "Assets/Resources/Sprites/Icons/iconTripleBingo.png";
				name = "Triple Bingo";
				pluralName = "Triple Bingos";
				break;
			case RewardConstants.Context.MegaBingo:
				isAnimated = true;
				order = 3;
				icon = "Assets/Resources/Sprites/Icons/iconMegaBingo.png";
				name = "Mega Bingo";
				pluralName = "Mega Bingos";
				break;
			case RewardConstants.Context.HiddenObject:
				isAnimated = true;
				
				Item item = BingoPop.Instance.itemCatalogue.GetItem(reward.item);
				// Special objects use the item's localized names when present, else its raw names,
				// with icon and particle paths built from its image key.
				if (stageData.IsSpecialObject(reward.item)) {
					order = 9;
					if (item.ContainsKeyAndValueNotNull("name_localized")) {
						name = LM.Text(item["name_localized"].ToString());
					} else {
						name = item["name"].ToString();
					}

					if (item.ContainsKeyAndValueNotNull("name_plural_localized")) {
						pluralName = LM.Text(item["name_plural_localized"].ToString());
					} else {
						pluralName = item["name_plural"].ToString();
					}			
					icon = "Assets/Bundles/Auto/Sprites/Icons/" + item["image"].ToString() + "SummaryIcon.png";
					particleImage = "Sprites/Collectibles/" + item["image"];
				}
				else {
					order = 10;
					// Non-generic items use their localized-name fields as is, without LM.Text;
					// generic ones use the stage's summary name, icon and particle, localized only
					// when the stage's flags say so.
					if (item.ContainsKeyAndValueNotNull("not_generic")) {
						name = item["name_localized"].ToString();
						pluralName = item["name_plural_localized"].ToString();
						icon = "Assets/Bundles/Auto/Sprites/Collectibles/" + item["image"].ToString() + ".png";
						particleImage = "Assets/Bundles/Auto/Sprites/Collectibles/" + item["image"].ToString() + ".png";
					} else {
						if (stageData.genericGameSummaryNameLocalized) {
							name = LM.Text(stageData.genericGameSummaryName);
						} else {
							name = stageData.genericGameSummaryName;
						}
						
						if (stageData.genericGameSummaryNamePluralLocalized) {
							pluralName = LM.Text(stageData.genericGameSummaryNamePlural);
						} else {
							pluralName = stageData.genericGameSummaryNamePlural;
						}
						
						icon = "Assets/Bundles/Auto/Sprites/Icons/" + stageData.genericGameSummaryIcon + ".png";
						particleImage = stageData.genericGameSummaryParticle;
					}
				}
				break;
			case RewardConstants.Context.Collectible:
				isAnimated = true;
				item = BingoPop.Instance.itemCatalogue.GetItem(reward.item);
				// CollectibleInfo items take their name from the item ref and their paths from the
				// group; other collectibles read these fields from the item itself.
				if(item.Type == "CollectibleInfo"){
					name = item.Ref;
					string collectibleGroup = item["group"].ToString();
					icon =  "Assets/Bundles/Auto/Sprites/Icons/" + collectibleGroup + "SummaryIcon.png";
					particleImage = "Assets/Bundles/Auto/Sprites/Collectibles/collectible_" + collectibleGroup + "1.png";
				}else{
					particleImage = item["image"].ToString();
					icon = item["summary_icon"].ToString();
					name = item["summary_name"].ToString();
					groupName = item["group"].ToString();
				}
				// The plural just appends "s", so "Shell" becomes "Shells".
				pluralName = name + "s";
				order = 20;
				break;
			case RewardConstants.Context.Daub:
				isAnimated = true;
				order = 40;
				icon = "Assets/Resources/Sprites/Icons/iconDaubs.png";
				name = LM.Text("BP#Daub");
				pluralName = LM.Text("BP#Daubs");
				break;
			case RewardConstants.Context.BingoMedal:
				// Medals swap in the medal prefab and set no icon or names here.
				winningsPrefab = _medalPrefab;
				order = 50;
				break;
			case RewardConstants.Context.RewardTile:
				isAnimated = true;
				order = 60;
				icon = "Assets/Resources/Sprites/Icons/iconSpecialTiles.png";
				name = LM.Text("BP#Bonus Tile");
				pluralName = LM.Text("BP#Bonus Tiles");
				break;
			case RewardConstants.Context.SlotMachine:
				isAnimated = true;
				order = 70;
				icon = "Assets/Resources/Sprites/Icons/iconSlotRewards.png";
				name = LM.Text("BP#Slot Reward");
				pluralName = LM.Text("BP#Slot Rewards");
				break;
		}

		string postCardPiece = ItemConstants.Postcard.Unmerged(stageData.stageRef);
		// A postcard piece with context "puzzle" overrides whatever the switch chose.
		if (reward.item == postCardPiece && context == "puzzle") {
			isAnimated = true;
			order = 30;
			icon = "Assets/Resources/Sprites/Icons/iconPostcardGold.png";
			name = "Puzzle Piece";
			pluralName = "Puzzle Pieces";
		}

		GameSummaryWinningsView view = GameObject.Instantiate(winningsPrefab).GetComponent<GameSummaryWinningsView>();
		view.order = order;
		// The extra-calls flag is only ever set on the view here, never cleared.
		if(reward.isThreeMoreCalls){
			view.extraCallsContext = true;
		}
		view.Setup(icon, name, pluralName, isAnimated, extra, groupName);
		view.collectibleParticleImage = particleImage;
		view.rewardCount = reward.quantity;
		return view;
	}

	/// <summary>
	/// Only the listed context and item pairs change the log; anything else is ignored.
	/// </summary>
	public void LogReward(ContextualGameRewardDataElement reward) {
		StageData stageData = LobbyController.CurrentStage();
		switch (reward.context) {
			case RewardConstants.Context.Bingo:
			case RewardConstants.Context.DoubleBingo:
			case RewardConstants.Context.TripleBingo:
			case RewardConstants.Context.MegaBingo:
				switch (reward.item) {
					case "tokens":
						// Bingo-tier tokens and cash count toward both the bingo and the overall
						// totals, while slot tokens have their own counter only.
						BingoPop.Instance.gameController.data.log.summaryLog.EarnedTokensBingo += reward.quantity;
						BingoPop.Instance.gameController.data.log.summaryLog.EarnedTokensTotal += reward.quantity;
						break;
					case "slot_tokens":
						BingoPop.Instance.gameController.data.log.summaryLog.EarnedSlotTokens += reward.quantity;
						break;
					case "cash":
						BingoPop.Instance.gameController.data.log.summaryLog.EarnedCashBingo += reward.quantity;
						BingoPop.Instance.gameController.data.log.summaryLog.EarnedCashTotal += reward.quantity;
						break;
				}
				// Counted once for each flagged reward element, whatever its item.
				if(reward.isThreeMoreCalls){
					BingoPop.Instance.gameController.data.log.summaryLog.ExtraCallBingos++;

				}
				break;
			case RewardConstants.Context.HiddenObject:

				// Map pieces on stage26 also count in the pirates log, which is created on first
				// use.
				if(stageData.stageRef == "stage26"){
					if(reward.item == "stage26_map_unmerged"){
						if(BingoPop.Instance.gameController.data.log.piratesGameSummaryLog == null){
							BingoPop.Instance.gameController.data.log.piratesGameSummaryLog = new GameLog.PiratesGameSummaryLog();
						}

						BingoPop.Instance.gameController.data.log.piratesGameSummaryLog.mapPieces++;
					}
				}

				BingoPop.Instance.gameController.data.log.summaryLog.EarnedHiddenItems += reward.quantity;
				break;
			case RewardConstants.Context.HiddenObjectPerk:
				if (reward.item == "cash") {
					BingoPop.Instance.gameController.data.log.summaryLog.EarnedCashFromHiddenObjects += reward.quantity;
				}
				break;
			case RewardConstants.Context.RewardTile:
				string postCardPiece = ItemConstants.Postcard.Unmerged(stageData.stageRef);
				// Postcard pieces from tiles count as daubed pieces, not as tokens or cash.
				if (reward.item == postCardPiece) {
					BingoPop.Instance.gameController.data.log.summaryLog.PostcardPiecesDaubed += reward.quantity;
				} else {
					switch (reward.item) {
						case "xp":
							BingoPop.Instance.gameController.data.log.summaryLog.EarnedXp += reward.quantity;
							break;
						case "cash":
							BingoPop.Instance.gameController.data.log.summaryLog.EarnedCash += reward.quantity;
							BingoPop.Instance.gameController.data.log.summaryLog.EarnedCashTotal += reward.quantity;
							break;
						case "tokens":
							BingoPop.Instance.gameController.data.log.summaryLog.EarnedTokensTiles += reward.quantity;
							BingoPop.Instance.gameController.data.log.summaryLog.EarnedTokensTotal += reward.quantity;
							break;
					}
				}
				break;
			case RewardConstants.Context.SlotMachine:
				// Slot machine tokens add only to the overall total.
				if (reward.item == "tokens") {
					BingoPop.Instance.gameController.data.log.summaryLog.EarnedTokensTotal += reward.quantity;
				}
				break;
			case RewardConstants.Context.BingoMedal:
				if (reward.item == "tokens") {
					BingoPop.Instance.gameController.data.log.summaryLog.EarnedTokensMedals += reward.quantity;
					BingoPop.Instance.gameController.data.log.summaryLog.EarnedTokensTotal += reward.quantity;
				}
				if (reward.item == "cash") {
					BingoPop.Instance.gameController.data.log.summaryLog.EarnedCashMedals += reward.quantity;
					BingoPop.Instance.gameController.data.log.summaryLog.EarnedCashTotal += reward.quantity;
				}
				break;
		}
	}

	public void InitializeMedalView(GameSummaryWinningsView view, GameSummaryWinningsView parent, string icon) {
		view.InitializeAsMedal(parent, icon);

		// Only the first Animator found, including inactive children, is told to play "Start".
		Animator[] animators = view.GetComponentsInChildren<Animator>(true);
		if (animators.Length > 0) {
			Animator animator = animators[0];
			animator.Play("Start");
		}
	}



	public void InitializeView(GameSummaryCardView view) {
		view.Initialize(_parentContainer, _winningsContainer);
	}

	/// <summary>
	/// Returns the same fixed text whatever medal or bingo count is passed.
	/// </summary>
	public string GetMessage(int currentBestMedal, int numBingos) {
		return "You're a perfect human being in every way";
	}
}
