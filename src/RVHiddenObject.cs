/*
 * Shows a found hidden object on a bingo card cell. It lays a hit cell cover under the cell and
 * spawns the reward prefab with the collectible's sprite. After the stage's show delay, the prefab
 * jumps along precomputed bounce points into the card's collectable holder. Visualize claims the
 * first entry in the card's foundObjects that is not yet visualized, marks it, and passes its
 * index to AnimateTo, so each call uses up one slot in order. AnimateTo builds a single
 * GoTweenChain (delay, one linear move per bounce point, then a three-step squash and stretch) and
 * plays it unless the object's CollectibleRewardView is marked stolen.
 */
using UnityEngine;
using System.Collections.Generic;


public class RVHiddenObject {

	private const float AnimationJumpDuration = 0.6f;
	private const float AnimationBounceDuration = .2f;
	private const float AnimationDestroyDelay = 0.02f;
	/// <summary>
	/// Read from the current stage on every access, so a stage change takes effect immediately.
	/// </summary>
	private static float AnimationStartDelay { 
		get { return GameController.CurrentStage().rewardAnimationStartDelay; }
	}
	public static float AnimationShowDelay { 
		get { return GameController.CurrentStage().rewardAnimationShowDelay; }
	}
	// Total time before the animation is considered complete
	public static float TotalAnimationDuration {
		// Leaves out AnimationShowDelay and the three squash-and-stretch tweens appended after the
		// bounce.
		get { return AnimationStartDelay + AnimationJumpDuration + AnimationBounceDuration; }
	}

	// `parent` is the cell the visualisation is assosiated with
	public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
	{
		StageData stage = GameController.CurrentStage();
		GameObject cellCoverHit = null;

		// Cell Cover 
		CardCellView cellView = parent.GetComponent<CardCellView>();
		if (!stage.cellCoverHitPrefabPath.IsNullOrEmpty()) {
			// Non-generic cover paths are format strings filled with row then column, so row 2,
			// column 3 loads the asset named for that exact cell.
			if (!stage.cellCoverHitPrefabPath.Contains("CellCoverGeneric")) {
				cellCoverHit = Object.Instantiate (Resources.Load <GameObject>(string.Format(stage.cellCoverHitPrefabPath, cellView.row, cellView.column)));
			}
			// Use the new cellcover Prefabs
			else {
				cellCoverHit = Object.Instantiate (Resources.Load <GameObject>(stage.cellCoverHitPrefabPath));
				// Generic covers share one prefab and get their themed hit sprite from the stage's
				// folder.
				cellCoverHit.GetComponentInChildren<BPDynamicImage>().SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stage.stageRef + "/cellCoverHit.png", false, false);
			}
			RewardVisualizer.PlayCellCoverSound(cellCoverHit, stage);
			// worldPositionStays is false, so the cover keeps the prefab's local layout relative
			// to the cell.
			cellCoverHit.transform.SetParent(parent.transform, false);
		}
		else {
			VelrilixDebug.LogError("cellCoverHitPrefabPath.IsNullOrEmpty()");
		}

		if (!stage.rewardPrefabPath.IsNullOrEmpty()) {
			GameObject animate = Object.Instantiate(Resources.Load <GameObject>(stage.rewardPrefabPath)) as GameObject;

			if (cellCoverHit != null) {
				// Nested in the cover's first child and moved to first sibling, so it is drawn
				// before (behind) the cover's other children.
				animate.transform.SetParent(cellCoverHit.transform.GetChild(0), false);
				animate.transform.SetAsFirstSibling ();
			}
			else {
				animate.transform.SetParent(cellView.transform, false);
			}

			string imagePath = string.Empty;
			// imagePath stays empty when the catalogue's image name is null.
			string imageName = BingoPop.Instance.itemCatalogue.GetItem(reward.item)["image"].ToString();
			if (imageName != null) {
				imagePath = "Assets/Bundles/Auto/Sprites/Collectibles/" + imageName + ".png";
			}

			BPDynamicImage image = animate.GetComponentInChildren<BPDynamicImage>();
			image.SetBaseSprite(imagePath);

			CardData cardData = BingoPop.Instance.gameController.data.GetCardData(cellView.cardIndex);
			// Defaults to the last index when every entry is already visualized. For example, with
			// three found objects of which the first two are visualized, index 2 is chosen and
			// marked.
			int collectableIndex = cardData.foundObjects.Count - 1;
			for (int i = 0; i < cardData.foundObjects.Count; ++i) {
				if (cardData.foundObjects[i].hiddenObjectVisualized == false) {
					collectableIndex = i;
					cardData.foundObjects[i].hiddenObjectVisualized = true;
					break;
				}
			}
			// Kept inactive until the show-delay timer fires.
			animate.SetActive(false);
			BPTimerController.ScheduleTimer(AnimationShowDelay, 
				() => {
				// If the cell is no longer present in the scroll view (being rendered), then discard the info
				if(!cellView) {
					VelrilixDebug.LogError("RVHiddenObject.Visualize() cellView is null");
					return;
				}

				animate.SetActive(true);
				if(collectableIndex < cardData.foundObjects.Count) {
					// Because AnimateTo computes its targets in holder space, Vector3.zero lands
					// the object on the holder's origin. The callback runs when the first bounce
					// tween starts and reparents the object into the holder, which makes those
					// local targets apply.
					AnimateTo(parent, animate, collectableIndex, Vector3.zero, AnimationStartDelay, () => {
						if (stage.daubSelectAnimateSoundPaths.Count > 0) {
							BingoPop.Instance.audioManager.PlayRandomSound(stage.daubSelectAnimateSoundPaths, "sound_effects");
						}
						BingoPop.Instance.audioManager.PlayAudio("hidden_object_found", "game_general", stage.stageRef, "sound_effects");

						CardView cardView = cellView.cardView;
						GameObject collectableHolder = cardView.GetCollectableHolder(collectableIndex);
						animate.transform.SetParent(collectableHolder.transform, true);
					});
				}
			});
		}

		// These daub sounds play at once, not after the show delay; special objects take
		// precedence over plain hits.
		if (stage.IsSpecialObject(reward.item) && stage.daubSelectSpecialSoundPaths.Count > 0) {
			BingoPop.Instance.audioManager.PlayRandomSound(stage.daubSelectSpecialSoundPaths, "sound_effects");
		}
		else if (stage.daubSelectHitSoundPaths.Count > 0) {
			BingoPop.Instance.audioManager.PlayRandomSound(stage.daubSelectHitSoundPaths, "sound_effects");
		}

	}

	// `animate` is the object relative to `parent` being animated - it will be animated to a relative (`endPosition` y axis bounce)
	// NOTE: `endPosition` must be relative to a zeroed (position not scale) `parent`
	public static void AnimateTo(GameObject parent, GameObject animate, int collectableIndex, Vector3 endPosition, float delay, System.Action onStart = null)
	{
		CardCellView cellView = parent.GetComponent<CardCellView>();
		CardView cardView = cellView.cardView;
		StageData stage = GameController.CurrentStage();
		GoTweenChain chain = new GoTweenChain();
		chain.appendDelay (delay);

		// Looks up the same holder that Visualize's onStart later reparents into.
		GameObject collectableHolder = parent.GetComponent<CardCellView>().cardView.GetCollectableHolder(collectableIndex);

		Transform originalParent = animate.transform.parent;
		// Temporarily under the holder so that localPosition, and every bounce point derived from
		// it, is in holder space.
		animate.transform.SetParent(collectableHolder.transform, true);

		#region Generate bounce positions

		// Steps a simple projectile in 0.2 s increments: y gains velocity·dt and velocity gains
		// gravity·dt, with gravity raised to -78 once falling. Starting at y=10, the first point
		// is y=22 and velocity drops to 54.24. Points are added until y reaches the floor.
		List<Vector3> bouncePositions = new List<Vector3>();
		float velocity = 60f;
		float gravity = -28.8f;
		float floorY = endPosition.y;
		float dt = AnimationBounceDuration;

		Vector3 currentPosition = animate.transform.localPosition;
		while (currentPosition.y > floorY) {
			currentPosition.y += velocity * dt;
			velocity += gravity * dt;
			if (velocity < 0)
				gravity = -78f; // force down

			Vector3 position = currentPosition;
			bouncePositions.Add(position);
		}
		// If the start is already at or below the floor, no points exist and nothing is animated,
		// so onStart never runs.
		if (bouncePositions.Count < 1)
			return;
		// The last point has overshot below the floor, so it is snapped to the exact end position.
		bouncePositions[bouncePositions.Count - 1] = endPosition;

		// Move forward - Tween between each position in the list
		float duration = AnimationJumpDuration / bouncePositions.Count;
		float xDiff = (endPosition.x - animate.transform.localPosition.x) / (bouncePositions.Count - 1);
		for (int i = 0; i < bouncePositions.Count; ++i)
		{
			Vector3 movePos = bouncePositions[i];
			// x advances by equal steps from the start, so the final point reaches endPosition.x.
			// The tweens have not run yet, so localPosition is still the start here.
			movePos.x = animate.transform.localPosition.x + (i * xDiff);

			GoTween tween = new GoTween (animate.transform, duration, new GoTweenConfig ()
			                             .setEaseType (GoEaseType.Linear)
			                             .localPosition (movePos));

			// Runs once, after the chain's initial delay, as the first move begins.
			if (i == 0 && onStart != null) {
				tween.setOnStartHandler(delegate(AbstractGoTween a) {
					onStart();
				});
			}
			if (i == bouncePositions.Count - 1) {
				tween.setOnCompleteHandler(delegate(AbstractGoTween a) {
					// play land soundpath
					if (stage.daubSelectLandSoundPaths.Count > 0) {
						BingoPop.Instance.audioManager.PlayRandomSound(stage.daubSelectLandSoundPaths, "sound_effects");
					}
					BingoPop.Instance.audioManager.PlayAudio("hidden_object_land", "game_general", stage.stageRef, "sound_effects");

					if (cardView.animateCollectibleHolders) {
						if (cardView.animateCollectibleHolderItems) {
							cardView.collectibleHolderAnimatables.Add(animate.GetRectTransform());
						}

						// The in-progress flag stops landings from overlapping the holder nudge.
						// Each animatable slides to anchored y -15 over 0.85 s, and each chain's
						// completion clears the flag.
						if (!cardView.collectibleHolderAnimationInProgress && cardView.collectibleHolderAnimatables != null && cardView.collectibleHolderAnimatables.Count > 0) {
							cardView.collectibleHolderAnimationInProgress = true;
							foreach(RectTransform rT in cardView.collectibleHolderAnimatables) {
								GoTweenChain cellChain = new GoTweenChain();
								cellChain.append(new GoTween(rT, 0.85f, new GoTweenConfig ()
									.setEaseType (GoEaseType.SineOut)
									.anchoredPosition (new Vector3(0, -15, 0))));
								cellChain.play();
								cellChain.setOnCompleteHandler(delegate(AbstractGoTween __) {
									cardView.collectibleHolderAnimationInProgress = false;
								});
							}
						}
					}
				});
			}

			chain.append(tween);
		}

		// Back under the original parent until the chain runs. The targets computed above only
		// line up because onStart moves the object into the holder before the first move.
		animate.transform.SetParent(originalParent, true);
		animate.transform.SetAsFirstSibling ();
		Vector3 originalScale = animate.transform.localScale;

		// Each of the three squash steps lasts 0.6/9 ≈ 0.067 s, about 0.2 s in total.
		duration = AnimationJumpDuration / 9;
		chain.append(new GoTween (animate.transform, duration, new GoTweenConfig ()
		                          .setEaseType (GoEaseType.Linear)
		                          .scale (Vector3.Scale(originalScale, new Vector3 (0.9f, 1.3f, 1.0f)))));

		chain.append(new GoTween (animate.transform, duration, new GoTweenConfig ()
		                          .setEaseType (GoEaseType.Linear)
		                          .scale (Vector3.Scale(originalScale, new  Vector3 (1.2f, 0.95f, 1.0f)))));

		chain.append(new GoTween (animate.transform, duration, new GoTweenConfig ()
		                          .setEaseType (GoEaseType.Linear)
		                          .scale (originalScale)));

		chain.setOnCompleteHandler(delegate(AbstractGoTween a) {
			// Checks that the object still exists before triggering, since the chain can finish
			// after it is destroyed.
			if (animate && animate.name.StartsWith("HiddenObjectRewardGem")) {
				animate.GetComponent<Animator>().SetTrigger("Farkle");
			}
		});

		#endregion

		CollectibleRewardView rewardView = animate.GetComponent<CollectibleRewardView>();
		if (rewardView != null) {
			// A stolen reward's chain is never played. Otherwise the chain is stored on the view
			// so it can be reached later.
			if (!rewardView.stolen) {
				chain.play();
				rewardView.chain = chain;
			}
		}
		else {
			chain.play();
		}
	}
}
