/*
 * Swaps the UITexture's texture between the PL and EN assets to match DynamicLocalization's
 * current language. It refreshes on start, on re-enable, and on localization notices when the
 * language has changed.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a widget will let you localize its contents.
/// </summary>

[RequireComponent(typeof(UITexture))]
[AddComponentMenu("NGUI/Ex/UI/Dynamic Localize Texture")]
public class LocalizeUITexture : MonoBehaviour
{
	public Texture2D PL;
	public Texture2D EN;

	UITexture image;
	
	bool mStarted = false;
	string mLanguage;

	void OnLocalize (DynamicLocalization loc)
	{
		if (mStarted && mLanguage != loc.currentLanguage)
			Localize();
	}
	
	void OnEnable ()
	{
		if (mStarted && DynamicLocalization.instance != null)
			Localize();
	}
	
	void Start () 
	{
		image = GetComponent<UITexture> ();
        // Unity runs OnEnable before Start, so mStarted keeps OnEnable from localizing before
        // image has been fetched.
        mStarted = true;
		if (DynamicLocalization.instance != null) Localize ();
	}
	
	/// <summary>
	/// Force-localize the widget.
	/// </summary>
	
	public void Localize ()
	{
		DynamicLocalization loc = DynamicLocalization.instance;
		mLanguage = loc.currentLanguage;

        bool PLSelected = mLanguage == "Polish";

        // Any language other than "Polish" shows the EN texture, and MakePixelPerfect then resizes
        // the widget to fit it.
        image.mainTexture = PLSelected ? this.PL : this.EN;
        image.MakePixelPerfect();
	}
}
