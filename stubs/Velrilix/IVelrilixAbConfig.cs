// Replaces the maker's framework: the settings VelrilixAb asks the server with.
public interface IVelrilixAbConfig
{
	int UserId { get; }

	string UserCreateDate { get; }

	// Path answering the tests and the user's group in each.
	string AbTestsUrl { get; }

	// Path that the test name is appended to, to join the user to that test.
	string JoinAbTestUrl { get; }
}
