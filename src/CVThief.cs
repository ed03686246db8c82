/*
 * Places a thief on a card cell. It instantiates the Thief prefab, parents it under the cell while
 * keeping its local values, tells it to hide after a delay, and fits it inside the parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class CVThief {
  public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward)
  {
    GameObject thiefObj = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/GameView/Thief"), parent.transform.parent.transform.position, Quaternion.identity);
    thiefObj.transform.SetParent(parent.transform, false);
    ThiefController thiefController = thiefObj.GetComponent<ThiefController>();
    thiefController.HideAfterDelay();

    AspectRatioFitter ratioFitter = thiefObj.GetOrAddComponent<AspectRatioFitter>();
    ratioFitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
  }
}
