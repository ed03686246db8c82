/*
 * Writes the user id into this object's TextMesh once, at Start.
 */
using UnityEngine;

public class UserIdLabel : MonoBehaviour {

	void Start () {
		var debugText = GetComponent<TextMesh>();
		debugText.text = string.Format("User Id: {0}", Singleton<BingoPop>.Instance.userController.id);
	}
}
