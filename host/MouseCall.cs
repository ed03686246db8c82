// Stands in for the engine's mouse messages to a collider's scripts: a press calls OnMouseDown, a release OnMouseUp
// of the target.
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseCall : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public MonoBehaviour target;

	public void OnPointerDown(PointerEventData eventData)
	{
		target.GetType().GetMethod("OnMouseDown").Invoke(target, null);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		target.GetType().GetMethod("OnMouseUp").Invoke(target, null);
	}
}
