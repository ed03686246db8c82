// Stand-in for the Unity engine: the look of an immediate-mode GUI control (nothing is drawn).
namespace UnityEngine
{
	public class GUIStyle
	{
	}
}
