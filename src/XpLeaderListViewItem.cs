using UnityEngine;

public class XpLeaderListViewItem : LeaderListViewItem {

	public BPText xpLeaderLabel;
	private bool XPLabelUpdated;

	protected override void Update() {
		base.Update();

		// The label is set on the first Update that runs in play mode and never again, so later
		// score changes do not update it.
		if(!XPLabelUpdated) {
			SetXPLabel();
		}
	}

	private void SetXPLabel()
	{
		if(Application.isPlaying)
		{
			xpLeaderLabel.SetText(BingoPop.Instance.userController.levelRequirements.LevelForXp((int)leader.score).ToString(), false, true);
			XPLabelUpdated = true;
		}
	}
}
