/*
 * Shows a reward on a card cell. Known inventory and game rewards first get a tile with a matching
 * sprite, flown in from the power-up meter. When that flight ends, the tile is destroyed and
 * CellVisualizer.VisualizeReward runs. Rewards with no matching sprite go straight to
 * CellVisualizer.
 */
using UnityEngine;

public class PVRewardTile
{
    private const string RewardTilePrefab = "Prefabs/GameView/rewardTile";

    public static void Visualize(GameObject parent, CardCellData.State state, ContextualGameRewardDataElement reward)
    {
        // Stays null for any type other than inventory or game, and for an item the switches don't
        // name, for example an inventory reward whose item is not xp, cash or tokens.
        string iconPath = null;

        if (reward.type == "inventory")
        {
            switch (reward.item)
            {
                case "xp":
                    iconPath = "Sprites/GameView/RewardTiles/bingoCardBonusTileXP";
                    break; 
                case "cash":
                    iconPath = "Sprites/GameView/RewardTiles/bingoCardBonusTileCoin";
                    break; 
                case "tokens":
                    iconPath = "Sprites/GameView/RewardTiles/bingoCardBonusTileCherry";
                    break;
            }
        } else if (reward.type == "game")
        {
            switch (reward.item)
            {
                case "instant_bingo":
                    iconPath = "Sprites/GameView/RewardTiles/bingoCardBonusTileBingo";
                    break;
            }
        }

        if (iconPath != null)
        {
            GameObject tile = (GameObject)GameObject.Instantiate(Resources.Load(RewardTilePrefab));
            Vector3 scale = tile.transform.localScale;
            tile.transform.SetParent(parent.transform, false);
            tile.transform.localScale = scale; // Preserve prefab relative scale
            tile.GetComponent<BPDynamicImage>().SetBaseSprite(iconPath);

            // The cell's own reward visual waits until the tile has arrived, so the two never show
            // at once.
            PowerUpVisualizer.FlyIn(parent, tile, () =>
                {
                    NotifyAndDestroy.Object(tile);
                    CellVisualizer.VisualizeReward(parent, state, reward);
                }
            );
        }
        else
        {
            // Fall back to the regular logic.
            CellVisualizer.VisualizeReward(parent, state, reward);
        }
    }
}
