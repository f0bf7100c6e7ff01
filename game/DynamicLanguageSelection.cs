/*
 * Finds the child toggles named "PL" and "EN" and wires their change events to set the shared
 * DynamicLocalization language to Polish or English. On start it checks the toggle that matches
 * the current language, and any other child toggle only logs a warning.
 */
using UnityEngine;

/// <summary>
/// Localization language selection script selects the appropriate language on start, and can be used for changing languages via UI events.
/// </summary>

[AddComponentMenu("NGUI/Ex/Interaction/Dynamic Language Selection")]
public class DynamicLanguageSelection : MonoBehaviour
{
	UIToggle PL;
	UIToggle EN;

	void Start ()
	{
		// Passing true includes inactive children, so toggles hidden at start are still wired.
		UIToggle[] toggles = GetComponentsInChildren<UIToggle>(true);

		for (int i = 0, imax = toggles.Length; i < imax; ++i)
		{
			UIToggle cb = toggles[i];
			if (cb == this) continue;
			if (cb.name == "PL") {
				PL = cb;
				EventDelegate.Set(PL.onChange, OnPL);
			} else if (cb.name == "EN") {
				EN = cb;
				EventDelegate.Set(EN.onChange, OnEN);
			} else {
				Debug.LogWarning("Unknown Language: " + cb.name);
			}
		}

		SetSelection();
	}

	void OnPL () {
		// The change event also fires when a toggle turns off, so only a toggle that is now on
		// picks the language.
		if (UIToggle.current.value) OnLanguageSelection("Polish");
	}

	void OnEN () {
		if (UIToggle.current.value) OnLanguageSelection("English");
	}

	void SetSelection () {
		if (DynamicLocalization.instance != null && DynamicLocalization.instance.languages != null) {
            // Any language other than "Polish" checks the English toggle.
            if(DynamicLocalization.instance.currentLanguage == "Polish")
                PL.value = true;
            else
                EN.value = true;
        }
	}

	void OnLanguageSelection (string language) {
		if (DynamicLocalization.instance != null) {
			DynamicLocalization.instance.currentLanguage = language;
		}
	}
}
