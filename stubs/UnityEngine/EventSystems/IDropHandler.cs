// Stand-in for the Unity engine: receives the pointer event Drop from the event system.
namespace UnityEngine.EventSystems
{
	public interface IDropHandler : IEventSystemHandler
	{
		void OnDrop(PointerEventData eventData);
	}
}
