/*
 * Shows the logo of the stage unlocked at the player's current level, and hides itself at Start
 * when no stage unlocks at that level.
 */
using UnityEngine;

public class LevelUpUnlockView : MonoBehaviour {
	public BPDynamicImage stageLogo;
	// Use this for initialization
	void Start () {

		StageData lobbyUnlocked = BingoPop.Instance.userController.StageUnlockedAtLevel(BingoPop.Instance.userController.Level);
		if(lobbyUnlocked == null){
			gameObject.SetActive(false);
		} else {
			// The sprite path is built from the stage reference followed by "Bubble.png".
			stageLogo.SetBaseSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + lobbyUnlocked.stageRef + "Bubble.png", false, false);
		}
	}
}
