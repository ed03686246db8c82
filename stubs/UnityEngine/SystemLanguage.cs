// Stand-in for the Unity engine: SystemLanguage, the device's language.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		Arabic = 1,
		Chinese = 6,
		Dutch = 9,
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Turkish = 37,
		Unknown = 42
	}
}
