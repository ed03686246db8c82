// The game's source of the player's alerts (UserController, from the login reply).
public interface IAlertsProvider
{
	Alert[] Alerts { get; }
}
