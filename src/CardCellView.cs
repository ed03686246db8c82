/*
 * Shows one numbered cell of a card and keeps it in step with that cell's data. Initialize must
 * run before the cell can react to anything. It binds the cell to its card and cell data, sets the
 * label and subscribes to cell state, power-up and bingo-count changes. Each of those changes is
 * forwarded to the card logic, or the reward tiles are drawn. A click is passed to the owning
 * CardView, and the label pops if the number has not been called. Daub and reward visuals are
 * created lazily under this cell. With debug auto-daubing on, the cell marks itself whenever a
 * newly drawn ball matches its number.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CardCellView : ButtonDelegate
{
	public CardView cardView { get; set; }
	public int cardIndex;
	public int row;
	public int column;

	public GameObject label;
	public BPText labelText;

	public GameObject rewardsAnchor { get; set; }

	public DaubView daub;
	public GameObject customObject;

	public CardCellData cellData;
	public bool cardInitialized = false;

	private CardData cardData;
	/// <summary>
	/// This flag is true while the pop animation runs, so repeated clicks cannot stack pops on the
	/// label.
	/// </summary>
	private bool isPopping;

	protected override void Awake ()
	{
		base.Awake ();

		labelText = this.label.GetComponent<BPText>();
	}

	// Use this for initialization
	void Start()
	{
		BPButton button = GetComponent<BPButton>();
		// The button fires on mouse down rather than on release.
		if (button != null)
			button.SetClickOnMouseDown(true);

		var stageData = GameController.CurrentStage();
		var cellFontSpecifier = stageData.style.CellFontSpecifier(this.row, this.column);
		SetFontOnLabel(cellFontSpecifier);

		// do this after setting size to true, cause the label calculates using its size then offsets.
		label.transform.Translate(stageData.style.CellLabelOffset(this.row, this.column));

		if (BingoEnvironment.Instance.DebugAutoDaubing)
		{
			// Auto-daubing subscribes to the game-wide current-ball key, so OnDestroy must remove
			// the same handler.
			GameController.KV().AddValueObserver<int>(GameData.KV.CurrentBall, this.CurrentBallChangedAutoDaub);
		}
	}

	void OnDestroy()
	{
		if (BingoEnvironment.Instance.DebugAutoDaubing && Singleton<BingoPop>.Instance != null)
		{
			GameController.KV().RemoveValueObserver<int>(GameData.KV.CurrentBall, this.CurrentBallChangedAutoDaub);
		}

		// cardData is set only by Initialize, so the unsubscribe runs only for cells that actually
		// subscribed.
		if (this.cardData != null)
		{
			this.cellData.kv.RemoveValueObserver<CardCellData.State>(CardCellData.KV.State, this.CellStateChanged);
			this.cellData.kv.RemoveEventObserver(CardCellData.Event.PowerUpRewardAdded, this.PowerUpRewardAdded);
			this.cardData.kv.RemoveValueObserver<int>(CardData.KV.NumBingos, this.NumBingosChanged);
		}
	}

	public override void OnClick()
	{
		this.cardView.OnCellClicked(this.row, this.column);
		
		// do a cool juicy poppy-kind-of-animation if the number has NOT been called
		if (!isPopping)
		{
			var card = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
			var cellData = card.GetCellData(row, column);

			// don't do it if it has been called, since shiny stuff
			if (!Singleton<BingoPop>.Instance.gameController.data.NumberCalled(cellData.number))
			{
				isPopping = true;
				Animated2D.PopAndJiggle(label, 0.2f, 0f, this.completePop);
			}
		}
	}

	void completePop()
	{
		isPopping = false;
	}
	
	void SetFontOnLabel(FontSpecifier specifier)
	{
		if (specifier != null)
		{
			specifier.ApplyToObjectUgui(this.label, true);
		}
		// The maximum size of 50 is applied even when the specifier is null.
		labelText.GetTextComponent().resizeTextMaxSize = 50;
	}
	
	public void Initialize(int cardIndex, CardView theCard)
	{
		this.cardIndex = cardIndex;
		this.cardView = theCard;

		// The row and column must already be set, for example from the prefab, because they pick
		// which cell's data this view binds to.
		this.cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(this.cardIndex);
		this.cellData =	this.cardData.GetCellData(this.row, this.column);
		
		this.labelText.SetText(string.Format("{0}", this.cellData.number), false, false);
		this.labelText.SetColor(Color.red);

		this.cellData.kv.AddValueObserver<CardCellData.State>(CardCellData.KV.State, this.CellStateChanged, true);
		this.cellData.kv.AddEventObserver(CardCellData.Event.PowerUpRewardAdded, this.PowerUpRewardAdded);
		
		this.cardData.kv.AddValueObserver<int>(CardData.KV.NumBingos, this.NumBingosChanged);
	}

	private void PrepareRewardAnchor()
    {
		// if this is the first time we're preparing to show a reward, create the rewardAnchor
		if (this.rewardsAnchor == null)
		{
			this.rewardsAnchor = new GameObject("_rewardAnchor");
			this.rewardsAnchor.transform.SetParent(this.transform, false);
			// As the first sibling, the anchor is drawn beneath the label and the daub that follow
			// it.
			this.rewardsAnchor.transform.SetAsFirstSibling();
			this.rewardsAnchor.AddComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.FitInParent;
		}
    }
	
	public void VisualizeStartingRewards()
	{
		this.cardInitialized = true;
		
		// initially adding rewards to the container without animating/scripting
		if (this.cellData.NumberOfRewards() > 0)
		{
			this.PrepareRewardAnchor();
			foreach (ContextualGameRewardData rewardData in this.cellData.AllRewards())
			{
				foreach (ContextualGameRewardDataElement rewardElement in rewardData.bundle)
				{
					// Each reward element gets its own random delay of 0 to 0.8 s, so rewards
					// across the card appear staggered instead of all at once.
					this.StartCoroutine(this.DelayedCellVisualize(this.rewardsAnchor, cellData.state, rewardElement, UnityEngine.Random.Range(0.0f, 0.8f)));
				}
			}
		}
		
		if (this.cellData.state == CardCellData.State.FreeDaub)
		{
			this.StartCoroutine(this.DelayedFreeDaubVisualize(this.gameObject, UnityEngine.Random.Range(0.0f, 0.8f)));
		}
	}
	
	IEnumerator DelayedCellVisualize(GameObject parent, CardCellData.State state, ContextualGameRewardDataElement gameReward, float delay)
	{
		yield return new WaitForSeconds(delay);
		CellVisualizer.VisualizeReward(parent, state, gameReward);
	}

	IEnumerator DelayedFreeDaubVisualize(GameObject parent, float delay)
	{
		yield return new WaitForSeconds(delay);
		CellVisualizer.VisualizeFreeDaub(parent);
	}

	public void HideDaub()
	{
		if(this.daub != null)
		{
			// The daub shrinks to 0.001 with an elastic ease over 0.3 s, and only then is it
			// disabled and the label shown again. Without a daub, the label is shown at once.
			Go.to(this.daub.gameObject.transform, 0.3f, new GoTweenConfig()
			      .scale(0.001f)
			      .setEaseType(GoEaseType.ElasticIn)
			      .onComplete(_ => {
					 this.daub.gameObject.SetActive(false);
					 this.label.SetActive(true);
			      })
			      );
		}
		else
		{
			this.label.SetActive(true);
		}
	}

	public void ShowDaub()
	{
		var stageData = GameController.CurrentStage();

		// The daub is built once per cell and reused. Later calls only reactivate it and replay
		// the 1.3-to-1 scale bounce over 0.15 s.
		if (daub == null)
		{
			string labelString = string.Format("{0}", this.cellData.number);
			daub = DaubView.InstantiateView(stageData.GetDauberStyle(), labelString);

			var aspectFitter = daub.gameObject.GetOrAddComponent<AspectRatioFitter>();
			aspectFitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;

			daub.gameObject.transform.SetParent(this.transform, false);
		}
		
		daub.gameObject.SetActive(true);
		
		daub.gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
		
		Go.to(daub.gameObject.transform, 0.15f, new GoTweenConfig()
		      .scale(1f)
		      .setEaseType(GoEaseType.BounceInOut)
		      	);
	}

	// KV Delegates
	
	public void CellStateChanged(object sender, object key, CardCellData.State state, CardCellData.State oldState)
	{
		Singleton<BingoPop>.Instance.gameController.logic.cardLogic.OnCellStateChanged(this, state);
	}
 
	public void CurrentBallChangedAutoDaub(object sender, object key, int index, int lastIndex)
	{
		if (Singleton<BingoPop>.Instance.gameController.data.state == GameData.State.InProgress
		    || Singleton<BingoPop>.Instance.gameController.data.state == GameData.State.ExtraCalls)
		{
			// Prevents autodaubing cells if the card has already bingo'd
			if (cardData.state == CardData.State.GoodBingo || (cardData.maxBingos != 0 && cardData.numBingos == cardData.maxBingos))
			{
				return;
			}

			var cellData = cardData.GetCellData(row, column);
			// Every ball drawn since the last notification is checked. For example, lastIndex 4
			// and index 6 check balls 5 and 6. Only an Unset cell becomes Daub, so an
			// already-changed state is never overwritten.
			for (int i = (lastIndex + 1); i <= index; ++i)
			{
				BallData ballData = Singleton<BingoPop>.Instance.gameController.data.GetBallData(i);
				if (ballData.number == cellData.number && cellData.state == CardCellData.State.Unset)
				{
					cellData.state = CardCellData.State.Daub;
				}
			}
		}
	}

	public void PowerUpRewardAdded(object sender, object key)
    {
		// The reward and state are read when the event fires. The tiles are built 0 to 0.6 s
		// later, and the anchor is created then if needed.
		var gameReward = ((CardCellData)sender).LatestReward();
		var state = ((CardCellData)sender).state;
		
		BPTimerController.ScheduleTimer(Random.Range(0f, 0.6f), () => {
            PrepareRewardAnchor();
            foreach (ContextualGameRewardDataElement rewardElement in gameReward.bundle) 
			{
				PowerUpVisualizer.VisualizePowerUpRewardTile(this.rewardsAnchor, state, rewardElement);
			}
        });
    }

	void NumBingosChanged(object sender, object key, int state, int oldState)
	{
		Singleton<BingoPop>.Instance.gameController.logic.cardLogic.OnNumBingosChanged(this, state);
	}
}
