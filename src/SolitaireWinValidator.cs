/// <summary>
/// Default win check that never reports completion unless overridden.
/// </summary>
public class SolitaireWinValidator
{
	public virtual bool IsGameComplete()
	{
		return false; //default
	}
}
