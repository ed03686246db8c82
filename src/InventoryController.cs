/*
 * Keeps the player's inventory in memory and keeps it in step with a per-user JSON file and a
 * server endpoint. Loading goes through parseJson, fed from the saved file, a bundled default
 * resource or a server fetch, and then level, total power-ups and active dauber are recomputed.
 * Quantity changes pass through updateItem, which clamps, logs analytics, marks the item dirty and
 * notifies kv observers; trait changes pass through SetItemTrait. Update batches dirty items, and
 * SendInventory posts them while holding them in inFlight, merging them back into dirty if the
 * request fails. Initialize must run first, because many methods return early until it has.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Velrilix.Framework;

public class InventoryController : BaseController 
{
	/// <summary>
	/// Carries change notifications both for the KV enum keys below and for per-item string keys
	/// built from Ref plus ".quantity" or ".state", and for bare category names.
	/// </summary>
	public KVNotifier kv = new KVNotifier();
	/// <summary>
	/// Keys for the derived values that are published through kv whenever they are recomputed.
	/// </summary>
	public enum KV
	{
		Level,
		TotalPowerUps,
		ActiveDauber
	}
	// Basic direct access to some items quantities
	public int Tokens { 		get { return QuantityOfItem("tokens"); } }
	public int Coins { 			get { return QuantityOfItem("cash"); } }
	public int Xp { 			get { return QuantityOfItem("xp"); } }
	/// <summary>
	/// Derived from the xp quantity by UpdateLevel; it only changes on load, fetch or an xp update.
	/// </summary>
	private int _level;
	public int Level {
		get { return _level; }
	}
	private int _totalPowerUps;
	public int TotalPowerUps {
		get { return _totalPowerUps; }
	}
	private string _activeDauber;
	public string ActiveDauber {
		get { return _activeDauber; }
	}

	// Item/category indices
	private Dictionary<string, Dictionary<string, WritableInventoryItem>>	inventoryByType = new Dictionary<string, Dictionary<string, WritableInventoryItem>>();
	/// <summary>
	/// The same WritableInventoryItem object sits in all three maps under its Ref, so a change made
	/// through one map is seen through the others.
	/// </summary>
	private Dictionary<string, Dictionary<string, WritableInventoryItem>>	inventoryByCategory = new Dictionary<string, Dictionary<string, WritableInventoryItem>>();
	private Dictionary<string, WritableInventoryItem> 						inventoryByRef = new Dictionary<string, WritableInventoryItem>();
	
	// Sync support
	private Dictionary<string, WritableInventoryItem>	dirty         = new Dictionary<string, WritableInventoryItem>();
	/// <summary>
	/// Holds the dirty batch that was swapped out by SendInventory while its POST is pending; null
	/// means no request is outstanding, and Update will not start another send.
	/// </summary>
	private Dictionary<string, WritableInventoryItem>	inFlight      = null;
	/// <summary>
	/// Reset to zero on every quantity change, so it measures how long the inventory has been idle.
	/// </summary>
	private float										timeSinceLastChange;
	/// <summary>
	/// Only reset by SendInventory, so it caps how long steady changes can hold back a sync.
	/// </summary>
	private float										timeSinceFirstChange;
	/// <summary>
	/// Sent with every POST; parseJson sets it from the stored or fetched data, and it is 1 for a
	/// bare-list payload.
	/// </summary>
	public int											InventoryVersion;
	/// <summary>
	/// Set to -1 by Initialize and raised by parseJson or by a server response; SendInventory will
	/// not post while the local version is below it.
	/// </summary>
	public int											ServerInventoryVersion;

	/// <summary>
	/// Combined with the user id in GetFileName, so each user gets a separate file.
	/// </summary>
	private static string	inventoryFileName = "Inventory.json";
	private static string	defaultInventoryFilePath = "NetworkData/InventoryDefaults";
	private bool			bInitialized = false;
	/// <summary>
	/// True while the data came from the bundled default resource rather than a saved file or a
	/// server fetch.
	/// </summary>
	private bool			bUsingDefaultInventory = true;
	public bool				UsingDefaultInventory { get { return bUsingDefaultInventory; } }

	#region Init & Load
	/// <summary>
	/// Resets the sync timers and versions; it does not clear the item maps.
	/// </summary>
	public override void Initialize()
	{
		timeSinceLastChange         = 0.0f;
		timeSinceFirstChange        = 0.0f;
		bInitialized  				= true;
		InventoryVersion			= 1;
		ServerInventoryVersion		= -1;
	}

	/// <summary>
	/// An item that has an entry but a quantity of 0 counts as not owned.
	/// </summary>
	public bool HasItem(string Ref) 
	{
		return inventoryByRef.ContainsKeyAndValueNotNull(Ref) && inventoryByRef[Ref].Quantity > 0;
	}

	/// <summary>
	/// Bonus tiles are excluded here but are still counted by UpdateTotalPowerups.
	/// </summary>
	public List<PowerUpData> GetPowerUps() 
	{
		List<PowerUpData> list = new List<PowerUpData>();
		if (!inventoryByType.ContainsKeyAndValueNotNull(ItemConstants.Types.Powerup))
		{
			return list;
		}
		var powerups = inventoryByType[ItemConstants.Types.Powerup];
		foreach (var i in powerups.Values) 
		{
			// Filter bonus tiles out, so it doesn't break the Item Inventory Screen
			if (i.Ref != ItemConstants.PowerUp.BonusTile) { 
				list.Add(new PowerUpData(i));
			}
		}
		return list;
	}

	/// <summary>
	/// Items in an unanswered request still count as dirty, so Save marks them isDirty and a reload
	/// puts them back into the dirty set.
	/// </summary>
	public bool itemIsDirty(string itemRef)
	{
		return dirty.ContainsKeyAndValueNotNull(itemRef)
			|| (inFlight != null && inFlight.ContainsKeyAndValueNotNull(itemRef));
	}
	
	/// <summary>
	/// Writes {"version", "items"} as a single line, with each item's view model flagged isDirty;
	/// it returns false on any exception or before Initialize.
	/// </summary>
	public bool Save()
	{
		if(!bInitialized)
		{
			return false;
		}
		try
		{
			// LoadContent reads back only the first line of this file, so the JSON must stay on
			// one line.
			string path = GetFileName(BingoPop.Instance.userController.id);
			using(Stream stream = VelrilixFile.OpenWrite(path))
			{
				StreamWriter sw = new StreamWriter(stream);
				ArrayList vms = new ArrayList();
				foreach(WritableInventoryItem item in inventoryByRef.Values)
				{
					bool isDirty = itemIsDirty(item.Ref);
					vms.Add(item.ViewModelForStorage(isDirty));
				}

				var dict = new Dictionary<string, object>
				{
					{"version", InventoryVersion},
					{"items", vms}
				};

				string json = JSONHelper.ToJson(dict);
				sw.WriteLine(json);
				VelrilixFile.SaveStream(stream, path);
				sw.Close();
			}
			return true;
		}
		catch(Exception ex)
		{
			VelrilixDebug.LogError("InventoryController: " + ex.Message);
			return false;
		}
	}

	/// <summary>
	/// Prefers the per-user file; without one it loads the bundled default resource and leaves
	/// bUsingDefaultInventory true.
	/// </summary>
	public override void LoadContent()
	{
		base.LoadContent();
		try
		{
			string path = GetFileName(BingoPop.Instance.userController.id);
			if (VelrilixFile.Exists(path))
			{
				using(Stream stream = VelrilixFile.OpenRead(path))
				{
					StreamReader sr = new StreamReader(stream);
					string json = sr.ReadLine();
					parseJson(json);
					bUsingDefaultInventory = false;
				}
			}
			else
			{
				TextAsset defaultInventory = Resources.Load<TextAsset>(InventoryController.defaultInventoryFilePath);
				parseJson(defaultInventory.text);
				bUsingDefaultInventory = true;
			}
			// The derived values are recomputed after parsing, since parseJson fills the maps
			// without touching them.
			UpdateLevel();
			UpdateActiveDauber();
			UpdateTotalPowerups();
		}
		catch
		{
			// Any failure here marks the local version as -1 and calls FetchInventory with no
			// callback.
			VelrilixDebug.LogError("InventoryController - Error loading from disk");
			InventoryVersion = -1;
			FetchInventory(null);
		}
	}

	/// <summary>
	/// Requests the server inventory only while the local version is below the server version. The
	/// early branches return false, and the up-to-date branch does not invoke onComplete.
	/// </summary>
	public bool FetchInventory(Action<bool> onComplete)
	{
		if(!bInitialized)
		{
			if (onComplete != null) onComplete(false);
			VelrilixDebug.LogError("Error inventory not initialized!");
			return false;
		}
		if (InventoryVersion >= ServerInventoryVersion) 
		{
			// We already have the latest...
			VelrilixDebug.LogWarning("warning using local inventory store!");
			return false;
		}
		// A null endpoint returns false without calling onComplete.
		string url = BingoPop.Instance.userController.Endpoints.Inventory;
		if(url != null)
		{
            Dictionary<string, object> postData = new Dictionary<string, object>();
			VelrilixWeb.MakeRequest(url, VelrilixRequestType.GET, postData,
			                    new Action<VelrilixRequest>( (request) => 
			{
				OnFetchComplete(request);
				if (onComplete != null) onComplete(true);
			}),
			                    new Action<VelrilixRequest>( (request) => 
			{
				OnFetchFailure(request); 
				if (onComplete != null) onComplete(false);
			}));
			return true;
		}
		return false;
	}
	/// <summary>
	/// A successful fetch replaces the local data and is then saved to disk straight away.
	/// </summary>
	private void OnFetchComplete(VelrilixRequest request)
	{
		parseJson(request.Www.text);
		UpdateLevel();
		UpdateActiveDauber();
		UpdateTotalPowerups();
		Save();

		bUsingDefaultInventory = false;
	}
	
	private void OnFetchFailure(VelrilixRequest request)
	{
		VelrilixDebug.LogError("Inventory#FetchInventory - request failed : " + request.Error.ToString());
	}
	#endregion

	#region Lookups
	/// <summary>
	/// Returns null before Initialize or when either the type or the Ref is unknown; it never
	/// creates the item.
	/// </summary>
	public InventoryItem GetItem(string type, string Ref)
	{
		if (!bInitialized)
		{
			return null;
		}
		if (!inventoryByType.ContainsKey(type))
		{
			return null;
		}
		if (!inventoryByType[type].ContainsKey(Ref))
		{
			return null;
		}
		return inventoryByType[type][Ref];
	}
	
	public InventoryItem GetItem(string Ref)
	{
		if (!bInitialized)
		{
			return null;
		}
		if (!inventoryByRef.ContainsKey(Ref))
		{
			return null;
		}
		return inventoryByRef[Ref];
	}

	/// <summary>
	/// Falls back to building the item from the catalogue; the result is still null when the
	/// catalogue has no such Ref.
	/// </summary>
	public InventoryItem FindOrCreate(string Ref)
	{
		InventoryItem item = GetItem(Ref);
		if (item == null) 
		{
			item = CreateItem(Ref);
		}
		return item;
	}

	/// <summary>
	/// Returns a new list each time, so callers may change it without affecting the index.
	/// </summary>
	public List<InventoryItem> GetItemsOfType(string type)
	{
		List<InventoryItem> list = new List<InventoryItem>();
		if (!inventoryByType.ContainsKeyAndValueNotNull(type))
		{
			return list;
		}
		foreach (WritableInventoryItem item in inventoryByType[type].Values) 
		{
			list.Add(item);
		}
		return list;
	}

	public List<InventoryItem> GetItemsOfCategory(string category)
	{
		List<InventoryItem> list = new List<InventoryItem>();
		if (!inventoryByCategory.ContainsKeyAndValueNotNull(category))
		{
			return list;
		}
		foreach (WritableInventoryItem item in inventoryByCategory[category].Values) 
		{
			list.Add(item);
		}
		return list;
	}			 
	#endregion

	#region Quantity
	/// <summary>
	/// Routes through the type-and-Ref overload, so the item must already be stored under its Type.
	/// </summary>
	public bool SetItem(InventoryItem item, int quantity, string event_name, string source_sink) 
	{
		return SetItem(item.Type, item.Ref, quantity, event_name, source_sink);
	}

	/// <summary>
	/// Returns false when the Ref is not yet in the inventory; use Transaction or FindOrCreate to
	/// add new items.
	/// </summary>
	public bool SetItem(string Ref, int quantity, string event_name, string source_sink)
	{
		if (!bInitialized)
		{
			return false;
		}
		if (!inventoryByRef.ContainsKey(Ref))
		{
			return false;
		}
		return updateItem(inventoryByRef[Ref], quantity, event_name, source_sink);
	}
	public bool SetItem(string type, string Ref, int quantity, string event_name, string source_sink)
	{
		if (!bInitialized)
		{
			return false;
		}
		if (!inventoryByType.ContainsKey(type))
		{
			return false;
		}
		if (!inventoryByType[type].ContainsKey(Ref))
		{
			return false;
		}
		return updateItem(inventoryByType[type][Ref], quantity, event_name, source_sink);
	}
	/// <summary>
	/// Applies a quantity to a stored item and returns true only when the stored value actually
	/// changed.
	/// </summary>
	private bool updateItem(WritableInventoryItem inventoryItem, int quantity, string event_name, string source_sink)
	{
		// enforce boundaries on the quantity
		if (inventoryItem.ContainsKeyAndValueNotNull("max_quantity")) { 
			// The max bound is applied before the min bound, so min_quantity wins if the two
			// conflict. For example, with max 5 and min 0, a request of 8 becomes 5 and a request
			// of -3 becomes 0.
			quantity = Math.Min(Convert.ToInt32(inventoryItem["max_quantity"]), quantity);
		}
		if (inventoryItem.ContainsKeyAndValueNotNull("min_quantity")) { 
			quantity = Math.Max(Convert.ToInt32(inventoryItem["min_quantity"]), quantity);
		}
		// An unchanged value skips logging, dirty marking and notification altogether.
		if (inventoryItem.Quantity == quantity) 
		{
			return false;
		}
		int oldQuantity = inventoryItem.Quantity;

		if (quantity != oldQuantity) {
			// LogTransaction runs before SetQuantity, so it still sees the old quantity on the
			// item.
			LogTransaction(inventoryItem, quantity - oldQuantity, event_name, source_sink);
		}

		inventoryItem.SetQuantity(quantity);
		// An item stays in dirty only once; Update reads the current quantity at send time, not
		// the value at the moment of each change.
		if (!dirty.ContainsKey(inventoryItem.Ref)) {
			dirty[inventoryItem.Ref] = inventoryItem;
		}
		// Restarts the idle timer used by Update to debounce syncs.
		timeSinceLastChange = 0f;
		
		// Each derived value is recomputed only when the changed item can affect it.
		if (inventoryItem.Type == "Powerup") 
		{
			UpdateTotalPowerups();
		}
		if (inventoryItem.Ref == "xp") 
		{
			UpdateLevel();
		}
		if (inventoryItem.Category == "cardback") 
		{
			UpdateActiveDauber();
		}
		// The state observer receives the old quantity as text under the "quantity" trait name.
		notifyItemQuantityObservers(inventoryItem, oldQuantity);
		notifyItemStateObservers(inventoryItem, "quantity", Convert.ToString(oldQuantity));
		notifyCategoryObservers(inventoryItem.Category);
		return true;
	}

	/// <summary>
	/// Returns 0 for unknown Refs, so an absent item cannot be told apart from one with a quantity
	/// of 0.
	/// </summary>
	public int QuantityOfItem(string Ref)
	{
		if (!inventoryByRef.ContainsKeyAndValueNotNull(Ref))
		{
			return 0;
		}
		return inventoryByRef[Ref].Quantity;
	}

	/// <summary>
	/// Adds delta to the current quantity, creating the item from the catalogue first if needed.
	/// For example, with 10 cash and delta -3, this calls SetItem with 7, and updateItem may clamp
	/// that further.
	/// </summary>
	public bool Transaction(string Ref, int delta, string event_name, string source_sink)
	{
		if (!bInitialized || delta == 0)
		{
			return false;
		}
		
		InventoryItem item;
		if (!inventoryByRef.ContainsKeyAndValueNotNull(Ref))
		{
			// Create new item...
			item = CreateItem(Ref);
			if (item == null)
			{
				return false;
			}
		}
		else
		{
			item = inventoryByRef[Ref];
		}
		// Goes through SetItem by type, so updateItem applies the clamping, dirty marking and
		// notifications.
		return SetItem(item.Type, item.Ref, item.Quantity + delta, event_name, source_sink);
	}

	/// <summary>
	/// Applies each entry independently and discards the per-item results; one entry failing does
	/// not stop the rest.
	/// </summary>
	public void Transaction(Dictionary<string, int> deltas, string event_name, string source_sink)
	{
		foreach (var kvp in deltas)
		{
			Transaction(kvp.Key, kvp.Value, event_name, source_sink);
		}
	}
	#endregion

	/// <summary>
	/// Builds a zero-quantity item from the catalogue entry and stores it in all three maps.
	/// </summary>
	public InventoryItem CreateItem(string Ref)
	{
		Item item = BingoPop.Instance.itemCatalogue.GetItem(Ref);
		if (item == null)
		{
			return null;
		}
		WritableInventoryItem new_item = new WritableInventoryItem(item);
		storeInventoryItem(new_item);
		// The item starts at 0, so this only changes anything when min_quantity is above 0. For
		// example, with a min of 1 the quantity becomes 1 and a transaction of +1 is logged.
		updateItem(new_item, 0, "create_item", "internal");
		return new_item;
	}

	#region Update & Sync
	/// <summary>
	/// The timers only run while something is dirty. A send starts once the idle time reaches
	/// SyncDelay or the time since the first change reaches MaxSyncDelay, but never while a request
	/// is in flight.
	/// </summary>
	public override void Update()
	{
		if (!bInitialized || dirty.Count == 0)
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		timeSinceLastChange  += deltaTime;
		timeSinceFirstChange += deltaTime;
		if (timeSinceLastChange >= InventorySyncSettings.SyncDelay() || timeSinceFirstChange >= InventorySyncSettings.MaxSyncDelay())
		{
			if (inFlight == null)
			{
				SendInventory();
			}
		}
	}

	/// <summary>
	/// Skips the timers, but SendInventory still refuses to send when nothing is dirty, the version
	/// is behind, or a request is outstanding.
	/// </summary>
	public void ForceSendInventory(bool queueForAtomic = false)
	{
		if (!bInitialized)
		{
			return;
		}
		SendInventory(queueForAtomic);
	}

	// Assumes the item has been saved to catalogue before this is called
	private WritableInventoryItem storeInventoryItem(Dictionary<string, object> inventoryItemDict)
	{
		WritableInventoryItem inventoryItem = new WritableInventoryItem(inventoryItemDict);
		return storeInventoryItem(inventoryItem);
	}

	/// <summary>
	/// Overwrites any existing entry under the same Ref. The observers get item.Quantity as the
	/// "old" value because there may be no earlier value.
	/// </summary>
	private WritableInventoryItem storeInventoryItem(WritableInventoryItem item)
	{
		// Store into our tables...
		if (!inventoryByType.ContainsKey(item.Type)) 
		{
			inventoryByType[item.Type] = new Dictionary<string, WritableInventoryItem>();
		}
		if (!inventoryByCategory.ContainsKey(item.Category)) 
		{
			inventoryByCategory[item.Category] = new Dictionary<string, WritableInventoryItem>();
		}
		inventoryByType[item.Type][item.Ref]       = item;
		inventoryByCategory[item.Category][item.Ref] = item;
		inventoryByRef[item.Ref]                   = item;
		notifyItemQuantityObservers(item, item.Quantity);
		notifyItemStateObservers(item, "quantity", Convert.ToString(item.Quantity));
		notifyCategoryObservers(item.Category);
		return item;
	}

	/// <summary>
	/// Posts the dirty items and moves them into inFlight; with queueForAtomic the request goes
	/// through the atomic route queue instead of a direct call.
	/// </summary>
	private void SendInventory(bool queueForAtomic = false)
	{
		// While the server has a newer version, local changes stay dirty and are not posted.
		if (dirty.Count == 0 || InventoryVersion < ServerInventoryVersion)
		{
			return;
		}
		// The timers are reset even when the method returns early below because of a missing
		// endpoint or an outstanding request.
		Save(); // save to disk before sending inventory in case we don't receive a response.
		timeSinceLastChange  = 0f;
		timeSinceFirstChange = 0f;
		if (string.IsNullOrEmpty(BingoPop.Instance.userController.Endpoints.Inventory))
		{
			return;
		}
		if (inFlight != null)
		{
			return;
		}

		// Build a dictionary for our data
		Dictionary<string, object> posted_dirty_items = new Dictionary<string, object>();
		// Builds the payload {"updates": {Ref: {"quantity": q, trait: value, ...}}, "version":
		// InventoryVersion}, always including quantity.
		foreach (var item in dirty.Values)
		{
			Dictionary<string, object> dirty_item = new Dictionary<string, object>();
			// Always assume Quantity is dirty
			dirty_item["quantity"] = item.Quantity;
			// Now lets look at the smaller times when we change traits.
			if (item.DirtyTraits.Count > 0)
			{
				foreach (string traitName in item.DirtyTraits)
				{
					dirty_item[traitName] = item[traitName];
				}
				// Moves the sent trait names aside so that traits changed during the request
				// collect in a fresh list.
				item.inFlightTraits = item.DirtyTraits;
				item.DirtyTraits    = new ArrayList();
			}
			posted_dirty_items[item.Ref] = dirty_item;
		}

		// Build up the bigger payload for the actual post request
		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData["updates"] = posted_dirty_items;
		postData["version"] = InventoryVersion;

		// Send the request off
		inFlight = dirty;
		dirty    = new Dictionary<string, WritableInventoryItem>();
		if (queueForAtomic) {
			BingoPop.Instance.atomicRouteController.QueueAtomicRequest(BingoPop.Instance.userController.Endpoints.Inventory, VelrilixRequestType.POST, postData, OnSendComplete, OnSendFailure, silently: true);
		} else {
			VelrilixWeb.MakeRequest(BingoPop.Instance.userController.Endpoints.Inventory, VelrilixRequestType.POST, postData, OnSendComplete, OnSendFailure, silently: true);
		}
	}
	/// <summary>
	/// Assumes the response JSON is an object. A jump from version 1 to 2 adopts the new version
	/// and saves; any other server version above the local one forces a logout.
	/// </summary>
	private void OnSendComplete(VelrilixRequest request)
	{
        Dictionary<string, object> resp = (Dictionary<string, object>) request.json;
		if (resp.ContainsKeyAndValueNotNull(InventoryConstants.ServerVersionKey))
		{
			ServerInventoryVersion = Convert.ToInt32(resp[InventoryConstants.ServerVersionKey]);
            if (InventoryVersion == 1 && ServerInventoryVersion == 2) {
                InventoryVersion = ServerInventoryVersion;
                Save();
            } else if (ServerInventoryVersion > InventoryVersion) {
                BingoPop.Instance.updatesController.ShowForcedLogout("old_inventory_version", UpdatesController.oldInventoryMessage);
            }
		}
		// Noting to do about a return value, just clear out the inFlight queue and move on
		foreach (var item in inFlight.Values)
		{
			// Drops the sent trait lists; traits changed since the send stay in DirtyTraits.
			item.inFlightTraits = null;
		}
		inFlight = null;
	}

	/// <summary>
	/// Puts the failed batch back into dirty so the next Update retries it.
	/// </summary>
	private void OnSendFailure(VelrilixRequest request)
	{
		VelrilixDebug.LogError("Inventory#SendInventory - request failed : " + request.Error.ToString());
		MergeInFlightToDirty();
	}

	// Merge the inFlight objects into the dirty dictionary.
	private void MergeInFlightToDirty()
	{
		// Does nothing when no request is outstanding.
		if (inFlight == null)
		{
			return;
		}
		foreach (var item in inFlight.Values)
		{
			// If a new version of the item wasn't queued up in the meantime,
			// push it back into dirty.
			if (!dirty.ContainsKey(item.Ref))
			{
				// Items that were changed again during the request are already in dirty under the
				// same Ref and are left as they are.
				dirty[item.Ref] = inFlight[item.Ref];
			}
			if (item.inFlightTraits == null)
			{
				continue;
			}
			// Go through the in-flight traits and make sure they are dirty again, along with the traits that were set while we were
			// waiting.
			foreach (var traitName in item.inFlightTraits)
			{
				// Merges the sent trait names back into DirtyTraits without duplicating names
				// already set again during the request.
				if (!item.DirtyTraits.Contains(traitName))
				{
					item.DirtyTraits.Add(traitName);
				}
			}
		}
		inFlight = null;
	}
	#endregion

	#region data serialization
	/// <summary>
	/// Builds the path as the persistent path, then "/", the user id, "_" and "Inventory.json".
	/// </summary>
	public static string GetFileName(string userID)
	{
		return FileHelper.PersistentPath() + "/" + userID + "_" + inventoryFileName;
	}

	/// <summary>
	/// Adds the mutable quantity, trait and dirty-tracking state that the controller needs on top
	/// of InventoryItem.
	/// </summary>
	class WritableInventoryItem : InventoryItem
	{
		/// <summary>
		/// Holds the trait names that were sent in the pending request; null when nothing is in
		/// flight for this item.
		/// </summary>
		public ArrayList inFlightTraits;
		/// <summary>
		/// Holds the trait names changed since the last send; SendInventory posts them and
		/// ViewModelForStorage saves them.
		/// </summary>
		public ArrayList DirtyTraits = new ArrayList();

		/// <summary>
		/// Used when loading stored JSON. A saved "DirtyTraits" entry is restored into the list and
		/// removed from the view model, so it is not treated as a trait.
		/// </summary>
		public WritableInventoryItem(Dictionary<string, object> vm) : base(vm)
		{
			if (viewModel.ContainsKeyAndValueNotNull("DirtyTraits"))
			{
				DirtyTraits = new ArrayList((List<object>) viewModel["DirtyTraits"]);
				viewModel.Remove("DirtyTraits");
			}
		}

		/// <summary>
		/// Starts from a duplicate of the catalogue view model with the quantity forced to 0.
		/// </summary>
		public WritableInventoryItem(Item item) : base(item.DuplicateViewModel())
		{
			SetQuantity(0);
		}

		/// <summary>
		/// Keeps the quantity field and the view model's "quantity" entry equal, since both are
		/// read elsewhere.
		/// </summary>
		public void SetQuantity(int newQuantity)
		{
			quantity = newQuantity;
			viewModel["quantity"] = newQuantity;
		}

		public void SetTrait(string name, string value)
		{
			viewModel[name] = value;
		}

		/// <summary>
		/// Returns a shallow copy of the view model with storage-only keys added, so the live view
		/// model never gets "isDirty" or "DirtyTraits".
		/// </summary>
		public Dictionary<string, object> ViewModelForStorage(bool isDirty)
		{
			Dictionary<string, object> vm = new Dictionary<string, object>(viewModel);
			if (DirtyTraits.Count > 0)
			{
				vm["DirtyTraits"] = DirtyTraits;
			}
			vm["isDirty"] = isDirty;
			return vm;
		}
	}

	/// <summary>
	/// Load the inventory from json, store it in our inventory item dictionaries
	/// </summary>
	/// <param name="json">JSON inventory list.</param>
	private void parseJson(string json)
	{
		// reset any dirty state we had set
		dirty.Clear();

		// FYI Store all the data again even though it should have just been loaded from the catalogue
		List<object> inventoryItems = null;
		// Accepts two shapes: a bare item list, treated as version 1 with the server version left
		// as it is, or an object with "items" and "version", whose version is copied to both
		// version fields.
		var jsonObj = JSONHelper.Parse(json);
		if (jsonObj is List<object>)
		{
			inventoryItems   = (List<object>) jsonObj;
			InventoryVersion = 1;
		}
		else
		{
			var hash = (Dictionary<string, object>) jsonObj;
			inventoryItems          = (List<object>) hash["items"];
			InventoryVersion        = Convert.ToInt32(hash["version"]);
			ServerInventoryVersion  = InventoryVersion;
		}
		// Items are added or overwritten by Ref; the maps are not cleared, so Refs missing from
		// this JSON keep their earlier entries.
		foreach (Dictionary<string, object> itemDict in inventoryItems)
		{
			// Rebuilds each stored item, restoring its DirtyTraits, from the saved view model.
			WritableInventoryItem stored = storeInventoryItem(itemDict);
			// If this item is dirty from last time, store it in the dirty hash as necessary
			if (itemDict.ContainsKey("isDirty")  && Convert.ToBoolean(itemDict["isDirty"]) == true)
			{
				// Items that were saved as dirty go back into the dirty set, so they are sent
				// again after a restart.
				dirty[stored.Ref] = stored;
				itemDict.Remove("isDirty");
			}
		}
	}
	#endregion

	#region Powerups/Derived data 
	/// <summary>
	/// Sums the quantities of every Powerup-typed item, bonus tiles included, and publishes the
	/// total only when it changed.
	/// </summary>
	private void UpdateTotalPowerups()
	{
		int oldTotal = _totalPowerUps;
		_totalPowerUps = 0;
		if (inventoryByType.ContainsKeyAndValueNotNull(ItemConstants.Types.Powerup))
		{
			foreach (WritableInventoryItem item in inventoryByType[ItemConstants.Types.Powerup].Values) 
			{
				_totalPowerUps += item.Quantity;
			}
		}
		if (_totalPowerUps != oldTotal)
		{
			kv.UpdateKV(this, KV.TotalPowerUps, ref oldTotal, _totalPowerUps, true);
		}
	}

	/// <summary>
	/// Publishes on every call, even when the level is the same.
	/// </summary>
	private void UpdateLevel()
	{
		int oldLevel = _level;
		_level = BingoPop.Instance.userController.levelRequirements.LevelForXp(QuantityOfItem("xp"));
		kv.UpdateKV(this, KV.Level, ref oldLevel, _level, true);
	}

	/// <summary>
	/// Picks the first item marked active_dauber, checking the Dauber category and then Cardback; a
	/// match in Cardback overrides the first. With no match the previous value is kept.
	/// </summary>
	private void UpdateActiveDauber()
	{
		string oldActiveDauber = _activeDauber;
		if (inventoryByCategory.ContainsKeyAndValueNotNull(ItemConstants.Category.Dauber))
		{
			foreach (InventoryItem item in inventoryByCategory[ItemConstants.Category.Dauber].Values)
			{
				if (item.ContainsKeyAndValueNotNull("active_dauber") && Convert.ToBoolean(item["active_dauber"]) == true)
				{
					_activeDauber = item.Ref;
					if (oldActiveDauber != _activeDauber)
					{
						kv.UpdateKV(this, KV.ActiveDauber, ref oldActiveDauber, _activeDauber, true);
					}
					break;
				}
			}
		}
		// With no cardback category the method stops here, keeping whatever the Dauber scan found.
		if(!inventoryByCategory.ContainsKeyAndValueNotNull(ItemConstants.Category.Cardback)) 
		{
			return;
		}
		foreach (InventoryItem item in inventoryByCategory[ItemConstants.Category.Cardback].Values)
		{
			if (item.ContainsKeyAndValueNotNull("active_dauber") && Convert.ToBoolean(item["active_dauber"]) == true)
			{
				_activeDauber = item.Ref;
				if (oldActiveDauber != _activeDauber)
				{
					kv.UpdateKV(this, KV.ActiveDauber, ref oldActiveDauber, _activeDauber, true);
				}
				break;
			}
		}
	}
	#endregion

	#region Listen for Changes
	/// <summary>
	/// Observers register under Ref + ".quantity"; the Ref must exist in the catalogue, though not
	/// necessarily in the inventory.
	/// </summary>
	[Obsolete]
	public bool AddQuantityObserverForItem(string Ref, KVObserver<int> observer, bool notifyOnAdd = false)
	{
		if (!BingoPop.Instance.itemCatalogue.ItemExists(Ref))
		{
			VelrilixDebug.LogError("Inventory#AddQuantityObserverForItem: Item " + Ref + " does not exist!");
			return false;
		}
		kv.AddValueObserver(GetItemQuantityObserverKey(Ref), observer, notifyOnAdd);
		return true;
	}
	[Obsolete]
	public bool RemoveQuantityObserverForItem(string Ref, KVObserver<int> observer)
	{
		if (!BingoPop.Instance.itemCatalogue.ItemExists(Ref))
		{
			VelrilixDebug.LogError("Inventory#AddQuantityObserverForItem: Item " + Ref + " does not exist!");
			return false;
		}
		kv.RemoveValueObserver(GetItemQuantityObserverKey(Ref), observer);
		return true;
	}
	[Obsolete]
	public bool AddStateObserverForItem(string Ref, KVObserver<string> observer, bool notifyOnAdd = false)
	{
		if (!BingoPop.Instance.itemCatalogue.ItemExists(Ref))
		{
			VelrilixDebug.LogError("Inventory#AddQuantityObserverForItem: Item " + Ref + " does not exist!");
			return false;
		}
		kv.AddValueObserver(GetItemStateObserverKey(Ref), observer, notifyOnAdd);
		return true;
	}
	[Obsolete]
	public bool RemoveStateObserverForItem(string Ref, KVObserver<string> observer)
	{
		if (!BingoPop.Instance.itemCatalogue.ItemExists(Ref))
		{
			VelrilixDebug.LogError("Inventory#AddQuantityObserverForItem: Item " + Ref + " does not exist!");
			return false;
		}
		kv.RemoveValueObserver(GetItemStateObserverKey(Ref), observer);
		return true;
	}
	/// <summary>
	/// Builds the kv key shared by quantity registration and notification.
	/// </summary>
	[Obsolete]
	private string GetItemQuantityObserverKey(string Ref)
	{
		return Ref + ".quantity";
	}
	[Obsolete]
	private string GetItemStateObserverKey(string Ref)
	{
		return Ref + ".state";
	}
	/// <summary>
	/// Fires through kv with the caller's old quantity and the item's current one.
	/// </summary>
	[Obsolete]
	private void notifyItemQuantityObservers(InventoryItem item, int oldQuantity)
	{
		kv.UpdateKV(this, GetItemQuantityObserverKey(item.Ref), ref oldQuantity, item.Quantity, false);
	}
	[Obsolete]
	private void notifyItemStateObservers(InventoryItem item, string traitName, string oldTrait)
	{
		kv.UpdateKV(this, GetItemStateObserverKey(item.Ref), ref oldTrait, Convert.ToString(item[traitName]), false);
	}
	/// <summary>
	/// Registers under the bare category name and succeeds only when that category already exists
	/// in the inventory.
	/// </summary>
	[Obsolete]
	public bool AddCategoryObserver(string category, KVObserver<int> observer, bool notifyOnAdd = false)
	{
		if (!inventoryByCategory.ContainsKeyAndValueNotNull(category))
		{
			return false;
		}
		kv.AddValueObserver(category, observer, notifyOnAdd);
		return true;
	}
	[Obsolete]
	public bool RemoveCategoryObserver(string category, KVObserver<int> observer)
	{
		if (!inventoryByCategory.ContainsKeyAndValueNotNull(category))
		{
			return false;
		}
		kv.RemoveValueObserver(category, observer);
		return true;
	}
	/// <summary>
	/// Passes 0 as both the old and the new value, so only the category key carries meaning.
	/// </summary>
	[Obsolete]
	private void notifyCategoryObservers(string category)
	{
		int oldQuantity = 0;
		kv.UpdateKV (this, category, ref oldQuantity, 0, false);
	}
	#endregion

	/// <summary>
	/// Counts the merged pieces that are not yet used up by completed tiers. For example, with 12
	/// merged and completed tiers worth 9 pieces, it returns 3.
	/// </summary>
	public int ActiveMergedPostcardPieces(string stage) {
		StageData stateForRef = BingoPop.Instance.userController.stages.GetStageByKey(stage);
		int merged_count = BingoPop.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Merged(stage));
		int complete_count = BingoPop.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stage));
		// complete_count is the number of completed tiers, which is turned into a piece count for
		// the stage.
		int completedCount = stateForRef.GetTotalPieceCountAtTier(complete_count);
		int activeMergedPieces = merged_count - completedCount;
		return activeMergedPieces;
	}

	/// <summary>
	/// Reads from the catalogue, not the inventory, so unowned collectibles are listed too.
	/// </summary>
	public List<string> Collectibles(string group) {
		List<string> collectibles = new List<string>();
		var items = BingoPop.Instance.itemCatalogue.GetItemsOfCategory(group);
		foreach (var item in items) {
			if (item.Ref.StartsWith("collectible_")) {
				collectibles.Add(item.Ref);
			}
		}
		return collectibles;
	}

	// Returns true if change the trait was changed
    public bool SetItemTrait(string Ref, string traitKey, string traitValue) 
	{
		// Returns false only when the Ref is not in the inventory.
		if (!inventoryByRef.ContainsKey(Ref))
		{
			return false;
		}
		InventoryItem item = inventoryByRef[Ref];
		return SetItemTrait(item, traitKey, traitValue);
	}
	/// <summary>
	/// Casts to WritableInventoryItem, so the item must come from this controller's maps. It
	/// returns true even when the value is unchanged.
	/// </summary>
	public bool SetItemTrait(InventoryItem item, string traitKey, string traitValue)
	{
		WritableInventoryItem wItem = (WritableInventoryItem) item;
		// Stays null when the trait was absent, and that null is passed to the state observers as
		// the old value.
		string oldTraitValue = null;
		if (wItem.ContainsKeyAndValueNotNull(traitKey))
		{
			oldTraitValue = Convert.ToString(wItem[traitKey]);
		}
        wItem.SetTrait(traitKey, traitValue);
        // Records the trait name so that SendInventory posts its value; each name is listed once.
        if (!wItem.DirtyTraits.Contains(traitKey)) 
		{
            wItem.DirtyTraits.Add(traitKey);
        }
        // Queues the item for the next send without restarting the idle timer.
        if (!dirty.ContainsKey(wItem.Ref)) 
		{
            dirty[wItem.Ref] = wItem;
        }
		notifyItemStateObservers(item, traitKey, oldTraitValue);
        return true;
	}

	/// <summary>
	/// Returns false for Refs that are not held; otherwise it always reports success.
	/// </summary>
	public bool ActivateItem(string Ref) {
		if (!inventoryByRef.ContainsKey(Ref)) {
			return false;
		}
		var item = inventoryByRef[Ref];
		ActivateItem(item);
		return true;
	}

	public bool DeactivateItem(string Ref) {
		if (!inventoryByRef.ContainsKey(Ref)) {
			return false;
		}
		var item = inventoryByRef[Ref];
		DeactivateItem(item);
		return true;
	}

	/// <summary>
	/// Cardbacks go through the exclusive dauber switch, while other items record activation time
	/// through the activated_at trait.
	/// </summary>
	public void ActivateItem(InventoryItem item) {
		if (item.Category == "cardback") {
			ActivateDauber(item);
		} else {
			// Stores the current Unix time in seconds as text.
			SetItemTrait(item, "activated_at", Convert.ToString(BingoPop.Instance.time.UnixSecondsSinceEpoch()));
		}
	}

	public void DeactivateItem(InventoryItem item) {
		if (item.Category == "cardback") {
			DeactivateDauber(item);
		} else {
			// Stores ItemConstants.DateUnset as text to mark the item as inactive.
			SetItemTrait(item, "activated_at", Convert.ToString(ItemConstants.DateUnset));
		}
	}

	/// <summary>
	/// Marks every item and every trait it holds from ItemConstants.Traits.All as dirty, then tries
	/// an immediate send.
	/// </summary>
	public void ForceSendEntireInventory(bool queueForAtomic = false) {
		foreach (WritableInventoryItem item in inventoryByRef.Values) {
			if (!dirty.ContainsKeyAndValueNotNull(item.Ref)) {
				dirty.Add(item.Ref, item);
			}
			foreach (string keyName in ItemConstants.Traits.All) {
				if (item.ContainsKeyAndValueNotNull(keyName)) {
					item.DirtyTraits.Add(keyName);
				}
			}
		}
		ForceSendInventory(queueForAtomic);
	}

	private void ActivateDauber(InventoryItem item) {
		// Clears every cardback currently marked active, so at most one stays active once the new
		// one is set.
		foreach (InventoryItem dauber in inventoryByCategory["cardback"].Values) {
			if (dauber.ContainsKeyAndValueNotNull("active_dauber") && Convert.ToBoolean(dauber["active_dauber"]) == true) {
				DeactivateDauber(dauber);
			}
		}

		// The trait is stored as the string form of the boolean, and readers parse it back with
		// Convert.ToBoolean.
		SetItemTrait(item, "active_dauber", Convert.ToString(true));

		UpdateActiveDauber();
	}

	/// <summary>
	/// Leaves _activeDauber unchanged; it is only refreshed by UpdateActiveDauber.
	/// </summary>
	private void DeactivateDauber(InventoryItem item) {
		SetItemTrait(item, "active_dauber", Convert.ToString(false));
	}

	/// <summary>
	/// Reports each non-xp quantity change to analytics; item.Quantity here is still the value
	/// before the change.
	/// </summary>
	private void LogTransaction(InventoryItem item, int delta, string event_name, string source_sink) {
		if (item.Ref == "xp") {
			return;
		}
		// A zero delta is reported as not positive, though updateItem only calls this when the
		// quantity changes.
		bool delta_is_positive = delta > 0;
		AnalyticsLogger.CurrencyTransaction(item.Ref, delta, event_name, source_sink, item.Quantity, delta_is_positive).Send();
	}
}
