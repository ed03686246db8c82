// The game's screen-area base (missing from the first commit): an area of the screen that follows the
// LayoutManager's layout (phone, tablet, wide tablet) and lays itself out again when it changes.
using UnityEngine;

public class BorderedArea : MonoBehaviour
{
	protected virtual void Start()
	{
		Singleton<LayoutManager>.Instance.kv.AddValueObserver<LayoutManager.Layout>(LayoutManager.KV.Layout, LayoutChanged, true);
	}

	protected virtual void OnDestroy()
	{
		if (Singleton<LayoutManager>.Instance != null)
		{
			Singleton<LayoutManager>.Instance.kv.RemoveValueObserver<LayoutManager.Layout>(LayoutManager.KV.Layout, LayoutChanged);
		}
	}

	public RectTransform GetRectTransform()
	{
		return transform as RectTransform;
	}

	protected virtual void LayoutChanged(object sender, object key, LayoutManager.Layout layout, LayoutManager.Layout oldLayout)
	{
	}
}
