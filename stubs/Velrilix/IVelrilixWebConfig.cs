// Replaces the maker's framework: the settings VelrilixWeb sends its requests with.
using System;

public interface IVelrilixWebConfig
{
	// Base URL every request path is joined to.
	string Host { get; }

	int MaxAttempts { get; }

	int SecondsBetweenAttempts { get; }

	// Run on each successful response, before the request's own completion.
	Action<VelrilixRequest> Success { get; }
}
