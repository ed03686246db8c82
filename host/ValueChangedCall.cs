// Stands in for a control's value-changed call kept in a prefab or scene file: each change of the input field's text,
// the toggle's state or the drop-down's choice calls the named method of the target with the new value.
using UnityEngine;
using UnityEngine.UI;

public class ValueChangedCall : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;

	void Awake()
	{
		foreach (Selectable control in GetComponents<Selectable>())
		{
			(control as InputField)?.onValueChanged.AddListener(Call);
			(control as Toggle)?.onValueChanged.AddListener(Call);
			(control as Dropdown)?.onValueChanged.AddListener(Call);
		}
	}

	void Call<T>(T value)
	{
		target.GetType().GetMethod(method).Invoke(target, new object[] { value });
	}

	// Gives the control a value-changed call of the target's method.
	public static void Add(GameObject control, MonoBehaviour target, string method)
	{
		ValueChangedCall call = control.AddComponent<ValueChangedCall>();
		call.target = target;
		call.method = method;
	}
}
