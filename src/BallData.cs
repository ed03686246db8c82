/// <summary>
/// Plain data for one ball; ToString joins title and label, then the index in parentheses.
/// </summary>
public class BallData
{
	public int index;
	public int number;
	public int column;
	public string title;
	public string label;
	
	public override string ToString()
	{
		return "BallData: " + title + label + " (" + index + ")";
	}
}
