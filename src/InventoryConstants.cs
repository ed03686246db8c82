// The game's inventory constants: the key of the server's inventory version in an inventory reply.
public static class InventoryConstants
{
	public const string ServerVersionKey = "version";
}
