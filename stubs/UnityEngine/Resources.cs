// Stand-in for UnityEngine's Resources and TextAsset (the engine is not rebuilt): text assets read from folders the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
  public class TextAsset : Object {
    readonly byte[] data;
    public TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
    public TextAsset(string name, string text) : this(name, Encoding.UTF8.GetBytes(text)) { }
    public byte[] bytes => data;
    public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
  }

  public static class Resources {
    static readonly List<string> folders = new List<string>();
    static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();

    public static void AddFolder(string path) { if (!folders.Contains(path)) folders.Add(path); }

    public static Object Load(string path, Type systemTypeInstance) {
      // Any type other than TextAsset or its bases gives null in this stub, whereas Unity loads
      // textures, prefabs and other asset types.
      if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
      if (loaded.TryGetValue(path, out var a)) return a;
      foreach (var f in folders)
        foreach (var ext in new[] { ".txt", ".bytes" }) {
          var file = Path.Combine(f, path + ext);
          if (File.Exists(file)) return loaded[path] = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
        }
      return null;
    }

    public static void UnloadUnusedAssets() => loaded.Clear();
  }
}
