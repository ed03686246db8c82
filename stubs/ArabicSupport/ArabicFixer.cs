// Stand-in for the ArabicSupport library: ArabicFixer, which here returns the text as given.
namespace ArabicSupport
{
	public class ArabicFixer
	{
		public static string Fix(string str)
		{
			return str;
		}
	}
}
