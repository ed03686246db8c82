/*
 * Receives animation events and passes the hide-complete and go-to-lobby signals to the
 * announcement scene controller.
 */
using UnityEngine;

public class AnnouncementAnimationHelper : MonoBehaviour
{
    public AnnouncementSceneController announcementScene;

    public void OnAnimateOutComplete()
    {
        announcementScene.OnAnnouncementHideComplete();
    }

    public void OnShouldTransitionToLobby()
    {
        announcementScene.OnShouldTransitionToLobby();
    }
}
