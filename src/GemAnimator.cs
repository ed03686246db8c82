using UnityEngine;
using System.Collections.Generic;

public class GemAnimator : PathAnimator
{
		/// <summary>
		/// Target is that the gems will fly to.
		/// </summary>
		public GameObject target;

		/// <summary>
		/// The item key. When item quantity is decreased the animation is started.
		/// </summary>
		public string itemKey;

		/// <summary>
		/// The height of the arc of the gem's path up to the target.
		/// </summary>
		public float arcHeight = 1f;

		/// <summary>
		/// Each gem's arc vertical position is differentiated by a random amount (+/-) this range.
		/// </summary>
		public float randomArcRange = 0.5f;
		
		/// <summary>
		/// At the end of the animation, the moving game objects will shrink down to this scale.
		/// </summary>
		public float shrinkTo = 0.6f;

		void Start ()
		{
				Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem (itemKey, 
						new KVObserver<int> (QuantityChanged), true);
		}

		void OnDestroy ()
		{
				if (Singleton<BingoPop>.Instance != null) {
						Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem (itemKey, 
								new KVObserver<int> (QuantityChanged));
				}
		}

		public override void StartAnimations (System.Action onFinish)
		{
				durationOfEachAnimation = 1.8f;
				easingType = GoEaseType.QuadOut;
				durationBetweenStartOfAnimations = durationOfEachAnimation / numberOfAnimations;

				for (int i = 0; i < numberOfAnimations; i++) {
						Vector3 arcOffset = new Vector3 (0f, arcHeight + UnityEngine.Random.Range (-randomArcRange, randomArcRange), 0f);
						BPTimerController.ScheduleTimer (durationBetweenStartOfAnimations * i, () => {
								List<Vector3> positions = new List<Vector3> { 
										transform.position, 
										new Vector3 ((transform.position.x + target.transform.position.x) / 2, target.transform.position.y, 0) + arcOffset,
										new Vector3 (target.transform.position.x, target.transform.position.y, 0) };
								StartAnimation (positions);
						});
				}
		}

		protected override GameObject PrepareObject ()
		{
				GameObject aGameObject = (GameObject)Instantiate (gameObject);
				Destroy (aGameObject.GetComponent <GemAnimator> ());
				aGameObject.transform.SetParent (transform.parent, false);
				aGameObject.GetRectTransform().sizeDelta = Vector2.zero;
				// move to foreground so the stages don't block them.
				aGameObject.transform.SetParent (gameObject.GetComponentInParents <DialogView> ().foreground.transform, true);
				aGameObject.transform.scaleTo (durationOfEachAnimation, shrinkTo);
				return aGameObject;
		}

		public void QuantityChanged (System.Object sender, System.Object key, int quantity, int oldQuantity)
		{
				if (quantity < oldQuantity) {
						numberOfAnimations = Mathf.Min (20, oldQuantity - quantity);
						StartAnimations (() => {
						});
				}
		}
}
