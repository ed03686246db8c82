/*
 * Shows a collectible reward on a card cell. It looks up the reward's item and takes its image
 * path from "image", or else from "sprite_small". When a path and a parent both exist, it adds a
 * collectible tile under the parent, pops and jiggles it, and plays the add-tile sound.
 */
using UnityEngine;

public class CVCollectible {
  private const string CollectibleTilePrefab = "Prefabs/GameView/collectibleTile";

  const string DefaultSoundPath = "Audio/Game/PowerUps/powerUpAddTile";

  static float AnimationDuration = 0.3f;

  public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
  {
    string imagePath = null;
    string soundPath = DefaultSoundPath;
    Item item = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(reward.item);
    // "image" wins when both keys are set. With neither key, nothing is shown and no sound plays.
    if (item.ContainsKeyAndValueNotNull("image"))
    {
      imagePath = item["image"].ToString();
    }
    else if (item.ContainsKeyAndValueNotNull("sprite_small"))
    {
      imagePath = item["sprite_small"].ToString();
    }

    if (imagePath != null && parent != null)
    {
      GameObject collectibleTileObj = (GameObject)GameObject.Instantiate(Resources.Load(CollectibleTilePrefab));
      collectibleTileObj.transform.SetParent(parent.transform, false);
      BPDynamicImage collectibleImage = collectibleTileObj.GetComponent<BPDynamicImage>();
      collectibleImage.SetBaseSprite(imagePath);
      Color transparentColor = collectibleImage.image.color;
      // The tile is drawn at 40% opacity over the cell.
      transparentColor.a = 0.4f;
      collectibleImage.image.color = transparentColor;

      Animated2D.PopAndJiggle(collectibleTileObj, AnimationDuration, 0f);
      // Uses the same pitch and volume settings as the other cell visualizers.
      SoundRandomizer randomizer = new SoundRandomizer
      {
        pitchDown = 0.9f,
        pitchUp = 1.1f,
        volumeDown = 0.7f,
        volumeUp = -0.7f
      };
      Singleton<BingoPop>.Instance.audioManager.PlaySound(soundPath, "sound_effects", randomizer);
    }
  }
}
