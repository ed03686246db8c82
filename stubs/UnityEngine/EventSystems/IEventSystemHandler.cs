// Stand-in for the Unity engine: the base of the event system's handler interfaces.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}
}
