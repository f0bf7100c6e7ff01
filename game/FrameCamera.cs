/*
 * A frame object that is also a camera; it forwards navigation and preload calls to CameraManager.
 * On Awake it starts at depth 0 and stays active only when CameraManager reports no main camera,
 * adding an AudioListener in that case. Activate brings it forward by setting depth 10.
 */
#region

using UnityEngine;

#endregion

public class FrameCamera : FrameObject {
  public bool isTitlePage = false;
  public bool disableUnlockOnPlayFrameComplete = false;
  public bool isPreloadNext = true;
  public bool isPreloadPrev = true;
  public float preloadNextTime = 1.0f;
  public float preloadPrevTime = 1.0f;

  protected CameraManager cameraManager;

  public void Activate() {
    gameObject.SetActive(true);
    camera.depth = 10;
  }

  public void preloadNext() {
    cameraManager.preloadNext();
  }

  public void preloadPrev() {
  }

  public void nextFrame() {
    cameraManager.NextFrame();
  }

  public void skipCheckpoint() {
  }

  public void prevFrame() {
    cameraManager.PreviousFrame();
  }

  public void gotoFrame(int frameIndex) {
    cameraManager.GoToFrame(frameIndex);
  }

  /// <summary>
  /// With withStop, a speed of zero counts as both forward and reversed.
  /// </summary>
  private bool isForwardAnimation(bool withStop = true) {
    return withStop ? getAnimationSpeed() >= 0 : getAnimationSpeed() > 0;
  }

  private bool isReversedAnimation(bool withStop = true) {
    return withStop ? getAnimationSpeed() <= 0 : getAnimationSpeed() < 0;
  }

  private void Awake() {
    base.Awake();
    cameraManager = CameraManager.Get;
    isCamera = true;
    camera.depth = 0;
    gameObject.SetActive(!cameraManager.hasMainCamera);
    if (gameObject.activeSelf) gameObject.AddComponent<AudioListener>();
  }
}
