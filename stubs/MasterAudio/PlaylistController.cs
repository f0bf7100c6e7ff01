// Stand-in for Master Audio's PlaylistController (the plug-in is not served): plays a playlist's songs on an AudioSource, asking its hooks for the next index and for clips not loaded yet.
using System;
using UnityEngine;

public class PlaylistController : MonoBehaviour {
  public enum PlaylistStates { Stopped, Playing, Paused }
  public bool loopPlaylist, isAutoAdvance;
  public event Func<MasterAudio.Playlist, int, int> BeginPlayNextSong;
  public event Func<AudioClip, bool> UnloadPlaylistSong;
  public event Func<MusicSetting, string> PlayEmptyClip;
  public event Action<string> SongChanged;
  public event Action<string, string, PlaylistController> PopulateClipSongToPlaylistController;
  public event Func<MusicSetting, string, bool> EmptyClipCompare;

  MasterAudio.Playlist playlist;
  int index = -1;
  MusicSetting loading;
  AudioSource source;

  public PlaylistStates PlaylistState { get; private set; }
  /// <summary>
  /// One AudioSource, added when missing, plays every song, and songs switch with no crossfade, so
  /// the playlist's crossfade settings have no effect here, while the plug-in fades between two
  /// sources.
  /// </summary>
  public AudioSource CurrentPlaylistSource {
    get {
      if (source == null) source = GetComponent<AudioSource>();
      if (source == null) source = gameObject.AddComponent<AudioSource>();
      return source;
    }
  }
  public AudioClip CurrentPlaylistClip { get { return CurrentPlaylistSource.clip; } }

  internal void ChangePlaylist(MasterAudio.Playlist pl, bool play) {
    StopPlaylist();
    playlist = pl;
    index = -1;
    if (play) PlayNextSong();
  }

  internal void StopPlaylist() {
    loading = null;
    CurrentPlaylistSource.Stop();
    PlaylistState = PlaylistStates.Stopped;
  }

  public void PlayNextSong() {
    if (playlist == null) return;
    int n = playlist.MusicSettings.Count;
    int i = Next(index + 1);
    if (i >= n && loopPlaylist) i = Next(0);
    if (i >= 0 && i < n) Begin(i);
    else StopPlaylist();
  }

  int Next(int i) { return BeginPlayNextSong != null ? BeginPlayNextSong(playlist, i) : i; }

  bool Matches(MusicSetting s, string name) { return EmptyClipCompare != null ? EmptyClipCompare(s, name) : s.songName == name; }

  public bool TriggerPlaylistClip(string songName) {
    if (playlist == null) return false;
    int i = playlist.MusicSettings.FindIndex(s => Matches(s, songName));
    if (i < 0) return false;
    Begin(i);
    return true;
  }

  void Begin(int i) {
    MusicSetting s = playlist.MusicSettings[i];
    index = i;
    AudioSource src = CurrentPlaylistSource;
    AudioClip old = src.clip;
    StopPlaylist();
    if (old != null && old != s.clip) {
      if (UnloadPlaylistSong != null) UnloadPlaylistSong(old);
      src.clip = null;
    }
    if (s.clip != null) { Play(s.clip); return; }
    string name = PlayEmptyClip != null ? PlayEmptyClip(s) : s.songName;
    if (name == null) return;
    loading = s;
    if (PopulateClipSongToPlaylistController != null) PopulateClipSongToPlaylistController(name, playlist.playlistName, this);
  }

  public void FinishLoadingNewSong(AudioClip clip) {
    MusicSetting s = loading;
    if (s == null || clip == null || !Matches(s, clip.name)) return;
    loading = null;
    s.clip = clip;
    Play(clip);
  }

  void Play(AudioClip clip) {
    AudioSource src = CurrentPlaylistSource;
    src.clip = clip;
    src.Play();
    PlaylistState = PlaylistStates.Playing;
    if (SongChanged != null) SongChanged(clip.name);
  }

  public bool ResumePlaylist() {
    if (PlaylistState != PlaylistStates.Paused || CurrentPlaylistClip == null) return false;
    CurrentPlaylistSource.Play();
    PlaylistState = PlaylistStates.Playing;
    return true;
  }

  public void PausePlaylist() {
    loading = null;
    if (PlaylistState != PlaylistStates.Playing) return;
    CurrentPlaylistSource.Pause();
    PlaylistState = PlaylistStates.Paused;
  }

  void Update() {
    if (PlaylistState != PlaylistStates.Playing || CurrentPlaylistSource.isPlaying) return;
    PlaylistState = PlaylistStates.Stopped;
    if (isAutoAdvance) PlayNextSong();
  }
}
