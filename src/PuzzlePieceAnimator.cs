/*
 * Flies copies of the puzzle piece from the piece to a target whenever the stage's unmerged piece
 * count drops, then plays a starburst and a sound at the target. Each drop jiggles the source
 * piece and sets the number of flights from the size of the drop. The starts are staggered across
 * the shared add-pieces duration. Every timer is kept so it can be cancelled on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PuzzlePieceAnimator : PathAnimator
{
	public const float PuzzlePieceFlyDuration = 1.15f;

	public GameObject puzzlePiece;

	public GameObject handle;

	public GameObject target;

	public StarburstHelper starburst;
	/// <summary>
	/// Half-extents, in x and y, of the random offset added to each flight's path.
	/// </summary>
	public Vector2 randomRange;

	private string stageKey;
	private string itemKey;
	private List<BPTimer> timers = new List<BPTimer>();
	/// <summary>
	/// Captured in Start so each jiggle starts from the original scale, not from one already
	/// changed by a previous pop.
	/// </summary>
	private Vector3 basePuzzlePieceScale;

	/// <summary>
	/// Static, so every instance shares one list of sound paths, filled the first time any instance
	/// starts.
	/// </summary>
	private static List<string> swooshSoundPaths;
	private static List<string> postcardLandSoundPaths;

	private static float PuzzleJiggleDuration = 0.8f;
	private static string postcardAddSoundPath = "Audio/Menu/postcardAdd";
	private static string postcardAddFullSoundPath = "Audio/Menu/postcardAddFull";

	/// <summary>
	/// Set when the count reaches zero, so the source piece hides after its jiggle because no
	/// pieces remain.
	/// </summary>
	private bool HidePuzzlePieceAfterJiggle;

	private void Start()
	{
		basePuzzlePieceScale = puzzlePiece.transform.localScale;

		this.durationOfEachAnimation = PuzzlePieceFlyDuration;

		this.UpdateItemKey(LobbyController.CurrentStage().stageRef);
		if (swooshSoundPaths == null)
		{
			swooshSoundPaths = ResourceHelper.GetAssetPathsMatching("Audio/Menu/swoosh");
		}
		if (postcardLandSoundPaths == null)
		{
			postcardLandSoundPaths = ResourceHelper.GetAssetPathsMatching("Audio/Menu/postcardLand");
		}
	}

	private void OnDestroy()
	{
		if (Singleton<BingoPop>.Instance != null && this.itemKey != null && Singleton<BingoPop>.Instance.userController != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(this.itemKey, this.QuantityChanged);
		}
		// Pending timers are cancelled so no flight or finish callback runs after this component
		// is destroyed.
		foreach (BPTimer timer in this.timers)
		{
			if (timer != null)
			{
				timer.Cancel();
			}
		}
	}

	private void UpdateItemKey(string key)
	{
		this.stageKey = key;

		if (this.itemKey != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(this.itemKey, this.QuantityChanged);
		}

		this.itemKey = ItemConstants.Postcard.Unmerged(key);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(this.itemKey, this.QuantityChanged, true);
	}

	public override void StartAnimations (System.Action onFinish)
	{
		// Starts are spread evenly over 0.55 seconds: with 5 flights they begin at 0, 0.11, 0.22,
		// 0.33 and 0.44 seconds.
		this.durationBetweenStartOfAnimations = PostcardWindowState.AddPiecesAnimationDuration / numberOfAnimations;

		for (int i = 0; i < this.numberOfAnimations; ++i)
		{
			// The offset is drawn once per flight. The middle point gets half of it and the end
			// point all of it, so with z = -0.3 the path goes from -0.3 through -0.15 to -0.3 in
			// depth.
			Vector3 offset = new Vector3(Random.Range(-randomRange.x,randomRange.x), Random.Range(-randomRange.y,randomRange.y), -0.3f);
			BPTimer timer = BPTimerController.ScheduleTimer(durationBetweenStartOfAnimations * i, () =>
				{
					List<Vector3> points = new List<Vector3>()
					{

						this.puzzlePiece.transform.position+new Vector3(0f,0f,-0.3f),
						this.handle.transform.position+offset/2f,
						this.target.transform.position+offset
					};

					// A swoosh plays on launch and a landing sound on arrival, each picked at
					// random from the shared lists.
					Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(PuzzlePieceAnimator.swooshSoundPaths, "sound_effects");

					this.StartAnimation(points,() => 
						{
							Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(PuzzlePieceAnimator.postcardLandSoundPaths, "sound_effects");
						});
				});
			this.timers.Add(timer);
		}

		if (this.numberOfAnimations > 0)
		{
			BPTimer onFinishTimer = BPTimerController.ScheduleTimer(durationOfEachAnimation, onFinish);
			this.timers.Add(onFinishTimer);
		}
	}

	private void PlaySturburstAnimation()
	{
		StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(this.stageKey);
		// The fuller sound plays when the stage has merged enough pieces to redeem a postcard.
		if (BDRedeemPostcard.HasMergedEnoughToRedeemPostcard(stage))
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(PuzzlePieceAnimator.postcardAddFullSoundPath, "sound_effects");	
		}
		else
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(PuzzlePieceAnimator.postcardAddSoundPath, "sound_effects");
		}

		this.starburst.play();
		// The starburst is parented to this object without keeping its world position, then moved
		// onto the target.
		this.starburst.gameObject.transform.SetParent(this.transform,false);
		this.starburst.gameObject.transform.position = this.target.transform.position;
	}

	protected override GameObject PrepareObject()
	{
		// Each flight uses a fresh clone placed at the source piece's local position under the
		// same parent, with its image enabled and scaled to 0.72.
		GameObject instancedObject = GameObject.Instantiate(this.puzzlePiece);
		instancedObject.GetComponent<Image>().enabled = true;
		instancedObject.transform.SetParent(this.puzzlePiece.transform.parent, false);
		instancedObject.transform.localScale = new Vector3(.72f, .72f, .72f);
		instancedObject.transform.localPosition = this.puzzlePiece.transform.localPosition;

		return instancedObject;
	}


	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
	{
		// Only decreases animate; increases leave the piece untouched.
		if (quantity < oldQuantity)
		{
			puzzlePiece.transform.localScale = basePuzzlePieceScale;

			if (quantity == 0)
			{
				HidePuzzlePieceAfterJiggle = true;
			}
			else
			{
				HidePuzzlePieceAfterJiggle = false;
			}

			Animated2D.PopAndJiggle(puzzlePiece, PuzzleJiggleDuration, 0.0f, JiggleComplete);

			// One flight per piece removed, capped at 20, so a drop from 30 to 4 flies 20 pieces.
			this.numberOfAnimations = Mathf.Min(20,oldQuantity-quantity);

			this.StartAnimations(() =>
				{
					this.PlaySturburstAnimation();
				});
		}
	}

	private void JiggleComplete()
	{
		if (HidePuzzlePieceAfterJiggle)
		{
			HidePuzzlePieceAfterJiggle = false;
			puzzlePiece.SetActive(false);
		}
	}
}
