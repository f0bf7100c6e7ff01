#region

using UnityEngine;

#endregion

/// <summary>
/// Keeps the ambient playlist of the current theme; a new theme switches the playlist.
/// </summary>
public class AudioThemeManager : MonoBehaviour {
  private static AudioThemeManager instance = null;
  private string currentTheme;

  public static AudioThemeManager Get {
    get {
      if (instance == null) {
        GameObject go = new GameObject();
        instance = go.AddComponent<AudioThemeManager>();
        go.name = "AudioThemeManager";
        DontDestroyOnLoad(go);
      }
      return instance;
    }
  }

  public void changeAmbientSound(string theme) {
    if (theme == currentTheme) return;
    Debug.Log("changeAmbientSound: " + theme);
    currentTheme = theme;
    MasterAudio.ChangePlaylistByName(theme, true);
  }
}
