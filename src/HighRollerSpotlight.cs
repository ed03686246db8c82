/*
 * A spotlight that follows a stage view horizontally, tilting and fading by its screen position.
 * Initialize fades the light in and plays a sound; once that transition ends the light's image and
 * colour are captured. After that, Update fades it toward clear near the screen edges, and
 * LateUpdate copies the stage's x position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HighRollerSpotlight : MonoBehaviour
{
	public TransitionView Light;
	public float maxAngle;

	private StageView stage;
	private Image lightImage;
	private Color lightColor = Color.white;

	public void Initialize(StageView aStage)
	{
		stage = aStage;
		Light.TransitionIn(true);
		Light.OnTransitionInComplete.AddListener(SetDefaultLightColor);
		
		BingoPop.Instance.audioManager.PlayAudio("high_roller_spotlight", "menu_general");
	}
	
	private void Update()
	{
		Canvas canvas = ViewStackController.GetCanvas();
		if(canvas == null)
			return;

		Vector3 viewPos = canvas.worldCamera.WorldToViewportPoint(transform.position);
		if(!Light.IsTransitionInProgress && lightImage != null) {
			// Viewport x becomes distance from centre, 0 in the middle and 1 at either edge; only
			// the outer 0.8 to 1.0 band fades, so x 0.95 gives 0.9, then 0.5, half clear.
			float distFromOrigin = Mathf.Abs(viewPos.x - 0.5f) * 2.0f;
			distFromOrigin = Mathf.InverseLerp(0.8f, 1.0f, distFromOrigin);
			lightImage.color = Color.Lerp(lightColor, Color.clear, distFromOrigin);
		}

		// Tilt runs from maxAngle at the left edge to minus maxAngle at the right, zero at centre;
		// the child light is then reset to no rotation.
		viewPos.z = Mathf.Lerp(-1, 1, viewPos.x) * -maxAngle;
		viewPos.y = viewPos.x = 0;
		this.GetRectTransform().localRotation = Quaternion.Euler(viewPos);
		Light.GetRectTransform().localRotation = Quaternion.Euler(Vector3.zero);
	}

	private void SetDefaultLightColor ()
	{
		Light.OnTransitionInComplete.RemoveListener (SetDefaultLightColor);
		lightImage = Light.GetComponent<Image> ();
		lightColor = lightImage.color;
	}
	
	private void LateUpdate()
	{
		// The Unity bool check skips a stage that has been destroyed.
		if((bool)stage && stage != null) {
			Vector2 newPosition = stage.GetRectTransform().position;
			newPosition.y = this.GetRectTransform().position.y;
			this.GetRectTransform().position = newPosition;
		}
	}
}
