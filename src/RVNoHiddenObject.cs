/*
 * Shows a miss on a cell. It places the stage's miss cell cover centred in the cell, then plays
 * the general miss sound plus a random stage miss sound, falling back to a random hit sound when
 * the stage lists no miss sounds.
 */
using UnityEngine;


public class RVNoHiddenObject {

	private const float AnimationJumpDuration = 0.6f;
	private const float AnimationBounceDuration = .2f;

	// `parent` is the cell the visualisation is assosiated with
	public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
	{
		StageData stage = GameController.CurrentStage();

		// Cell Cover 
		CardCellView cellView = parent.GetComponent<CardCellView>();
		if (!stage.cellCoverMissPrefabPath.IsNullOrEmpty()) {
			GameObject cellCoverMiss;
			if (!stage.cellCoverMissPrefabPath.Contains("CellCoverGeneric")) {
				// Non-generic paths are format strings filled with the cell's row then column.
				cellCoverMiss = Object.Instantiate (Resources.Load <GameObject>(string.Format(stage.cellCoverMissPrefabPath, cellView.row, cellView.column)));
			}
			// Use the new cellcover Prefabs
			else {
				cellCoverMiss = Object.Instantiate (Resources.Load <GameObject>(stage.cellCoverMissPrefabPath));
				cellCoverMiss.GetComponentInChildren<BPDynamicImage>().SetBaseSprite("Sprites/Stages/Themes/" + stage.stageRef + "/cellCoverMiss");
			}
			RewardVisualizer.PlayCellCoverSound(cellCoverMiss, stage);
			// Scale is saved before reparenting and restored afterwards, and position is zeroed,
			// so the cover sits at the cell's origin at its prefab scale.
			Vector3 originalScale = cellCoverMiss.transform.localScale;
			cellCoverMiss.transform.SetParent(parent.transform, false);
			cellCoverMiss.transform.localPosition = Vector3.zero;
			cellCoverMiss.transform.localScale = originalScale;

		}
		else {
			VelrilixDebug.LogError("cellCoverMissPrefabPath.IsNullOrEmpty()");
		}

		BingoPop.Instance.audioManager.PlayAudio("hidden_object_miss", "game_general", stage.stageRef, "sound_effects");
		if (stage.daubSelectMissSoundPaths.Count > 0) {
			BingoPop.Instance.audioManager.PlayRandomSound(stage.daubSelectMissSoundPaths, "sound_effects");
		}
		else if (stage.daubSelectHitSoundPaths.Count > 0) {
			BingoPop.Instance.audioManager.PlayRandomSound(stage.daubSelectHitSoundPaths, "sound_effects");
		}
	}

}
