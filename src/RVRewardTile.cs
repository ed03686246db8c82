/*
 * Shows a reward tile's payout on a cell by first choosing text, font, particle burst, sprite and
 * sound from the reward's type and item, then spawning whichever were set. Inventory xp, cash and
 * tokens get all of them; unmerged postcard pieces get only particles and a sound; a game
 * instant_bingo gets only a sound, in postcard collection mode outside high stakes. Text and
 * particles are created under the cell to take its position, then moved to the card area's reward
 * container keeping their world position.
 */
using UnityEngine;

public class RVRewardTile {

	public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
	{
		StageData stage = GameController.CurrentStage();

		CardCellView cellView = parent.GetComponent<CardCellView>();

		#region Animation Consts

		string text = null;
		FontSpecifier font = null;
		string particlePrefab = null;
		string particleSpritePath = null;
		int particleAmount = 0;

		string soundpath = null;

		#endregion

		if (reward.type == "inventory") {
			switch (reward.item) {
				case "xp":
					text = "+{0} " + LM.Text("BP#xp");
					font = stage.style.fontSpecifierXpReward;
					particlePrefab = "Prefabs/ParticleSystems/PowerUpTileBurst";
					particleSpritePath = "Textures/Particles/xp";
					// At least 8 particles, more for large amounts: 60 xp gives max(8, 20) = 20,
					// while 12 xp gives 8.
					particleAmount = Mathf.Max(8, reward.quantity / 3);

					soundpath = "Audio/Game/PowerUps/collectXPTile";
				break;
				case "cash":
					text = "+{0} " + LM.Text("BP#coins");
					font = stage.style.fontSpecifierCoinReward;
					particlePrefab = "Prefabs/ParticleSystems/PowerUpTileBurst";
					particleSpritePath = "Textures/Particles/coin";
					// At least 12 particles: 100 coins gives max(12, 25) = 25.
					particleAmount = Mathf.Max(12, reward.quantity / 4);

					soundpath = "Audio/Game/PowerUps/collectCoinTile";
				break;
				case "tokens":
					// Uses the singular label only for exactly one cherry.
					if (reward.quantity == 1) {
						text = "+{0} " + LM.Text("BP#cherry");
					} else {
						text = "+{0} " + LM.Text("BP#cherries");
					}
					font = stage.style.fontSpecifierCherryReward;
					particlePrefab = "Prefabs/ParticleSystems/PowerUpTileBurst";
					particleAmount = reward.quantity;
					particleSpritePath = "Textures/Particles/cherry";

					soundpath = "Audio/Game/PowerUps/collectCherryTile";
				break;
			}

			// Checked after the switch. It sets only particles and sound, so the text stays null
			// and no label is shown.
			if (reward.item == ItemConstants.Postcard.Unmerged(GameController.CurrentStage().stageRef)) {
				// Postcard piece (Unmerged)
				particlePrefab = "Prefabs/ParticleSystems/PowerUpTileBurst";
				particleSpritePath = "Textures/Particles/postcard";
				particleAmount = reward.quantity;

				soundpath = "Audio/Game/PowerUps/collectPuzzle";
			}
		}
		else if (reward.type == "game") {
			switch (reward.item) {
				case "instant_bingo":
					if (stage.modeKey != "high_stakes" && stage.collectionMode == "collection_mode_postcard") {
						soundpath = stage.GetGoodBingoSoundPath(cellView.cardIndex);
					}
				break;
			}
		}


		if (text != null) {
			// The {0} in the label is filled with the reward quantity.
			GameObject fAT = AnimatedText.TextObject(string.Format(text, reward.quantity), font);
			fAT.transform.SetParent(parent.transform, false);
			// Starts half a cell height above the cell's centre. After the move to the container,
			// it floats to 1.5 cell heights over 0.8 s.
			fAT.transform.localPosition = new Vector3(0, stage.CellHeight(cellView.row, cellView.column) / 2, 0);
			fAT.transform.SetParent (ViewStackController.GetCanvas ().GetComponentInChildren<CardArea> ().rewardContainer.transform, true);
			AnimatedText.FloatAndFade(fAT, new Vector3(fAT.transform.localPosition.x, 
			                                           stage.CellHeight(cellView.row, cellView.column) * 1.5f, 
			                                           0), 0.8f);
		}
		if (particlePrefab != null) {
			GameObject prefab = Object.Instantiate(Resources.Load(particlePrefab)) as GameObject;
			BPParticleWell particleWell = prefab.GetComponent<BPParticleWell>();
			
			particleWell.maxParticles = particleAmount;
			// The sprite is assigned whenever the asynchronous load calls back; the success flag
			// is not checked.
			ResourceHelper.LoadSprite(particleSpritePath, delegate(bool success, Sprite sprite)
			{
				particleWell.particleSprite = sprite;
			});
			prefab.transform.SetParent(parent.transform, false);
			prefab.transform.SetParent (ViewStackController.GetCanvas ().GetComponentInChildren<CardArea> ().rewardContainer.transform, true);
		}
		if (soundpath != null) {
			BingoPop.Instance.audioManager.PlaySound(soundpath, "sound_effects");
		}
	}

}
