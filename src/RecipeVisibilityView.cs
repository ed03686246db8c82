/*
 * Keeps its game object visible only while at least one of a set of recipes can be cooked, by
 * observing the inventory quantity of every reagent those recipes use. The recipe names come from
 * the inspector in Start or from a recipe group through SetRecipeGroup, and either path rebuilds
 * the observers from scratch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RecipeVisibilityView : MonoBehaviour
{
		public string[] recipes;
		public bool createFromScratch;

		protected RecipeData[] recipeData;
		protected string recipeGroup;

		/// <summary>
		/// Reagent keys that have an observer registered. This stops a reagent shared by several
		/// recipes from being registered twice, and it drives removal.
		/// </summary>
		private List<string> observingItems = new List<string>();

		void Start ()
		{
			if (!createFromScratch) {
				InitializeRecipeObserving ();
			} else {
				// With createFromScratch set, nothing is observed until SetRecipeGroup is called.
				recipes = new string[0];
			}
		}

		void InitializeRecipeObserving ()
		{
				// remove existing observers
				RemoveObservers ();

				// add observers
				recipeData = new RecipeData[recipes.Length];

				for (int i = 0; i < recipes.Length; i++) {
						// A recipe name that is not found leaves a null entry, which is skipped
						// below and in QuantityChanged.
						recipeData [i] = Singleton<BingoPop>.Instance.userController.recipes.GetRecipe (recipes [i]);
				}

				for (int i = 0; i < recipes.Length; i++) {
						if (recipeData[i] != null && recipeData[i].reagents != null) {
							foreach (KeyValuePair <string, int> e in recipeData[i].reagents) {
								if (!observingItems.Contains (e.Key)) {
									Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem (e.Key, 
									                                                                                 new KVObserver<int> (QuantityChanged), true);
									observingItems.Add (e.Key);
								}
							}
						}
				}
		}

		void RemoveObservers ()
		{
				if (Singleton<BingoPop>.Instance != null) {
						foreach (string key in observingItems) {
								Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem (key, 
										new KVObserver<int> (QuantityChanged));
						}
						
						observingItems.Clear ();
				}
		}

		void OnDestroy ()
		{
				RemoveObservers ();
		}

		public void SetRecipeGroup (string aRecipeGroup)
		{
			recipeGroup = aRecipeGroup;
			recipes = Singleton<BingoPop>.Instance.userController.recipes.GetRecipesOfGroup (recipeGroup).ToArray ();
			InitializeRecipeObserving ();
		}

		public void QuantityChanged (System.Object sender, System.Object key, int quantity, int oldQuantity)
		{
			// Any change to any reagent re-checks every recipe. The first cookable recipe shows
			// the object; if none can be cooked, it is hidden.
			for (int i = 0; i < recipeData.Length; i++) {
				if (recipeData [i] != null && recipeData [i].CanCookRecipe ()) {
						gameObject.SetActive(true);
						return;
				}	
			}
			
			gameObject.SetActive(false);
		}
		
}
