using UnityEngine;
using UnityEngine.UI;		

public class ButtonDelegate : MonoBehaviour
{
	protected BPButton button;
	protected BPUIBaseButton uiButton;

	protected virtual void Awake()
	{
		this.button = GetComponent<BPButton>();
		this.uiButton = GetComponent<BPUIBaseButton>();
	}

	public virtual void OnClick()
	{
	}
}
