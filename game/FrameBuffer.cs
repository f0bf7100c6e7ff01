/*
 * Coordinates loading of numbered level frames while holding two container references: the current
 * frame and the previous one. Load starts a coroutine that waits for any running load and clamps
 * the index. Returning to the previous frame swaps the two containers; moving elsewhere unloads
 * one container and asks LevelManager to load the level. Objects in a newly loaded level call
 * Register, which collects them into a fresh current container. onLoadComplete fires unless the
 * load was a preload.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class FrameBuffer : MonoBehaviour {
  public delegate void LoadCompleteHandler(int frameIndex);

  private static FrameBuffer instance = null;
  private CameraManager cameraManager;
  private bool isLoadingLevel;
  private int currentlyLoadedFrameIndex = 0;
  private int previouslyLoadedFrameIndex;

  private FrameContainer currentFrame = null;
  private FrameContainer lastFrame = null;

  public static event LoadCompleteHandler onLoadComplete;

  /// <summary>
  /// Creates the singleton on first use and registers its GameObject with Main.
  /// </summary>
  public static FrameBuffer Get {
    get {
      if (instance == null) {
        GameObject go = new GameObject();
        instance = go.AddComponent<FrameBuffer>();
        go.name = "FrameBuffer";
        Main.Get.Register(go);
      }
      return instance;
    }
  }

  private void Awake() {
    cameraManager = CameraManager.Get;
    DontDestroyOnLoad(this);
    currentlyLoadedFrameIndex = LevelManager.Get.getInitLoadedLevel();
  }

  public bool IsLoading {
    get { return isLoadingLevel; }
  }

  public int LevelCount {
    get { return LevelManager.Get.getLevelCount(); }
  }

  private IEnumerator LoadFrame(int frameIndex, bool isPreload) {
    // Serializes loads: a second request waits frame by frame until the running one clears the
    // flag.
    while (isLoadingLevel) {
      yield return new WaitForEndOfFrame();
    }
    isLoadingLevel = true;
    frameIndex = adjustIndex(frameIndex);
    if (frameIndex != currentlyLoadedFrameIndex) {
      previouslyLoadedFrameIndex = currentlyLoadedFrameIndex;
      currentlyLoadedFrameIndex = frameIndex;

      // Going back to the frame just left swaps the two containers instead of loading again.
      if (previouslyLoadedFrameIndex == frameIndex) {
        FrameContainer tmp = currentFrame;
        currentFrame = lastFrame;
        lastFrame = tmp;
      } else {
        // When an older frame is already kept, the current container is destroyed and the older
        // one stays; otherwise the current container becomes the kept one.
        if (lastFrame != null) {
          UnloadFrame(currentFrame);
        } else {
          lastFrame = currentFrame;
        }
        // Cleared so that Register builds a new container for the objects of the level about to
        // load.
        currentFrame = null;

        yield return StartCoroutine(LevelManager.Get.LoadLevel(frameIndex));
      }
    }
    isLoadingLevel = false;
    if (!isPreload && onLoadComplete != null) {
      onLoadComplete(frameIndex);
    }
  }

  /// <summary>
  /// Clamps the index to 1..LevelCount-1, so index 0 is never loaded. For example, with 5 levels,
  /// -3 gives 1 and 9 gives 4.
  /// </summary>
  private int adjustIndex(int frameIndex) {
    if (frameIndex <= 0) return 1;

    return frameIndex < LevelCount ? frameIndex : LevelCount - 1;
  }

  public void Load(int frameIndex, bool isPreload) {
    Debug.Log("Load frame [" + frameIndex + "] ,isPreload: " + isPreload);
    StartCoroutine(LoadFrame(frameIndex, isPreload));
  }

  private void UnloadFrame(FrameContainer frame) {
    if (frame != null) {
      Debug.Log("UnloadFrame " + frame.FrameName);

      foreach (FrameObject obj in frame) {
        if (obj && obj.gameObject) {
          Destroy(obj.gameObject);
        }
      }
      frame.ClearFrame();
      Resources.UnloadUnusedAssets();
    }
  }

  public void Unload() {
    UnloadFrame(lastFrame);
    lastFrame = null;
  }

  /// <summary>
  /// Prefers the kept previous frame while one exists.
  /// </summary>
  public FrameContainer ActualFrame {
    get {
      if (lastFrame != null) return lastFrame;
      return currentFrame;
    }
  }

  /// <summary>
  /// Objects start disabled. An object with no parent names the container, and cameras are also
  /// handed to CameraManager.
  /// </summary>
  public void Register(FrameObject obj) {
    obj.Enabled = false;
    if (currentFrame == null) {
      currentFrame = new FrameContainer();
      currentFrame.FrameIndex = currentlyLoadedFrameIndex;
    }
    if (obj.transform.parent == null) {
      currentFrame.FrameName = obj.name;
    }
    currentFrame.AddObject(obj);

    if (obj is FrameCamera) {
      cameraManager.Register((FrameCamera) obj);
    }
  }

  private void OnDestroy() {
    UnloadFrame(lastFrame);
    UnloadFrame(currentFrame);
  }
}
