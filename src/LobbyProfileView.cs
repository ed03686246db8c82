/*
 * Pushes the signed-in Facebook id to the profile picture on every frame, skipping frames where
 * the id is null or empty.
 */
using UnityEngine;

public class LobbyProfileView : MonoBehaviour {
	public BPProfilePicture profilePicture;
	
	void Update() {
		if (!string.IsNullOrEmpty(Authenticator.facebookId)) {
			profilePicture.SetFacebookId(Authenticator.facebookId, false);	
		}
	}
}
