// The game's own: the high-stakes window where the player picks the stage's power-ups for a round, each priced from the round's cost.
using System;
using System.Collections.Generic;
using UnityEngine;

public class HighStakesBuyPowerupsView : WindowController
{
	public static string HighStakesBuyPowerupsViewPrefab = "Prefabs/LobbyView/HighStakes/HighStakesBuyPowerupsView";

	public RectTransform powerupList;
	public RectTransform pendingList;
	public BPText totalCostLabel;
	public BPDynamicImage totalCostCurrencyIcon;

	private StageData stageData;
	private GameData gameData;
	/// <summary>
	/// One slot per power-up a round allows, filled by AddPowerupToPendingList.
	/// </summary>
	private List<HighStakesPendingPowerupPurchase> pendingPurchases = new List<HighStakesPendingPowerupPurchase>();
	/// <summary>
	/// Set only by BuyPowerupsClicked. It tells HideComplete whether the window closed through a
	/// purchase.
	/// </summary>
	private bool pendingContinueGame;

	public static WindowView.WindowTheme GetWindowThemeBasedOnGameSceneID()
	{
		return PowerCardsView.GetWindowThemeBasedOnGameSceneID();
	}

	public static string GetIconFromPowerupCostType(StageData stage)
	{
		if (stage.powerupCostType == StageData.PowerupCostType.dynamicCherries)
		{
			return "Sprites/Icons/iconTokens";
		}
		return "Sprites/Icons/iconCash";
	}

	public static WindowController InstantiateWindowView()
	{
		HighStakesBuyPowerupsView view = (HighStakesBuyPowerupsView)InstantiateWindowView(HighStakesBuyPowerupsViewPrefab, ViewDescriptionHelper.GetView("PowerupsSlotView"),
			Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud(), GetWindowThemeBasedOnGameSceneID());
		// HideComplete runs whenever the window hides, which is how closing moves the game flow
		// on.
		view.hideObservers += view.HideComplete;
		view.stageData = GameController.CurrentStage();
		view.gameData = Singleton<BingoPop>.Instance.gameController.data;
		view.Initialize();
		return view;
	}

	/// <summary>
	/// Lists the stage's power-ups and one empty slot for each power-up a round allows.
	/// </summary>
	private void Initialize()
	{
		foreach (string powerupID in stageData.availablePowerups.Keys)
		{
			HighStakesPowerupListViewItem item = HighStakesPowerupListViewItem.InstantiateView(this, powerupID);
			item.transform.SetParent(powerupList, false);
		}

		for (int i = 0; i < stageData.numberOfAllowablePowerups; i++)
		{
			HighStakesPendingPowerupPurchase slot = HighStakesPendingPowerupPurchase.InstantiateView(this);
			slot.transform.SetParent(pendingList, false);
			slot.productImage.gameObject.SetActive(false);
			pendingPurchases.Add(slot);
		}

		totalCostCurrencyIcon.SetBaseSprite(GetIconFromPowerupCostType(stageData), false, false);
		UpdateTotalCost();
	}

	/// <summary>
	/// The power-up's price: the stage's formula for it, where x is the cost of the round's cards and a:b divides a by b.
	/// </summary>
	public int CalculatePowerupCost(string powerupID)
	{
		int cardsCost = gameData.TotalCherryCost(stageData);
		// For dynamicCherries, x leaves out totalPowerupCost, the price set by the last purchase
		// in this window.
		if (stageData.powerupCostType == StageData.PowerupCostType.dynamicCherries)
		{
			cardsCost -= gameData.totalPowerupCost;
		}
		int position = 0;
		// Spaces are removed, parsing starts at position 0, and a negative result becomes 0. For
		// example, "x:10 + 5" with x = 200 gives 200/10 + 5 = 25, and "(x-50)*2" with x = 30 gives
		// -40, which becomes 0.
		return Math.Max(0, ParseSum(stageData.availablePowerups[powerupID].Replace(" ", string.Empty), ref position, cardsCost));
	}

	private static int ParseSum(string formula, ref int position, int x)
	{
		int value = ParseProduct(formula, ref position, x);
		// + and - bind more loosely than the products and are applied left to right, so "10-2-3"
		// gives 5.
		while (position < formula.Length && (formula[position] == '+' || formula[position] == '-'))
		{
			char op = formula[position++];
			int right = ParseProduct(formula, ref position, x);
			value = op == '+' ? value + right : value - right;
		}
		return value;
	}

	private static int ParseProduct(string formula, ref int position, int x)
	{
		int value = ParseTerm(formula, ref position, x);
		while (position < formula.Length && (formula[position] == '*' || formula[position] == ':' || formula[position] == '/'))
		{
			char op = formula[position++];
			int right = ParseTerm(formula, ref position, x);
			// Integer division truncates, and ':' and '/' divide alike. For example, "x:3" with x
			// = 10 gives 3.
			value = op == '*' ? value * right : value / right;
		}
		return value;
	}

	private static int ParseTerm(string formula, ref int position, int x)
	{
		// The opening bracket is skipped, the inner sum is parsed, and the next character is
		// skipped as the closing bracket without being checked.
		if (formula[position] == '(')
		{
			position++;
			int value = ParseSum(formula, ref position, x);
			position++;
			return value;
		}
		if (formula[position] == 'x')
		{
			position++;
			return x;
		}
		// A term must start with a digit here. Any other character gives an empty digit run, and
		// int.Parse throws a FormatException.
		int start = position;
		while (position < formula.Length && char.IsDigit(formula[position]))
		{
			position++;
		}
		return int.Parse(formula.Substring(start, position - start));
	}

	public void AddPowerupToPendingList(PowerUpData powerupData)
	{
		// The power-up takes the first empty slot. When every slot is full, the call changes
		// nothing.
		foreach (HighStakesPendingPowerupPurchase slot in pendingPurchases)
		{
			if (slot.currentPowerupData == null)
			{
				slot.currentPowerupData = powerupData;
				slot.productImage.gameObject.SetActive(true);
				slot.productImage.SetBaseSprite(powerupData.Image(), false, false);
				UpdateTotalCost();
				return;
			}
		}
	}

	public void RemovePowerupToPendingList(HighStakesPendingPowerupPurchase slot)
	{
		slot.currentPowerupData = null;
		slot.productImage.gameObject.SetActive(false);
		UpdateTotalCost();
	}

	private int PendingPowerupsCost()
	{
		int cost = 0;
		foreach (HighStakesPendingPowerupPurchase slot in pendingPurchases)
		{
			if (slot.currentPowerupData != null)
			{
				// Each filled slot is priced on its own at the current cost, so the same power-up
				// chosen twice is paid twice.
				cost += CalculatePowerupCost(slot.currentPowerupData.InventoryKey());
			}
		}
		return cost;
	}

	private void UpdateTotalCost()
	{
		totalCostLabel.SetText(PendingPowerupsCost().ToString(), false, false);
	}

	/// <summary>
	/// Takes the chosen power-ups into the round, their price into its cost, and moves the flow on.
	/// </summary>
	public void BuyPowerupsClicked()
	{
		int cost = PendingPowerupsCost();
		// A new list replaces any power-ups chosen by an earlier purchase.
		gameData.powerupsForGame = new List<string>();
		foreach (HighStakesPendingPowerupPurchase slot in pendingPurchases)
		{
			if (slot.currentPowerupData != null)
			{
				gameData.powerupsForGame.Add(slot.currentPowerupData.InventoryKey());
			}
		}
		gameData.totalPowerupCost = cost;
		// Set before Hide so HideComplete sees it.
		pendingContinueGame = true;
		Hide();
	}

	public void HideComplete(DialogView dialog)
	{
		if (pendingContinueGame)
		{
			// Cleared so that only this one close advances the flow.
			pendingContinueGame = false;
			Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
		}
		else
		{
			// Any other close sends the game flow back to its first step.
			Singleton<BingoPop>.Instance.gameFlowController.GoToStep(0);
		}
	}
}
