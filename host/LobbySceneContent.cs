// Stand-in for the LobbyView scene file's content: the view its lobby switch moves out and in (the lobby's UI), its
// HUD counters' items (cherries, coins), the lobby switch's message to a player below its level; and the content of
// its stage lists' prefabs, whose transition view sits on the list's own object and points back at it. The counters
// are given once the scene is awake (Awake), when its placeholders fill the HUD items asked for.
using UnityEngine;
using static PrefabContent;

public class LobbySceneContent : MonoBehaviour
{
	// The scene table's setup for LobbyView, after the stage lists' lobby keys.
	public static void Setup(LobbySceneController lobby)
	{
		StageList(lobby.StageController.commonStagesControllerPrefab.GetComponent<StagesController>());
		StageList(lobby.StageController.highRollerStagesControllerPrefab);
		lobby.transitionableViews = new TransitionView[] { lobby.LobbyUI.AddComponent<TransitionView>() };
		lobby.gameObject.AddComponent<LobbySceneContent>();
		Resources.Load<GameObject>(EventHudController.ToggleHudPrefab).GetComponent<ToggleHudView>().popupText = "Earn {0} postcard star(s) to open the high rollers' lobby!";
	}

	static void StageList(StagesController list)
	{
		Object.DestroyImmediate(list.transitionView.gameObject);
		list.transitionView = list.gameObject.AddComponent<StagesTransitionView>();
		Replace(ref list.transitionView.stagesController, list);
	}

	void Awake()
	{
		GameObject cherries = GetComponent<LobbySceneController>().iconTokensHud;
		HudItemView coins = HudItemView.InstantiateHudItemView();
		coins.transform.SetParent(cherries.transform.parent, false);
		cherries.GetComponent<HudItemView>().bottomTextMesh.GetComponent<BPItemLabel>().itemKey = "tokens";
		coins.bottomTextMesh.GetComponent<BPItemLabel>().itemKey = "cash";
	}
}
