// Stand-in for UnityEngine's Caching (the engine is not rebuilt): versioned copies of downloads in a folder, one file per url and version.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
  public static class Caching {
    static string folder;
    public static string path {
      get => folder ?? Path.Combine(Application.temporaryCachePath, "Caching");
      set => folder = value;
    }
    public static bool ready => Directory.CreateDirectory(path).Exists;

    internal static string FileFor(string url, int version) =>
      Path.Combine(path, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))), version.ToString());

    public static bool MarkAsUsed(string url, int version) {
      var f = FileFor(url, version);
      if (!File.Exists(f)) return false;
      File.SetLastAccessTimeUtc(f, DateTime.UtcNow);
      return true;
    }
  }
}
