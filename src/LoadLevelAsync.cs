/*
 * Counts Update calls and, on the sixth, runs once: it resets and sets up the BingoPop singleton,
 * then starts loading the named scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelAsync : MonoBehaviour
{
	public string scene;
	private int loadFrameDelay = 0;
	
	private bool bIsSceneLoading;
	
	void Awake()
	{
	}
	
	void Start()
	{
	}
	
	void OnLoadComplete()
	{
		SceneManager.LoadSceneAsync(scene);
	}

	// Update is called once per frame
	void Update()
	{
		if(!bIsSceneLoading)
		{
			loadFrameDelay++;
			
			if(loadFrameDelay > 5)
			{
				bIsSceneLoading = true;

				Singleton<BingoPop>.ResetFromQuit();
				Singleton<BingoPop>.Instance.Setup();
				OnLoadComplete();
			}
		}
	}
}
