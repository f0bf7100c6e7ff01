// Stand-in for UnityEngine's AssetBundle (the engine is not rebuilt): the bundle's bytes are UTF-8 text naming assets the host registered:
//   name = <bundle name>
//   asset <assetName> = <key given to AssetBundle.RegisterPrefab>
// Blank lines and lines starting with # are skipped; any other line makes the bytes no bundle.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
  public class AssetBundle : Object {
    static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
    readonly Dictionary<string, string> assets = new Dictionary<string, string>();
    bool unloaded;

    public static void RegisterPrefab(string key, Object prefab) => registered[key] = prefab;

    internal static AssetBundle Parse(byte[] bytes) {
      var b = new AssetBundle { name = "" };
      foreach (var raw in Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF').Split('\n')) {
        var line = raw.Trim();
        if (line.Length == 0 || line.StartsWith("#")) continue;
        int eq = line.IndexOf('=');
        if (eq < 0) return null;
        string k = line.Substring(0, eq).Trim(), v = line.Substring(eq + 1).Trim();
        if (k == "name") b.name = v;
        else if (k.StartsWith("asset ")) b.assets[k.Substring(6).Trim()] = v;
        else return null;
      }
      return b;
    }

    public Object Load(string name, Type type) =>
      !unloaded && assets.TryGetValue(name, out var key) && registered.TryGetValue(key, out var o) && o != null && type.IsInstanceOfType(o) ? o : null;

    public void Unload(bool unloadAllLoadedObjects) => unloaded = true;
  }
}
