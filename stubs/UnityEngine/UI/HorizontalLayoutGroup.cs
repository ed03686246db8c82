// Stand-in for the Unity engine: lays its children out in a row (settings kept).
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
