/// <summary>
/// Forwards each click to every entry of buttonDelegates, in array order.
/// </summary>
public class ButtonDelegateProxy : ButtonDelegate
{
	public ButtonDelegate[] buttonDelegates;

	public override void OnClick()
	{
		foreach (var buttonDelegate in buttonDelegates)
		{
			buttonDelegate.OnClick();
		}
	}
}
