// The game's watchdog field type in BingoPop (declared there, never made by the files): a controller with no work of its own.
public class Watchdog : BaseController
{
}
