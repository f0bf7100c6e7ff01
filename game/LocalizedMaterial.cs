using UnityEngine;

public class LocalizedMaterial : MonoBehaviour
{
	public Material PL;
	public Material EN;
	
	private Renderer rendererObj;
	private bool mStarted = false;
	
	// Track the current language. If the language changes, the material will also be changed.
	private string mLanguage;
	
	void OnLocalize (DynamicLocalization loc)
	{
		// Skips the material swap when the language is unchanged.
		if (mLanguage != loc.currentLanguage) Localize();
	}
	
	void OnEnable ()
	{
		if (mStarted && DynamicLocalization.instance != null)
		{
			Localize();
		}
	}
	
	void Start ()
	{
		// Cached here and only here, so Localize must not run before Start; OnEnable checks
		// mStarted for this reason.
		rendererObj = gameObject.renderer;
		mStarted = true;
		if (DynamicLocalization.instance != null) Localize();
		DynamicLocalization.onLocalize += OnLocalize;
	}
	
	void OnDestroy ()
	{
		DynamicLocalization.onLocalize -= OnLocalize;
	}
	
	/// <summary>
	/// Force-update the material for the current language.
	/// </summary>
	
	public void Localize ()
	{
		DynamicLocalization loc = DynamicLocalization.instance;
		mLanguage = loc.currentLanguage;
		
		// Any language other than "Polish" falls back to the EN material, including an empty or
		// unset language.
		bool pl = (mLanguage == "Polish");
		
		rendererObj.material = pl ? PL : EN;
	}
}
