// Stands in for a button's click call kept in a prefab file: a click calls the named method of the target (with its int argument, where it has one),
// unless a button on the object is not interactable.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickCall : MonoBehaviour, IPointerClickHandler
{
	public MonoBehaviour target;
	public string method;
	// A call with an int argument passes that number.
	public bool intArgument;
	public int argument;

	public void OnPointerClick(PointerEventData eventData)
	{
		Button button = GetComponent<Button>();
		if (button != null && !button.IsInteractable())
		{
			return;
		}
		target.GetType().GetMethod(method).Invoke(target, intArgument ? new object[] { argument } : null);
	}

	// Gives the button a click call of the target's method.
	public static ClickCall Add(GameObject button, MonoBehaviour target, string method)
	{
		ClickCall call = button.AddComponent<ClickCall>();
		call.target = target;
		call.method = method;
		return call;
	}
}
