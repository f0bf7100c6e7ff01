using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>Temporary cache files, one per URL, under Application.temporaryCachePath.</summary>
public static class WWWCache {
	public static string UrlToCachePath(string url) {
		return Path.Combine(Application.temporaryCachePath, Regex.Replace(url, @"[^\w.-]", "_"));
	}

	public static bool HasCachePath(string cachePath) {
		return File.Exists(cachePath);
	}

	public static void WriteCache(string url, byte[] data) {
		// The folder is created first because WriteAllBytes fails when it is missing.
		Directory.CreateDirectory(Application.temporaryCachePath);
		File.WriteAllBytes(UrlToCachePath(url), data);
	}

	public static void DeleteCache(string url) {
		string path = UrlToCachePath(url);
		if (File.Exists(path)) {
			File.Delete(path);
		}
	}
}
