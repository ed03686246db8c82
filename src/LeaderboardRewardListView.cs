/*
 * A grid list of the current board's rewards, bound through ObservableCollectionView and filled
 * from the window state controller.
 */
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRewardListView : ObservableCollectionView<LeaderboardData.RewardInfo>
{
	public LeaderboardsWindowState controller;
	public RectTransform scrollRectTransform;
	public GridLayoutGroup gridLayoutGroup;

	protected override void Start()
	{
		// Fits three columns across the scroll area and keeps the prefab cell's aspect ratio. For
		// example, a 600-wide area with spacing 10 gives (600 - 20) / 3 ≈ 193.3 per cell. The
		// resize happens before base.Start runs.
		float ratio = gridLayoutGroup.cellSize.y / gridLayoutGroup.cellSize.x;
		float width = (scrollRectTransform.rect.width - gridLayoutGroup.spacing.x * 2) / 3;
		gridLayoutGroup.cellSize = new Vector2(width, width * ratio);

		base.Start();
	}

	public override ObservableCollection<LeaderboardData.RewardInfo> GetObservableCollection()
	{
		// Returns null for a board without rewards.
		if(controller.CurrentBoardHasRewards())
		{
			ObservableCollection<LeaderboardData.RewardInfo> outList = new ObservableCollection<LeaderboardData.RewardInfo>();
			foreach(LeaderboardData.RewardInfo rewardInfo in controller.GetCurrentBoardData().rewards)
			{
				// Rewards with no item are always kept. An item reward is dropped when its scaled
				// amount rounds to 0, so 0.4 is dropped and 0.6 is kept.
				if(rewardInfo.reward == null)
				{
					outList.Add(rewardInfo);
				}
				else
				{
					float amount = rewardInfo.GetScaledAmount();
					if(Mathf.RoundToInt(amount) > 0)
					{
						outList.Add(rewardInfo);
					}
				}
			}
			return outList;
		}
		return null;
	}

	public override string PrefabPath()
	{
		return "Prefabs/Leaderboards/LeaderboardRewardListViewItem";
	}
}
