using UnityEngine;

/// <summary>
/// Attaching this script to a widget will let you localize its contents.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/Ex/UI/Dynamic Localize")]
public class UIDynamicLocalize : MonoBehaviour
{
	public string key;

	string mLanguage;
	bool mStarted = false;

	void OnLocalize (DynamicLocalization loc)
	{
		if (mLanguage != loc.currentLanguage)
			Localize();
	}
	
	void OnEnable ()
	{
		// Waits for Start so the first localize always runs from Start; later enables catch
		// changes missed while disabled.
		if (mStarted && DynamicLocalization.instance != null)
			Localize();
	}
	
	void Start ()
	{
		mStarted = true;
		if (DynamicLocalization.instance != null) Localize();
	}
	
	/// <summary>
	/// Force-localize the widget.
	/// </summary>
	
	public void Localize ()
	{
		DynamicLocalization loc = DynamicLocalization.instance;
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
		UISprite sp = w as UISprite;

		// If no localization key has been specified, use the label's text as the key
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;

		// If we still don't have a key, use the widget's name as the key
		string value = string.IsNullOrEmpty(key) ? loc.Get(w.name) : loc.Get(key);

		if (lbl != null)
		{
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
			// An input's label shows its default text, so the translation goes there instead of
			// overwriting what the user typed.
			if (input != null && input.label == lbl) input.defaultText = value;
			else lbl.text = value;
		}
		else if (sp != null)
		{
			// For sprites the localized value is a sprite name, not display text.
			sp.spriteName = value;
			sp.MakePixelPerfect();
		}
		mLanguage = loc.currentLanguage;
	}
}
