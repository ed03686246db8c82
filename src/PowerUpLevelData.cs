// The game's power-up meter level (missing from the first commit): from this many power-up uses on, each
// daub fills the meter by fill (a share of the whole meter).
public class PowerUpLevelData
{
	public int uses;
	public float fill;
}
