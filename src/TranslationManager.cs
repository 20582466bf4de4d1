/*
 * Keeps one persistent TManager that maps keys to English, Polish or Turkish text. Awake keeps the
 * first instance across scene loads and destroys any later copies. GetStr scans the translations
 * in order, compares keys without regard to case, and picks the language from
 * StaticVariables.countryCode.
 */
using UnityEngine;


public class TManager : MonoBehaviour {
	
	[System.NonSerialized]
	public static TManager instance;
	
	public CTranslation[] translations;
	
	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			// Destroy duplicate TManager
			Destroy(gameObject);
		}	
	}
	
	public string GetStr(string match) {
		for (int i = 0; i < translations.Length; i++) {
			// If several entries share a key, the first one wins.
			if(translations[i].match.ToUpper() == match.ToUpper()) {

				// Any country code other than pl or tr falls back to English.
				if(StaticVariables.countryCode == "pl") return translations[i].pl;
				if(StaticVariables.countryCode == "tr") return translations[i].tr;
				
				return translations[i].en;
			}
		}
		// Returns null when no key matches, so callers must handle a missing string.
		return null;
	}
}

[System.Serializable]
public class CTranslation
{
	public string match = string.Empty;
	
	public string en = string.Empty;
	public string pl = string.Empty;
	public string tr = string.Empty;
}
