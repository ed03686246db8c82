// The age picker's prefab as its file would hold it: its window script, the buttons that open the age list and
// submit the age, and the age entry template's select button.
using UnityEngine;

public static class AgeGatePrefabs
{
	public static void Setup()
	{
		ConfirmAgeWindowView window = ((GameObject)Resources.Load(ConfirmAgeWindowView.ConfirmAgePrefab)).AddComponent<ConfirmAgeWindowView>();
		Button<BDOpenAgeScroll>(window).confirmAgeWindowView = window;
		Button<BDSubmitAge>(window).confirmAgeWindowView = window;
		window.ageViewTemplate.gameObject.AddComponent<BDSelectAge>().ageView = window.ageViewTemplate;
	}

	static T Button<T>(ConfirmAgeWindowView window) where T : Component
	{
		GameObject button = (GameObject)Resources.Load(ConfirmAgeWindowView.ConfirmAgePrefab + "/" + typeof(T).Name);
		button.transform.SetParent(window.transform, false);
		return button.AddComponent<T>();
	}
}
