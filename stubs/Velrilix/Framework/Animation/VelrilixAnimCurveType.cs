// Replaces the maker's framework: the easing curves of VelrilixAnim.
namespace Velrilix.Framework.Animation
{
	public enum VelrilixAnimCurveType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad
	}
}
