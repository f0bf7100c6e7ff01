using UnityEngine;

/// <summary>One queued download of DownloadManager, handed to its events.</summary>
public class DownloadTask {
	public readonly AbstractDownloadConfig config;

	internal WWW www;
	internal float progress;
	internal string error;
	internal bool finished;

	public DownloadTask(AbstractDownloadConfig config) {
		this.config = config;
	}

	public bool isContext(string context) {
		return context != null && context == config.context;
	}

	public float NormlizedDownloadProgress {
		get { return progress; }
	}

	/// <summary>Share of the totals: the download size, or one byte when the size is unknown.</summary>
	internal long weight {
		get { return config.size > 0 ? config.size : 1; }
	}
}
