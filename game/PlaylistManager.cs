/*
 * Builds a playable list from a per-platform JSON asset and drives the playlist controller found
 * in the scene. Start decodes the asset's "clips" array and fetches or creates a MasterAudio
 * playlist by name. CreatePlaylist then adds one MusicSetting and one PlaylistItem row per clip in
 * the same order. The controller calls back through the hooks set in OnEnable to choose the next
 * playable index and load clips on demand. Dispatch stores Paused or Playing, syncs the toggle and
 * total time, and raises the static OnStateChanged event that every row listens to.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///
/// Must be attached to a GameObject that is a child of a UIPanel. Assumes that the PlaylistController instance is available in the scene. 
/// 
public class PlaylistManager : EndOfFrame {
	public enum State {
		Paused,
		Playing
	}
	public delegate void StateChanged(State newState);
	/// <summary>
	/// Static, so listeners hear every manager's changes; each row filters by asking its own
	/// manager for the current clip name.
	/// </summary>
	public static event StateChanged OnStateChanged;

	/// <summary>
	/// Start and several handlers use this without a null check, so a PlaylistController must exist
	/// in the scene.
	/// </summary>
	private PlaylistController controller;
	public string playlistName;
	public GameObject grid;
	public GameObject itemPrefab;
	public UIToggle buttonPlayPause;
	public UISlider progressBar;
	public UIButton buttonRewind1m;
	public UIButton buttonRewind10s;
	public UIButton buttonDownloadAll;
	public UILabel itemListHeader;
	public UILabel title;

	public TextAsset itemTextAssetDefault;
	public TextAsset itemTextAssetAndroid;
	public TextAsset itemTextAssetIPhone;

	private MasterAudio.Playlist playlist;
	/// <summary>
	/// Runs parallel to playlist.MusicSettings: index i in both lists is the same clip bundle,
	/// which BeginPlayNextSong relies on.
	/// </summary>
	private List<PlaylistItem> playlistItems = new List<PlaylistItem>();
	private ArrayList clips;
	private State currState = State.Paused;
	[HideInInspector]
	public DownloadScheduler downloadScheduler { get; internal set; }

	void Awake() {
		downloadScheduler = new DownloadScheduler();
		// Done in Awake so that OnEnable, which runs right after Awake on an active object, can
		// already subscribe to the controller's hooks.
		controller = FindObjectOfType<PlaylistController>();
	}

	void OnEnable() {
		DownloadManager.onDownloadError += setupButtonDownloadAll;
		DownloadManager.onDoneAllDownloads += setupButtonDownloadAll;
		DownloadManager.onDownloadCancel += setupButtonDownloadAll;
		// With no controller found, none of the playback hooks are registered.
		if (controller != null) {
			controller.BeginPlayNextSong += BeginPlayNextSong;
			controller.UnloadPlaylistSong += UnloadPlaylistSong;
			controller.PlayEmptyClip += PlayEmptyClip;
			controller.SongChanged += SongChanged;
			controller.PopulateClipSongToPlaylistController += PopulateClipSongToPlaylistController;
			controller.EmptyClipCompare += EmptyClipCompare;
		}
	}

	void OnDisable() {
		DownloadManager.onDownloadError -= setupButtonDownloadAll;
		DownloadManager.onDoneAllDownloads -= setupButtonDownloadAll;
		DownloadManager.onDownloadCancel -= setupButtonDownloadAll;
		if (controller != null) {
			controller.EmptyClipCompare -= EmptyClipCompare;
			controller.PopulateClipSongToPlaylistController -= PopulateClipSongToPlaylistController;
			controller.SongChanged -= SongChanged;
			controller.PlayEmptyClip -= PlayEmptyClip;
			controller.UnloadPlaylistSong -= UnloadPlaylistSong;
			controller.BeginPlayNextSong -= BeginPlayNextSong;
		}
	}
	
	void Start () {
		Application.runInBackground = true;
		DownloadManager.Get.validateNetworkReachability();
		
		Hashtable platformData = getActivePlatformItemData();
		clips = (ArrayList) platformData["clips"];

		// Reuses a playlist with this name if one exists, otherwise creates and registers an empty
		// one.
		playlist = MasterAudio.GrabPlaylist(playlistName, false);
		if (playlist == null) {
			playlist = new MasterAudio.Playlist();
			playlist.playlistName = playlistName;
			MasterAudio.CreatePlaylist(playlist);
		}
		// A crossfade time of zero makes a song switch cut over at once.
		playlist.crossfadeMode = MasterAudio.Playlist.CrossfadeTimeMode.Override;
		playlist.crossFadeTime = 0f;
		MasterAudio.ChangePlaylistByName(playlistName, true);
		controller.loopPlaylist = true;
		controller.isAutoAdvance = true;
		// CreatePlaylist needs both clips and playlist, which are set just above.
		CreatePlaylist();
		if (progressBar != null) {
			progressBar.value = 0f;
		}
		SetTotalTime();
		setupButtonDownloadAll();
		// Starts paused, which also turns the toggle off and tells every row.
		Dispatch(State.Paused);
	}

	Hashtable getActivePlatformItemData() {
		TextAsset platformAsset;
		// Android and iPhone get their own asset; any other platform, the editor included, uses
		// the default one.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			platformAsset = itemTextAssetAndroid;
			break;
		case RuntimePlatform.IPhonePlayer:
			platformAsset = itemTextAssetIPhone;
			break;
		default:
			platformAsset = itemTextAssetDefault;
			break;
		}
		
		// The cast throws if the JSON root is not an object; Start then reads its "clips" array.
		return (Hashtable) JSON.JsonDecode(platformAsset.text);
	}
	
	void Update () {
		if (currState == State.Playing && progressBar != null && controller != null && controller.CurrentPlaylistSource != null && controller.CurrentPlaylistClip != null) {
			// Progress is position over length; for example, 30 s into a 120 s clip gives 0.25.
			progressBar.value = controller.CurrentPlaylistSource.time / controller.CurrentPlaylistClip.length;
			if (!controller.CurrentPlaylistClip.isReadyToPlay) {
				Debug.Log("not ready to play");
			}
		}
	}

	void CreatePlaylist () {
		playlist.MusicSettings.Clear();
		// Both lists are cleared so that indices restart at 0 and stay aligned.
		playlistItems.Clear();
		for(var i=0; i < clips.Count; i++) {
			MusicSetting setting = new MusicSetting();
			Hashtable bundle = (Hashtable) clips[i];
			setting.songName = (String) bundle["name"];
			setting.songIndex = i;
			playlist.MusicSettings.Add(setting);
			
			GameObject go = NGUITools.AddChild(grid, itemPrefab);
			// Two-digit names: index 3 gives "Item-03", and index 100 gives "Item-100".
			go.name = string.Format("Item-{0:00}", i);
			PlaylistItem item = go.GetComponent<PlaylistItem>();
			// The object name plus the index, so each row's context is distinct within this
			// manager.
			String context = this.name + "_" + i;
			item.init(context, this, setting.songName, bundle);
			
			// Even indices show background and odd ones show backgroundEven, so rows alternate.
			NGUITools.SetActive(item.background, i%2 == 0);
			NGUITools.SetActive(item.backgroundEven, i%2 != 0);
			
			playlistItems.Add(item);
		}
		
	}

	/// this is a very trivial State Machine, its use is to allow the dispatches of 
	/// the global playlist player (Paused/Playing) to broadcast to any other
	/// language and music-bound elements (PlaylistItem in particular).
	public void Dispatch (State state) {
		// The event fires on every dispatch, even when the state is unchanged; Playing also
		// refreshes the total time, since the clip may have changed.
		currState = state;
		switch (state) {
		case State.Paused:
			SetButtonPause();
			break;
		case State.Playing:
			SetButtonPlay();
			SetTotalTime();
			break;
		}
		if (OnStateChanged != null) {
			OnStateChanged(currState);
		}
	}

	///
	/// Triggered when a track has been tapped from the playlist, including pauses.
	/// 
	public void Play(String songName) {
		Debug.Log("Play: " + songName);
		// The shown state follows the controller's result: if it returns false, the list stays
		// paused.
		if (controller.TriggerPlaylistClip(songName)) {
			Dispatch(State.Playing);
		} else {
			Dispatch(State.Paused);
		}
	}

	MusicSetting FindMusicSettings(String songName) {
		// Linear search that returns the first setting with this song name, or null.
		foreach(MusicSetting setting in playlist.MusicSettings) {
			if (setting.songName == songName) {
				return setting;
			}                              
		}
		return null;
	}
	
	PlaylistItem FindPlaylistItem(String songName) {
		foreach(PlaylistItem item in playlistItems) {
			if (item.songName == songName) {
				return item;
			}                              
		}
		return null;
	}

	void TestAndSetState() {
		// Invoked one second after a manual play to correct the shown state from the controller's
		// own playlist state.
		if (controller.PlaylistState == PlaylistController.PlaylistStates.Playing) {
			Dispatch(State.Playing);
		} else {
			Dispatch(State.Paused);
		}
	}

	public void OnClickPlayPause() {

		if (MenuManager.Get != null) 
			MenuManager.Get.skipTap	= true;

		// UIToggle.current is the toggle that fired this callback; if its new value already
		// matches currState, the handler returns, so a toggle change that only mirrors the state
		// does nothing.
		if (UIToggle.current.value == (currState == State.Playing)) {
			return;
		}
		if (UIToggle.current.value) {
			Debug.Log("OnPlay");
			// Resume first and, if nothing could be resumed, start the next song; the state shows
			// Playing at once and is checked again by TestAndSetState after one second.
			if (!controller.ResumePlaylist()) {
				controller.PlayNextSong();
			}
			Dispatch(State.Playing);
			Invoke("TestAndSetState", 1f);
		} else {
			Debug.Log("OnPause");
			controller.PausePlaylist();
			Dispatch(State.Paused);
		}
	}
	
	public string FormatTime(float length) {
		// Truncates to whole seconds: 75.9 gives "1:15" and 3725 gives "1:02:05"; minutes are only
		// padded when hours are shown.
		System.TimeSpan time = new System.TimeSpan(0, 0, (int) length);
		if (time.Hours > 0) {
			return string.Format("{0}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
		} else {
			return string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
		}
	}
	
	public string CurrentSongName() {
		// Rows compare this name with their title; it is null when no clip is loaded.
		if (controller != null && controller.CurrentPlaylistClip != null) {
			return controller.CurrentPlaylistClip.name;
		} else {
			return null;
		}
	}

	public void SetCurrentProgressTime() {
		// Slider change handler; UIProgressBar.current is the bar that fired it.
		if (UIProgressBar.current != null && controller != null && controller.CurrentPlaylistSource != null) {
			// A current touch is taken as a drag and seeks to the bar value, so 0.5 on a 200 s
			// clip seeks to 100 s; otherwise the bar moved from Update and only the label changes.
			if (UICamera.currentTouch != null) {
				if (MenuManager.Get != null) 
					MenuManager.Get.skipTap	= true;
				// if user interacted
				if (controller.CurrentPlaylistClip) {
					controller.CurrentPlaylistSource.time = progressBar.value * controller.CurrentPlaylistClip.length;
				}
			}
			if (controller != null && controller.CurrentPlaylistSource != null) {
				// The elapsed-time label is a child named "Label"; if the child or its UILabel is
				// missing, the update is skipped.
				Transform label = UIProgressBar.current.transform.Find("Label");
				if (label) {
					UILabel lbl = label.GetComponent<UILabel>();
					if (lbl != null) {
						lbl.text = FormatTime(controller.CurrentPlaylistSource.time);
					}
				}
			}
		}
	}
	
	private void SetTotalTime() {
		if (progressBar != null && controller != null) {
			// The child named "Total" shows "/ " plus the clip length, for example "/ 3:20" for
			// 200 s, or is cleared when no clip is loaded.
			Transform totalTime = progressBar.transform.Find("Total");
			if (totalTime) {
				UILabel totalLabel = totalTime.GetComponent<UILabel>();
				if (totalLabel != null) {
					if (controller.CurrentPlaylistClip != null) {
						totalLabel.text = "/ " + FormatTime(controller.CurrentPlaylistClip.length);
					} else {
						totalLabel.text = string.Empty;
					}
				}
			}
		}
	}

	public void Rewind10s() {
		if (MenuManager.Get != null) 
			MenuManager.Get.skipTap	= true;

		Rewind(-10f);
	}

	public void Rewind1m() {
		if (MenuManager.Get != null) 
			MenuManager.Get.skipTap	= true;

		Rewind(-60f);
	}

	public void Rewind(float time) {
		if (controller != null && controller.CurrentPlaylistSource != null) {
			// Adds a signed offset, clamping at 0: at 25 s, Rewind(-60) gives 0 and Rewind(-10)
			// gives 15.
			if (controller.CurrentPlaylistSource.time + time < 0) {
				controller.CurrentPlaylistSource.time = 0;
			} else {
				controller.CurrentPlaylistSource.time += time;
			}
		}
	}
	
	public void SongChanged(string newSongName) {
		Debug.Log("SongChanged: " + newSongName);
		// Any song change from the controller counts as playing, which refreshes the total time
		// and lets the rows move their highlight.
		Dispatch (State.Playing);
	}
	
	public void SongEnded (string songName) {
		Debug.Log("SongEnded: " + songName);
	}

	int BeginPlayNextSong (MasterAudio.Playlist currentPlaylist, int index) {
		// Controller hook that may redirect the next index; calls for other playlists get their
		// index back unchanged.
		if (currentPlaylist.playlistName != playlist.playlistName) {
			return index;
		}
		AudioClip currClip = controller.CurrentPlaylistClip;
		if (currClip != null) {
			Debug.Log("CurrentPlaylistClip:" + controller.CurrentPlaylistClip.name);
		}
		Debug.Log("BeginPlayNextSong: " + index);

		// avoid playing any left over empty songs
		if (index >= playlist.MusicSettings.Count) {
			index = 0;
		}
		int attemptIndex = index;
		// loop to ensure that we have a clip ready to play
		for (; attemptIndex < playlistItems.Count; attemptIndex++) {
			PlaylistItem item = playlistItems[attemptIndex];
			if (item.currState != PlaylistItem.State.Download) {
				break;
			}
		}
		Debug.Log("BeginPlayNextSong: next index " + attemptIndex);
		return attemptIndex;
	}

	bool UnloadPlaylistSong (AudioClip clipToRemove) {
		if (clipToRemove == null) {
			return false;
		}
		// Clears the reference in the first setting that holds this clip and reports whether one
		// was found.
		foreach(MusicSetting setting in playlist.MusicSettings) {
			if (setting.clip == clipToRemove) {
				setting.clip = null;
				return true;
			}                              
		}
		return false;
	}

	string PlayEmptyClip (MusicSetting setting) {
		// Returns the song name when a setting with that name exists here, otherwise warns and
		// returns null.
		MusicSetting found = FindMusicSettings(setting.songName);
		if (found == null) {
			Debug.LogWarning("MusicSetting for song not found: " + setting.songName);
			return null;
		}
		return setting.songName;
	}
	
	void PopulateClipSongToPlaylistController (string songName, string playlistName, PlaylistController controller) {
		// The controller parameter hides the field and is the one used; a clip already on the
		// setting is handed back at once, otherwise the row's widget loads it in a coroutine run
		// on this manager.
		MusicSetting setting = FindMusicSettings(songName);
		if (setting == null) {
			Debug.LogWarning("MusicSetting for song not found: " + songName);
			return;
		}
		if (setting.clip != null) {
			Debug.Log("PopulateClipSong: clip already loaded, interesting... " + songName);
			controller.FinishLoadingNewSong(setting.clip);
			return;
		}
		PlaylistItem item = FindPlaylistItem(songName);
		if (item == null) {
			Debug.LogWarning("PlaylistItem for song not found: " + songName);
			return;
		}
		StartCoroutine(item.downloadAudioWidget.LoadClipAsync(setting, controller));
	}

	bool EmptyClipCompare (MusicSetting setting, string clipName) {
		// Settings are matched to clips by song name only.
		return setting.songName == clipName;
	}

	public void OnClickDownloadAll() {
		if (MenuManager.Get != null) 
			MenuManager.Get.skipTap	= true;

		// The button is hidden at end of frame, and rows that are already downloaded ignore the
		// request.
		SetActiveAtEndOfFrame(buttonDownloadAll.gameObject, false);
		foreach(PlaylistItem item in playlistItems) {
			item.RequestDownload();
		}
	}

	public void RequestDownload(AbstractDownloadConfig config) {
		downloadScheduler.RequestDownload(config);
	}

	public void CancelAllDownloads() {
		downloadScheduler.CancelAll();
	}

	bool isAllDownloaded() {
		foreach(PlaylistItem item in playlistItems) {
			if (item.currState == PlaylistItem.State.Download) {
				return false;
			}
		} 
		return true;
	}
	
	void setupButtonDownloadAll (DownloadTask task) {
		// Matches the DownloadManager event signature; the task itself is ignored.
		setupButtonDownloadAll();
	}

	public void setupButtonDownloadAll() {
		// Shown while any row is still in Download, and rechecked on download error, cancel and
		// all-done events.
		SetActiveAtEndOfFrame(buttonDownloadAll.gameObject, !isAllDownloaded());
	}

	void SetButtonPause() {
		// The toggle is written only when its value differs.
		if (buttonPlayPause.value) {
			buttonPlayPause.value = false;
		}
	}
	
	void SetButtonPlay() {
		if (!buttonPlayPause.value) {
			buttonPlayPause.value = true;
		}
	}

	public static AudioType getActivePlatformAudioType() {
		AudioType activePlatformAudioType;
		// MPEG on Android and iPhone, Ogg Vorbis on every other platform.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			activePlatformAudioType = AudioType.MPEG;
			break;
		case RuntimePlatform.IPhonePlayer:
			activePlatformAudioType = AudioType.MPEG;
			break;
		default:
			activePlatformAudioType = AudioType.OGGVORBIS;
			break;
		}

		return activePlatformAudioType;
	}
}
