// The game's debugging controller: BingoPop sets it up with the others; debug tools live in the debug panel views.
public class Debugging : BaseController
{
}
