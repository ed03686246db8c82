// Replaces the maker's framework: the object pool's holder, an inactive object kept across scenes that pooled objects wait under.
using UnityEngine;

public class VelrilixObjectPoolController
{
	GameObject poolRoot;

	public void Initialize()
	{
		if (poolRoot == null)
		{
			poolRoot = new GameObject("VelrilixObjectPool");
			Object.DontDestroyOnLoad(poolRoot);
			poolRoot.SetActive(false);
		}
	}

	// New content: the objects pooled for the old content go.
	public void LoadContent()
	{
		for (int i = poolRoot.transform.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(poolRoot.transform.GetChild(i).gameObject);
		}
	}
}
