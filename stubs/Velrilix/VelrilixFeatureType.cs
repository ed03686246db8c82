// Replaces the maker's framework: the names of the server-switched features the client checks.
public enum VelrilixFeatureType
{
	unity_video_ads
}
