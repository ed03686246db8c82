/*
 * Leader list that uses the XP row prefab and passes each row the current screen type and whether
 * its entry is an ellipsis placeholder.
 */
using UnityEngine;

public class XpLeaderListView : LeaderListView {

	protected override void Start() {
		base.Start();
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
	}

	public override string PrefabPath() {
		return "Prefabs/Leaderboards/XpLeaderListViewItem";
	}

	protected override ListViewItem InstantiateListViewItem(int index, object item) {
		// The cast relies on the base creating rows from the prefab named by PrefabPath.
		XpLeaderListViewItem leaderItem = (XpLeaderListViewItem)base.InstantiateListViewItem(index, item);
		leaderItem.screenType = leaderboardType;
		
		LeaderboardData.Leader leader = item as LeaderboardData.Leader;
		leaderItem.isDotDotDot = leader.isEllipsis;

		return leaderItem;
	}
}
