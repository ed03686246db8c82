/// <summary>
/// Plain GameData subclass that adds nothing to its base.
/// </summary>
public class GameDataDefault : GameData
{
}
