/*
 * Renders the stage's postcard puzzle. Setup loads the stage image and must run first, because
 * every other method reads the stored stageData. UpdatePuzzleTextures derives a mask seed from the
 * merged item's activation time and rebuilds the mask and bevel only when that seed changes.
 * SetPieces sets how many pieces are revealed. RefreshPuzzleBevel hides the bevel and turns on the
 * completion particles when the revealed count equals the postcard's total, and reverses both
 * otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PostcardView : MonoBehaviour {

	public PostcardRevealer puzzle;
	public Image puzzleBevel;
	public Image puzzleBackground;
	public GameObject[] onPostcardCompleteParticleSystems;
	private StageData stageData;
	
	public void Setup(StageData stage) {
		stageData = stage;
		// The sprite is assigned whenever the load callback runs, so it may arrive after the bevel
		// refresh.
		ResourceHelper.LoadSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stage.stageRef + "/postcard.png", 
			delegate(bool success, Sprite sprite) {
				puzzle.puzzleRenderer.sprite = sprite;
			}, false);

		RefreshPuzzleBevel();
	}
	
	public void UpdatePuzzleTextures() {
		InventoryItem mergedItem = Singleton<BingoPop>.Instance.userController.Inventory.GetItem(ItemConstants.Postcard.Merged(stageData.stageRef));
		if(mergedItem == null) {
			mergedItem = Singleton<BingoPop>.Instance.userController.Inventory.CreateItem(ItemConstants.Postcard.Merged(stageData.stageRef));
		}
		
		// An unset activation time means the item was never activated. Activating it sets a seed,
		// so later calls rebuild the same mask layout.
		int seed = Convert.ToInt32(mergedItem.ActivatedAt);
		if(seed == Convert.ToInt32(ItemConstants.DateUnset)) {
			Singleton<BingoPop>.Instance.userController.Inventory.ActivateItem(mergedItem);
			seed = Convert.ToInt32(mergedItem.ActivatedAt);
		}
		
		if(puzzle.seed != seed) {
			int pieces = stageData.CurrentPostcardPieceCount();
			puzzle.SetMask(seed, pieces);
			
			// The bevel sprite is chosen by piece count: 12 pieces loads postcardBevel12.
			string bevelSpritePath = string.Format("Sprites/Postcards/postcardBevel{0}", pieces);
			puzzleBevel.sprite = Resources.Load<Sprite>(bevelSpritePath);
			
			RefreshPuzzleBevel();
		}
	}
	
	public Vector3 PostcardSize() {
		Rect rect = puzzleBackground.GetRectTransform().rect;
		return new Vector3(rect.width, rect.height, 0f);
	}
	
	public void SetPieces(int pieces, bool animated = false) {
		int redeemedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageData.stageRef));
		// A finished stage that does not repeat always shows the full postcard, whatever value
		// pieces has.
		if(redeemedCount >= stageData.postcardRewards.Count && stageData.puzzleRepeatTier == -1) {
			puzzle.UpdatePiecesCount(stageData.CurrentPostcardPieceCount(), animated);
		} else {
			puzzle.UpdatePiecesCount(pieces, animated);
		}
		RefreshPuzzleBevel();
		puzzle.FlipMask();
	}

	private void SetCompletionParticlesActive(bool setActive){
		if(onPostcardCompleteParticleSystems != null) {
			foreach (var go in onPostcardCompleteParticleSystems) {
				go.SetActive(setActive);
			}
		}
	}
	
	private void RefreshPuzzleBevel() {
		if(puzzle.pieces == stageData.CurrentPostcardPieceCount()) {

			// Particles start only when the bevel changes from shown to hidden, not on every
			// refresh of a full puzzle.
			if(puzzleBevel.gameObject.activeSelf) {
				SetCompletionParticlesActive(true);
				puzzleBevel.gameObject.SetActive(false);
			}
		} else {
			puzzleBevel.gameObject.SetActive(true);
			SetCompletionParticlesActive(false);
		}
	}
}
