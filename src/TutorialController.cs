/*
 * Tracks which steps of the first-play tutorial a player has finished, keeps that progress in a
 * local JSON file, and manages pointer arrows tied to each step. LoadContent reads the saved file
 * into the data store first, converting a legacy XML or binary file to JSON if one is found.
 * UpdateTutorialStatus is the path for recording progress: it clears the step's arrows, sends an
 * analytics event, sets the flag, saves, and can post a tutorial state to the server.
 * GetIsTutorialStepComplete reads the same flags, so a step already marked is never processed
 * twice.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework;
using com.adjust.sdk;

public class TutorialController : BaseController
{
	#region PUBLIC PROPERTIES
	/// <summary>
	/// Arrows are grouped by the step that created them, so finishing or removing a step can find
	/// and clear every arrow for that step at once.
	/// </summary>
	public Dictionary<TutorialStep, List<GameObject>> tutorialArrows;
	public float tutorialBotScale = 1.25f;
	/// <summary>
	/// Type name passed to System.Type.GetType when a legacy XML save is read; it must resolve to
	/// TutorialDataStore or that read falls back to an empty store.
	/// </summary>
	public string dataType = "TutorialDataStore";
	public string tutorialStageKey = "stage1";
	/// <summary>
	/// Resources path loaded by InstantiateArrow on every call.
	/// </summary>
	public string arrowPrefab = "Prefabs/Tutorial/TutorialPointerView";
	#endregion
	#region PRIVATE PROPERTIES
	/// <summary>
	/// Replaced by LoadContent with the saved progress; every read and write of step flags goes
	/// through this instance.
	/// </summary>
	private TutorialDataStore data = new TutorialDataStore();
	#endregion
	// Constructors
	public TutorialController()
	{
		tutorialArrows = new Dictionary<TutorialStep, List<GameObject>>();
	}

	/// <summary>
	/// Saved progress is read before the base loading runs.
	/// </summary>
	public override void LoadContent ()
	{
		ReadTutorialStatusFromFile();
		base.LoadContent();
	}

	// Get whether actions that could progress tutorial should be locked
	public bool ShouldLockActionsOnLobbyScreen()
	{
		// Always returns false, so callers never lock lobby actions on tutorial grounds.
		return false;
	}
	
	// Sets the tutorial complete
	public void SetHasCompletedTutorial(string serverState, bool reportToServer = true) {
		// Marks ten of the sixteen steps; UsedPowerup, IncreasedHighStakesBet and the four powerup
		// card steps are left as they are. Each call saves and may post to the server only if its
		// step was not already complete.
		UpdateTutorialStatus(TutorialStep.ClickedJakesShakes, reportToServer);
		UpdateTutorialStatus(TutorialStep.SawTutorialTips, reportToServer);
		UpdateTutorialStatus(TutorialStep.PressedBingoButton, reportToServer);
		UpdateTutorialStatus(TutorialStep.SawSlotMachine, reportToServer);
		UpdateTutorialStatus(TutorialStep.LeftSlots, reportToServer);
		UpdateTutorialStatus(TutorialStep.PlayedRiggedGame, reportToServer);
		UpdateTutorialStatus(TutorialStep.RiggedSlotSpin1, reportToServer);
		UpdateTutorialStatus(TutorialStep.RiggedSlotSpin2, reportToServer);
		UpdateTutorialStatus(TutorialStep.SawWelcomeMessage, reportToServer);
		UpdateTutorialStatus(TutorialStep.ClickedLobbySwitch, reportToServer);
		// Writes once more here, so the file is saved even when every step above was already
		// complete and no call saved anything.
		SaveToFile();
		
		// Sent on every call, even when the player had already finished all these steps.
		BingoPop.LogFBEvent("fb_mobile_tutorial_completion");
	}

	// Instantiate a TutorialPointerView
	public GameObject InstantiateArrow(TutorialStep tutorialStep, float rotX = 0, float rotY = 0, float rotZ = 0) {
		// Spawned at the world origin, with the given Euler angles in degrees as its rotation.
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(arrowPrefab), Vector3.zero, Quaternion.Euler(rotX, rotY, rotZ));
		// Creates the step's list on first use, so later arrows for the same step add to it rather
		// than replace it.
		if (!tutorialArrows.ContainsKey(tutorialStep)) { tutorialArrows.Add(tutorialStep, new List<GameObject>()); }
		tutorialArrows[tutorialStep].Add(go);
		return go;
	}

	// Remove the arrows tied to a tutorial step
	public void RemoveArrows(TutorialStep tutorialStep) {
		// A step with no registered arrows is left untouched.
		if (tutorialArrows.ContainsKey(tutorialStep)) {
			foreach (GameObject go in tutorialArrows[tutorialStep]) {
				// The exit animation is only requested on active arrows; every arrow is then
				// destroyed in the same pass.
				if (go.activeInHierarchy) {
					go.GetComponentInChildren<Animator>().SetBool("exit", true);
				}
				GameObject.Destroy(go);
			}
			tutorialArrows.Remove(tutorialStep);
		}
	}
	
	// Animate down a specific arrow
	public void RemoveArrow(TutorialStep tutorialStep, GameObject arrow) {
		// Fires the exit trigger but neither destroys the arrow nor drops its key, so an empty
		// list can remain under the step.
		Animator anim = arrow.GetComponentInChildren<Animator>();
		if (anim != null) {
			anim.SetTrigger("exit");
		}
		if (tutorialArrows.ContainsKey(tutorialStep)) {
			tutorialArrows[tutorialStep].Remove(arrow);
		}
	}
	
	// Show a popup asking the user to play the first stage before exploring the lobby
	public void ShowFinishTutorialPopup() {
		string messageText;
		string iconKey;
		
		// The popup appears only until Jake's Shakes has been clicked; after that the method
		// returns without showing anything.
		if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialStep.ClickedJakesShakes)) {
			messageText = "Please play a round on Jake's Shakes\nbefore exploring Solitaire Wild!";
			iconKey = "Sprites/Lobby/StageBubbles/stage1Bubble";
		} else {
			// No more popups once they have finished their first round
			return;
		}

		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView(messageText, ViewDescriptionHelper.GetView("JakesShakesPopup"),
			iconKey, false, false, "BP#Ok", null, null, null, "Prefabs/Dialogs/GenericWindowView", true, null);
		// Moves the icon 0.15 units down and resets its scale to 1.
		Vector3 lP = window.iconImage.transform.localPosition;
		window.iconImage.transform.localPosition = new Vector3(lP.x, lP.y - 0.15f, lP.z);
		window.iconImage.transform.localScale = new Vector3(1f, 1f, 1f);

		window.SetAutoCloseOnConfirm(true);
		window.Show();
	}

	// Get whether a tutorial step is complete
	public bool GetIsTutorialStepComplete(TutorialStep tutorialStep) {
		// Returns the stored flag for each step; any value without a case reads as not complete.
		switch (tutorialStep) {
			case TutorialStep.ClickedJakesShakes:
				return data.clickedJakesShakes;
			case TutorialStep.UsedPowerup:
				return data.usedPowerup;
			case TutorialStep.SawTutorialTips:
				return data.sawTutorialTips;
			case TutorialStep.PressedBingoButton:
				return data.pressedBingoButton;
			case TutorialStep.SawSlotMachine:
				return data.sawSlotMachine;
			case TutorialStep.LeftSlots:
				return data.leftSlots;
			case TutorialStep.PlayedRiggedGame:
				return data.playedRiggedGame;
			case TutorialStep.RiggedSlotSpin1:
				return data.riggedSlotSpin1;
			case TutorialStep.RiggedSlotSpin2:
				return data.riggedSlotSpin2;
			case TutorialStep.SawWelcomeMessage:
				return data.sawWelcomeMessage;
			case TutorialStep.IncreasedHighStakesBet:
				return data.increasedHighStakesBet;
			case TutorialStep.ClickedPowerupCardArrow:
				return data.clickedPowerupCardArrow;
			case TutorialStep.ClickedLobbySwitch:
				return data.clickedLobbySwitch;
			case TutorialStep.ClickedPowerupCard1:
				return data.clickedPowerupCard1;
			case TutorialStep.ClickedPowerupCard2:
				return data.clickedPowerupCard2;
			case TutorialStep.ClickedPowerupCard3:
				return data.clickedPowerupCard3;
            default:
                return false;
		}
	}

	// Marks the powerup steps of the tutorial complete
	public void HandlePowerupsV2() {
		StageData s = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey("stage1");
		
    	// Each of these four saves and may post to the server, but only if that step was not
    	// already marked.
    	UpdateTutorialStatus(TutorialStep.UsedPowerup, true);
    	UpdateTutorialStatus(TutorialStep.PressedBingoButton, true);
    	UpdateTutorialStatus(TutorialStep.RiggedSlotSpin1, true);
    	UpdateTutorialStatus(TutorialStep.RiggedSlotSpin2, true);
	}
	
	// Tutorial states reported to the server
	public class State {
		/// <summary>
		/// String values posted under the "state" key to the tutorial endpoint.
		/// </summary>
		public static string Complete = "complete";
		public static string ClickedLobbySwitch = "clicked_lobby_switch";
		public static string UnityComplete = "unity_complete";
	}
	
	// Report tutorial state to server after various states are completed
	private void HandleReportingTutorialStateToServer()
	{
		// Reports clicked_lobby_switch once the lobby switch was clicked, otherwise unity_complete once the first steps are done.
		if (GetIsTutorialStepComplete(TutorialStep.ClickedLobbySwitch) && Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable()) {
			// Because UpdateTutorialStatus calls this after every newly completed step, this POST
			// repeats each time a further step is completed while the lobby switch flag is set.
			VelrilixWeb.MakeRequest(Singleton<BingoPop>.Instance.userController.Endpoints.Tutorial, VelrilixRequestType.POST,
				new Dictionary<string, object>{{ "state", State.ClickedLobbySwitch }});
		} else if (GetIsTutorialStepComplete(TutorialStep.PressedBingoButton) && GetIsTutorialStepComplete(TutorialStep.UsedPowerup) &&
			GetIsTutorialStepComplete(TutorialStep.SawWelcomeMessage) && GetIsTutorialStepComplete(TutorialStep.RiggedSlotSpin1) &&
			Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable()) {
			// Also needs network access; when offline, nothing is sent and nothing is queued.
			VelrilixWeb.MakeRequest(Singleton<BingoPop>.Instance.userController.Endpoints.Tutorial, VelrilixRequestType.POST,
			new Dictionary<string, object>{{ "state", State.UnityComplete }});
		}
	}
	
	/// <summary>
	/// Adding a step means adding a case in GetIsTutorialStepComplete, one in UpdateTutorialStatus
	/// and a key in SaveToFile, or the step will never read as complete or be saved.
	/// </summary>
	public enum TutorialStep {
		ClickedJakesShakes,
		UsedPowerup,
		SawTutorialTips,
		PressedBingoButton,
		SawSlotMachine,
		LeftSlots,
		PlayedRiggedGame,
		RiggedSlotSpin1,
		RiggedSlotSpin2,
		SawWelcomeMessage,
		IncreasedHighStakesBet,
		ClickedPowerupCardArrow,
		ClickedLobbySwitch,
		ClickedPowerupCard1,
		ClickedPowerupCard2,
		ClickedPowerupCard3
	}

	// Marks a tutorial step complete, saves it and optionally reports to the server
	public void UpdateTutorialStatus(TutorialStep tutorialStep, bool reportToServer = true) {
		// Only save / update if something changes
		if (!GetIsTutorialStepComplete(tutorialStep)) {
      
      		// Destroy any arrows tied to that step
      		if (tutorialArrows.ContainsKey(tutorialStep)) {
				// An arrow that is still active only gets its exit animation here and is not
				// destroyed; null or inactive arrows are passed to Destroy.
				foreach (GameObject go in tutorialArrows[tutorialStep]) {
					if (go != null && go.activeInHierarchy) {
						go.GetComponentInChildren<Animator>().SetBool("exit", true);
					} else {
						GameObject.Destroy(go);
					}
				}
				// The step's list is dropped either way, so active arrows are no longer tracked
				// after this.
				tutorialArrows.Remove(tutorialStep);
      		}
		
			// Sent before the flag is set, once for each step the first time it is completed.
			AnalyticsLogger.Create("ftue", tutorialStep.ToString()).Send();
			// Every case sets one flag and saves right away, so each new step is written to disk
			// as soon as it is recorded.
			switch(tutorialStep) {
				case TutorialStep.ClickedJakesShakes:
					data.clickedJakesShakes = true;
					SaveToFile();
					// Only the first step also sends the attribution event.
					LogTutorialCompleted();
					break;
				case TutorialStep.UsedPowerup:
					data.usedPowerup = true;
					SaveToFile();
					break;
				case TutorialStep.SawTutorialTips:
					data.sawTutorialTips = true;
					SaveToFile();
					break;
				case TutorialStep.PressedBingoButton:
					data.pressedBingoButton = true;
					SaveToFile();
					break;
				case TutorialStep.SawSlotMachine:
					data.sawSlotMachine = true;
					SaveToFile();
					break;
				case TutorialStep.LeftSlots:
					data.leftSlots = true;
					SaveToFile();
					break;
				case TutorialStep.PlayedRiggedGame:
					data.playedRiggedGame = true;
					SaveToFile();
					break;
				case TutorialStep.RiggedSlotSpin1:
					data.riggedSlotSpin1 = true;
					SaveToFile();
					break;
				case TutorialStep.RiggedSlotSpin2:
					data.riggedSlotSpin2 = true;
					SaveToFile();
					break;
				case TutorialStep.SawWelcomeMessage:
					data.sawWelcomeMessage = true;
					SaveToFile();
					break;
				case TutorialStep.IncreasedHighStakesBet:
					data.increasedHighStakesBet = true;
					SaveToFile();
					break;
				case TutorialStep.ClickedPowerupCardArrow:
					data.clickedPowerupCardArrow = true;
					SaveToFile();
					break;
				case TutorialStep.ClickedLobbySwitch:
					data.clickedLobbySwitch = true;
					SaveToFile();
					break;
				case TutorialStep.ClickedPowerupCard1:
					data.clickedPowerupCard1 = true;
					SaveToFile();
					break;
				case TutorialStep.ClickedPowerupCard2:
					data.clickedPowerupCard2 = true;
					SaveToFile();
					break;
				case TutorialStep.ClickedPowerupCard3:
					data.clickedPowerupCard3 = true;
					SaveToFile();
					break;
			}

			// Passing false records and saves the step without contacting the server.
			if (reportToServer) { HandleReportingTutorialStateToServer(); }
		}
	}
	
	// Log that the tutorial is completed
	private void LogTutorialCompleted()
	{
		// Skipped entirely when offline; the event is not retried later.
		if (Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable()) {
			// Any exception from building or tracking the event is caught and ignored, so
			// attribution cannot interrupt tutorial progress.
			try
			{
				var e = new AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
				e.addCallbackParameter("user_id", Singleton<BingoPop>.Instance.userController.id);
				Adjust.trackEvent(e);
			}
			catch {
				
			}
		}
	}

	// Read from local binary file
	private void ReadTutorialStatusFromFile() {
		// A null result means no saved progress could be read; a fresh store is then written so a
		// file exists from then on.
		data = ReadSavedData();
		if (data == null) {
			data = new TutorialDataStore();
			SaveToFile();
		}
	}

	private string FilePath() {
		// JSON save location in the private persistent folder; the legacy binary and XML files sit
		// in the plain persistent folder instead.
		return FileHelper.PrivatePersistentPath() + "/" +  "tutorial" + FileHelper.FILE_EXTENSION;
	}
	
	private string FilePathBinary() {
		return FileHelper.PersistentPath()+"/tutorial.bp";
	}
	
	// Unserialize class from binary
	private TutorialDataStore ReadSavedData()
	{
		TutorialDataStore storage = null;
	
		string filePath = FilePath();
		string filePathBinary = FilePathBinary();
		// Derives the legacy XML path from the binary one, for example ".../tutorial.bp" becomes
		// ".../tutorial.xml".
		string filePathBinaryXml = filePathBinary.Replace(".bp", ".xml");
		
		// Checks run in order XML, then binary, then JSON; a legacy file wins over any JSON file
		// present, and it is converted and then deleted.
		if (VelrilixFile.Exists(filePathBinaryXml))
		{
			System.IO.FileStream fs = null;
			try
			{
				fs = new System.IO.FileStream(filePathBinaryXml, System.IO.FileMode.Open);
				// If the type name does not resolve, the serializer constructor throws, the
				// exception is caught below and the read falls back to an empty store.
				System.Type type = System.Type.GetType(dataType);
				var serializer = new System.Xml.Serialization.XmlSerializer(type);
				storage = serializer.Deserialize(fs) as TutorialDataStore;
			}
			catch
			{
			}
			finally
			{
				if (fs != null) {
					fs.Close();
				}
			}
			// An unreadable XML file still ends as an empty store, so the conversion and deletion
			// below always happen.
			if (storage == null) { storage = new TutorialDataStore(); }
			// SaveToFile writes from the field, not from storage, so the field must be set before
			// saving or the old contents would be written.
			data = storage;
			
			SaveToFile();
			VelrilixFile.Delete(filePathBinaryXml);
		}
		// If a binary file is found update it and convert it to a json format
		else if (VelrilixFile.Exists(filePathBinary))
		{
			// The field is set here for the same reason, so the JSON save below writes the
			// converted data before the binary file is deleted.
			data = storage = (TutorialDataStore) SerializationHelper.ReadBinaryFile(filePathBinary);
			// Will re-save as json automatically anyway
			SaveToFile();
			VelrilixFile.Delete(filePathBinary);
		} else {
			// The result of ParseJson is returned as is; the caller treats null as no saved
			// progress.
			storage = TutorialDataStore.ParseJson((Dictionary<string, object>)JSONHelper.Parse(FileHelper.Load(filePath)));
		}
		return storage;
	}
	
	// Saves tutorial information
	private void SaveToFile() {
		VelrilixDebug.Log("TutorialController::saveToFile: " + FilePath());

		// ReadSavedData passes this dictionary's parsed form to TutorialDataStore.ParseJson, so
		// these key names are the on-disk format and must stay in step with it.
		Dictionary<string, object> json = new Dictionary<string, object>();
		
		json.Add("clickedJakesShakes", data.clickedJakesShakes);
		json.Add("sawTutorialTips", data.sawTutorialTips);
		json.Add("pressedBingoButton", data.pressedBingoButton);
		json.Add("sawSlotMachine", data.sawSlotMachine);
		json.Add("leftSlots", data.leftSlots);
		json.Add("playedRiggedGame", data.playedRiggedGame);
		json.Add("riggedSlotSpin1", data.riggedSlotSpin1);
		json.Add("riggedSlotSpin2", data.riggedSlotSpin2);
		json.Add("sawWelcomeMessage", data.sawWelcomeMessage);
		json.Add("clickedPowerupCardArrow", data.clickedPowerupCardArrow);
		json.Add("clickedLobbySwitch", data.clickedLobbySwitch);
		json.Add("increasedHighStakesBet", data.increasedHighStakesBet);
		json.Add("usedPowerup", data.usedPowerup);
		json.Add("clickedPowerupCard1", data.clickedPowerupCard1);
		json.Add("clickedPowerupCard2", data.clickedPowerupCard2);
		json.Add("clickedPowerupCard3", data.clickedPowerupCard3);
		
		// The whole file is rewritten on each save, with all sixteen flags.
		FileHelper.Save(FilePath(), JSONHelper.ToJson(json));
	}
}
