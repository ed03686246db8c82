// Base of the game's controllers that BingoPop owns: set up, content loading, per-frame update, clean-up.
using System;

public class BaseController : IDisposable
{
	public virtual void Initialize()
	{
	}

	public virtual void LoadContent()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Cleanup()
	{
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
	}

	// The engine's object lifetime calls, for controllers that make game objects of their own.
	protected static void Destroy(UnityEngine.Object obj, float delay = 0f)
	{
		UnityEngine.Object.Destroy(obj, delay);
	}

	protected static void DontDestroyOnLoad(UnityEngine.Object target)
	{
		UnityEngine.Object.DontDestroyOnLoad(target);
	}
}
