/*
 * Lays out winner entries in a horizontal strip and keeps the newest one in view. Observers add a
 * WinnerView when the latest winner changes and clear all entries when the game state returns to
 * None. They also rerun ResizeBar on layout changes and show or hide the panel to match the top
 * bar's state. Each entry is placed by rank at winnerSpacing intervals and slides in from the
 * right.
 */
using UnityEngine;

public class WinnersPanel : MonoBehaviour 
{
	#region Properties
	private const float WinnerAnimationDuration = 0.5f;
	#endregion

	#region Members

	public RectTransform area;
	public float winnerSpacing;

	private int winnerCount;
	private float padding;
	private int latestRank;

	#endregion

	#region Methods

	private void Start()
	{
		GameController.KV().AddValueObserver<WinnerData>(GameData.KV.LatestWinner, LatestWinnerChanged);
		GameController.KV().AddValueObserver<GameData.State>(GameData.KV.State, GameStateChanged);
		Singleton<LayoutManager>.Instance.kv.AddValueObserver<LayoutManager.Layout>(LayoutManager.KV.Layout, LayoutChanged, true);
		BingoPop.Instance.gameController.gameSceneController.topBarController.kv.AddValueObserver<TopBarController.State>(TopBarController.KV.State, TopBarStateChanged);
		// The starting x offset is kept as padding, which ResizeBar and RankingsMode use as the
		// strip's margin.
		padding = transform.localPosition.x;
	}

	private void OnDestroy()
	{
		GameController.KV().RemoveValueObserver<WinnerData>(GameData.KV.LatestWinner, LatestWinnerChanged);
		GameController.KV().RemoveValueObserver<GameData.State>(GameData.KV.State, GameStateChanged);
		BingoPop.Instance.gameController.gameSceneController.topBarController.kv.RemoveValueObserver<TopBarController.State>(TopBarController.KV.State, TopBarStateChanged);
		
		if (Singleton<LayoutManager>.Instance != null)
		{
			Singleton<LayoutManager>.Instance.kv.RemoveValueObserver<LayoutManager.Layout>(LayoutManager.KV.Layout, LayoutChanged);
		}		
	}

	public void AddWinner(WinnerData winner)
	{
		WinnerView winnerView = WinnerView.InstantiateView(winner);
		winnerView.transform.SetParent(transform, false);

		// Rank 1 sits at x 0 and rank 3 at 2 × winnerSpacing. The tween then starts each entry 1.3
		// area widths further right.
		winnerView.transform.localPosition = new Vector3(((winner.rank - 1) * winnerSpacing), 0, 0);
		winnerView.transform.localPositionFrom(WinnerAnimationDuration, new Vector3(area.rect.width * 1.3f, 0, 0) + winnerView.transform.localPosition).easeType = GoEaseType.QuadOut;

		latestRank = winner.rank;
		ResizeBar();
	}
	#endregion

	#region Layout

	private void LayoutChanged(object sender, object key, LayoutManager.Layout layout, LayoutManager.Layout oldLayout)
	{
		ResizeBar();
	}

	private void ResizeBar()
	{
		// Only half the area's width, less padding on both sides, counts as room. With width 1000,
		// padding 20 and spacing 50, totalWidth is 460, about 9.2 entries fit, and the threshold
		// becomes 6.
		float totalWidth = area.rect.width / 2.0f - 2.0f * padding;
		float maximumVisibleWinnerCount = totalWidth / winnerSpacing;
		int truncatedWinnerCount = (int)(maximumVisibleWinnerCount - 3);
		
		if (latestRank > truncatedWinnerCount)
        {
            // The strip slides left so the latest rank's slot ends near totalWidth, shifted by
            // this panel's own width from sizeDelta.
            this.GetRectTransform().localPositionTo(0.2f, new Vector3(-((latestRank - 1) * winnerSpacing) + totalWidth - (this.GetRectTransform().sizeDelta.x), 0, 0));
		}
	}

	public void RankingsMode()
	{
		// This should force the winner panel to be visible for the rankings mode of the top bar
		this.GetRectTransform().localPositionTo(0.2f, new Vector3(padding, 0, 0));
	}

	public void ClearWinners()
	{
		// Entries are destroyed, but latestRank keeps its value until the next AddWinner.
		foreach (Transform child in transform)
		{
			NotifyAndDestroy.Object(child.gameObject);
		}
	}

	#endregion

	#region Observing

	public void LatestWinnerChanged(object sender, object key, WinnerData latestWinner, WinnerData previousWinner)
	{
		AddWinner(latestWinner);
	}
	

	public void GameStateChanged(object sender, object key, GameData.State state, GameData.State lastState)
	{
		if (state == GameData.State.None)
		{
			// Game is not running, clear the winners
			ClearWinners();
		}
	}

	public void TopBarStateChanged(object sender, object key, TopBarController.State state, TopBarController.State lastState)
	{
		switch (state)
		{
			case TopBarController.State.Winners:
				this.gameObject.SetActive(true);
				break;
			case TopBarController.State.Rankings:
				this.gameObject.SetActive(true);
				// Rankings both shows the panel and slides it back to its padded start, undoing
				// any scroll from ResizeBar.
				RankingsMode();
				break;
			default:
				this.gameObject.SetActive(false);
				break;
		}
	}
	#endregion
}
