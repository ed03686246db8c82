/*
 * Runs the start-up announcement sequence. After the scene transitions in, it loads the active
 * announcements and shows the first. Each announcement waits for its image download, then sets the
 * sprite and fires the "ShowNext" trigger. The next button marks the current one hidden, advances
 * the index and fires "HideCurrent". Animation events then show the next announcement or, once the
 * index passes the end, switch to the lobby. A failed download or lost network also switches to
 * the lobby, at most once through transitionedToLobby.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementSceneController : GenericSceneController
{
    public static string sceneName = "AnnouncementView";

    public List<Announcement> announcementsToShow;
    public Animator animator;
    public Image image;
    public bool transitionedIn = false;
    public bool transitionedToLobby = false;
    public BPUIButton nextButton;
    /// <summary>
    /// 0 means no unlock is pending; otherwise this is the Time.time at which the next button
    /// becomes clickable.
    /// </summary>
    public float nextButtonActivateTime = 0;
    int currentAnnouncementIndex = -1;

    void Awake()
    {
        gameSceneID = UserController.GameSceneState.AnnouncementScreen;
        transitionInTime = 0.4f;
        transitionOutTime = 0.3f;
        nextButton.interactable = false;
    }

    void OnEnable()
    {
        Singleton<BingoPop>.Instance.userController.SetScene(UserController.GameSceneState.AnnouncementScreen);
    }

    void Update()
    {
        // Example: an announcement shown at Time.time 12 with MinViewTime 3 unlocks the button
        // after 15. Past the last announcement the button stays locked.
        if (nextButtonActivateTime != 0 && !nextButton.interactable && Time.time > nextButtonActivateTime && currentAnnouncementIndex < announcementsToShow.Count)
        {
            nextButton.interactable = true;
            nextButtonActivateTime = 0;
        }

        // Checked only after the transition in, so losing the network during the transition does
        // not redirect.
        if (transitionedIn)
        {
            if (!transitionedToLobby)
            {
                if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
                {
                    transitionedToLobby = true;
                    Singleton<BingoPop>.Instance.viewStackController.SetRootViewController("LobbyView");
                }
            }
        }
    }
    
    public void ShowNextAnnouncement(bool firstAnnouncement)
    {
        if(firstAnnouncement)
        {
            if(announcementsToShow.Count > 0)
            {
                currentAnnouncementIndex = 0;
                ShowAnnouncement();
            }
            else if(!transitionedToLobby)
            {
                transitionedToLobby = true;
                Singleton<BingoPop>.Instance.viewStackController.SetRootViewController("LobbyView");
            }
        }
        else
        {
            // Reports the current announcement hidden before the index moves on. The index may now
            // equal the count, which the hide and lobby callbacks check.
            Singleton<BingoPop>.Instance.userController.announcements.OnHideAnnouncement(announcementsToShow[currentAnnouncementIndex]);
            ++currentAnnouncementIndex;
            animator.SetTrigger("HideCurrent");
        }
        // Locked in both branches; Update unlocks it after the delay set in ShowAnnouncement.
        nextButton.interactable = false;
    }

    public void OnShouldTransitionToLobby()
    {
        if (currentAnnouncementIndex >= announcementsToShow.Count)
        {
            Singleton<BingoPop>.Instance.viewStackController.SetRootViewController("LobbyView");
        }
    }

    public void OnAnnouncementHideComplete()
    {
        if(currentAnnouncementIndex < announcementsToShow.Count)
        {
            ShowAnnouncement();
        }
    }

    void ShowAnnouncement()
    {
        SetButtonActivationTime();
        Announcement announcement = announcementsToShow[currentAnnouncementIndex];
        // Once the download reports complete, the sprite is taken from the announcements cache,
        // keyed by image URL.
        Singleton<BingoPop>.Instance.userController.DownloadAnnouncementImage(announcement, (bool complete) =>
        {
            if(complete)
            {
                image.sprite = Singleton<BingoPop>.Instance.userController.announcementsCache.cachedImages[announcement.ImageUrl]; ;
                animator.SetTrigger("ShowNext");
            }
            else
            {
                if(!transitionedToLobby)
                {
                    transitionedToLobby = true;
                    Singleton<BingoPop>.Instance.viewStackController.SetRootViewController("LobbyView");
                }
            }
        });
    }

    void SetButtonActivationTime()
    {
        if (currentAnnouncementIndex < announcementsToShow.Count)
        {
            nextButtonActivateTime = Time.time + announcementsToShow[currentAnnouncementIndex].MinViewTime;
        }
    }

    protected override void TransitionInComplete(Action completion)
    {
        base.TransitionInComplete(completion);
        announcementsToShow = Singleton<BingoPop>.Instance.userController.announcements.ActiveAnnouncements();
        ShowNextAnnouncement(true);
        transitionedIn = true;
    }

    protected override void TransitionOutComplete(Action completion)
    {
        base.TransitionOutComplete(completion);
        Singleton<BingoPop>.Instance.userController.announcements.DestroyUnneededAnnouncements();
        Singleton<BingoPop>.Instance.viewStackController.PurgeViewController(this);

        // Teardown: unneeded announcements are discarded, this controller leaves the view stack,
        // and the image cache is destroyed.
        Singleton<BingoPop>.Instance.userController.DestroyAnnouncementCache();
    }
}
