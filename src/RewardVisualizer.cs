/*
 * Routes each reward to the visualizer for its context; daub rewards are handled only for the xp
 * item, and contexts without a handler show nothing. Also holds a helper, used by the cell-cover
 * visualizers, that gives a cover's sound component a random stage sound.
 */
using UnityEngine;

public class RewardVisualizer {

	public static void VisualizeReward(GameObject parent, ContextualGameRewardDataElement reward)
	{
		System.Action<GameObject, ContextualGameRewardDataElement> handler = null;

		switch (reward.context) {
			case RewardConstants.Context.Daub:
				switch (reward.item) {
					case "xp":
						handler = RVDaubXp.Visualize;
					break;
				}
			break;
			case RewardConstants.Context.RewardTile:
				handler = RVRewardTile.Visualize;
			break;
			case RewardConstants.Context.Collectible:
				handler = RVCollectible.Visualize;
			break;
			case RewardConstants.Context.HiddenObject:
				handler = RVHiddenObject.Visualize;
			break;
			case RewardConstants.Context.HiddenObjectThief:
				handler = RVThief.Visualize;
			break;
			case RewardConstants.Context.NoHiddenObject:
				handler = RVNoHiddenObject.Visualize;
			break;
		}

		if (handler != null) {
			handler(parent, reward);
		}
	}

	public static void PlayCellCoverSound(GameObject cellCover, StageData stage)
	{
		// play cell cover sound
		PlaySound cellCoverSound =  cellCover.GetComponentInChildren<PlaySound>();
		if (cellCoverSound != null && stage.cellCoverSoundPaths.Count > 0) {
			// Random.Range with ints excludes its maximum, so the index runs from 0 to Count-1.
			// Nothing changes if the cover has no PlaySound or the stage lists no sounds.
			cellCoverSound.pathToFile = stage.cellCoverSoundPaths[Random.Range(0, stage.cellCoverSoundPaths.Count)];
		}
	}

}
