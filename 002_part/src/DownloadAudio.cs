using System;
using UnityEngine;

/// <summary>Downloads a track into WWWCache, where DownloadAudioWidget plays it from.</summary>
public class DownloadAudio : AbstractDownloadConfig {
	protected Action<AudioClip> onAudio;
	protected string hash;
	protected bool fromCache;

	public DownloadAudio(string url, int version,
		Action<AudioClip> onAudio,
		bool showWarningForCellural = false,
		long size = 0,
		long usize = 0,
		string hash = null,
		string context = null)
		: base (url, version, showWarningForCellural) {

		this.onAudio = onAudio;
		this.preloadMode = onAudio == null;
		this.size = size;
		this.usize = size > usize ? size : usize;
		this.hash = hash;
		this.context = context;
	}

	public override bool isCached() {
		return isCached(url, version);
	}

	/// <summary>The track file is kept under its URL only, so any version of it counts.</summary>
	public static bool isCached(string url, int version) {
		return WWWCache.HasCachePath(WWWCache.UrlToCachePath(url));
	}

	public override WWW initDownload() {
		fromCache = isCached();
		return new WWW(fromCache ? Utils.LocalFileUri(WWWCache.UrlToCachePath(url)) : url);
	}

	/// <summary>A network download is only written to the cache; the clip comes from the cached file.</summary>
	protected override bool processData(WWW download) {
		if (!fromCache) {
			byte[] data = download.bytes;
			if (hash == null || Utils.isHashMatch(data, hash)) {
				WWWCache.WriteCache(url, data);
			} else {
				Debug.LogWarning(string.Format("Checksum/HASH: {0} does not match for url:{1} ver:{2}",
					hash, url, version));
			}
			return false;
		}

		if (!preloadMode) {
			onAudio(download.GetAudioClip(false, false, PlaylistManager.getActivePlatformAudioType()));
		}
		return true;
	}
}
