// The game's A/B test helper: the features that an A/B test switches.
public static class ABHelper
{
	public const string NewPostcardsTest = "BP_new_postcards";
	public const string NewPostcardsGroup = "new_postcards";

	public static bool UseNewPostcards()
	{
		return VelrilixAb.InGroup(NewPostcardsTest, NewPostcardsGroup);
	}
}
