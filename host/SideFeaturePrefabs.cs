// The prefabs of the lobby's side-feature windows whose names are not their root script's, the reward wallet's
// transition view, and the window frames' close buttons, as their prefab files would hold them.
using UnityEngine;
using static PrefabContent;

public static class SideFeaturePrefabs
{
	static readonly string[] windowFrames = {
		WindowView.StyleDefaultPrefab, WindowView.StyleBoosterPrefab, WindowView.StyleLargePrefab, WindowView.StyleLargeNarrowPrefab,
		WindowView.StyleModalPrefab, WindowView.StyleFullscreenPrefab, WindowView.StyleTallNarrowPrefab, WindowView.StyleLargeLTOPrefab,
	};

	public static void Setup()
	{
		// The reward wallet, moved in and out by its transition view.
		RewardWalletView wallet = ((GameObject)Resources.Load("Prefabs/GameView/RewardWallet/WalletView")).AddComponent<RewardWalletView>();
		wallet.TransitionViews = new TransitionView[] { wallet.gameObject.AddComponent<TransitionView>() };
		ScratchCardPrefab();
		CollectionWindowPrefab();
		// The store that a purchase short of cherries opens, with its keep-playing line.
		GameObject impulseStore = (GameObject)Resources.Load(CurrencyStoreView.impulseStorePrefab);
		impulseStore.AddComponent<CurrencyStoreView>();
		Resources.Load<BPText>(CurrencyStoreView.impulseStorePrefab + "/KeepPlayingText").transform.SetParent(impulseStore.transform, false);
		foreach (string frame in windowFrames)
		{
			WindowView view = ((GameObject)Resources.Load(frame)).AddComponent<WindowView>();
			view.showCloseButton = true;
			BDCloseButton close = view.closeButton.AddComponent<BDCloseButton>();
			close.content = view.content;
			close.dialogView = view;
		}
	}

	// The scratch card: its cell and scratch-field templates inside it, pointing at its card, the field with a daub
	// sound and its foil scratched by a square brush that clears all it covers; the prize screen, hidden until the
	// card is complete, pointing at it, with its six opening sounds and six prize panels.
	static void ScratchCardPrefab()
	{
		ScratchCard card = ((GameObject)Resources.Load(ScratchCard.ScratcherViewPrefab)).AddComponent<ScratchCard>();
		Template(card.bingoCard.BingoCellPrefab, card.gameObject);
		Template(card.ScratchablePrefab, card.gameObject);
		Scratchable cell = card.ScratchablePrefab.GetComponent<Scratchable>();
		cell.bingoCard = card.bingoCard;
		cell.DaubSounds.Add(Resources.Load<AudioSource>(ScratchCard.ScratcherViewPrefab + "/DaubSound"));
		cell.DaubSounds[0].transform.SetParent(cell.transform, false);
		ScratchableImage foil = cell.FoilImage;
		foil.ScratchBrushTexture = new Texture2D(foil.BrushSize, foil.BrushSize);
		foil.ScratchBrushTexture.SetPixels(new Color[foil.BrushSize * foil.BrushSize]);
		ScratcherPrizeScreen prize = card.prizeScreen;
		prize.gameObject.SetActive(false);
		Replace(ref prize.scratchCard, card);
		ClickCall.Add(card.BuyMoreButton.gameObject, card, "ShowPurchaseConfirmationPopup");
		GameObject collect = (GameObject)Resources.Load(ScratchCard.ScratcherViewPrefab + "/CollectButton");
		collect.transform.SetParent(prize.transform, false);
		ClickCall.Add(collect, prize, "CollectPrize");
		FreeScratchersView free = ((GameObject)Resources.Load(ScratchCard.ScratcherViewPrefab + "/FreeScratchers")).AddComponent<FreeScratchersView>();
		free.transform.SetParent(card.transform, false);
		Replace(ref free.scratchCard, card);
		ClickCall.Add(free.collectFreeScratchersButton.gameObject, free, "ClaimFreeScratchers");
		prize.swapView.objectList = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			prize.openingSounds.Add(new AudioClip());
			prize.swapView.objectList[i] = (GameObject)Resources.Load(ScratchCard.ScratcherViewPrefab + "/Prize" + i);
			prize.swapView.objectList[i].transform.SetParent(prize.swapView.transform, false);
		}
	}

	// The collection window: one state, whose content (a prefab of its own) deposits the collectibles and
	// redeems the reached tiers through its buttons.
	static void CollectionWindowPrefab()
	{
		CollectionWindowView window = ((GameObject)Resources.Load(CollectionWindowView.WindowPrefab)).GetComponent<CollectionWindowView>();
		WindowStateController states = window.stateController;
		Object.DestroyImmediate(states.defaultState.gameObject);
		WindowState state = Resources.Load<WindowState>(CollectionWindowView.WindowPrefab + "/CollectionState");
		state.transform.SetParent(states.transform, false);
		states.windowStates = new WindowState[] { state };
		Replace(ref state.externalThemeNotifier, window.themeNotifier);
		CollectionWindowState content = ((GameObject)Resources.Load("Prefabs/CollectionView/CollectionWindowState")).GetComponent<CollectionWindowState>();
		state.stateContentPrefab = content.gameObject;
		content.stateContentPrefab = null;
		BDAddCollectiblesToMountain add = content.addCollectiblesToMountainButton;
		Replace(ref add.state, content);
		BDRedeemCollectibleRewards redeem = content.redeemCollectibleRewardsButton;
		Replace(ref redeem.collectionState, content);
	}

	// An inactive object inside the prefab that the prefab's script copies.
	static void Template(GameObject template, GameObject prefab)
	{
		template.SetActive(false);
		template.transform.SetParent(prefab.transform, false);
	}
}
