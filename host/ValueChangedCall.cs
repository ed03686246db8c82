// Stands in for a field's value-changed call kept in a prefab file: each change of the input field's text calls the
// named method of the target with the new text.
using UnityEngine;
using UnityEngine.UI;

public class ValueChangedCall : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;

	void Awake()
	{
		GetComponent<InputField>().onValueChanged.AddListener(value => target.GetType().GetMethod(method).Invoke(target, new object[] { value }));
	}
}
