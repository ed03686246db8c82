// The gifting window as its prefab file would hold it: its four states pointing at it, with their buttons and
// lists, and the friend row's select button.
using UnityEngine;

/// <summary>
/// Builds the gifting window's content in place on the loaded prefabs, so it only needs to run once
/// per load of those resources.
/// </summary>
public static class GiftingPrefabs
{
	public static void Setup()
	{
		string path = GiftingWindowController.GiftingWindowPrefab;
		GameObject root = (GameObject)Resources.Load(path);
		GiftingWindowController controller = root.AddComponent<GiftingWindowController>();
		// Each state is parented under the controller's object, and its controller reference is
		// swapped from any placeholder to this controller.
		GiftingWindowState receiving = State<GiftingWindowState>(controller, path + "/Receiving");
		receiving.state = GiftingWindowState.State.Receiving;
		BDOpenGifts open = Child<BDOpenGifts>(receiving, path + "/OpenGifts");
		// Drop must read the old value before the next line overwrites it; otherwise the
		// placeholder object would stay in the prefab unreferenced.
		Drop(open.controller);
		open.controller = controller;
		Child<ReceivedGiftListView>(receiving, path + "/ReceivedGifts");
		GiftingWindowOpeningState opening = State<GiftingWindowOpeningState>(controller, path + "/Opening");
		BDSendGiftsBack back = Child<BDSendGiftsBack>(opening, path + "/SendGiftsBack");
		Drop(back.controller);
		back.controller = controller;
		Drop(back.openingState);
		back.openingState = opening;
		State<GiftingWindowOpeningSpecialState>(controller, path + "/OpeningSpecial");
		GiftingWindowSendingState sending = State<GiftingWindowSendingState>(controller, path + "/Sending");
		BDSendGifts send = Child<BDSendGifts>(sending, path + "/SendGifts");
		Drop(send.sendingState);
		send.sendingState = sending;
		BDSelectAll all = Child<BDSelectAll>(sending, path + "/SelectAll");
		Drop(all.sendingState);
		all.sendingState = sending;
		GiftingFriendListView friends = Child<GiftingFriendListView>(sending, path + "/Friends");
		Drop(friends.sendingController);
		friends.sendingController = sending;
		// The friend row template gets its select script here, so every row made from it later
		// carries one.
		Resources.Load<GameObject>("Prefabs/StageSelectView/GiftingFriendListViewItem").AddComponent<BDGiftingFriend>();
	}

	static T State<T>(GiftingWindowController controller, string path) where T : GiftingWindowState
	{
		T state = Child<T>(controller, path);
		Drop(state.controller);
		state.controller = controller;
		// Starting each state with an empty array means it has no views to move on transitions.
		state.transitionableViews = new TransitionView[0];
		return state;
	}

	// A reference the prefab sets to one of its own parts: the placeholder filling it goes.
	static void Drop(Component placeholder)
	{
		if (placeholder != null)
		{
			// The placeholder's whole object goes, not only the component.
			Object.DestroyImmediate(placeholder.gameObject);
		}
	}

	static T Child<T>(Component parent, string path) where T : Component
	{
		GameObject go = (GameObject)Resources.Load(path);
		// Passing false keeps the loaded object's local position, rotation and scale under its new
		// parent.
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}
}
