/*
 * Button handler that switches the target GameObject between active and inactive on each click.
 */
using UnityEngine;

public class BDHideShow : MonoBehaviour
{
    public GameObject objectToHideShow;
	
	public void OnClick()
    {
        objectToHideShow.SetActive(!objectToHideShow.activeSelf);
    }
}
