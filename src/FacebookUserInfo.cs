// The player's own Facebook profile fields that the game reports (from the graph's "me" node).
using System.Collections.Generic;

public class FacebookUserInfo
{
	public string id;
	public string name;
	public string firstName;
	public string lastName;
	public string email;
	public string gender;
	public string locale;
	public string timezone;
	public string ageRangeMin;
	public string ageRangeMax;
	public List<object> devices;
}
