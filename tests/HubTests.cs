/*
 * Tests the hub flow against a LocalServer that serves the example data folder. Each test writes a
 * catalog pointing at that server with Catalog, passes it to Session.Run as options, and drives
 * the hub through the Hub script and clicks. It then checks the printed output, often cut to one
 * command's span with Between, along with cache and localization state. xUnit creates a new
 * instance for every test, and so a new server on a new port, and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Going to the hub, the hub list, downloads, prompts and reading an issue; example/data served on 127.0.0.1.
public class HubTests : IDisposable {
  /// <summary>
  /// Switches the network to lan, taps, clicks HubButton and waits; tests replace "network lan" in
  /// it to start offline or on mobile data.
  /// </summary>
  const string Hub = "network lan\nwait 2\ntap 10 10\nwait 0.5\nclick HubButton\nwait 2\n";
  static readonly string Data = DataDir();
  readonly LocalServer server;
  readonly string url;

  /// <summary>
  /// CallerFilePath is filled in at compile time, so the data folder is found relative to this
  /// source file, not the working directory.
  /// </summary>
  static string DataDir([CallerFilePath] string file = "") {
    return Path.Combine(Path.GetDirectoryName(file), "..", "example", "data");
  }

  // Serves example/data; the issues' bundles come slowly: half, a pause, then the rest.
  public HubTests() {
    // Pieces are half the file rounded up, so 5 bytes go as 3 then 2. Names starting with issue or
    // extra pause 800 ms between pieces; all others have no pause.
    server = new LocalServer(name => LocalServer.File(Data, name), bytes => (bytes.Length + 1) / 2,
      name => name.StartsWith("issue") || name.StartsWith("extra") ? 800 : 0);
    url = server.Url;
  }

  public void Dispose() {
    server.Dispose();
  }

  // The catalog with its URLs on this server, each (old, new) pair replaced, as the "catalog" option.
  Dictionary<string, string> Catalog(params string[] edits) {
    string text = File.ReadAllText(Path.Combine(Data, "catalog.json"));
    // Edits apply in order as (old, new) pairs, and a trailing unpaired one is ignored. All edits
    // run before the server address is swapped in, so they match the catalog's original URLs. Each
    // call writes a new uniquely named temp file.
    for (int i = 0; i + 1 < edits.Length; i += 2) text = text.Replace(edits[i], edits[i + 1]);
    text = text.Replace("http://127.0.0.1:8000/", url);
    string path = Path.Combine(Path.GetTempPath(), "hub-catalog-" + Guid.NewGuid().ToString("N") + ".json");
    File.WriteAllText(path, text);
    return new Dictionary<string, string> { { "catalog", "file://" + path } };
  }

  /// <summary>
  /// Returns the text from the start of `from` up to, but not including, the next `to` after it. A
  /// missing marker makes Substring throw, failing the test.
  /// </summary>
  static string Between(string output, string from, string to) {
    int start = output.IndexOf(from, StringComparison.Ordinal);
    return output.Substring(start, output.IndexOf(to, start, StringComparison.Ordinal) - start);
  }

  [Fact]
  public void HubButtonQuitsTheContentOnceLoadedAndDropsRuntimeTranslations() {
    string output = Session.Run("main frame1 frame2 issue1", "wait 2\nswipe left\ntap 10 10\nwait 2\n" +
      "tap 10 10\nwait 0.5\nswipe right\nclick HubButton\ntap 10 10\nwait 2\ntap 10 10\nwait 0.5", Catalog());
    // Only the HubButton click after Continue may log onGoToHub; the clicks in the first script
    // must not.
    Assert.DoesNotContain("onGoToHub", output);
    Assert.DoesNotContain("no active object", output);
    // A translation added at runtime before going to the hub is gone afterwards: Localize then
    // returns the key itself.
    DynamicLocalization.instance.Add("English", "runtime.key", "added");
    output = Session.Continue("click HubButton\nwait 1\nshow");
    Session.InOrder(output, "Warning: onGoToHub", "Destroyed Main", "> show", "HUD Camera | Camera | AudioListener | DontDestroyOnLoad\n",
      "Menu | UIDropDownPanel", "Title", "Indicators", "Timeline | Timeline", "issue1 | UIWidget | ItemLegacy", "Loading | LoadingHub off");
    foreach (string gone in new[] { "HubButton", "ChapterPanel", "NavigationProgress", "Next", "Main", "frame1" }) {
      // The trailing " |" matches only object lines, so the line for Main Camera does not count as
      // Main.
      Assert.DoesNotContain(gone + " |", output.Substring(output.IndexOf("> show")));
    }
    Assert.Equal("runtime.key", DynamicLocalization.Localize("runtime.key"));
  }

  [Fact]
  public void HubListShowsTheCatalogInTheLanguageAndThePhoneLayout() {
    string output = Session.Run("main frame1 issue1", "set language Polish\n" + Hub + "show Items", Catalog());
    Session.InOrder(output, "Warning: DownloadIssueWidgets count and bundles count does not equal 1 != 2", "> show Items",
      "Logo(Clone)", "issue1 | UIWidget | ItemLegacy", "Body @(200,0,0)", "Cover | UITexture issue1_cover",
      "TitleImage | UITexture issue1_pl", "Download | UIButton", "Right", "issue1-description", "Body @(200,0,0)",
      "UITexture issue1_description", "\"Numer pierwszy\"", "Left", "issue2 ", "Body @(-200,0,0)", "Left",
      "issue2-description", "Body @(-200,0,0)", "\"Numer drugi\"", "Right", "rich1 ", "RichTitle | UILabel \"Dodatki\"",
      "\"Dwie części\"", "RichWidget", "RichDownload", "simple1 ", "\"Krótki\"", "SimpleWidget", "player1 ", "\"Muzyka\"");
    Assert.Equal(new Vector3(0, -300, -50), GameObject.Find("Timeline").transform.Find("Background/Backdrop(Clone)").localPosition);

    // A second run at 800 by 480 and 160 dpi gives the phone layout: issue2 is scaled to 1.7
    // within three decimals, its bodies sit at x = 0 instead of the ±200 printed above, and its
    // Left side is hidden.
    Session.Run("main frame1 issue1", "set screen 800 480 160\n" + Hub, Catalog());
    Transform items = GameObject.Find("Timeline").transform.Find("View/Items");
    Assert.Equal(1.7f, items.Find("issue2").localScale.x, 3);
    Assert.Equal(0f, items.Find("issue2/Body").localPosition.x);
    Assert.Equal(0f, items.Find("issue2-description/Body").localPosition.x);
    Assert.False(items.Find("issue2/Left").gameObject.activeSelf);
  }

  [Fact]
  public void DownloadPausesResumesChecksAndEndsInRead() {
    string output = Session.Run("main frame1 issue1", Hub + "click Download\nwait 0.5\nshow DownloadPanel\nclick Cancel\n" +
      "wait 1.2\nshow DownloadPanel\nclick Resume\nwait 2.5\nshow issue1", Catalog());
    // Cuts out the first DownloadPanel show, so the progress checks apply to it alone.
    string saved = Between(output, "> show DownloadPanel", "> click Cancel");
    Session.InOrder(saved, "TotalBar | UISlider 0.2", "progress-bar-red", "Cancel", "\"Pause\"", "Downloading", "\"1 KB of 5 KB\"");
    // After Cancel the bar keeps its 0.2 but turns gray, and Resume appears with the
    // incomplete-download message.
    Session.InOrder(Between(output, "> click Cancel", "> click Resume"), "TotalBar | UISlider 0.2", "progress-bar-gray",
      "Resume | UIButtonDisabler\n", "\"The download is incomplete.\"");
    Session.InOrder(output, "> click Resume", "issue1a.txt@1 fromCache: False [temp:False/cache:False]",
      "issue1a.txt@1 fromCache: True [temp:True/cache:False]", "issue1b.txt@1 fromCache: False",
      "issue1b.txt@1 fromCache: True [temp:True/cache:False]", "> show issue1", "Read | UIButton\n");
    Assert.DoesNotContain("DownloadPanel", output.Substring(output.LastIndexOf("> show")));
    // The temp path for issue1b no longer holds a file, yet Caching.MarkAsUsed on its file URI at
    // version 1 returns true; && checks the file only when that call succeeds.
    string temp = WWWCache.UrlToCachePath(url + "issue1b.txt");
    Assert.True(Caching.MarkAsUsed(Utils.LocalFileUri(temp), 1) && !File.Exists(temp));

    // Too little disk cancels (the simple item's widget); a wrong hash is not cached; a network loss shows the error.
    output = Session.Run("main frame1 issue1", Hub + "click SimpleDownload\nwait 0.1\nshow FreeDiskSpacePanel\n" +
      "click RichDownload\nwait 1.5\nshow RichWidget\nclick Download\nwait 0.3\nnetwork none\nwait 0.1\nshow DownloadPanel",
      Catalog("extra1.txt\", \"version\": 1,", "extra1.txt\", \"version\": 1, \"hash\": \"00\",",
        "extra2.txt\", \"version\": 1,", "extra2.txt\", \"version\": 1, \"usize\": 999999999999999,"));
    // The edits give extra2 a usize of 999999999999999 and extra1 a hash of 00. The first click
    // therefore fails on disk space, the second on the checksum, and cutting the network
    // mid-download shows the failure text.
    Session.InOrder(output, "Error: freeDiskSpaceError", "FreeDiskSpacePanel | Panel", "\"Not enough free disk space.\"",
      "Warning: Checksum/HASH: 00 does not match", "> show RichWidget", "\"The download failed. Please try again.\"",
      "issue1a.txt@1 fromCache: False", "> network none", "Resume @(-80,0,0) | UIButtonDisabler off", "\"Cancel\"",
      "\"The download failed.\"");
    // The file that failed its hash check is not counted as cached at version 1.
    Assert.False(DownloadBundle.isCached(url + "extra1.txt", 1));
  }

  [Fact]
  public void PromptsForOfflineMobileDataAndReadingWhileDownloading() {
    string output = Session.Run("main frame1 issue1", Hub.Replace("network lan", "network none") + "show ErrorPanel\n" +
      "click Retry\nwait 0.5\nshow ErrorPanel\nnetwork carrier\nclick Retry\nwait 0.5\nshow ErrorPanel\n" +
      "click Download\nwait 0.1\nshow CelluralPanel\nclick CelluralCancel\nwait 0.5\nshow issue1", Catalog());
    Session.InOrder(output, "> show ErrorPanel", "\"No internet connection.\"", "Retry", "> show ErrorPanel", "Retry",
      "> network carrier", "> show CelluralPanel", "\"You are on mobile data. Download anyway?\"", "> show issue1",
      "Download | UIButton");
    // After switching to carrier, Retry clears the error panel; cancelling the mobile-data prompt
    // never starts a download.
    Assert.DoesNotContain("ErrorPanel |", Between(output, "> network carrier", "> click Download"));
    Assert.DoesNotContain("INIT DOWNLOAD", output);

    output = Session.Run("main frame1 issue1", Hub.Replace("network lan", "network carrier") + "click Download\nwait 0.1\n" +
      "click CelluralConfirm\nwait 3\nclick SimpleDownload\nwait 0.1\nclick Read\nwait 0.1\nshow ReadPanel\nclick ReadCancel\n" +
      "wait 0.1\nshow SimpleWidget\nclick Read\nwait 0.1\nclick ReadConfirm\nwait 0.5", Catalog());
    // After the confirmed mobile download, Read during the simple download asks first; confirming
    // it loads issue1 from the cache.
    Session.InOrder(output, "> click CelluralConfirm", "issue1b.txt@1 fromCache: True", "> show ReadPanel",
      "\"Downloads are in progress. Cancel them and read?\"", "> show SimpleWidget", "SimpleProgress | UISlider",
      "> click ReadConfirm", "issue1a.txt@1 fromCache: True [temp:False/cache:True]", "Loaded level 2 issue1");
    // extra2 never reaches the cache, so confirming the read ends the running simple download.
    Assert.DoesNotContain("extra2.txt@1 fromCache: True", output);
  }

  [Fact]
  public void ReadOpensAWidgetsDownloadedContent() {
    string output = Session.Run("main frame1 issue1 frame3 frame2", Hub + "click SimpleDownload\nwait 1.5\nclick SimpleRead\nwait 0.5\n" +
      "show\nwait 2\nswipe left\nwait 1\ntap 10 10\ntap 10 10\nwait 0.5\nclick HubButton\nwait 2\nshow", Catalog());
    // The issue is content: its frames follow it, and the hub button goes back to the hub with the HUD camera.
    Session.InOrder(output, "extra2.txt@1 fromCache: True [temp:True/cache:False]", "> click SimpleRead",
      "extra2.txt@1 fromCache: True [temp:False/cache:True]", "Loaded level 2 issue1", "> show",
      "Main | Main\n  Main Camera |", "frame3 | Camera | FrameCamera", "> swipe left", "Transition: frame3 -> frame2",
      "> click HubButton", "Destroyed Main", "> show", "HUD Camera | Camera | AudioListener | DontDestroyOnLoad\n", "Timeline | Timeline");
    // No Timeline appears between reading and the hub click, so the hub list is gone while the
    // issue is shown.
    Assert.DoesNotContain("Timeline", Between(output, "> click SimpleRead", "> click HubButton"));
  }
}
