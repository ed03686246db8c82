/*
 * Writes a draw count into a text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerCardsDrawCount : MonoBehaviour
{
		public Text DrawCount;


		public void SetDrawCount(int _active, int _total)
		{
		// A total of 0 or 1 shows that number alone. Larger totals show active/total, so 2 active
		// of 5 gives "2/5".
		if (_total == 0)
		{
			DrawCount.text = "0";
		}
		else if (_total == 1)
		{
			DrawCount.text = "1";
		}
		else
		{
			DrawCount.text = _active.ToString() + "/" + _total.ToString();
		}
		}
}
