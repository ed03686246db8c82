// From the start: StartUp, the splash, loading (login and data from the server stand-in), the lobby.
using System;
using System.IO;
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

	// An older version's tutorial file that can't be read is dropped, and the start goes on to the lobby.
	[Fact]
	public void StartGoesOnPastAnUnreadableOldTutorialFile()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		File.WriteAllText(Path.Combine(dataPath, "tutorial.xml"), "<not xml");
		Play.ToLobby("lobby", dataPath);
		Assert.False(File.Exists(Path.Combine(dataPath, "tutorial.xml")));
	}
}
