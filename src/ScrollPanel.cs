// The game's scroll panel (missing from the first commit): keeps a scroll position between zero and
// maxScrollY, moves its content by it and tells observers through kv.
using UnityEngine;

public class ScrollPanel : MonoBehaviour
{
	public enum KV
	{
		ScrollPosition
	}

	public KVNotifier kv = new KVNotifier();
	public Transform content;
	public float maxScrollY = 0f;
	public bool scrollLock = false;

	private Vector2 _scrollPosition = Vector2.zero;
	public Vector2 scrollPosition
	{
		get { return _scrollPosition; }
	}

	public void SetScroll(float x, float y)
	{
		Vector2 position = new Vector2(x, Mathf.Clamp(y, 0f, Mathf.Max(maxScrollY, 0f)));
		if (content != null)
		{
			content.localPosition = new Vector3(position.x, position.y, content.localPosition.z);
		}
		kv.UpdateKV<Vector2>(this, KV.ScrollPosition, ref _scrollPosition, position);
	}
}
