/*
 * Button that calls the assigned treasure chest's EatReward with this button's object and 1, and
 * does nothing when no chest is set.
 */
using UnityEngine;

public class BDTreasureChest : ButtonDelegate {
  public TreasureChestController chest;
  public GameObject target;

  public override void OnClick()
  {
    if (chest != null)
    {
      chest.EatReward(gameObject, 1);
    }
  }
}
