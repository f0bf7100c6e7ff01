using System;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>Device and file helpers shared by the hub, the menu and the downloads.</summary>
public static class Utils {
	/// <summary>A screen of about 6.5 inches or more across counts as a tablet; an unknown dpi too.</summary>
	public static bool IsTablet() {
		if (Screen.dpi <= 0) {
			return true;
		}
		double w = Screen.width, h = Screen.height;
		return Math.Sqrt(w * w + h * h) / Screen.dpi >= 6.5;
	}

	public static string LocalFileUri(string path) {
		return "file://" + path;
	}

	/// <summary>Compares the MD5 of the bytes, as hex, with the given hash in any letter case.</summary>
	public static bool isHashMatch(byte[] bytes, string hash) {
		using (MD5 md5 = MD5.Create()) {
			string hex = BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "");
			return string.Equals(hex, hash.Trim(), StringComparison.OrdinalIgnoreCase);
		}
	}
}
