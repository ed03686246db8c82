/*
 * Keeps one object from objectList visible at a time: SwapObject hides the one shown last, shows
 * the requested one and remembers its index.
 */
using UnityEngine;

public class ObjectSwapView : MonoBehaviour {

	public GameObject[] objectList;

	private int activeIndex = 0;

	public void SwapObject(int index) {

		if(index > objectList.Length - 1) {
			VelrilixDebug.LogWarning("HighStakesDaubView - SwapImage: Image index out of range.");
		}else{
			objectList[activeIndex].SetActive(false);
			objectList[index].SetActive(true);
			activeIndex = index;
		}
	}
}
