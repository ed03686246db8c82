/*
 * Holds one flag per tutorial step plus a version number and is marked Serializable. ParseJson
 * builds an instance from an already-decoded JSON object. For each recognised key that is present
 * with a non-null value, it converts that value with Convert.ToBoolean. Keys that are absent or
 * null leave the field at false.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class TutorialDataStore {
	public bool clickedJakesShakes = false;
	public bool sawTutorialTips = false;
	public bool pressedBingoButton = false;
	public bool sawSlotMachine = false;
	public bool leftSlots = false;
	public bool playedRiggedGame = false;
	public bool riggedSlotSpin1 = false;
	public bool riggedSlotSpin2 = false;
	public bool sawWelcomeMessage = false;
	public bool clickedPowerupCardArrow = false;
	public bool clickedLobbySwitch = false;
	public bool clickedPowerupCard1 = false;
	public bool clickedPowerupCard2 = false;
	public bool clickedPowerupCard3 = false;
	public bool increasedHighStakesBet = false;
	public bool usedPowerup = false;
	/// <summary>
	/// ParseJson never reads this field, so parsed instances keep 0.
	/// </summary>
	public float version = 0f;
	
	/// <summary>
	/// Convert.ToBoolean accepts bools, numbers (non-zero means true) and the strings true or false
	/// in any letter case. Any other string throws FormatException, which is not caught here, so
	/// one bad value fails the whole parse.
	/// </summary>
	public static TutorialDataStore ParseJson(Dictionary<string, object> node) {
		TutorialDataStore ret = new TutorialDataStore();
		
		if(node.ContainsKeyAndValueNotNull("clickedJakesShakes")) {
			ret.clickedJakesShakes = Convert.ToBoolean(node["clickedJakesShakes"]);
		}
		if(node.ContainsKeyAndValueNotNull("sawTutorialTips")) {
			ret.sawTutorialTips = Convert.ToBoolean(node["sawTutorialTips"]);
		}
		if(node.ContainsKeyAndValueNotNull("pressedBingoButton")) {
			ret.pressedBingoButton = Convert.ToBoolean(node["pressedBingoButton"]);
		}
		if(node.ContainsKeyAndValueNotNull("sawSlotMachine")) {
			ret.sawSlotMachine = Convert.ToBoolean(node["sawSlotMachine"]);
		}
		if(node.ContainsKeyAndValueNotNull("leftSlots")) {
			ret.leftSlots = Convert.ToBoolean(node["leftSlots"]);
		}
		if(node.ContainsKeyAndValueNotNull("playedRiggedGame")) {
			ret.playedRiggedGame = Convert.ToBoolean(node["playedRiggedGame"]);
		}
		if(node.ContainsKeyAndValueNotNull("riggedSlotSpin1")) {
			ret.riggedSlotSpin1 = Convert.ToBoolean(node["riggedSlotSpin1"]);
		}
		if(node.ContainsKeyAndValueNotNull("riggedSlotSpin2")) {
			ret.riggedSlotSpin2 = Convert.ToBoolean(node["riggedSlotSpin2"]);
		}
		if(node.ContainsKeyAndValueNotNull("sawWelcomeMessage")) {
			ret.sawWelcomeMessage = Convert.ToBoolean(node["sawWelcomeMessage"]);
		}
		if(node.ContainsKeyAndValueNotNull("clickedPowerupCardArrow")) {
			ret.clickedPowerupCardArrow = Convert.ToBoolean(node["clickedPowerupCardArrow"]);
		}
		if(node.ContainsKeyAndValueNotNull("clickedLobbySwitch")) {
			ret.clickedLobbySwitch = Convert.ToBoolean(node["clickedLobbySwitch"]);
		}
		if(node.ContainsKeyAndValueNotNull("increasedHighStakesBet")) {
			ret.increasedHighStakesBet = Convert.ToBoolean(node["increasedHighStakesBet"]);
		}
		if(node.ContainsKeyAndValueNotNull("usedPowerup")) {
			ret.usedPowerup = Convert.ToBoolean(node["usedPowerup"]);
		}
		if(node.ContainsKeyAndValueNotNull("clickedPowerupCard1")) {
			ret.clickedPowerupCard1 = Convert.ToBoolean(node["clickedPowerupCard1"]);
		}
		if(node.ContainsKeyAndValueNotNull("clickedPowerupCard2")) {
			ret.clickedPowerupCard2 = Convert.ToBoolean(node["clickedPowerupCard2"]);
		}
		if(node.ContainsKeyAndValueNotNull("clickedPowerupCard3")) {
			ret.clickedPowerupCard3 = Convert.ToBoolean(node["clickedPowerupCard3"]);
		}
				
		return ret;
	}
}
