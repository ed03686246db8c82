/*
 * Base click handler that caches this object's BPButton and BPUIButton, either possibly null;
 * subclasses override OnClick.
 */
using UnityEngine;
using UnityEngine.UI;		

public class ButtonDelegate : MonoBehaviour
{
	protected BPButton button;
	protected BPUIButton uiButton;

	protected virtual void Awake()
	{
		this.button = GetComponent<BPButton>();
		this.uiButton = GetComponent<BPUIButton>();
	}

	public virtual void OnClick()
	{
	}
}
