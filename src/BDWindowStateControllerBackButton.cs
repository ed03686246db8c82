/*
 * A back button that sends a WindowStateController to its default state, and that shows or hides
 * itself with a scale bounce whenever that controller's state changes. Setup must be called first:
 * it wires the click and subscribes onStateChange to the controller's State key. OnDestroy removes
 * that observer and stops any running tween chain. The first hide is instant, and later hides and
 * every show are animated.
 */
using UnityEngine;

public class BDWindowStateControllerBackButton : ButtonDelegate
{
	public WindowStateController controller;

	GoTweenChain chain;

	bool firstSet = true;

	public void Setup(WindowStateController controller)
	{
		this.controller = controller;
		UnityEngine.UI.Button.ButtonClickedEvent clickEvent = new UnityEngine.UI.Button.ButtonClickedEvent();
		clickEvent.AddListener(OnClick);
		// Assigning a new event object drops any listeners already set on the Button, so OnClick
		// becomes its only listener.
		gameObject.GetComponent<UnityEngine.UI.Button>().onClick = clickEvent;
		
		this.controller.kv.AddValueObserver<WindowState>(WindowStateController.KV.State, onStateChange, true);
	}

	public void OnDestroy()
	{
		if(controller != null){
			controller.kv.RemoveValueObserver<WindowState>(WindowStateController.KV.State, onStateChange);
		}

		AnimationHelper.StopAnimation(chain);
	}

	public override void OnClick()
	{
        Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Menu/buttonPress1", "sound_effects", null);
        controller.GoToState(controller.defaultState, true);
	}

	void onStateChange(object sender, object key, WindowState value, WindowState oldValue)
	{
		// The button shows in every state except the default one, and it is treated as hidden when
		// the controller has no default state.
		bool shouldSetActive = value != controller.defaultState && controller.defaultState != null;

		// With 0.4 s in total the steps last 0.18, 0.1, 0.08 and 0.04 s, which add up to the full
		// 0.4 s.
		const float ANIMATION_TIME			= 0.4F;
		const float OVERMOVE_TIME			= ANIMATION_TIME * 0.45F;
		const float UNDERMOVE_TIME			= ANIMATION_TIME * 0.25F;
		const float OVERCORRECT_TIME		= ANIMATION_TIME * 0.2F;
		const float FINAL_BOUNCE_TIME		= ANIMATION_TIME * 0.1F;

		Transform transform = gameObject.transform;

		// These tweens are built on every call, and the hide path uses only overmoveTween from
		// them.
		GoTween overmoveTween = new GoTween(transform,  OVERMOVE_TIME,  new GoTweenConfig().scale(new Vector3(1.2F, 1.2F, 1), false).setEaseType(GoEaseType.QuadInOut));
		GoTween undermoveTween = new GoTween(transform, UNDERMOVE_TIME, new GoTweenConfig().scale(new Vector3(.88F, .88F, 1), false).setEaseType(GoEaseType.QuadInOut));
		GoTween overcorrectTween = new GoTween(transform,  OVERCORRECT_TIME,  new GoTweenConfig().scale(new Vector3(1.1F, 1.1F, 1), false).setEaseType(GoEaseType.QuadInOut));

		if(shouldSetActive)
		{
			gameObject.SetActive(shouldSetActive);

			// The previous chain is stopped before the scale is reset so that it can't keep
			// driving the scale. The button then grows from 0.01 to 1.2, drops to 0.88, rises to
			// 1.1 and settles at 1.
			AnimationHelper.StopAnimation(chain);
			transform.localScale = new Vector3(0.01F, 0.01F, 1);
			
			chain = new GoTweenChain();
			
			GoTween correctionTween        = new GoTween(transform, FINAL_BOUNCE_TIME,    new GoTweenConfig().scale(new Vector3(1, 1, 1), false).setEaseType(GoEaseType.QuadIn));

			chain.append(overmoveTween);
			chain.append(undermoveTween);
			chain.append(overcorrectTween);
			chain.append(correctionTween);

			chain.play();
		}
		else
		{
			// The first hide just switches the object off with no animation, so a button that
			// starts in the default state never plays a shrink.
			if(firstSet)
			{				
				gameObject.SetActive(shouldSetActive);
				firstSet = false;
			}
			else
			{
				chain = new GoTweenChain();
				
				GoTween shrinkTween = new GoTween(transform,  ANIMATION_TIME * 0.2F,  new GoTweenConfig().scale(new Vector3(0.01F, 0.01F, 0.01F), false).setEaseType(GoEaseType.QuadIn));
				chain.append(overmoveTween);
				chain.append(shrinkTween);
				
				// Deactivation waits for the shrink to finish, because an inactive object would
				// not show the tween.
				chain.setOnCompleteHandler((_) => {
					gameObject.SetActive(shouldSetActive);
					return;
				});
				
				chain.play();
			}
		}
	}



}
