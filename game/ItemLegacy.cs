/*
 * Shows one catalog issue and keeps its download button, read button and download panel in step
 * with a state. The state comes from how many of its bundles are cached and any progress saved
 * when a download was paused. Clicks queue or cancel the item's bundles through
 * DownloadIssueWidget and DownloadManager, with the item's id as each task's context, and the
 * manager's start and cancel events, filtered by that id, move the panel on. The paused progress
 * sits in PlayerPrefs under the same id, and reaching READ deletes it. init must run first, since
 * it sets the bundle list that every state check reads.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// An issue from the hub's catalog with a cover, a localized title and one download panel for all
/// of its bundles, which are downloaded with the item's id as context.
/// </summary>
public class ItemLegacy : Item, IDownloadIssue {
	public UITexture coverImage;
	public LocalizeUITexture titleImage;
	public Transform body;
	public UISprite timelineHorizontalLeft;
	public UISprite timelineHorizontalRight;
	public UIButton downloadButton;
	public UIButton readButton;
	public DownloadIssuePanel downloadPanel;

	/// <summary>
	/// Bundle descriptions as Hashtables; init turns a missing list into an empty one, so this is
	/// never null afterwards.
	/// </summary>
	private ArrayList bundles;
	private State state;
	/// <summary>
	/// Cleared on each entry into DOWNLOADING and set by the item's first start event after it; it
	/// lets the panel switch to INPROGRESS only once and lets cancel save progress only after
	/// something really started.
	/// </summary>
	private bool started;

	public void init(Hashtable itemData, Texture2D cover, Texture2D titleEn, Texture2D titlePl,
		Timeline timeline, bool isRight, bool isTablet) {
		// The id becomes the object's name, which serves both as the download context and as the
		// PlayerPrefs key.
		this.name = (string)itemData["id"];
		this.timeline = timeline;
		this.bundles = (ArrayList)itemData["bundles"] ?? new ArrayList();
		ItemDescription.setupPosition(timelineHorizontalLeft, timelineHorizontalRight, body, isTablet, isRight);

		if (cover && coverImage) {
			coverImage.mainTexture = cover;
		}
		titleImage.PL = titlePl;
		titleImage.EN = titleEn;

		EventDelegate.Set(downloadButton.onClick, OnClickDownload);
		EventDelegate.Set(readButton.onClick, OnClickRead);
		EventDelegate.Set(downloadPanel.resumeButton.onClick, OnClickDownload);
		EventDelegate.Set(downloadPanel.cancelButton.onClick, OnClickCancel);
		downloadPanel.init(name, this);
		mInitDone = true;
		Dispatch(restingState());
	}

	public override bool isType(ItemType type) {
		return false;
	}

	void Awake() {
		NGUITools.SetActive(timelineHorizontalLeft.gameObject, false);
		NGUITools.SetActive(timelineHorizontalRight.gameObject, false);
	}

	void OnEnable() {
		DownloadManager.onDownloadStart += onDownloadStart;
		DownloadManager.onDownloadCancel += onDownloadCancel;
	}

	void OnDisable() {
		DownloadManager.onDownloadStart -= onDownloadStart;
		DownloadManager.onDownloadCancel -= onDownloadCancel;
	}

	private void onDownloadStart(DownloadTask task) {
		// Tasks of other items, or starts arriving while the item is not downloading, are ignored.
		if (task.isContext(name) && state == State.DOWNLOADING && !started) {
			started = true;
			downloadPanel.Dispatch(DownloadState.INPROGRESS);
		}
	}

	private void onDownloadCancel(DownloadTask task) {
		if (task.isContext(name) && state == State.DOWNLOADING) {
			Dispatch(restingState());
		}
	}

	/// <summary>
	/// READ stands only when every bundle is cached. DOWNLOADING shows the panel waiting until
	/// the item's first task starts.
	/// </summary>
	public void Dispatch(State newState) {
		// A request for READ is worked out again, so it can end up as INCOMPLETE, DOWNLOAD or
		// COMMING_SOON; in COMMING_SOON all three controls are hidden.
		state = newState == State.READ ? restingState() : newState;
		NGUITools.SetActive(downloadButton.gameObject, state == State.DOWNLOAD);
		NGUITools.SetActive(readButton.gameObject, state == State.READ);
		NGUITools.SetActive(downloadPanel.gameObject, state == State.DOWNLOADING || state == State.INCOMPLETE);

		if (state == State.DOWNLOADING) {
			started = false;
			downloadPanel.Dispatch(DownloadState.WAITING);
		} else if (state == State.INCOMPLETE) {
			NGUITools.SetActive(downloadPanel.info.gameObject, true);
			downloadPanel.Dispatch(DownloadState.INCOMPLETE);
		} else if (state == State.READ) {
			// Every bundle is cached, so the saved pause progress is dropped.
			PlayerPrefs.DeleteKey(name);
		}
	}

	private State restingState() {
		// Example: 3 bundles with 2 cached gives INCOMPLETE; 0 cached with a saved progress of 0.4
		// also gives INCOMPLETE; 0 cached and nothing saved gives DOWNLOAD.
		if (bundles.Count == 0) {
			return State.COMMING_SOON;
		}
		int cached = 0;
		foreach (Hashtable bundle in bundles) {
			if (DownloadIssueWidget.isCached(bundle)) {
				cached++;
			}
		}
		if (cached == bundles.Count) {
			return State.READ;
		}
		return cached > 0 || getCacheItemProgress() > 0f ? State.INCOMPLETE : State.DOWNLOAD;
	}

	/// <summary>Download and resume: queues again the bundles not cached yet.</summary>
	public void OnClickDownload() {
		if (MenuManager.Get != null) MenuManager.Get.skipTap = true;
		// The item's old tasks are dropped before the request, so resuming queues one fresh set.
		DownloadManager.Get.Cancel(t => t.isContext(name));
		Dispatch(State.DOWNLOADING);
		// The item falls back when nothing was queued, unless something during the request already
		// moved it out of DOWNLOADING.
		if (!DownloadIssueWidget.Request(timeline, bundles, name) && state == State.DOWNLOADING) {
			Dispatch(restingState());
		}
	}

	/// <summary>
	/// Pause (once the download started) keeps the progress so far; cancel does not. Either drops
	/// the item's tasks, and what is cached stays.
	/// </summary>
	public void OnClickCancel() {
		if (MenuManager.Get != null) MenuManager.Get.skipTap = true;
		if (started && state == State.DOWNLOADING) {
			// The total is read before the item's tasks are cancelled on the next line.
			saveCacheItemProgress(DownloadManager.Get.getTotalDownloadProgress(), true);
		}
		DownloadManager.Get.Cancel(t => t.isContext(name));
		if (state == State.DOWNLOADING) {
			Dispatch(restingState());
		}
	}

	public void OnClickRead() {
		if (MenuManager.Get != null) MenuManager.Get.skipTap = true;
		timeline.RequestRead(this);
	}

	public void Read() {
		// Only the first bundle is opened; the read button shows only in READ, which needs at
		// least one bundle.
		DownloadIssueWidget.Open(timeline, (Hashtable)bundles[0]);
	}

	public void saveCacheItemProgress(float progress, bool save) {
		PlayerPrefs.SetFloat(name, progress);
		if (save) {
			// Writes to disk only when asked; otherwise the value is only set in PlayerPrefs.
			PlayerPrefs.Save();
		}
	}

	public float getCacheItemProgress() {
		// Returns 0 when nothing was saved for this item.
		return PlayerPrefs.GetFloat(name, 0f);
	}
}
