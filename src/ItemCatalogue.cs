/*
 * Holds the item catalogue in three indexes, by ref, by type and by category, with each entry
 * pointing at the same Item. Load fills them from a per-user cached JSON file or, when that file
 * is absent, from a bundled defaults resource. Fetch requests fresh JSON; on success it parses the
 * JSON and saves it as the new cache, and on failure it falls back to Load. Parsing only adds or
 * overwrites entries by ref and never clears earlier ones. Lookups return null or an empty list
 * for unknown names.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ItemCatalogue : BaseController
{
	private Dictionary<string, Item> catalogueByRef = new Dictionary<string, Item>();
	private Dictionary<string, Dictionary<string, Item>> catalogueByType = new Dictionary<string, Dictionary<string, Item>>();
	private Dictionary<string, Dictionary<string, Item>> catalogueByCategory = new Dictionary<string, Dictionary<string, Item>>();

	/// <summary>
	/// Set only by a successful fetch, so Save has nothing to write after a purely local Load.
	/// </summary>
	private string jsonSource;

	private static string catalogueFileName = "ItemCatalogue.json";

	private static string defaultCatalogueFilePath = "NetworkData/ItemCatalogueDefaults";

	public override void LoadContent()
	{
		Load();
	}

	public bool Save()
	{
		// Returns false without touching the file when no fetched JSON is held.
		if(jsonSource.IsNullOrEmpty()){
			return false;
		}

		try
		{
			string filename = GetFileName();
			using(Stream stream = Velrilix.Framework.VelrilixFile.OpenWrite(filename)){
				StreamWriter writer = new StreamWriter(stream);
				writer.WriteLine(jsonSource);
				Velrilix.Framework.VelrilixFile.SaveStream(stream, filename);
				writer.Close();
			}
		}
		catch(Exception ex)
		{
			VelrilixDebug.LogError("ItemCatalogue#Save - " + ex.Message);
			return false;
		}
		return true;
	}

	public void Load()
	{
		try
		{
			string filename = GetFileName();
			// Exceptions from reading or parsing are caught and only logged, and any items stored
			// before the exception stay in place.
			if(Velrilix.Framework.VelrilixFile.Exists(filename)){
				using(Stream stream = Velrilix.Framework.VelrilixFile.OpenRead(filename)){
					StreamReader reader = new StreamReader(stream);
					string jsonString = reader.ReadToEnd();

					parseJson(jsonString);
				}
			}else{
				TextAsset catalogueDefaults = Resources.Load<TextAsset>(defaultCatalogueFilePath);
				parseJson(catalogueDefaults.text);
			}
		}
		catch(Exception ex)
		{
			VelrilixDebug.LogWarning("ItemCatalogue: Error reading file: " + GetFileName() + " - " + ex.Message);
		}
	}

	/// <summary>
	/// The callback runs once on each path: after success, after failure, and immediately when no
	/// endpoint is configured.
	/// </summary>
	public void Fetch(Action afterFetchComplete){
		VelrilixDebug.LogDebug("ItemCatalogue#Fetch - called");
		string endpoint = Singleton<BingoPop>.Instance.userController.Endpoints.ItemCatalogue;

		if(endpoint != null){
			VelrilixWeb.MakeRequest(endpoint, VelrilixRequestType.GET, new Dictionary<string, object>(),
				(VelrilixRequest request) => {
					OnFetchComplete(request);
					if(afterFetchComplete != null){
						afterFetchComplete();
					}
				}, 
				(VelrilixRequest request) =>{ 
					OnFetchFailure(request);
					if(afterFetchComplete != null){
						afterFetchComplete();
					}
				});
		}else{
			OnFetchFailure(null);
			if(afterFetchComplete != null){
				afterFetchComplete();
			}
		}
	}

	private void OnFetchComplete(VelrilixRequest request)
	{
		VelrilixDebug.LogDebug("ItemCatalogue#Fetch - request success");
		// Parsed before saving, so the indexes update even if the write fails.
		jsonSource = request.Www.text;
		parseJson(jsonSource);
		Save();
	}

	private void OnFetchFailure(VelrilixRequest request)
	{
		VelrilixDebug.LogError("ItemCatalogue#Fetch - request failed");
		Load();
	}

	private void parseJson(string json){

		if (string.IsNullOrEmpty(json)) {return;}

		// The root must be a JSON array of objects, and each element is cast to a dictionary.
		List<object> itemJson = (List<object>)(JSONHelper.Parse(json));
		if(itemJson == null) return;

		foreach(Dictionary<string, object> itemJsonObject in itemJson ){
			storeCatalogueItem(itemJsonObject);
		}
	}

	private bool isValidItemDict(Dictionary<string, object> itemDict){
		if(!itemDict.ContainsKey("type")){
			return false;
		}
		if(!itemDict.ContainsKey("ref")){
			return false;
		}
		if(!itemDict.ContainsKey("category")){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Entries lacking type, ref or category are logged key by key and skipped. A later entry with
	/// the same ref replaces the earlier one in every index, but if its type or category changed,
	/// the old entry stays under the old group.
	/// </summary>
	private void storeCatalogueItem(Dictionary<string, object> itemDict){
		if(!isValidItemDict(itemDict)){
			VelrilixDebug.LogError("ItemCatalogue: Bad inventory data:");
			foreach(var key2 in itemDict.Keys){
				VelrilixDebug.LogError("KEY = "+key2 +" : Value = " + itemDict[key2].ToString());
			}
			return;
		}

		Item item = new Item(itemDict);

		if(!catalogueByType.ContainsKey(item.Type))
		{
			catalogueByType[item.Type] = new Dictionary<string, Item>();
		}

		if(!catalogueByCategory.ContainsKey(item.Category))
		{
			catalogueByCategory[item.Category] = new Dictionary<string, Item>();
		}

		catalogueByType[item.Type][item.Ref] = item;
		catalogueByCategory[item.Category][item.Ref] = item;
		catalogueByRef[item.Ref] = item;
	}
	
	private string GetFileName(){
		// Prefixing the user id keeps a separate cache file for each user.
		return FileHelper.PersistentPath() + "/" + Singleton<BingoPop>.Instance.userController.id + "_" + ItemCatalogue.catalogueFileName;
	}

	public Item GetItem(string name){
		if(!catalogueByRef.ContainsKeyAndValueNotNull(name)) return null;
		return catalogueByRef[name];
	}

	/// <summary>
	/// This is only for handling PowerUps hackery. AVOID USING IF POSSIBLE!
	/// </summary>
	public string PowerupNameForId(int powerUpId){
		// Linear scan of Powerup-type items comparing their "id" trait; logs and returns null when
		// none matches.
		if (catalogueByType.ContainsKeyAndValueNotNull("Powerup")){
			foreach (Item powerUp in catalogueByType["Powerup"].Values){
				int itemPowerUpId = Convert.ToInt32(powerUp["id"]);
				if(powerUpId == itemPowerUpId){
					return powerUp.Ref;
				}
			}
		}
		VelrilixDebug.LogError("Failed to match PowerUp ID ("+powerUpId+") with catalouge");
		return null;
	}

	public List<Item> GetItemsOfType(string type){
		if(!catalogueByType.ContainsKeyAndValueNotNull(type)) return new List<Item>();
		return catalogueByType[type].Values.ToList();
	}

	public List<Item> GetItemsOfCategory(string category){
		if(!catalogueByCategory.ContainsKeyAndValueNotNull(category)) return new List<Item>();
		return catalogueByCategory[category].Values.ToList();
	}

	public bool ItemExists(string name){
		return catalogueByRef.ContainsKeyAndValueNotNull(name);
	}

	public string GetTypeForItem(string name){
		if(!catalogueByRef.ContainsKeyAndValueNotNull(name)) return null;
		return catalogueByRef[name].Type;
	}

	public List<PowerUpData> PowerUpsIncludingZeroQuantity() {
		var powerUpsData = new List<PowerUpData>();
		// Uses the type index, whose key is "Powerup" with a capital P, unlike the lowercase
		// category of the same name.
		var collectableData = GetItemsOfType("Powerup");
		if (collectableData == null) return powerUpsData;
		foreach (Item item in collectableData) {
			// 'uncommon_2' should not appear in the UI
			if(item.Ref == "uncommon_2") continue;
			var powerUpData = new PowerUpData(item);
			powerUpsData.Add(powerUpData);
		}
		return powerUpsData;
	}
}
