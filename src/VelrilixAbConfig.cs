/// <summary>
/// A/B test settings: the current user's id converted to int, the user's creation date, and
/// relative endpoints for listing tests and joining one.
/// </summary>
public class VelrilixAbConfig : IVelrilixAbConfig 
{
	public int UserId 
	{
		get
		{
			return System.Convert.ToInt32(Singleton<BingoPop>.Instance.userController.id);
		}
	}

	public string UserCreateDate 
	{
		get
		{
			return Singleton<BingoPop>.Instance.userController.CreatedAt;
		}
	}

	public string AbTestsUrl 
	{
		get
		{
			return "/ab/tests";
		}
	}

	public string JoinAbTestUrl 
	{
		get
		{
			return "/ab/test/assign/";
		}
	}
}
