/*
 * Drives one playlist item's download control through four display states (DOWNLOAD, INPROGRESS,
 * ERROR and DONE), which Dispatch picks based on whether the audio is cached and on
 * DownloadManager's static events. init reads the url and version from the bundle table and sets
 * the first state. OnClickDownload queues a DownloadAudio request through the parent's playlist
 * manager, and its callback marks the item DONE. The events are shared by every widget, so each
 * task handler first checks that the task carries this widget's context. LoadClipAsync later reads
 * the cached file back as an AudioClip for the playlist controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Downloads the audio described by the bundle provided and loads it from the cache</summary>
public class DownloadAudioWidget : EndOfFrame {
	/// <summary>
	/// Holds the last state passed to Dispatch; it is written after that state's handler runs, so a
	/// handler still sees the previous state.
	/// </summary>
	[HideInInspector] public DownloadState currState { get; internal set; }

	public UIButton downloadButton;
	public UIButton readButton;
	public UISlider progressBar;
	public GameObject messagePanel;
	public UILabel messageLabel;
	public Color messageInfoColor = Color.green;
	public Color messageErrorColor = Color.red;

	private string context;
	private PlaylistItem parent;
	private Hashtable bundle;
	private string audioUrl;
	private int audioVersion;
	private AssetBundle downloadedBundle;

	/// <summary>
	/// The bundle must hold a string under "url" and an int under "version", or the casts throw;
	/// the fields are set before initItemState because isCached reads them.
	/// </summary>
	public void init(string context, PlaylistItem parent, Hashtable bundle) {
		this.context = context;
		this.parent = parent;
		this.bundle = bundle;

		this.audioUrl = (string)bundle["url"];
		this.audioVersion = (int)bundle["version"];

		initItemState();
	}

	private void initItemState() {
		if (isCached()) {
			this.Dispatch(DownloadState.DONE);
		} else {
			this.Dispatch(DownloadState.DOWNLOAD);
		}
	}

	/// <summary>
	/// Paired with OnDisable, so a disabled widget receives no download events.
	/// </summary>
	void OnEnable() {
		DownloadManager.onNetworkNotReachable += onNetworkNotReachable;
		DownloadManager.onNetworkReachable += onNetworkReachable;
		DownloadManager.onDownloadError += onDownloadError;
		DownloadManager.onDownloadProgress += onDownloadProgress;
		DownloadManager.onDownloadCancel += onDownloadCancel;
	}

	void OnDisable() {
		DownloadManager.onNetworkNotReachable -= onNetworkNotReachable;
		DownloadManager.onNetworkReachable -= onNetworkReachable;
		DownloadManager.onDownloadError -= onDownloadError;
		DownloadManager.onDownloadProgress -= onDownloadProgress;
		DownloadManager.onDownloadCancel -= onDownloadCancel;
	}

	void OnDestroy() {
		if (downloadedBundle != null) {
			downloadedBundle.Unload(false);
		}
	}

	/// <summary>
	/// Treats losing the network as an error for this widget's task; onNetworkReachable re-enables
	/// the button.
	/// </summary>
	private void onNetworkNotReachable(DownloadTask task) {
		downloadButton.isEnabled = false;
		this.onDownloadError(task);
	}

	private void onNetworkReachable(DownloadTask task) {
		downloadButton.isEnabled = true;
	}

	private void onDownloadError(DownloadTask task) {
		if (task != null && task.isContext(context)) {
			Dispatch(DownloadState.ERROR);
		}
	}

	private void onDownloadCancel(DownloadTask task) {
		if (task != null && task.isContext(context)) {
			this.Dispatch(DownloadState.DOWNLOAD);
		}
	}

	private void onDownloadStart(DownloadTask task) {
		if (task != null && task.isContext(context)) {
			Debug.Log(context + ": onDownloadStart");
			if (currState == DownloadState.DOWNLOAD) {
				this.Dispatch(DownloadState.INPROGRESS);
			}
		}
	}

	private void onDownloadProgress(DownloadTask task) {
		if (task != null && task.isContext(context)) {
			progressBar.value = task.NormlizedDownloadProgress;
		}
	}

	public void Dispatch(DownloadState state) {
		switch (state) {
			case DownloadState.INPROGRESS: onInProgress(); break;
			case DownloadState.DOWNLOAD: onDownload(); break;
			case DownloadState.ERROR: onError(); break;
			case DownloadState.DONE: onDone(); break;
		}

		currState = state;
	}

	private void onInProgress() {
		SetActiveAtEndOfFrame(downloadButton.gameObject, false);
		readButton.isEnabled = false;
		NGUITools.SetActive(progressBar.gameObject, true);
		progressBar.value = 0;
		hideMessage();
	}

	private void onDownload() {
		SetActiveAtEndOfFrame(downloadButton.gameObject, true);
		readButton.isEnabled = false;
		NGUITools.SetActive(progressBar.gameObject, false);  
		hideMessage();
	}

	/// <summary>
	/// Dispatch(DOWNLOAD) runs inside Dispatch(ERROR), so the buttons end in the DOWNLOAD layout
	/// with the error message shown, while currState ends as ERROR.
	/// </summary>
	private void onError() {
		Debug.Log(context + ":onError");
		this.Dispatch(DownloadState.DOWNLOAD);
		showMessage("ErrorDownload", true);
	}

	private void onDone() {
		SetActiveAtEndOfFrame(downloadButton.gameObject, false);
		readButton.isEnabled = true;
		NGUITools.SetActive(progressBar.gameObject, false);  
		hideMessage();
	}

	public void OnClickDownload() {
		if (MenuManager.Get != null)
			MenuManager.Get.skipTap = true;
		
		this.Dispatch(DownloadState.INPROGRESS);

		// A missing "usize" entry is sent as 0, and Convert.ToInt64 accepts whichever numeric type
		// the table stores for "size".
		this.parent.playlistManager.RequestDownload(new DownloadAudio((string)bundle["url"], (int)bundle["version"], 
			onAudioReceived,
			true, 
			Convert.ToInt64(bundle["size"]),
			bundle["usize"] != null ? Convert.ToInt64(bundle["usize"]) : 0,
			(string)bundle["hash"],
			context));
		
		// Space is checked only after the request is queued; when the check fails, all of the
		// playlist manager's downloads are cancelled.
		if (!DownloadManager.validateAvaiableSpace()) {
			Debug.LogError("freeDiskSpaceError");
			this.parent.playlistManager.CancelAllDownloads();
		}
	}

	public void RequestDownload() {
		// Skips the request while a download is already running, so repeated calls don't queue it
		// twice.
		if (currState != DownloadState.INPROGRESS) {
			OnClickDownload();
		}
	}

	private void onAudioReceived(AudioClip clip) {
		Debug.Log("onAudioReceived");
		this.Dispatch(DownloadState.DONE);
		this.parent.Dispatch(PlaylistItem.State.Idle);
	}

	private void hideMessage() {
		NGUITools.SetActive(messagePanel.gameObject, false);  
	}

	private void showMessage(string text, bool isError) {
		NGUITools.SetActive(messagePanel.gameObject, true);  
		messageLabel.text = DynamicLocalization.Localize(text);
		messageLabel.color = isError ? messageErrorColor : messageInfoColor;
	}
		
	public bool isCached() {
		return DownloadAudio.isCached(audioUrl, audioVersion);
	}

	/// <summary>
	/// When the audio is not cached, or the clip can't be built, the coroutine ends without calling
	/// controller.FinishLoadingNewSong.
	/// </summary>
	public IEnumerator LoadClipAsync(MusicSetting ms, PlaylistController controller) {
		if (!isCached()) {
			Debug.Log(string.Format("LoadClipAsync: {0} not cached", parent.songName));
			yield break;
		}

		Debug.Log(string.Format("LoadClipAsync: {0} load from cache", parent.songName));

		var www = new WWW(Utils.LocalFileUri(WWWCache.UrlToCachePath(audioUrl)));
		yield return www;
		var clip = www.GetAudioClip(false, true, PlaylistManager.getActivePlatformAudioType());
		if (clip == null) { 
			Debug.LogError(string.Format("Null AudioClip for url:{0} ver:{1}", audioUrl, audioVersion));
			www.Dispose();
			yield break;
		}

		// The clip is requested as a stream, so this waits one endOfFrameDelay at a time until it
		// can play.
		while (!clip.isReadyToPlay) {
			Debug.Log("audio stream not ready yet");
			yield return MasterAudio.endOfFrameDelay;
		}

		clip.name = parent.songName;
		clipDebug(clip);
		// Reuses the download callback, so the widget shows DONE and the parent returns to Idle
		// before the controller gets the clip.
		onAudioReceived(clip);
		www.Dispose();
		www = null;

		controller.FinishLoadingNewSong(clip);
	}

	private void clipDebug(AudioClip clip) {
		if (clip != null) {
			Debug.Log(string.Format("Loaded clip: name {0}, length {1}, isReadyToPlay {2}", clip.name, clip.length, clip.isReadyToPlay));
		} else {
			Debug.Log("Clip is null");
		}
	}
}
