/*
 * Holds a theme string and routes every assignment through KVNotifier.UpdateKV under the KV.Theme
 * key.
 */
using UnityEngine;

public class ThemeNotifier : MonoBehaviour
{
	//KV Notifications:
	//--------------------
	private string _theme;
	public string theme
	{
		set { kv.UpdateKV<string>(this, KV.Theme, ref this._theme, value); }
		get { return _theme; }
	}
	//--------------------
	public KVNotifier kv = new KVNotifier();
	public enum KV
	{
		Theme = 0,
	}
	//--------------------
}
