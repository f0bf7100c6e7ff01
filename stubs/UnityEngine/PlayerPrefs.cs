// Stand-in for UnityEngine's PlayerPrefs (the engine is not rebuilt): a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
  public static class PlayerPrefs {
    static Dictionary<string, string> prefs;
    static string loaded;
    static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    static Dictionary<string, string> Prefs {
      get {
        if (prefs == null || loaded != FilePath) {
          loaded = FilePath;
          prefs = File.Exists(loaded) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loaded)) : new Dictionary<string, string>();
        }
        return prefs;
      }
    }

    /// <summary>
    /// Each set writes the whole file at once in this stub, while Unity keeps changes in memory
    /// until Save or a normal quit.
    /// </summary>
    static void Set(string key, string value) { Prefs[key] = value; Save(); }
    public static void Save() {
      Directory.CreateDirectory(Application.persistentDataPath);
      File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }
    public static bool HasKey(string key) => Prefs.ContainsKey(key);
    public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
    public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetString(string key, string value) => Set(key, value);
    public static float GetFloat(string key, float defaultValue = 0) =>
      Prefs.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
    public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
  }
}
