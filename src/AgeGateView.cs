// The game's age gate (missing from the first commit): before play the player confirms their age; the gate
// opens the age picker, or, for a player who gave an age under the minimum, stays shut until the lockout
// ends. Its keys in PlayerPrefs record the tries and the passed gate.
using System;
using UnityEngine;

public class AgeGateView : WindowController
{
	public const string NumberTriesKey = "age_gate_number_tries";
	public const string PassedAgeGateKey = "age_gate_passed";
	public const string LockedOutUntilKey = "age_gate_locked_out_until";
	public static readonly TimeSpan LockoutTime = TimeSpan.FromHours(24);

	public static string AgeGatePrefab = "Prefabs/Dialogs/AgeGateView";

	public BPText messageText;
	public BPUIButton continueButton;

	public static AgeGateView InstantiateWindowView()
	{
		AgeGateView window = (AgeGateView)WindowController.InstantiateWindowView(AgeGatePrefab, ViewDescriptionHelper.GetView("ConfirmAgeWindow"));
		window.showCloseButton = ConditionalBool.False;
		return window;
	}

	public static bool isLockedOut()
	{
		long lockedOutUntil;
		return PlayerPrefs.HasKey(LockedOutUntilKey)
			&& long.TryParse(PlayerPrefs.GetString(LockedOutUntilKey), out lockedOutUntil)
			&& DateTime.UtcNow.Ticks < lockedOutUntil;
	}

	public static void LockOut()
	{
		PlayerPrefs.SetString(LockedOutUntilKey, (DateTime.UtcNow + LockoutTime).Ticks.ToString());
		PlayerPrefs.Save();
	}

	public override void Start()
	{
		base.Start();
		if (isLockedOut())
		{
			messageText.SetText("BP#Sorry, you can't play right now. Please come back later.");
			continueButton.interactable = false;
		}
		else
		{
			messageText.SetText("BP#Please confirm your age to continue.");
			continueButton.onClick.AddListener(ContinueWithAge);
		}
	}

	// The player chose to give their age: the try is recorded and the age picker opens.
	public void ContinueWithAge()
	{
		PlayerPrefs.SetInt(NumberTriesKey, Mathf.Max(PlayerPrefs.GetInt(NumberTriesKey, 0), 0));
		PlayerPrefs.Save();
		Hide();
		ConfirmAgeWindowView.InstantiateWindowView().Show();
	}
}
