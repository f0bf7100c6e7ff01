using UnityEngine;

/// <summary>
/// Add this script to start a URL when an object with a collider is clicked.
/// </summary>

public class OpenUrlOnClick : MonoBehaviour
{
	public string url;
	
	// When the object gets clicked, start the URL.
	void OnClick ()
	{
		// The URL is localized first, so url may hold a localization key instead of a literal
		// address.
		if (!string.IsNullOrEmpty(url))
			Application.OpenURL(DynamicLocalization.Localize(url));
	}
}
