// Thrown by an analytics post filter when an event cannot be posted yet (e.g. the user id is not known); the event waits.
using System;

public class AnalyticsEventLogInvalidSetupException : Exception
{
	public AnalyticsEventLogInvalidSetupException(string message)
		: base(message)
	{
	}
}
