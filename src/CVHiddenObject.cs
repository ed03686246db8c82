/*
 * Reveals a hidden object on a card cell, but only when the current stage's mode has a finder for
 * that item. It builds a sprite path under Sprites/Collectibles from the item's "image" value and
 * instantiates the stage's cell prefab under the parent. It then sets the sprite on the first
 * BPDynamicImage in the prefab's children and plays the stage's reveal sound with randomized pitch
 * and volume.
 */
using UnityEngine;

public class CVHiddenObject {
  static float AnimationDuration = 0.3f;

  public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
  {
    string spritePath = null;
    StageData stage = GameController.CurrentStage();
    // Without a finder for the item, the cell shows nothing here.
    if (!stage.Mode().HasFinderForHiddenObject(reward.item))
    {
      return;
    }
    Item collectibleBoardItem = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(reward.item);
    string regularImagePath = collectibleBoardItem["image"].ToString();
    if (regularImagePath != null)
    {
      spritePath = "Sprites/Collectibles/" + regularImagePath;
    }

    // A stage with an empty cell prefab path skips both the reveal and its sound.
    if(spritePath != null && parent != null && !stage.cellPrefabPath.IsNullOrEmpty())
    {
      GameObject cellObj = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(stage.cellPrefabPath));
      cellObj.transform.SetParent(parent.transform, false);
      cellObj.GetComponentInChildren<BPDynamicImage>().SetBaseSprite(spritePath);
      
      Animated2D.PopAndJiggle(cellObj, AnimationDuration, 0f);
      SoundRandomizer randomizer = new SoundRandomizer{
        pitchDown = 0.9f,
        pitchUp = 1.1f,
        volumeDown = 0.7f,
        volumeUp = -0.7f
      };
      Singleton<BingoPop>.Instance.audioManager.PlaySound(stage.cellRevealSoundPath, "sound_effects", randomizer);
    }
  }
}
