// The game's reward windows (missing from the first commit): collects the rewards of a redemption, gives
// them and the tier items that mark the tiers as redeemed in one inventory transaction, then shows a
// window for each reward, one after the other.
using System;
using System.Collections.Generic;

public class RewardWindowQueue
{
	private class QueuedReward
	{
		public string itemName;
		public int quantity;
	}

	private List<QueuedReward> rewards = new List<QueuedReward>();
	private Dictionary<string, int> transaction = new Dictionary<string, int>();
	private string source = string.Empty;
	private bool given = false;

	// Adds a reward, its quantity drawn from the reward's range and multiplied by the scale factor.
	public void AddReward(RewardData reward, string collectionName, string tierItemName, int scaleFactor)
	{
		QueuedReward queued = new QueuedReward();
		queued.itemName = reward.ItemName;
		queued.quantity = reward.GetQuantity() * scaleFactor;
		rewards.Add(queued);

		int quantity;
		transaction.TryGetValue(queued.itemName, out quantity);
		transaction[queued.itemName] = quantity + queued.quantity;
		source = collectionName;
	}

	// Marks a tier as redeemed; each tier counts once however many rewards it gave.
	public void AddTierReward(string tierItemName, string collectionName)
	{
		transaction[tierItemName] = 1;
		source = collectionName;
	}

	// The first call gives everything queued; each call shows the next reward's window, and onComplete runs
	// after the last one closes.
	public void ShowNext(Action onComplete)
	{
		if (!given)
		{
			given = true;
			if (transaction.Count > 0)
			{
				BingoPop.Instance.userController.Inventory.Transaction(transaction, "collection_reward", source);
			}
		}

		if (rewards.Count == 0)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		QueuedReward next = rewards[0];
		rewards.RemoveAt(0);
		string message = string.Format(LM.TextRoman("BP#You received {0} {1}!"), next.quantity, InventoryHelper.GetInventoryNameFromObtainableName(next.itemName, next.quantity));
		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView(message, ViewDescriptionHelper.GetView("ShowRewardView"), InventoryHelper.GetInventoryItemSpritePath(next.itemName));
		window.localizedMessage = false;
		window.SetAutoCloseOnConfirm(true);
		window.hideObservers += _ => ShowNext(onComplete);
		window.Show();
	}
}
