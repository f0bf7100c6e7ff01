using System;
using UnityEngine;

/// <summary>Downloads a track into WWWCache, where DownloadAudioWidget plays it from.</summary>
public class DownloadAudio : DownloadBundle {
	protected Action<AudioClip> onAudio;

	public DownloadAudio(string url, int version,
		Action<AudioClip> onAudio,
		bool showWarningForCellural = false,
		long size = 0,
		long usize = 0,
		string hash = null,
		string context = null)
		: base (url, version, null, showWarningForCellural, size, usize, hash, context) {

		this.onAudio = onAudio;
		this.preloadMode = onAudio == null;
	}

	public override bool isCached() {
		return isCached(url, version);
	}

	/// <summary>The track file is kept under its URL only, so any version of it counts.</summary>
	public static new bool isCached(string url, int version) {
		return WWWCache.HasCachePath(WWWCache.UrlToCachePath(url));
	}

	public override WWW initDownload() {
		fromCache = isCached();
		return new WWW(fromCache ? Utils.LocalFileUri(WWWCache.UrlToCachePath(url)) : url);
	}

	/// <summary>A network download is only written to the cache, as a bundle's is; the clip comes from the cached file.</summary>
	protected override bool processData(WWW download) {
		if (!fromCache) {
			return base.processData(download);
		}

		if (!preloadMode) {
			onAudio(download.GetAudioClip(false, false, PlaylistManager.getActivePlatformAudioType()));
		}
		return true;
	}
}
