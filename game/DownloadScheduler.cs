using System.Collections.Generic;

/// <summary>The downloads one screen asked for, so that it can cancel them or wait for them.</summary>
public class DownloadScheduler {
	private List<DownloadTask> tasks = new List<DownloadTask>();

	public void RequestDownload(AbstractDownloadConfig config) {
		tasks.RemoveAll(t => t.finished);
		tasks.Add(DownloadManager.AddDownload(config));
	}

	public void CancelAll() {
		List<DownloadTask> requested = tasks;
		tasks = new List<DownloadTask>();
		DownloadManager.Get.Cancel(t => requested.Contains(t));
	}

	public bool isDownloading() {
		tasks.RemoveAll(t => t.finished);
		return tasks.Count > 0;
	}
}
