// What the Authenticator keeps while the Facebook SDK starts: the caller's completion and the handler to run when it is up.
using System;

public class FacebookInitCallbackData
{
	public Action<bool> onCompleteCaller;
	public Action<Action<bool>> onFacebookInitComplete;
}
