// A1, A2, A3, A5 from the start: StartUp, the splash, loading (login and data from the server stand-in), the lobby.
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesTheLobbyWithTheServersStages()
	{
		Play.ToLobby();
		Assert.NotEqual("", Singleton<BingoPop>.Instance.userController.id);
		Assert.NotEmpty(Singleton<BingoPop>.Instance.userController.stages.AllCarouselStages("default"));
		Assert.NotNull(Play.Find<StageView>());
	}
}
