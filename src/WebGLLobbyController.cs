// The game's lobby controls for the web build (missing from the first commit): shown only when the game
// runs in a browser, where they act on the lobby's stages.
using UnityEngine;

public class WebGLLobbyController : MonoBehaviour
{
	private LobbyStagesController stagesController;

	public void SetUp(LobbyStagesController lobbyStagesController)
	{
		stagesController = lobbyStagesController;
		gameObject.SetActive(Application.platform == RuntimePlatform.WebGLPlayer);
	}
}
