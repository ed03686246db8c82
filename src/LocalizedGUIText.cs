/*
 * Sets the GUIText on its object to the text for localizedKey when it starts, and again each time
 * LanguageManager reports a language change.
 */
using UnityEngine;

public class LocalizedGUIText : MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
		languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
		OnChangeLanguage(languageManager);
	}

	private LanguageManager languageManager;

	private void OnDestroy ()
	{
		if (languageManager != null)
		{
			languageManager.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	private void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		GetComponent<GUIText>().text = (LanguageManager.Instance).GetTextValue(localizedKey);
	}

	public string localizedKey = "INSERT_KEY_HERE";
}
