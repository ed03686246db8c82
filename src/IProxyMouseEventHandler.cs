// The game's mouse-event receiver (missing from the first commit): what ProxyMouseEvents hands its
// object's mouse presses and releases to.
public interface IProxyMouseEventHandler
{
	void OnMouseDown();
	void OnMouseUp();
}
