// The game's floating reward label (missing from the first commit): an icon beside a text, which floats up
// by an offset while it fades out, then is destroyed.
using UnityEngine;
using UnityEngine.UI;

public class AnimatedTextReward : MonoBehaviour
{
	public Image icon;
	public BPText label;

	public static GameObject InstantiateAnimatedReward(string iconSpritePath, string text, FontSpecifier fontSpecifier, bool localized)
	{
		GameObject rewardObject = new GameObject("AnimatedTextReward", typeof(RectTransform));
		AnimatedTextReward reward = rewardObject.AddComponent<AnimatedTextReward>();

		GameObject iconObject = new GameObject("Icon", typeof(RectTransform));
		iconObject.transform.SetParent(rewardObject.transform, false);
		reward.icon = iconObject.AddComponent<Image>();
		reward.icon.sprite = Resources.Load<Sprite>(iconSpritePath);

		GameObject labelObject = AnimatedText.TextObject(text, fontSpecifier);
		labelObject.transform.SetParent(rewardObject.transform, false);
		reward.label = labelObject.GetComponent<BPText>();
		reward.label.SetText(text, localized);
		return rewardObject;
	}

	// Moves the object up by the offset while its icon and text fade to clear, then destroys it.
	public static void FloatAndFadeUGui(GameObject rewardObject, Vector3 offset, float duration)
	{
		foreach (Graphic graphic in rewardObject.GetComponentsInChildren<Graphic>())
		{
			Color clear = graphic.color;
			clear.a = 0f;
			Go.to(graphic, duration, new GoTweenConfig().colorProp("color", clear, false).setEaseType(GoEaseType.QuadIn));
		}
		Go.to(rewardObject.transform, duration, new GoTweenConfig()
			.vector3Prop("localPosition", rewardObject.transform.localPosition + offset, false)
			.setEaseType(GoEaseType.QuadOut)
			.onComplete(_ => NotifyAndDestroy.Object(rewardObject)));
	}
}
