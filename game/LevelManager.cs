/*
 * Keeps one component across scene loads that remembers the level loaded when it woke, which
 * NavigationProgress counts its frames after, and loads further levels additively by index. Get
 * builds and registers the object on first use, and AddComponent runs Awake at once, so the
 * instance and that level are set before Get returns.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

/// <summary>
/// Knows the level the content started from and loads the frame levels next to it.
/// </summary>
public class LevelManager : MonoBehaviour {
  private static LevelManager instance = null;
  private int initLoadedLevel;

  public static LevelManager Get {
    get {
      if (instance == null) {
        GameObject go = new GameObject();
        instance = go.AddComponent<LevelManager>();
        go.name = "LevelManager";
        Main.Get.Register(go);
      }
      return instance;
    }
  }

  private void Awake() {
    if (instance == null) instance = this;
    DontDestroyOnLoad(this);
    initLoadedLevel = Application.loadedLevel;
  }

  public int getInitLoadedLevel() {
    return initLoadedLevel;
  }

  public int getLevelCount() {
    return Application.levelCount;
  }

  public IEnumerator LoadLevel(int levelIndex) {
    yield return Application.LoadLevelAdditiveAsync(levelIndex);
  }
}
