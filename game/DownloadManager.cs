using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Runs the queued downloads one at a time and reports them through static events. Totals cover
/// the tasks queued since the queue was last empty.
/// </summary>
public class DownloadManager : MonoBehaviour {
	public static event Action<DownloadTask> onCelluralNetwork;
	public static event Action<DownloadTask> onNetworkNotReachable;
	public static event Action<DownloadTask> onNetworkReachable;
	public static event Action<DownloadTask> onDownloadStart;
	public static event Action<DownloadTask> onDownloadProgress;
	public static event Action<DownloadTask> onDownloadComplete;
	public static event Action<DownloadTask> onDownloadError;
	public static event Action<DownloadTask> onDownloadCancel;
	public static event Action onDoneAllDownloads;

	private static DownloadManager instance;

	private List<DownloadTask> queue = new List<DownloadTask>();
	private List<DownloadTask> batch = new List<DownloadTask>();
	private DownloadTask current;
	private NetworkReachability reachability;
	private bool waitingForAnswer;
	private bool celluralAnswered;

	public static DownloadManager Get {
		get {
			if (instance == null) {
				GameObject go = new GameObject("_DownloadManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DownloadManager>();
			}
			return instance;
		}
	}

	void Awake() {
		reachability = Application.internetReachability;
	}

	public static DownloadTask AddDownload(AbstractDownloadConfig config) {
		DownloadTask task = new DownloadTask(config);
		Get.queue.Add(task);
		Get.batch.Add(task);
		return task;
	}

	/// <summary>True when the disk holds what the queued tasks still need, or when it can't be told.</summary>
	public static bool validateAvaiableSpace() {
		long free = DiskSpace.FreeSpace;
		if (free < 0) {
			return true;
		}
		long needed = 0;
		foreach (DownloadTask t in Get.queue) {
			needed += t.config.usize;
		}
		return needed <= free;
	}

	/// <summary>Offline, every task that needs the network ends with an error.</summary>
	public void validateNetworkReachability() {
		reachability = Application.internetReachability;
		if (reachability != NetworkReachability.NotReachable) {
			Raise(onNetworkReachable, current);
		} else {
			Raise(onNetworkNotReachable, current);
			Drop(t => !t.config.isCached(), onDownloadError);
		}
	}

	/// <summary>Answers the mobile data question with yes; it is not asked again.</summary>
	public void Resume() {
		celluralAnswered = true;
		waitingForAnswer = false;
	}

	/// <summary>Cancels the matching tasks, all of them with no match (which also answers the mobile data question).</summary>
	public void Cancel(Predicate<DownloadTask> match = null) {
		if (waitingForAnswer && match == null) {
			celluralAnswered = true;
		}
		Drop(match, onDownloadCancel);
	}

	public float getTotalDownloadProgress() {
		float all = 0f, done = 0f;
		foreach (DownloadTask t in batch) {
			all += t.weight;
			done += t.weight * t.NormlizedDownloadProgress;
		}
		return all > 0f ? done / all : 0f;
	}

	public string getTotalDownloadProgressFormated() {
		return formatSize(total(true));
	}

	public string getTotalDownloadSizeFormated() {
		return formatSize(total(false));
	}

	private long total(bool downloaded) {
		long sum = 0;
		foreach (DownloadTask t in batch) {
			sum += downloaded ? (long)(t.config.size * t.NormlizedDownloadProgress) : t.config.size;
		}
		return sum;
	}

	private static string formatSize(long bytes) {
		return bytes < 1048576 ? (bytes / 1024f).ToString("0", CultureInfo.InvariantCulture) + " KB"
			: (bytes / 1048576f).ToString("0.0", CultureInfo.InvariantCulture) + " MB";
	}

	/// <summary>
	/// Starts the next task when none runs. On mobile data a task that asks for the warning waits
	/// for Resume or Cancel, as long as someone listens to onCelluralNetwork to ask the user.
	/// </summary>
	void Update() {
		if (Application.internetReachability != reachability) {
			validateNetworkReachability();
		}
		if (current != null) {
			Raise(onDownloadProgress, current);
			return;
		}
		if (waitingForAnswer || queue.Count == 0) {
			return;
		}

		DownloadTask task = queue[0];
		if (!task.config.isCached()) {
			if (reachability == NetworkReachability.NotReachable) {
				validateNetworkReachability();
				return;
			}
			if (reachability == NetworkReachability.ReachableViaCarrierDataNetwork &&
				task.config.showWarningForCellural && !celluralAnswered && onCelluralNetwork != null) {
				waitingForAnswer = true;
				onCelluralNetwork(task);
				return;
			}
		}
		current = task;
		StartCoroutine(Process(task));
	}

	private IEnumerator Process(DownloadTask task) {
		Raise(onDownloadStart, task);
		IEnumerator run = task.config.Run(task);
		while (!task.finished) {
			try {
				if (!run.MoveNext()) {
					break;
				}
			} catch (Exception e) {
				task.error = e.Message;
				break;
			}
			yield return run.Current;
		}
		if (task.finished) {
			yield break;
		}

		task.finished = true;
		queue.Remove(task);
		current = null;
		if (task.error == null) {
			Raise(onDownloadComplete, task);
		} else {
			Debug.LogError(string.Format("Download failed: {0} ({1})", task.config.url, task.error));
			batch.Remove(task);
			Raise(onDownloadError, task);
		}
		checkDone();
	}

	private void Drop(Predicate<DownloadTask> match, Action<DownloadTask> evt) {
		List<DownloadTask> dropped = queue.FindAll(t => match == null || match(t));
		foreach (DownloadTask t in dropped) {
			t.finished = true;
			queue.Remove(t);
			batch.Remove(t);
			if (t.www != null) {
				t.www.Dispose();
			}
			if (t == current) {
				current = null;
			}
			Raise(evt, t);
		}
		if (dropped.Count > 0) {
			waitingForAnswer = false;
			checkDone();
		}
	}

	private void checkDone() {
		if (queue.Count == 0) {
			batch.Clear();
			if (onDoneAllDownloads != null) {
				onDoneAllDownloads();
			}
		}
	}

	private static void Raise(Action<DownloadTask> evt, DownloadTask task) {
		if (evt != null) {
			evt(task);
		}
	}
}
