// Stands in for a button's click call kept in a prefab file: a click calls the named method of the target,
// unless a button on the object is not interactable.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickCall : MonoBehaviour, IPointerClickHandler
{
	public MonoBehaviour target;
	public string method;

	public void OnPointerClick(PointerEventData eventData)
	{
		Button button = GetComponent<Button>();
		if (button != null && !button.IsInteractable())
		{
			return;
		}
		target.GetType().GetMethod(method).Invoke(target, null);
	}
}
