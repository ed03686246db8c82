/*
 * Window where the player picks how many cherries (the inventory's Tokens) to turn into coins at
 * the configured rate. InstantiateWindowView builds the window, stores the converter data and
 * rate, and sets up the slider. The step buttons move the slider within its limits, and
 * SliderValueChanged mirrors the slider into the cherry and coin labels. ConvertCherriesToCoins
 * debits the cherries, credits cash to the reward wallet, and refreshes the slider two seconds
 * later. The window subscribes to network status in Start, unsubscribes in Hide, and hides itself
 * when the connection drops.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CherryConverterView : WindowController
{
    public static string CherryConverterPrefab = "Prefabs/LobbyView/CherryConverterView";
	public WindowStateController windowStateController;
	public GameObject spinner;
	public LobbySceneController lobbySceneController;
    public BPText cherryValueText;
    public BPText coinValueText;
	public Image coinImage;
	public Slider slider;
	public BPUIButton convertButton;
	CherryConverterData cherryConverterData;
    private int coinsPerCherry;

	public static CherryConverterView InstantiateWindowView()
	{
		CherryConverterView cherryConverterView = (CherryConverterView) CherryConverterView.InstantiateWindowView(CherryConverterView.CherryConverterPrefab, ViewDescriptionHelper.GetView("CherryConverterView"));
		cherryConverterView.lobbySceneController = Singleton<BingoPop>.Instance.lobbyController.lobbySceneController;
        OfflineWarningHelper.RegisterOnlineOnlyWindow(cherryConverterView);

		// The data must be set before RefreshView, which reads its active flag and starting
		// percentage.
		cherryConverterView.cherryConverterData = Singleton<BingoPop>.Instance.userController.cherryConverter.GetCherryConverterData();
        cherryConverterView.coinsPerCherry = cherryConverterView.cherryConverterData.coinsPerCherry;
        cherryConverterView.RefreshView(true);
		return cherryConverterView;
	}

    public override void Start()
    {
        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += new NetworkStatusObserver(this.NetworkStatusChanged);
    }

    public void SetTitle(string title)
	{
        view.SetTitle(title);
	}

	public override void Hide(float delay)
	{
		// Removing a new delegate for the same method detaches the one added in Start.
		Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= new NetworkStatusObserver(this.NetworkStatusChanged);
		AnalyticsLogger.Create("lobby", "cherry_converter_close").Send();
		base.Hide(delay);
	}

	public virtual new void NetworkStatusChanged(bool status)
	{
		if (!status)
		{
			Hide(0f);
		}
	}

	public void SliderValueChanged()
    {
        cherryValueText.GetTextComponent().text = TextHelper.AbbreviateWithThousandsThreshold(slider.value, 1000000, 2, 0);
        // The coin label shows the slider value times the rate: 250 cherries at 40 coins each
        // shows 10000 before formatting.
        coinValueText.GetTextComponent().text = TextHelper.AbbreviateWithThousandsThreshold(slider.value * coinsPerCherry, 1000000, 2, 0);
	}

	public void IncrementCherryValue(int incrementAmount = 1)
	{
		// The slider is raised only while the result stays within the cherry balance; with a
		// balance of 10 and the slider at 10, it stays at 10.
		if ((slider.value + incrementAmount) <= Singleton<BingoPop>.Instance.userController.Inventory.Tokens)
		{
            slider.value += incrementAmount;
		}

	}

	public void DecrementCherryValue(int decrementAmount = 1)
	{
		// The check is strict, so this cannot take the slider below 1: at 1, subtracting 1 gives 0
		// and nothing changes.
		if ((slider.value - decrementAmount) > 0)
		{
			slider.value -= decrementAmount;
		}
	}

    public void RefreshView(bool firstLoad = false)
    {
        int userCherries = Singleton<BingoPop>.Instance.userController.Inventory.Tokens;
		// For an inactive converter or an empty balance, the slider is pinned to 0 and the convert
		// button is greyed out and disabled.
		if (!cherryConverterData.active || userCherries <= 0)
		{
			slider.interactable = false;
            slider.minValue = 0;
			slider.maxValue = 0;
			slider.value = 0;
			convertButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
			convertButton.interactable = false;
		}
        else
        {
			slider.interactable = true;
            // The selectable range runs from one cherry up to the whole balance.
            slider.minValue = 1;
            slider.maxValue = userCherries;
			if (firstLoad)
			{
				float startingPercentage = 0.3f;
				// The server percentage is used only when it is positive, otherwise 30%; for
				// example, 7 cherries at 0.3 gives 2.1, which rounds up to 3.
				if (cherryConverterData.startingCherryPercentage != 0 && cherryConverterData.startingCherryPercentage > 0)
				{
					startingPercentage = cherryConverterData.startingCherryPercentage;
				}
				slider.value = Mathf.CeilToInt(userCherries * startingPercentage);
				// The labels are updated directly after the first value is set.
				SliderValueChanged();
			}
			else
			{
				// After a conversion the balance may have fallen, so the value is clamped to the
				// new maximum: 50 selected with 30 left gives 30.
				slider.value = Mathf.Min(slider.value, slider.maxValue);
			}
			convertButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
			convertButton.interactable = true;
		}
    }

	public void ConvertCherriesToCoins()
	{
		if (cherryConverterData.active)
		{
            
			int cherryTaken = (int) slider.value;
			int cherryBalance = Singleton<BingoPop>.Instance.userController.Inventory.Tokens;
			// The conversion runs only when the balance still covers the slider amount.
			if (cherryBalance >= cherryTaken)
			{
				// The button is disabled before the transaction and only turns back on with the
				// refresh two seconds later.
				convertButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
				convertButton.interactable = false;

				Singleton<BingoPop>.Instance.userController.Inventory.Transaction("tokens", -cherryTaken, "cherry_converter", "debit_cherries");
				// The coins credited are cherries times the rate: 25 cherries at 40 each credits
				// 1000 cash, starting from the button's position.
				int cashToAdd = cherryTaken * cherryConverterData.coinsPerCherry;
                Singleton<BingoPop>.Instance.rewardWalletController.CreditToRewardWallet("cash", cashToAdd, convertButton.GetRectTransform().position, "cherry_converter", "cherry_converter");

                // RefreshView without firstLoad clamps the slider to the new balance, or disables
                // it when nothing is left.
                VelrilixTimer.SetTimeout(2.0f, (() => {
                    RefreshView();
                }));
			}
		}
	}

    /// <summary>
    /// Spawns the burst prefab under the view at fromTransform and caps its particle count. Once
    /// the sprite has loaded, it sets the sprite, aims the well at toGameObject's position, and
    /// fixes the start size if overrideSize is non-zero.
    /// </summary>
    void DoParticleAnimation(int particleCount, string particleSpritePath, Vector3 fromTransform, GameObject toGameObject, float overrideSize = 0)
    {
        String particlePrefabPath = "Prefabs/ParticleSystems/gameSummaryWinningsBurst";
        if (particlePrefabPath != null && particleCount > 0)
        {
			GameObject particlePrefab = UnityEngine.Object.Instantiate(Resources.Load(particlePrefabPath)) as GameObject;
			particlePrefab.transform.SetParent(view.GetRectTransform(), false);
			particlePrefab.transform.position = fromTransform;
			BPParticleWell particleWell = particlePrefab.GetComponent<BPParticleWell>();
            particleWell.maxParticles = particleCount;

            ResourceHelper.LoadSprite(particleSpritePath, ((bool success, Sprite sprite) =>
            {
                particleWell.particleSprite = sprite;

                var particleWellTarget = toGameObject.transform.position;
                particleWell.SetTarget(particleWellTarget);

                if (overrideSize != 0)
                {
                    particleWell.startSizeRange = new Range(overrideSize, overrideSize);
                }
            }));

        }
    }

}
