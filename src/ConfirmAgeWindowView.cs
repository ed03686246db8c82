// The game's age picker (missing from the first commit): a scroll list of ages (AgeView entries) to pick
// from; submitting an age of at least the minimum passes the age gate, a lower one locks the game for a
// while.
using UnityEngine;

public class ConfirmAgeWindowView : WindowController
{
	public const int MinimumAge = 18;
	public const int OldestAge = 99;

	public static string ConfirmAgePrefab = "Prefabs/Dialogs/ConfirmAgeWindow";

	public GameObject ageScrollContainer;
	public Transform ageList;
	public AgeView ageViewTemplate;
	public BPText selectedAgeText;

	private AgeView currentAgeView;

	public static ConfirmAgeWindowView InstantiateWindowView()
	{
		ConfirmAgeWindowView window = (ConfirmAgeWindowView)WindowController.InstantiateWindowView(ConfirmAgePrefab, ViewDescriptionHelper.GetView("ConfirmAgeWindow"));
		window.showCloseButton = ConditionalBool.False;
		return window;
	}

	public override void Start()
	{
		base.Start();
		for (int age = 1; age <= OldestAge; age++)
		{
			AgeView ageView = Instantiate(ageViewTemplate);
			ageView.transform.SetParent(ageList, false);
			ageView.confirmAgeWindowView = this;
			ageView.age = age;
			ageView.SetCurrent(false);
		}
		ageViewTemplate.gameObject.SetActive(false);
		ageScrollContainer.SetActive(false);
	}

	public void UpdateAgeView(AgeView ageView)
	{
		if (currentAgeView != null && currentAgeView != ageView)
		{
			currentAgeView.SetCurrent(false);
		}
		currentAgeView = ageView;
		selectedAgeText.SetText(ageView.age.ToString(), false);
	}

	public void SubmitAge()
	{
		if (currentAgeView == null)
		{
			ageScrollContainer.SetActive(true);
			return;
		}

		PlayerPrefs.SetInt(AgeGateView.NumberTriesKey, PlayerPrefs.GetInt(AgeGateView.NumberTriesKey, 0) + 1);
		if (currentAgeView.age >= MinimumAge)
		{
			PlayerPrefs.SetInt(AgeGateView.PassedAgeGateKey, 1);
			PlayerPrefs.Save();
			Hide();
			BingoPop.Instance.userController.DoAutoLoginToGoogleGameServices();
		}
		else
		{
			AgeGateView.LockOut();
			Hide();
			AgeGateView.InstantiateWindowView().Show();
		}
	}
}
