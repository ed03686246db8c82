// The age picker's prefab as its file would hold it: its window script, the buttons that open the age list and
// submit the age, and the age entry template's select button; each refers back to the window or its entry (the
// entry's text and selection mark are its own children).
using UnityEngine;
using static PrefabContent;

public static class AgeGatePrefabs
{
	public static void Setup()
	{
		ConfirmAgeWindowView window = ((GameObject)Resources.Load(ConfirmAgeWindowView.ConfirmAgePrefab)).AddComponent<ConfirmAgeWindowView>();
		Replace(ref Button<BDOpenAgeScroll>(window).confirmAgeWindowView, window);
		Replace(ref Button<BDSubmitAge>(window).confirmAgeWindowView, window);
		AgeView template = window.ageViewTemplate;
		Replace(ref template.gameObject.AddComponent<BDSelectAge>().ageView, template);
		Replace(ref template.confirmAgeWindowView, window);
	}

	static T Button<T>(ConfirmAgeWindowView window) where T : Component
	{
		GameObject button = (GameObject)Resources.Load(ConfirmAgeWindowView.ConfirmAgePrefab + "/" + typeof(T).Name);
		button.transform.SetParent(window.transform, false);
		return button.GetComponent<T>();
	}
}
