using System.Collections;
using UnityEngine;

/// <summary>One download that DownloadManager runs: where from, which version, and how the data is kept.</summary>
public abstract class AbstractDownloadConfig {
	public string url;
	public int version;
	public bool preloadMode;
	public long size;
	public long usize;
	public string context;
	public bool showWarningForCellural;

	protected AbstractDownloadConfig(string url, int version, bool showWarningForCellural) {
		this.url = url;
		this.version = version;
		this.showWarningForCellural = showWarningForCellural;
	}

	public abstract bool isCached();

	public abstract WWW initDownload();

	protected abstract bool processData(WWW download);

	public virtual IEnumerator WaitForCaching() {
		yield break;
	}

	/// <summary>
	/// Downloads and processes again until processData answers true. A network pass that left
	/// nothing in the cache (for example a hash mismatch) ends the task with an error.
	/// </summary>
	internal IEnumerator Run(DownloadTask task) {
		IEnumerator wait = WaitForCaching();
		while (wait.MoveNext()) {
			yield return wait.Current;
		}

		bool fromNetwork = !isCached();
		while (true) {
			WWW www = task.www = initDownload();
			while (!www.isDone) {
				if (fromNetwork) {
					task.progress = www.progress;
				}
				yield return null;
			}

			bool done = false;
			if (!string.IsNullOrEmpty(www.error)) {
				task.error = www.error;
			} else if (processData(www)) {
				done = true;
				task.progress = 1f;
			} else if (!fromNetwork || !isCached()) {
				task.error = "not cached after download";
			}
			www.Dispose();
			task.www = null;

			if (done || task.error != null) {
				yield break;
			}
			fromNetwork = false;
		}
	}
}
