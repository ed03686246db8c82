// The game's floating text (missing from the first commit): a text object in a given font that floats to
// a place while it fades out, then is destroyed.
using UnityEngine;
using UnityEngine.UI;

public class AnimatedText
{
	public static GameObject TextObject(string text, FontSpecifier fontSpecifier)
	{
		GameObject textObject = new GameObject("AnimatedText", typeof(RectTransform));
		textObject.AddComponent<Text>();
		BPText bpText = textObject.AddComponent<BPText>();
		if (fontSpecifier != null)
		{
			fontSpecifier.ApplyToObjectUgui(textObject);
		}
		bpText.SetText(text, false);
		return textObject;
	}

	// Moves the object to the local position while its text fades to clear, then destroys it.
	public static void FloatAndFade(GameObject textObject, Vector3 localPosition, float duration)
	{
		Text text = textObject.GetComponent<Text>();
		if (text != null)
		{
			Color clear = text.color;
			clear.a = 0f;
			Go.to(text, duration, new GoTweenConfig().colorProp("color", clear, false).setEaseType(GoEaseType.QuadIn));
		}
		Go.to(textObject.transform, duration, new GoTweenConfig()
			.vector3Prop("localPosition", localPosition, false)
			.setEaseType(GoEaseType.QuadOut)
			.onComplete(_ => NotifyAndDestroy.Object(textObject)));
	}
}
