using System.Collections;
using UnityEngine;

/// <summary>Downloads an asset bundle and caches with version checking.</summary>
public class DownloadBundle : AbstractDownloadConfig {

	public delegate void ProcessDownloadDelegate(AssetBundle bundle);
	protected ProcessDownloadDelegate onProcessDownload;

	protected bool fromCache;
	protected string hash;

	public DownloadBundle(string url, int version, 
		ProcessDownloadDelegate onProcessDownload, 
		bool showWarningForCellural = false,
		long size = 0,
		long usize = 0,
		string hash = null,
		string context = null) 
		: base (url, version, showWarningForCellural) {

		this.onProcessDownload = onProcessDownload;
		// With no callback the bundle is only cached, never opened.
		this.preloadMode = this.onProcessDownload == null;
		this.size = size;
		// usize is never below size. For example, size 500 with usize 0 gives usize 500.
		this.usize = size > usize ? size : usize;
		this.hash = hash;
		this.context = context;
	}

	/// <summary>
	/// Counts as cached when Unity's cache has this version of the local file, or when the
	/// temporary file exists.
	/// </summary>
	public override bool isCached() {
		var cachePath = WWWCache.UrlToCachePath(url);
		return Caching.MarkAsUsed(Utils.LocalFileUri(cachePath), version)
			|| WWWCache.HasCachePath(cachePath);
	}

	public static bool isCached(string url, int version) {
		var cachePath = WWWCache.UrlToCachePath(url);
		return Caching.MarkAsUsed(Utils.LocalFileUri(cachePath), version)
			|| WWWCache.HasCachePath(cachePath);
	}

	/// <summary>
	/// When Unity's cache and the temporary file both hold the item, the temporary copy is deleted
	/// first, so only the versioned cache is used.
	/// </summary>
	public override WWW initDownload() {
		var cachePath = WWWCache.UrlToCachePath(url);
		bool inTempCache = WWWCache.HasCachePath(cachePath);
		bool inCache = Caching.MarkAsUsed(Utils.LocalFileUri(cachePath), version);

		Debug.Log(string.Format("INIT DOWNLOAD: {0}@{1} fromCache: {2} [temp:{3}/cache:{4}]",
			url, version, (inTempCache || inCache), inTempCache, inCache));
		    
		// Return the WWW object.
		if (inTempCache || inCache) { // First, check on the temporary cache to load right away
			if (inCache && inTempCache) {
				WWWCache.DeleteCache(url); // Make sure to clean tmp! 
			}

			fromCache = true;
			return WWW.LoadFromCacheOrDownload(Utils.LocalFileUri(cachePath), version);
		}
			
		// A fresh download adds "#" plus the current time, giving every request a unique URL so no
		// cached response is reused.
		return new WWW(url + "#" + Time.time); // force hash, no cache
	}

	/// <summary>
	/// Returns false after a network download, since the bytes were only saved to the temporary
	/// cache. Returns true only once the data has come through the versioned cache.
	/// </summary>
	protected override bool processData(WWW download) { 

		// if it is not from cache, the asset bundle must be saved to be 
		// loaded later (asynchronously or synchronously when preloadMode is false)
		if (!fromCache) { 
			byte[] data = download.bytes; 
			// A null hash skips the check. On a mismatch nothing is written, so the item stays
			// uncached.
			if (hash == null || Utils.isHashMatch(data, hash)) {
				WWWCache.WriteCache(url, data);
			} else {
				Debug.LogWarning(string.Format("Checksum/HASH: {0} does not match for url:{1} ver:{2}", 
					hash, url, version)); 
			}

			return false; 
		}

		// delete temporary cache anyway
		WWWCache.DeleteCache(url);

		if (!preloadMode) {
			AssetBundle bundle = download.assetBundle;
			if (bundle != null) {
				if (onProcessDownload != null)
					onProcessDownload(bundle);
				// Unload(false) frees the bundle but keeps the assets the callback already took
				// from it.
				bundle.Unload(false);
			} else {
				Debug.LogError(string.Format("Null AssetBundle for url:{0} ver:{1}", 
					url, version));  
			}
		}
			
		return true;
	}
		
	/// <summary>
	/// Unity's cache cannot be used until Caching.ready, so callers wait here before any cache
	/// call.
	/// </summary>
	public override IEnumerator WaitForCaching() {
		while (!Caching.ready) {
			yield return null;
		}
	}
}
