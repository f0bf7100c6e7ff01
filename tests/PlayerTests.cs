/*
 * Tests the audio player against a LocalServer that serves the track files from the data folder
 * beside the test assembly. playlist.json comes from a field instead of a file. Run rebuilds that
 * field for each session by pointing the data file's fixed address at this server and optionally
 * editing the text, so one file covers failed downloads, huge sizes and long durations. The
 * session then opens the player scene with the playlist URL as an option. Dispose stops the server
 * after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The audio player, its tracks (tests/data) served slowly from 127.0.0.1; the rules it rests on.
public class PlayerTests : IDisposable {
  readonly LocalServer http;
  readonly string url;
  /// <summary>
  /// Read by the server at request time, so Run must set it before the scene asks for it.
  /// </summary>
  string playlist;

  public PlayerTests() {
    string dir = Path.Combine(AppContext.BaseDirectory, "data");
    // playlist.json is answered from the field on every request. Every other name is read from
    // dir.
    http = new LocalServer(name => name == "playlist.json" ? Encoding.UTF8.GetBytes(playlist) : LocalServer.File(dir, name), _ => 1024, _ => 30);
    url = http.Url;
  }

  public void Dispose() { http.Dispose(); }

  string Run(string script, Func<string, string> edit = null) {
    // The data file names a fixed address. Swapping it for Url makes every track link point at
    // this server, whatever port it got.
    playlist = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "playlist.json")).Replace("http://127.0.0.1:8765/", url);
    // Edits act on the JSON text, so each one must match the file's exact formatting.
    if (edit != null) playlist = edit(playlist);
    return Session.Run("player", script, new Dictionary<string, string> { { "playlist", url + "playlist.json" } });
  }

  /// <summary>
  /// Rows are expected grey before their track is downloaded and white after.
  /// </summary>
  const string Grey = "RGBA(0.500, 0.500, 0.500, 1.000)", White = "RGBA(1.000, 1.000, 1.000, 1.000)";

  [Fact]
  public void TracksDownloadThenPlayPauseSeekRewindAndGoOn() {
    // Thirty short wait-and-show pairs sample the bar while DownloadAll runs, so a fractional
    // value shows up in the log.
    string o = Run("wait 0.1\nshow Player\nclick Download\nwait 2\nclick DownloadAll\n"
      + string.Concat(Enumerable.Repeat("wait 0.02\nshow DownloadBar\n", 30)) + "wait 1.5\nshow Player\nclick Item-00\nwait 1\nshow Player\nslide Progress 0.75\nshow Progress\n"
      + "click Rewind10s\nwait 0.02\nshow Progress\nclick PlayPause\nshow Item-00\nclick PlayPause\nwait 2.6\nshow Grid");
    // Covers the log before the first download: grey rows, alternating backgrounds and no Time
    // label yet.
    string start = o.Substring(0, o.IndexOf("> click Download"));
    Session.InOrder(start, "Item-00", "\"Sine A\" " + Grey, "Background |", "Item-01", "\"Sine B\" " + Grey, "BackgroundEven |",
      "Item-02", "\"Sine C\" " + Grey, "DownloadAll | UIButton");
    Assert.DoesNotContain("Time |", start);
    Assert.Matches(@"DownloadBar \| UISlider 0\.\d", o);
    // The track must have reached the cache path that WWWCache derives from its URL.
    Assert.True(File.Exists(WWWCache.UrlToCachePath(url + "a.ogg")));
    Session.InOrder(o, "> show Player", "\"Sine A\" " + White, "Time | UILabel \"0:02\"", "\"Sine C\" " + White, "Rewind1m", "> click Item-00",
      "SongChanged: Sine A", "\"[play] Sine A\"", "PlayPause | UIToggle True", "Progress | UISlider 0.", "Total | UILabel \"/ 0:02\"",
      "> show Progress", "UISlider 0.75", "Label | UILabel \"0:01\"", "> show Progress", "UISlider 0\n", "Label | UILabel \"0:00\"",
      "OnPause", "\"[pause] Sine A\"", "OnPlay", "SongChanged: Sine B", "\"Sine A\" " + White, "\"[play] Sine B\"");
    // "> click DownloadAll" is 19 characters and a newline makes 20, so the search starts after
    // the echoed command. The button must not come back.
    Assert.DoesNotContain("DownloadAll", o.Substring(o.IndexOf("> click DownloadAll") + 20));
  }

  [Fact]
  public void ASongsEndSkipsRowsNotDownloadedAndEachRowKeepsItsState() {
    // Renaming b.ogg makes track B's download fail. Clicking that row does not play, and when A
    // ends the player skips to index 2.
    string o = Run("wait 0.1\nclick DownloadAll\nwait 2.5\nclick Item-01\nclick Item-00\nwait 3\nclick PlayPause\nshow Player",
      p => p.Replace("b.ogg", "none.ogg"));
    Session.InOrder(o, "Download failed", "> click Item-01\n> click Item-00\nPlay: Sine A", "BeginPlayNextSong: next index 2",
      "SongChanged: Sine C", "OnPause", "\"Sine A\" " + White, "\"Sine B\" " + Grey + "\n      BackgroundEven", "Download | UIButton",
      "Text | UILabel \"The download failed", "\"[pause] Sine C\"", "DownloadAll | UIButton");

    // A track larger than the free disk cancels the playlist's queued downloads: every row offers Download again.
    o = Run("wait 0.1\nclick DownloadAll\nwait 1\nshow Player", p => p.Replace("\"size\": 3917", "\"size\": 3917, \"usize\": 999999999999999"));
    // Every row is grey and shows Download, because none of the queued downloads went ahead.
    Session.InOrder(o, "Error: freeDiskSpaceError", "> show Player", "\"Sine A\" " + Grey, "Download | UIButton",
      "\"Sine B\" " + Grey, "Download | UIButton", "\"Sine C\" " + Grey, "Download | UIButton", "DownloadAll | UIButton");
    // No track data arrived at all.
    Assert.DoesNotContain("onAudioReceived", o);
  }

  [Fact]
  public void LengthsShowAsMinutesAndSecondsOrHours() {
    // The durations become 3725 s, which is 1 h 2 min 5 s and gives 1:02:05, then 65 s, which
    // gives 1:05, then 59.9 s, which shows 0:59, so partial seconds are dropped.
    Run("wait 0.1", p => p.Replace(": 2.0", ": 3725.0").Replace(": 1.0", ": 65.0").Replace(": 3.0", ": 59.9"));
    // Scene objects are still there after Run returns, so the labels are read directly.
    Assert.Equal(new[] { "1:02:05", "1:05", "0:59" },
      Enumerable.Range(0, 3).Select(i => GameObject.Find("Item-0" + i).transform.Find("Time").GetComponent<UILabel>().text));
  }
}
