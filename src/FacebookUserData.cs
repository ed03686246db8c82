// A Facebook user as the game shows one: id, names, and whether the user has the game installed.
public class FacebookUserData
{
	// Shown while a user's data is not known (yet); its id is null, as the profile tooltip checks.
	public static readonly FacebookUserData UnknownId = new FacebookUserData(null, "", "", "");
	// The game's own account, which sends gifts as "velrilix".
	public static readonly FacebookUserData VelrilixId = new FacebookUserData("velrilix", "Game Team", "Game", "Team");

	public string id;
	public string name;
	public string firstName;
	public string lastName;
	public bool? installed;

	public FacebookUserData(string id, string name, string firstName, string lastName)
	{
		this.id = id;
		this.name = name;
		this.firstName = firstName;
		this.lastName = lastName;
	}

	public string fullName
	{
		get { return string.IsNullOrEmpty(name) ? (firstName + " " + lastName).Trim() : name; }
	}
}
