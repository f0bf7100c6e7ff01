/*
 * Shows and drives the download state of one bundle of an item. init stores the context, item and
 * bundle, wires both buttons and picks DONE or DOWNLOAD from the cache. While enabled, the widget
 * follows DownloadManager's static events, keeping only tasks whose context matches its own.
 * Clicking download queues the bundle through the static Request on the item's timeline. Clicking
 * read goes through the timeline, and Read opens the bundle through the static Open.
 */
#region

using System;
using System.Collections;
using UnityEngine;

#endregion

/// <summary>
/// Downloads one bundle of an item and opens it, as DownloadAudioWidget does for a track. Its
/// static helpers serve ItemLegacy too.
/// </summary>
public class DownloadIssueWidget : EndOfFrame, IDownloadIssue {
  public UIButton downloadButton;
  public UIButton readButton;
  public UISlider progressBar;
  public GameObject messagePanel;
  public UILabel messageLabel;
  public Color messageErrorColor = Color.red;

  /// <summary>
  /// The tag matched against tasks; Request passes the same string to each download it queues.
  /// </summary>
  private string context;
  private Item parent;
  private Hashtable bundle;

  public void init(string context, Item parent, Hashtable bundle) {
    this.context = context;
    this.parent = parent;
    this.bundle = bundle;
    EventDelegate.Set(downloadButton.onClick, OnClickDownload);
    EventDelegate.Set(readButton.onClick, OnClickRead);
    // A bundle already in the cache starts as DONE.
    Dispatch(isCached(bundle) ? DownloadState.DONE : DownloadState.DOWNLOAD);
  }

  private void OnEnable() {
    // Subscriptions last only while the widget is enabled, so a hidden widget does not react to
    // downloads.
    DownloadManager.onNetworkNotReachable += onNetworkNotReachable;
    DownloadManager.onNetworkReachable += onNetworkReachable;
    DownloadManager.onDownloadError += onDownloadError;
    DownloadManager.onDownloadProgress += onDownloadProgress;
    DownloadManager.onDownloadComplete += onDownloadEnd;
    DownloadManager.onDownloadCancel += onDownloadEnd;
  }

  private void OnDisable() {
    DownloadManager.onNetworkNotReachable -= onNetworkNotReachable;
    DownloadManager.onNetworkReachable -= onNetworkReachable;
    DownloadManager.onDownloadError -= onDownloadError;
    DownloadManager.onDownloadProgress -= onDownloadProgress;
    DownloadManager.onDownloadComplete -= onDownloadEnd;
    DownloadManager.onDownloadCancel -= onDownloadEnd;
  }

  private void onNetworkNotReachable(DownloadTask task) {
    // DownloadManager passes its running task here, which can be null when nothing runs;
    // onDownloadError checks for null.
    downloadButton.isEnabled = false;
    onDownloadError(task);
  }

  private void onNetworkReachable(DownloadTask task) {
    downloadButton.isEnabled = true;
  }

  private void onDownloadError(DownloadTask task) {
    if (task != null && task.isContext(context)) {
      Dispatch(DownloadState.ERROR);
    }
  }

  private void onDownloadProgress(DownloadTask task) {
    if (task.isContext(context)) {
      progressBar.value = task.NormlizedDownloadProgress;
    }
  }

  private void onDownloadEnd(DownloadTask task) {
    if (task.isContext(context)) {
      // Completion and cancel both re-check the cache, so a finished download shows DONE and a
      // cancelled one shows DOWNLOAD again.
      Dispatch(isCached(bundle) ? DownloadState.DONE : DownloadState.DOWNLOAD);
    }
  }

  /// <summary>DOWNLOAD, INPROGRESS, ERROR (DOWNLOAD with a message) and DONE (read enabled).</summary>
  public void Dispatch(DownloadState state) {
    bool done = state == DownloadState.DONE;
    bool inProgress = state == DownloadState.INPROGRESS;
    // The download button is hidden or shown at the end of the frame through EndOfFrame.
    SetActiveAtEndOfFrame(downloadButton.gameObject, !done && !inProgress);
    readButton.isEnabled = done;
    NGUITools.SetActive(progressBar.gameObject, inProgress);
    progressBar.value = 0;
    NGUITools.SetActive(messagePanel, state == DownloadState.ERROR);
    if (state == DownloadState.ERROR) {
      messageLabel.text = DynamicLocalization.Localize("ErrorDownload");
      messageLabel.color = messageErrorColor;
    }
  }

  public void OnClickDownload() {
    if (MenuManager.Get != null) MenuManager.Get.skipTap = true;
    Dispatch(DownloadState.INPROGRESS);
    // Falls back to the cached state when nothing was queued or disk space ran short.
    if (!Request(parent.timeline, new ArrayList {bundle}, context)) {
      Dispatch(isCached(bundle) ? DownloadState.DONE : DownloadState.DOWNLOAD);
    }
  }

  public void OnClickRead() {
    if (MenuManager.Get != null) MenuManager.Get.skipTap = true;
    parent.timeline.RequestRead(this);
  }

  public void Read() {
    Open(parent.timeline, bundle);
  }

  public static bool isCached(Hashtable bundle) {
    return DownloadBundle.isCached((string) bundle[@"url"], (int) bundle[@"version"]);
  }

  /// <summary>
  /// Queues every bundle not cached yet. Too little disk space cancels all of the hub's downloads
  /// and shows its panel; false then, or when nothing was queued.
  /// </summary>
  public static bool Request(Timeline timeline, IEnumerable bundles, string context) {
    bool queued = false;
    // Each entry must be a Hashtable with url, version, size, usize and hash.
    foreach (Hashtable b in bundles) {
      if (!isCached(b)) {
        // Queued downloads ask for the mobile data warning.
        timeline.RequestDownload(new DownloadBundle((string) b[@"url"], (int) b[@"version"], null, true,
          Convert.ToInt64(b[@"size"]), Convert.ToInt64(b[@"usize"]), (string) b[@"hash"], context));
        queued = true;
      }
    }
    // The space check sums usize over every queued task, not only the ones added here.
    if (queued && !DownloadManager.validateAvaiableSpace()) {
      Debug.LogError("freeDiskSpaceError");
      timeline.CancelAllDownloads();
      NGUITools.SetActive(timeline.freeDiskSpaceErrorPanel.gameObject, true);
      return false;
    }
    return queued;
  }

  /// <summary>The bundle comes from the cache; the hub hides and the level the bundle names loads.</summary>
  public static void Open(Timeline timeline, Hashtable bundle) {
    string level = (string) bundle[@"name"];
    // The bundle is loaded again through DownloadManager, and the callback hides the timeline and
    // loads the level named by the bundle's name.
    DownloadManager.AddDownload(new DownloadBundle((string) bundle[@"url"], (int) bundle[@"version"], loaded => {
      NGUITools.SetActive(timeline.gameObject, false);
      Application.LoadLevel(level);
    }));
  }
}
