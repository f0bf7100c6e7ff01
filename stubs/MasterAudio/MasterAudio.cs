// Stand-in for Master Audio's MasterAudio and MusicSetting (the plug-in is not served): named playlists handed to the scene's PlaylistController.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Playlists live in a static list here, not on a MasterAudio component in the scene as in the
/// plug-in.
/// </summary>
public static class MasterAudio {
  [Serializable]
  public class Playlist {
    public enum CrossfadeTimeMode { UseMasterSetting, Override }
    public string playlistName;
    public List<MusicSetting> MusicSettings = new List<MusicSetting>();
    public CrossfadeTimeMode crossfadeMode;
    public float crossFadeTime = 1f;
  }

  public static readonly WaitForEndOfFrame endOfFrameDelay = new WaitForEndOfFrame();
  static readonly List<Playlist> playlists = new List<Playlist>();

  public static Playlist GrabPlaylist(string name, bool logErrorIfNotFound = true) {
    Playlist pl = playlists.Find(p => p.playlistName == name);
    if (pl == null && logErrorIfNotFound) Debug.LogError("Playlist not found: " + name);
    return pl;
  }

  public static void CreatePlaylist(Playlist pl) {
    playlists.RemoveAll(p => p.playlistName == pl.playlistName);
    playlists.Add(pl);
  }

  public static void ChangePlaylistByName(string name, bool playFirstClip = true) {
    PlaylistController c = UnityEngine.Object.FindObjectOfType<PlaylistController>();
    Playlist pl = GrabPlaylist(name);
    if (c != null && pl != null) c.ChangePlaylist(pl, playFirstClip);
  }

  public static void StopAllPlaylists() {
    foreach (PlaylistController c in UnityEngine.Object.FindObjectsOfType<PlaylistController>()) c.StopPlaylist();
  }
}

[Serializable]
public class MusicSetting {
  public string songName;
  public int songIndex;
  public AudioClip clip;
}
