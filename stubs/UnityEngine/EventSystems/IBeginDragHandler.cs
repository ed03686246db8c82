// Stand-in for the Unity engine: receives the pointer event BeginDrag from the event system.
namespace UnityEngine.EventSystems
{
	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}
}
