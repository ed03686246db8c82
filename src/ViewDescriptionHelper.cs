/*
 * Maps view names to descriptions that carry a view class, using one registry that is built lazily
 * and filled from a fixed table. Looking up an unknown name logs a warning, creates a description
 * with only its name set, and stores it so later lookups return that same object. Duplicate names
 * in the table are skipped, so the first class registered for a name is the one kept.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a view name with its class. The parameterless constructor leaves name as "Unknown" and
/// viewClass at the enum's default value until they are set.
/// </summary>
public class ViewDescription
{
	public ViewDescriptionClass viewClass;
	public string name = "Unknown";

	public ViewDescription() { }
	public ViewDescription(string Name, ViewDescriptionClass vClass)
	{
		name = Name;
		viewClass = vClass;
	}
}

public class ViewDescriptionHelper
{
	/// <summary>
	/// Created on the first read of Get, and that construction runs RegisterViewTypes once.
	/// </summary>
	private static ViewDescriptionHelper _self;
	private static ViewDescriptionHelper Get
	{
		get
		{
			if (_self == null) {
				_self = new ViewDescriptionHelper();
			}
			return _self;
		}
	}

	/// <summary>
	/// Typed names for GetView(ViewName). ToString yields the member name, so each member must
	/// match a registered string exactly; ExtraCallsView, for example, looks up "ExtraCallsView".
	/// </summary>
	public enum ViewName
	{
		ExtraCallsView,
		GameRulesView
	}

	/// <summary>
	/// Keyed by the exact, case-sensitive view name. It grows when GetView meets a name that is not
	/// registered.
	/// </summary>
	private Dictionary<string, ViewDescription> allViewDescriptions = new Dictionary<string, ViewDescription>();

	private ViewDescriptionHelper()
	{
		RegisterViewTypes();
	}

	public static ViewDescription GetView( string viewDescriptionName )
	{
		ViewDescriptionHelper helper = Get;
		// A hit returns the stored description, so all callers asking for one name share the same
		// object.
		if( helper.allViewDescriptions.ContainsKey( viewDescriptionName ) ) {
			return helper.allViewDescriptions[ viewDescriptionName ];
		}

		Debug.LogWarning("[ViewDescriptionHelper] Unclassified window view has been created: " + viewDescriptionName);
		// The new description keeps the default viewClass. Because the key was just checked and
		// found absent, AddView stores it without reporting a duplicate.
		ViewDescription newView = helper.CreateGenericView(viewDescriptionName);
		helper.AddView(newView);
		return newView;
	}

	public static ViewDescription GetView(ViewName viewName)
	{
		return GetView(viewName.ToString());
	}

	/// <summary>
	/// Order matters. AddView returns early for names that are already present, so repeated names
	/// keep the class from their first call. For example, ErrorView is first registered as
	/// eViewWarning and later again as eViewGeneral, and it stays eViewWarning.
	/// </summary>
	private void RegisterViewTypes() {
		AddView ("StoreView", ViewDescriptionClass.eViewStore);
		AddView ("CurrencyStoreView", ViewDescriptionClass.eViewStore);
		AddView ("BoosterEventView", ViewDescriptionClass.eViewStore);
		AddView ("CrashView", ViewDescriptionClass.eViewWarning);
		AddView ("ErrorView", ViewDescriptionClass.eViewWarning);
		AddView ("GlobalCollectionView", ViewDescriptionClass.eViewGeneral);
		AddView ("AdventCalendarView", ViewDescriptionClass.eViewGeneral);
		AddView ("VideoAdConfirmation", ViewDescriptionClass.eViewGeneral);
		AddView ("TutorialView", ViewDescriptionClass.eViewGeneral);
		AddView ("JakesShakesPopup", ViewDescriptionClass.eViewGeneral);
		AddView ("VersionUpdateView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseRestoreView", ViewDescriptionClass.eViewGeneral);
		// PurchaseRestoreView is already present from the line above, so this call returns early.
		AddView ("PurchaseRestoreView", ViewDescriptionClass.eViewGeneral);
		AddView ("DebugThemeView", ViewDescriptionClass.eViewGeneral);
		AddView ("ExtraCallsView", ViewDescriptionClass.eViewGeneral);
		AddView ("GameRulesView", ViewDescriptionClass.eViewGeneral);
		AddView ("GameSummaryView", ViewDescriptionClass.eViewGeneral);
		AddView ("SlotMachineControllerView", ViewDescriptionClass.eViewGeneral);
		// Looked up by UnlockWarningHelper for the level restriction dialog.
		AddView ("LevelRestrictionDialog", ViewDescriptionClass.eViewGeneral);
		AddView ("AlertWindowView", ViewDescriptionClass.eViewGeneral);
		AddView ("CardSelectView", ViewDescriptionClass.eViewGeneral);
		AddView ("NotEnoughCherriesView", ViewDescriptionClass.eViewGeneral);
		AddView ("DownloadIncompleteView", ViewDescriptionClass.eViewGeneral);
		AddView ("CollectionWindowView", ViewDescriptionClass.eViewGeneral);
		AddView ("CollectionHelpView", ViewDescriptionClass.eViewGeneral);
		AddView ("CollectionLeaderboardPrizeView", ViewDescriptionClass.eViewGeneral);
		AddView ("ShowRewardView", ViewDescriptionClass.eViewGeneral);
		AddView ("TreasureTempleCollectionHelp", ViewDescriptionClass.eViewGeneral);
		AddView ("ConfirmAgeWindow", ViewDescriptionClass.eViewGeneral);
		AddView ("LimitedTimeOfferView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseErrorView", ViewDescriptionClass.eViewGeneral);
		AddView ("StageIntroView", ViewDescriptionClass.eViewGeneral);
		AddView ("QuitView", ViewDescriptionClass.eViewGeneral);
		AddView ("FacebookLikeView", ViewDescriptionClass.eViewGeneral);
		AddView ("LevelUpView", ViewDescriptionClass.eViewGeneral);
		AddView ("ImageWindowView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseScaleWindowView", ViewDescriptionClass.eViewGeneral);
		AddView ("FeedbackWindowView", ViewDescriptionClass.eViewGeneral);
		AddView ("PromptView", ViewDescriptionClass.eViewGeneral);
		AddView ("OptionsView", ViewDescriptionClass.eViewGeneral);
		AddView ("PromoCodesView", ViewDescriptionClass.eViewGeneral);
		AddView ("PostcardHelpView", ViewDescriptionClass.eViewGeneral);
		AddView ("PostcardRedeemView", ViewDescriptionClass.eViewGeneral);
		AddView ("GoneFishingRedeemView", ViewDescriptionClass.eViewGeneral);
		AddView ("GoneFishingBaitView", ViewDescriptionClass.eViewGeneral);
		AddView ("GoneFishingCardSelectView", ViewDescriptionClass.eViewGeneral);
		AddView ("GoneFishingCollectionView", ViewDescriptionClass.eViewGeneral);
		AddView ("ShareWindowView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseResultView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseFailedView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseCancelledView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseResultsView", ViewDescriptionClass.eViewGeneral);
		// Each of these purchase names was registered a few lines above, so AddView returns early
		// for all of them.
		AddView ("PurchaseFailedView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseCancelledView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseResultsView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseFailedView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseCancelledView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseResultsView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseFailedView", ViewDescriptionClass.eViewGeneral);
		AddView ("PurchaseCancelledView", ViewDescriptionClass.eViewGeneral);
		AddView ("ProcessingTransctionView", ViewDescriptionClass.eViewGeneral);
		AddView ("NotEnoughCoinsView", ViewDescriptionClass.eViewGeneral);
		AddView ("ShowInternetRequiredView", ViewDescriptionClass.eViewGeneral);
		AddView ("ShowInternetRequirementView", ViewDescriptionClass.eViewGeneral);
		AddView ("GiftingWindowView", ViewDescriptionClass.eViewGeneral);
		// ErrorView already holds eViewWarning from the top of the table, so this call leaves it
		// unchanged.
		AddView ("ErrorView", ViewDescriptionClass.eViewGeneral);
		AddView ("GiftCompletionView" , ViewDescriptionClass.eViewGeneral);
		AddView ("LTOView", ViewDescriptionClass.eViewGeneral);
		AddView ("CherryConverterView", ViewDescriptionClass.eViewGeneral);
		AddView ("PowerupsSlotView", ViewDescriptionClass.eViewGeneral);
		AddView ("RewardWalletView", ViewDescriptionClass.eViewGeneral);
		AddView ("ForcedLogoutView", ViewDescriptionClass.eViewGeneral);
		AddView ("HighStakesPostcardView", ViewDescriptionClass.eViewGeneral);
		AddView ("HighStakesCardSelectView", ViewDescriptionClass.eViewGeneral);
		AddView ("TreasureChestView", ViewDescriptionClass.eViewGeneral);
		// Looked up by PowerCardsHelpView when it creates its window.
		AddView ("PowerCardsHelpView", ViewDescriptionClass.eViewGeneral);
		AddView ("JackpotWinningView", ViewDescriptionClass.eViewGeneral);
		AddView ("PostcardStarRestrictionDialog", ViewDescriptionClass.eViewGeneral);
		AddView ("HighRollerLevel", ViewDescriptionClass.eViewGeneral);
		AddView ("LobbyUnlockView", ViewDescriptionClass.eViewGeneral);
		AddView ("EndGameView", ViewDescriptionClass.eViewGeneral);
		AddView ("unlockBetting", ViewDescriptionClass.eViewGeneral);
		AddView ("helpPowerCard", ViewDescriptionClass.eViewGeneral);
		AddView ("AutoCompleteGame", ViewDescriptionClass.eViewGeneral);

	}

	/// <summary>
	/// Skips duplicates without logging, which lets the registration table repeat names.
	/// </summary>
	private void AddView(string name, ViewDescriptionClass viewClass) {
		if( allViewDescriptions.ContainsKey( name ) ) {
			return;
		}
		allViewDescriptions.Add( name, new ViewDescription(name, viewClass));
	}

	/// <summary>
	/// Used for descriptions created on demand. On a duplicate it logs an error instead of calling
	/// Dictionary.Add, which would throw ArgumentException for an existing key.
	/// </summary>
	private void AddView(ViewDescription view) {
		if( !allViewDescriptions.ContainsKey( view.name ) ) {
			allViewDescriptions.Add( view.name, view);
		} else {
			VelrilixDebug.LogError("[ViewDescriptionHelper] Can't add duplicate view: " + view.name, null);
		}
	}

	/// <summary>
	/// Uses the parameterless constructor, so viewClass stays at the enum default and only name
	/// replaces "Unknown".
	/// </summary>
	private ViewDescription CreateGenericView(string name) {
		return new ViewDescription {
			name = name
		};
	}
}
