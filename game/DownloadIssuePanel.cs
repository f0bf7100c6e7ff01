/*
 * Shows a legacy item's download status with a progress bar, labels, a resume button and a
 * cancel/pause button. Dispatch picks a layout for each DownloadState and records it in currState.
 * currState then decides whether Update refreshes the progress each frame and how the panel reacts
 * to DownloadManager's static events. Task events count only when the task's context matches the
 * one given to init. onDoneAllDownloads ignores context and moves a downloading panel to DONE and
 * the parent item to READ.
 */
using UnityEngine;

public class DownloadIssuePanel : MonoBehaviour {
	private const string PROGRESS_BAR_RED = "progress-bar-red";
	private const string PROGRESS_BAR_GRAY = "progress-bar-gray";

	public UISlider downloadProgressBar;
	public UISprite downloadProgressBarColor;
	public UIButtonDisabler resumeButton;
	public UIButton cancelButton;
	public UILabel cancelButtonLabel;
	public UILabel downloadLabel;
	public UILabel progressLabel;
	public UILabel messageLabel;
	public UIPanel info;

	private float orginalCancelHorizontalPos;
	private float orginalResumeHorizontalPos;
	/// <summary>
	/// A state with no case in Dispatch, such as DONE, only updates this field.
	/// </summary>
	private DownloadState currState;
	private string context;
	private ItemLegacy parent;

	public void init(string context, ItemLegacy parent) {
		this.context = context;
		this.parent = parent;
	}

	/// <summary>
	/// Stores the buttons' designed x positions so setupButtons can restore them after centring one
	/// button at x = 0.
	/// </summary>
	void Awake() {
		this.orginalCancelHorizontalPos = this.cancelButton.transform.localPosition.x;
		this.orginalResumeHorizontalPos = this.resumeButton.transform.localPosition.x;
	}

	void OnEnable() {
		DownloadManager.onNetworkNotReachable += onNetworkNotReachable;
		DownloadManager.onNetworkReachable += onNetworkReachable;
		DownloadManager.onDownloadError += onDownloadError;
		DownloadManager.onDownloadStart += onDownloadStart;
		DownloadManager.onDoneAllDownloads += onDoneAllDownloads;
		DownloadManager.onDownloadComplete += onDownloadComplete;
		NGUITools.SetActive(info.gameObject, false);
	}

	void OnDisable() {
		DownloadManager.onNetworkNotReachable -= onNetworkNotReachable;
		DownloadManager.onNetworkReachable -= onNetworkReachable;
		DownloadManager.onDownloadError -= onDownloadError;
		DownloadManager.onDownloadStart -= onDownloadStart;
		DownloadManager.onDoneAllDownloads -= onDoneAllDownloads;
		DownloadManager.onDownloadComplete -= onDownloadComplete;
	}

	void OnDestroy() {
		this.downloadProgressBar = null;
		this.downloadProgressBarColor = null;
		this.resumeButton = null;
		this.cancelButton = null;
		this.downloadLabel = null;
		this.progressLabel = null;
		this.messageLabel = null;
	}

	/// <summary>
	/// Only while INPROGRESS, reads the overall totals from DownloadManager each frame into the
	/// localized progress text and the bar.
	/// </summary>
	void Update() {
		if (currState != DownloadState.INPROGRESS) {
			return;
		}

		progressLabel.text = string.Format(DynamicLocalization.Localize("DownloadProgress"), 
			DownloadManager.Get.getTotalDownloadProgressFormated(),
			DownloadManager.Get.getTotalDownloadSizeFormated());
		downloadProgressBar.value = DownloadManager.Get.getTotalDownloadProgress();
	}

	public void Dispatch(DownloadState state) {
		switch (state) {
			case DownloadState.EXPANDING: onExpanding(); break;
			case DownloadState.WAITING: onWaiting(); break;
			case DownloadState.INPROGRESS: onInProgress(); break;
			case DownloadState.DOWNLOAD: onDownload(); break;
			case DownloadState.INCOMPLETE: onIncomplete(); break;
			case DownloadState.ERROR: onError(); break;
		}

		currState = state;
	}

	/// <summary>
	/// Saves the overall progress on the parent each time a task of this context completes;
	/// onIncomplete later restores the bar from it.
	/// </summary>
	private void onDownloadComplete(DownloadTask task) {
		if (task != null && task.isContext(context) &&
			currState == DownloadState.INPROGRESS) {
			parent.saveCacheItemProgress(DownloadManager.Get.getTotalDownloadProgress(), true);
		}
	}

	/// <summary>
	/// Moves to INPROGRESS only from DOWNLOAD, so a start event during WAITING or ERROR leaves the
	/// layout unchanged.
	/// </summary>
	private void onDownloadStart(DownloadTask task) {
		if (task != null && task.isContext(context) &&
			currState == DownloadState.DOWNLOAD) {
			this.Dispatch(DownloadState.INPROGRESS);
		}
	}

	private void onDownloadError(DownloadTask task) {
		if (task != null && task.isContext(context)) {
			this.Dispatch(DownloadState.ERROR);
		}
	}

	private void onDoneAllDownloads() {
		if (currState == DownloadState.INPROGRESS ||
			currState == DownloadState.DOWNLOAD) {
			this.Dispatch(DownloadState.DONE);
			this.parent.Dispatch(ItemLegacy.State.READ);
		}
	}

	/// <summary>
	/// onDownloadError leads to setupButtons, which schedules enableResumButton one second later;
	/// cancelling that keeps resume disabled until onNetworkReachable.
	/// </summary>
	private void onNetworkNotReachable(DownloadTask task) {
		resumeButton.isEnabled = false;
		this.onDownloadError(task);
		this.CancelInvoke("enableResumButton");
	}

	private void onNetworkReachable(DownloadTask task) {
		resumeButton.isEnabled = true;
	}

	private void onExpanding() {
		hideLabels();
		hideButtons();
		setupCancelBtLabel(false);
		setupProgressBar(false, true);
	}

	private void onWaiting() {
		fade(this.info.gameObject, true);
		setMessage("MsgWating", false);
		setupLabels(true);
		setupButtons(false, true);
		setupCancelBtLabel(false);
		setupProgressBar(false, false);
	}

	private void onDownload() {
		setupLabels(false);
		setupButtons(false, true);
		setupCancelBtLabel(true);
		setupProgressBar(true, false);
	}

	private void onInProgress() {
		setupLabels(false);
		setupButtons(false, true);
		setupCancelBtLabel(true);
		setupProgressBar(true, false);
	}

	private void onIncomplete() {
		setMessage("MsgIncomplete", false);
		setupLabels(true);
		setupButtons(true, true);
		setupProgressBar(false, false);
		downloadProgressBar.value = parent.getCacheItemProgress();
	}

	private void onError() {
		setMessage("MsgError", true);
		setupLabels(true);
		setupButtons(true, false);
		setupCancelBtLabel(false);
		setupProgressBar(false, false);
	}

	/// <summary>
	/// With single true, showing resume hides cancel, and the one visible button is centred at x =
	/// 0. With single false, cancel's visibility is left as it is and both buttons return to their
	/// original positions; onError uses this. When resume is hidden, cancel is centred.
	/// </summary>
	private void setupButtons(bool showResume, bool single) {
		NGUITools.SetActive(resumeButton.gameObject, showResume);
		if (single) {
			NGUITools.SetActive(cancelButton.gameObject, !showResume);
		}
		if (showResume) {
			resumeButton.isEnabled = false;
			// Resume becomes clickable one second after it appears; Invoke names the method by
			// string, so renaming enableResumButton silently breaks this.
			this.Invoke("enableResumButton", 1f);
			if (single) {
				setHorizontalPosition(resumeButton.transform, 0);
			} else {
				setHorizontalPosition(cancelButton.transform, orginalCancelHorizontalPos);
				setHorizontalPosition(resumeButton.transform, orginalResumeHorizontalPos);
			}
		} else {
			setHorizontalPosition(cancelButton.transform, 0);
		}
	}

	private void enableResumButton() {
		resumeButton.isEnabled = true;
	}

	/// <summary>
	/// Only onExpanding passes hide; isActive picks the red sprite while downloading and the gray
	/// one otherwise.
	/// </summary>
	private void setupProgressBar(bool isActive, bool hide = false) {
		NGUITools.SetActive(downloadProgressBar.gameObject, !hide);
		downloadProgressBarColor.spriteName = isActive ? PROGRESS_BAR_RED : PROGRESS_BAR_GRAY;
	}

	private void setupCancelBtLabel(bool isPause) {
		cancelButtonLabel.text = isPause ? DynamicLocalization.Localize("PAUSE") : 
			DynamicLocalization.Localize("CANCEL");
	}

	private void setupLabels(bool showMessage) {
		NGUITools.SetActive(messageLabel.gameObject, showMessage);
		NGUITools.SetActive(downloadLabel.gameObject, !showMessage);
		NGUITools.SetActive(progressLabel.gameObject, !showMessage);
	}

	private void hideButtons() {
		NGUITools.SetActive(resumeButton.gameObject, false);
		NGUITools.SetActive(cancelButton.gameObject, false);
	}

	private void hideLabels() {
		NGUITools.SetActive(messageLabel.gameObject, false);
		NGUITools.SetActive(downloadLabel.gameObject, false);
		NGUITools.SetActive(progressLabel.gameObject, false);
	}

	private void setMessage(string text, bool isError) {
		messageLabel.text = DynamicLocalization.Localize(text);
		messageLabel.color = isError ? new Color(0.8039216f, 0.2392157f, 0.2392157f) : Color.white;
	}

	private void setHorizontalPosition(Transform objTransform, float x) {
		Vector3 vt = objTransform.localPosition;
		vt.x = x;
		objTransform.localPosition = vt;
	}

	/// <summary>
	/// Fading in activates the object first so the tween is visible, and fading out deactivates it
	/// when the tween finishes. Setting from after Begin makes the half-second tween always start
	/// fully transparent or fully opaque.
	/// </summary>
	private void fade(GameObject go, bool isIn) {
		float duration = 0.5f;
		if (isIn) {
			NGUITools.SetActive(go, true);
		}
		TweenAlpha ta = TweenAlpha.Begin(go, duration, isIn ? 1f : 0f);
		ta.from = isIn ? 0f : 1f;
		if (!isIn) {
			EventDelegate.Set(ta.onFinished, () => NGUITools.SetActive(go, false));
		}
	}
}
