/*
 * Next button: moves the announcement sequence past the current entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDShowNextAnnouncement : ButtonDelegate
{
    public AnnouncementSceneController announcementScene;

    public override void OnClick()
    {
        announcementScene.ShowNextAnnouncement(false);
    }
}
