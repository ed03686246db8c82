// Stand-in for the Unity engine: KeyCode, the keys Input reports (Escape is the Android back button).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32
	}
}
