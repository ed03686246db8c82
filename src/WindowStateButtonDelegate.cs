/*
 * Button delegate that opens the window state named onMouseUpState on its controller, passing an
 * optional configure block for the new state; with no controller set, a click does nothing.
 */
using System;

public class WindowStateButtonDelegate : ButtonDelegate
{
    public WindowStateController stateController;
    public string onMouseUpState;
    public Action<WindowState> configureWindowStateBlock;

    public override void OnClick()
    {
        if (stateController != null)
        {
            stateController.GoToState(onMouseUpState, true, this.configureWindowStateBlock);
        }
    }
}
