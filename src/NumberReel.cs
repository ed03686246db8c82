// The game's number reel (missing from the first commit): rolls the number it shows to a new number over a
// short time, like a counter's reel.
using UnityEngine;

public class NumberReel : MonoBehaviour
{
	public BPText label;
	public float rollDuration = 0.5f;

	private int shownNumber;
	private int startNumber;
	private int targetNumber;
	private float rollTime = -1f;

	public void SetNumber(int number)
	{
		startNumber = shownNumber;
		targetNumber = number;
		rollTime = 0f;
	}

	void Update()
	{
		if (rollTime < 0f)
		{
			return;
		}

		rollTime += Time.deltaTime;
		float progress = rollDuration > 0f ? Mathf.Clamp01(rollTime / rollDuration) : 1f;
		int number = Mathf.RoundToInt(Mathf.Lerp(startNumber, targetNumber, progress));
		if (number != shownNumber || progress >= 1f)
		{
			shownNumber = number;
			label.SetText(shownNumber.ToString(), false);
		}
		if (progress >= 1f)
		{
			rollTime = -1f;
		}
	}
}
