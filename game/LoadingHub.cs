using System.Collections;
using UnityEngine;

/// <summary>
/// Builds the hub from its catalog (JSON at catalogUrl, file:// or http://) each time it is
/// enabled, then disables itself. The catalog's "bundle" holds the logo, the background and the
/// legacy items' pictures; typed items bring their own "bundle".
/// </summary>
public class LoadingHub : MonoBehaviour
{
	public string catalogUrl;
	public Timeline timeline;
	public GameObject loadingPanel;

	private AssetBundle loadedBundle;

	/// <summary>
	/// Hides the hub list (which tears it down) and shows the loading panel until the build ends.
	/// </summary>
	public void initPanels()
	{
		NGUITools.SetActive(timeline.gameObject, false);
		if (loadingPanel != null)
			NGUITools.SetActive(loadingPanel, true);
	}

	void OnEnable()
	{
		StartCoroutine(Build());
	}

	private IEnumerator Build()
	{
		initPanels();
		WWW www = new WWW(catalogUrl);
		yield return www;
		Hashtable catalog = string.IsNullOrEmpty(www.error) ? JSON.JsonDecode(www.text) as Hashtable : null;
		www.Dispose();

		if (catalog == null)
		{
			Debug.LogError("Hub catalog not loaded: " + catalogUrl + " " + www.error);
		}
		else
		{
			bool isTablet = Utils.IsTablet();
			NGUITools.SetActive(timeline.gameObject, true);
			timeline.initPanels();

			yield return StartCoroutine(LoadBundle(catalog["bundle"] as Hashtable));
			AssetBundle hub = loadedBundle;
			GameObject logo = Load(hub, "logo", typeof(GameObject)) as GameObject;
			if (logo != null)
				timeline.setLogo(logo, isTablet);
			GameObject background = Load(hub, "background", typeof(GameObject)) as GameObject;
			if (background != null)
				timeline.setBeckground(background);

			foreach (Hashtable item in (ArrayList)catalog["items"] ?? new ArrayList())
			{
				string id = (string)item["id"];
				ItemType? type = EnumUtils.Parse<ItemType>(item["type"] as string);
				if (type.HasValue)
				{
					yield return StartCoroutine(LoadBundle(item["bundle"] as Hashtable));
					if (loadedBundle != null)
						timeline.addItem(loadedBundle, type.Value, item, isTablet);
				}
				else
				{
					timeline.addItem(item, Load(hub, id + "_cover", typeof(Texture2D)) as Texture2D,
						Load(hub, id + "_en", typeof(Texture2D)) as Texture2D,
						Load(hub, id + "_pl", typeof(Texture2D)) as Texture2D, isTablet);
					if (item["description"] != null)
						timeline.addDescription(item, Load(hub, id + "_description", typeof(Texture2D)) as Texture2D, isTablet);
				}
			}

			if (hub != null)
				hub.Unload(false);
			timeline.Init();
		}

		if (loadingPanel != null)
			NGUITools.SetActive(loadingPanel, false);
		enabled = false;
	}

	/// <summary>
	/// Loads the bundle that {"url", "version"} names through Unity's versioned cache.
	/// </summary>
	private IEnumerator LoadBundle(Hashtable info)
	{
		loadedBundle = null;
		if (info == null)
			yield break;

		while (!Caching.ready)
			yield return null;
		WWW www = WWW.LoadFromCacheOrDownload((string)info["url"], (int)info["version"]);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
			loadedBundle = www.assetBundle;
		if (loadedBundle == null)
			Debug.LogError("Hub bundle not loaded: " + info["url"] + " " + www.error);
		www.Dispose();
	}

	private static Object Load(AssetBundle bundle, string name, System.Type type)
	{
		return bundle != null ? bundle.Load(name, type) : null;
	}
}
