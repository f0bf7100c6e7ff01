/*
 * Keeps one persistent localization component that maps keys to text for the current language. The
 * table comes from a text asset and is merged with entries added at runtime for each language. The
 * language setter looks the name up among the assigned assets, then in Resources. Load reads the
 * table, saves the choice to PlayerPrefs, merges in that language's runtime entries and notifies
 * listeners through Submit. Lookups fall back to returning the key itself.
 */
#region

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

[AddComponentMenu("NGUI/Ex/Internal/DynamicLocalization")]
public class DynamicLocalization : MonoBehaviour {


  public delegate void OnLocalizeHandler(DynamicLocalization loc);

  /// <summary>
  /// Shared instance; Awake destroys the GameObject of any later copy, so only the first one
  /// survives scene loads.
  /// </summary>
  private static DynamicLocalization mInstance;
  public string startingLanguage = "English";
  public TextAsset[] languages;

  private string mLanguage;
  private Dictionary<string, string> mDictionary = new Dictionary<string, string>();
  /// <summary>
  /// Runtime entries keyed by language name, then by key. They are kept across language switches,
  /// merged again on each Load and cleared only by Rest.
  /// </summary>
  private Dictionary<string, Dictionary<string, string>> mDynamicDictionary = new Dictionary<string, Dictionary<string, string>>();

  public static event OnLocalizeHandler onLocalize;

  /// <summary>
  /// Lazy accessor: it finds an existing component in the scene, or else creates a persistent
  /// GameObject carrying one.
  /// </summary>
  public static DynamicLocalization instance {
    get {
      if (mInstance == null) {
        mInstance = FindObjectOfType(typeof (DynamicLocalization)) as DynamicLocalization;

        if (mInstance == null) {
          GameObject go = new GameObject("_DynamicLocalization");
          DontDestroyOnLoad(go);
          mInstance = go.AddComponent<DynamicLocalization>();
        }
      }
      return mInstance;
    }
  }

  public string currentLanguage{
    get {
      return mLanguage;
    }
    // Setting the same language is a no-op; an unknown or empty name clears the table and the
    // language and forgets the saved choice.
    set {
      if (mLanguage != value) {
        startingLanguage = value;
        if (!string.IsNullOrEmpty(value)) {
          if (languages != null) {
            for (int i = 0, imax = languages.Length; i < imax; ++i) {
              TextAsset asset = languages[i];
              if (asset != null && asset.name == value) {
                Load(asset);
                return;
              }
            }
          }

          // Falls back to a TextAsset of the same name in a Resources folder.
          TextAsset newAsset = Resources.Load(value, typeof (TextAsset)) as TextAsset;

          if (newAsset != null) {
            Load(newAsset);
            return;
          }
        }

        mDictionary.Clear();
        mLanguage = null;
        PlayerPrefs.DeleteKey("Language");
      }
    }
  }

  #region Event handlers

  private void Awake() {
    if (mInstance == null) {
      mInstance = this;
      DontDestroyOnLoad(gameObject);

      // Only Polish is recognized from the system language; any other language defaults to
      // English.
      if (Application.systemLanguage.ToString() == "Polish") {
        startingLanguage = "Polish";
      } else {
        startingLanguage = "English";
      }

      // A choice saved in PlayerPrefs wins over the default derived from the system language.
      currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
      // If neither name resolved to an asset, the first assigned language is used.
      if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0) currentLanguage = languages[0].name;
      Debug.Log(@"Starting Language: " + startingLanguage);
      Debug.Log(@"Current Language: " + currentLanguage);
    } else {
      Destroy(gameObject);
    }
  }

  private void OnEnable() {
    if (mInstance == null) mInstance = this;
  }

  private void OnDestroy() {
    if (mInstance == this) mInstance = null;
  }

  #endregion

  /// <summary>
  /// Replaces the table with the dictionary read from the asset, then merges in runtime entries for
  /// the same language. Concat puts the asset entries first and GroupBy keeps the first value per
  /// key, so a key present both in the asset and in an Add call keeps the asset's text.
  /// </summary>
  private void Load(TextAsset asset) {
    mLanguage = asset.name;
    PlayerPrefs.SetString("Language", mLanguage);
    var reader = new ByteReader(asset);
    mDictionary = reader.ReadDictionary();
    Dictionary<string, string> dict = getDictionary(mLanguage);

    if (dict != null && dict.Count > 0) {
      mDictionary = mDictionary
        .Concat(dict)
        .GroupBy(d => d.Key)
        .ToDictionary(d => d.Key, d => d.First().Value);
    }

    Submit();
  }

  /// <summary>
  /// A missing key returns the key itself, so an untranslated entry shows its key instead of
  /// failing.
  /// </summary>
  public string Get(string key) {
    string val;
    return mDictionary.TryGetValue(key, out val) ? val : key;
  }

  public static string Localize(string key) {
    return instance != null ? instance.Get(key) : key;
  }

  private Dictionary<string, string> getDictionary(string lang) {
    Dictionary<string, string> dict;

    if (mDynamicDictionary.TryGetValue(lang, out dict)) {
      return dict;
    }
    return null;
  }

  /// <summary>
  /// Dictionary.Add throws on a duplicate key in the per-language table. For the current language
  /// it also throws when the key is already in the live table, including keys that came from the
  /// asset.
  /// </summary>
  public void Add(string lang, string key, string val) {
    Dictionary<string, string> dict = getDictionary(lang);

    if (dict == null) {
      dict = new Dictionary<string, string>();
      mDynamicDictionary.Add(lang, dict);
    }
    dict.Add(key, val);

    if (lang == mLanguage) {
      mDictionary.Add(key, val);
    }
  }

  /// <summary>
  /// Sends the OnLocalize message through every UIRoot, then calls any static subscribers.
  /// </summary>
  public void Submit() {
    UIRoot.Broadcast("OnLocalize", this);

    if (onLocalize != null) {
      onLocalize(this);
    }
  }

  /// <summary>
  /// Drops all runtime entries and reloads the current language from the assigned list. A language
  /// found only through Resources is not reloaded, so the live table keeps its merged entries.
  /// </summary>
  public void Rest() {
    mDynamicDictionary.Clear();
    for (int i = 0, imax = languages.Length; i < imax; ++i) {
      TextAsset asset = languages[i];
      if (asset != null && asset.name == mLanguage) {
        Load(asset);
        return;
      }
    }
  }

  /// <summary>
  /// Calls Localize on each active UIDynamicLocalize under go, including go itself.
  /// </summary>
  public static void LocalizeChildren(GameObject go) {
    UIDynamicLocalize[] locals = go.GetComponentsInChildren<UIDynamicLocalize>();
    for (int i = 0; i < locals.Length; i++) {
      locals[i].Localize();
    }
  }

  /// <summary>
  /// Only "pl" maps to Polish; every other code maps to English.
  /// </summary>
  public static string ISOToName(string twoLetterISOLanguageName) {
    if (twoLetterISOLanguageName == @"pl") return "Polish";
    return "English";
  }

  /// <summary>
  /// Only "Polish" maps to "pl"; every other name maps to "en".
  /// </summary>
  public static string NameToISO(string englishName) {
    if (englishName == @"Polish") return "pl";
    return "en";
  }
}
