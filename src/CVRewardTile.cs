/*
 * Shows a reward tile on a card cell. It picks a tile sprite from the reward's type and item. When
 * one matches and the parent exists, it adds a tile at 40% opacity under the parent, animates it
 * and plays the add-tile sound.
 */
using UnityEngine;

public class CVRewardTile {
  private const string RewardTilePrefab = "Prefabs/GameView/rewardTile";

  const string DefaultSoundPath = "Audio/Game/PowerUps/powerUpAddTile";
  static float AnimationDuration = 0.3f;

  public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
  {
    string spritePath = null;
    string soundPath = DefaultSoundPath;
    // Inventory rewards map xp, cash and tokens to their own tiles.
    if (reward.type == "inventory")
    {
      switch (reward.item)
      {
      case "xp":
        spritePath = "Sprites/GameView/RewardTiles/bingoCardBonusTileXP";
        break;
      case "cash":
        spritePath = "Sprites/GameView/RewardTiles/bingoCardBonusTileCoin";
        break;
      case "tokens":
        spritePath = "Sprites/GameView/RewardTiles/bingoCardBonusTileCherry";
        break;
      }

      // This check runs after the switch, so an item equal to the current stage's unmerged
      // postcard id gets the postcard tile.
      if (reward.item == ItemConstants.Postcard.Unmerged(GameController.CurrentStage().stageRef))
      {
        spritePath = "Sprites/GameView/RewardTiles/bingoCardBonusTilePostcard";
      }
    }
    else if (reward.type == "game")
    {
      switch (reward.item)
      {
      case "instant_bingo":
        spritePath = "Sprites/GameView/RewardTiles/bingoCardBonusTileBingo";
        break;
      }
    }

    // Any unmatched type or item leaves the sprite path null, so no tile is created and no sound
    // plays.
    if (spritePath != null && parent != null)
    {
      GameObject rewardTileObj = (GameObject)GameObject.Instantiate(Resources.Load(RewardTilePrefab));
      rewardTileObj.transform.SetParent(parent.transform, false);
      BPDynamicImage rewardImage = rewardTileObj.GetComponent<BPDynamicImage>();
      rewardImage.SetBaseSprite(spritePath);
      Color transparentColor = rewardImage.image.color;
      transparentColor.a = 0.4f;
      rewardImage.image.color = transparentColor;

      Animated2D.PopAndJiggle(rewardTileObj, AnimationDuration, 0f);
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
