// The announcement scene's parts that its scene file would hold: the next button's delegate, and the events
// of its animator's hide animation (at its end: the next announcement, or past the last one the lobby).
using UnityEngine;

public class AnnouncementAnimationEvents : StateMachineBehaviour
{
	AnnouncementSceneController scene;

	public static void Setup(Component root)
	{
		AnnouncementSceneController announcements = (AnnouncementSceneController)root;
		announcements.nextButton.gameObject.AddComponent<BDShowNextAnnouncement>().announcementScene = announcements;
		announcements.animator.GetBehaviour<AnnouncementAnimationEvents>().scene = announcements;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator.GetBool("HideCurrent"))
		{
			animator.ResetTrigger("HideCurrent");
			scene.OnAnnouncementHideComplete();
			scene.OnShouldTransitionToLobby();
		}
	}
}
