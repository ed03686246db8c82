/*
 * Shows or hides its game object according to whether the inventory holds any of the item named by
 * key. A quantity observer is registered in Start and removed on destroy, or swapped when SetKey
 * changes the item.
 */
using UnityEngine;
using System;

public class BPItemVisibilityView : MonoBehaviour
{
		public String key;

		/// <summary>
		/// Non-empty only while an observer is registered, so StopObservingKey removes at most
		/// once.
		/// </summary>
		private string observingKey;

		void Start ()
		{	
				StartObservingKey ();
		}

		void OnDestroy ()
		{
				// Removal is skipped when the singleton no longer exists.
				if (Singleton<BingoPop>.Instance != null) {
					StopObservingKey ();
				}
		}

		void StartObservingKey ()
		{
				if (!key.IsNullOrEmpty()) {
						StopObservingKey ();
						observingKey = key;

						if (!String.IsNullOrEmpty (key)) {
								Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem (key, 
										new KVObserver<int> (QuantityChanged), true);
						}						
				}
		}

		void StopObservingKey ()
		{
				if (!String.IsNullOrEmpty (observingKey)) {
						observingKey = null;

						Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem (key,
								new KVObserver<int> (QuantityChanged));
				}			
		}

		public void SetKey (String key)
		{
				StopObservingKey ();

				this.key = key;

				StartObservingKey ();
		}

		public void QuantityChanged (System.Object sender, System.Object key, int quantity, int oldQuantity)
		{
				// A destroyed Unity object compares equal to null, so a callback that arrives
				// after destruction logs an error instead of touching gameObject.
				if (this != null) {
						// A quantity of zero or less hides the object.
						gameObject.SetActive (quantity > 0);
				} else {
						VelrilixDebug.LogError("BPItemVisibilityView: QuantityChanged Error: object was destroyed, but is still observing the key: " + key);
				}
		}
}
