// Stand-in for the Unity engine: receives the pointer event EndDrag from the event system.
namespace UnityEngine.EventSystems
{
	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
