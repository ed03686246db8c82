// Stand-in for the Unity engine: lays its children out in a column (settings kept).
namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
