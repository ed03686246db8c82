/*
 * Loads the thief prefab asynchronously, spawns it at the cell's world position with no rotation,
 * and hands it the cell's card view through ThiefController.Configure.
 */
using UnityEngine;

public class RVThief {

	public const string thiefPrefabPath = "Prefabs/GameView/Thief";

	public static void Visualize(GameObject parent, ContextualGameRewardDataElement reward) {
		CardCellView cellView = parent.GetComponent<CardCellView>();
		ResourceHelper.LoadGameObject(thiefPrefabPath, (success, gameObj) =>
		{
			var thiefObj = (GameObject)Object.Instantiate(gameObj, cellView.transform.position, Quaternion.identity);
			ThiefController thief = thiefObj.GetComponent<ThiefController>();
			thief.Configure(cellView.cardView);
		});
	}

}
