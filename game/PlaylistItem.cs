/*
 * Shows one playlist row and keeps its look in step with the shared player. PlaylistManager builds
 * each row and calls init, which picks Download or Idle from the download widget's state. Dispatch
 * sets the title prefix, colors and time-label visibility for a state. While enabled, the row
 * listens to PlaylistManager's static state event and maps it onto its own state by comparing the
 * playing clip's name with its title; clicks pass the title to the manager's Play.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlaylistItem : MonoBehaviour {
	
	public enum State {
		Download,
		Idle,
		Playing,
		Paused
	}

	public UILabel  titleLabel;
	public UILabel  timeLabel;
	public DownloadAudioWidget downloadAudioWidget;
	public Color    inactiveItemTextColor;
	public Color    activeItemTextColor;
	public Color	disabledItemTextColor;
	public GameObject background;
	public GameObject backgroundEven;
	[HideInInspector]
	public PlaylistManager playlistManager { get; internal set; }
	[HideInInspector]
	public string songName { get; internal set; }

	private String  title;

	public State    currState { get; internal set; }

	public void init(String context, PlaylistManager playlistManager, String songName, Hashtable bundle) {
		this.playlistManager = playlistManager;
		this.songName = songName;
		// The bundle must hold a string under "name" and a boxed float under "length", or these
		// casts throw.
		title = (String) bundle["name"];
		timeLabel.text = playlistManager.FormatTime((float) bundle["length"]);
		downloadAudioWidget.init(context, this, bundle);
		if (downloadAudioWidget.currState == DownloadState.DONE) {
			Dispatch(State.Idle);
		} else {
			Dispatch(State.Download);
		}
	}
	
	void OnEnable() {
		PlaylistManager.OnStateChanged += OnStateChanged;
	}
	
	void OnDisable() {
		PlaylistManager.OnStateChanged -= OnStateChanged;
	}

	public void Dispatch(State state) {
		// Download greys the text and hides the time; the other states show the time, and Playing
		// and Paused add a tag before the title and use the active color.
		switch (state) {
			case State.Idle:
				titleLabel.text = title;
				titleLabel.color = inactiveItemTextColor;
				timeLabel.color = inactiveItemTextColor;
				NGUITools.SetActive(timeLabel.gameObject, true);
				break;
			case State.Paused:
				titleLabel.text = "[pause] " + title;
				titleLabel.color = activeItemTextColor;
				timeLabel.color = activeItemTextColor;
				NGUITools.SetActive(timeLabel.gameObject, true);
				break;
			case State.Playing:
				titleLabel.text = "[play] " + title;
				titleLabel.color = activeItemTextColor;
				timeLabel.color = activeItemTextColor;
				NGUITools.SetActive(timeLabel.gameObject, true);
				break;
		case State.Download:
				titleLabel.text = title;
				titleLabel.color = disabledItemTextColor;
				timeLabel.color = disabledItemTextColor;
				NGUITools.SetActive(timeLabel.gameObject, false);
				break;			
		}
		currState = state;
	}

	public void OnClick() {

		if (MenuManager.Get != null) 
			MenuManager.Get.skipTap	= true;

		// playlist item
		switch (currState) {
		// Rows still in Download ignore clicks; a click on the row already playing calls Play
		// again with the same title.
		case State.Idle:
		case State.Playing:
		case State.Paused:
			if (playlistManager != null) {
				playlistManager.Play(title);
			}
			break;
		default:
			break;
			}
	}

	void onPlay () {
		// These three are only reached from the manager event: Paused or Idle go to Playing,
		// Playing or Idle go to Paused, Playing or Paused go back to Idle, and a row in Download
		// never changes here.
		if (currState == State.Paused || currState == State.Idle) {
			Dispatch(State.Playing);
		}
	}

	void onPause () {
		if (currState == State.Playing || currState == State.Idle) {
			Dispatch(State.Paused);
		}
	}
	
	void onStop () {
		if (currState == State.Playing || currState == State.Paused) {
			Dispatch(State.Idle);
		}
	}

	public void OnStateChanged (PlaylistManager.State newState) {
		if (playlistManager == null) {
			Debug.LogError("PlaylistManager not assigned");
			return;
		}
		// Matching is by clip name against the display title, not songName; a row that doesn't
		// match drops back to Idle, so only the matching row shows play or pause.
		if (playlistManager.CurrentSongName() == this.title) {
			if (newState == PlaylistManager.State.Paused) {
				onPause();
			} else if (newState == PlaylistManager.State.Playing) {
				onPlay();
			}
		} else {
			// uh, we have changed to another song
			onStop();
		}
	}

	public void RequestDownload() {
		// Only rows still in Download forward the request, so OnClickDownloadAll can call it on
		// every row.
		if (currState == State.Download) {
			downloadAudioWidget.RequestDownload();
		}
	}
}
