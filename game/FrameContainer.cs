/*
 * Groups the FrameObjects of one loaded frame and applies enable, pause, reverse, rewind and reset
 * to each of them. AddObject subscribes to each object's play-status event. The container counts
 * how many Once or Default clips are playing and raises onPlayFrameComplete when that count
 * returns to zero. ClearFrame unsubscribes every object before emptying the list.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class FrameContainer : List<FrameObject> {
  public delegate void PlayFrameCompleteHandler();

  private int currentlyPlayingFramesCnt;
  private bool isReversedAnimation = false;
  private bool enabled = true;


  public event PlayFrameCompleteHandler onPlayFrameComplete;

  /// <summary>
  /// Looping clips are ignored. For example, two Once clips start (count 2), one ends (1), then the
  /// other ends (0) and completion fires.
  /// </summary>
  private void onPlayAnimationStatusChange(bool isPlaying, WrapMode wrap) {
    if (wrap == WrapMode.Once || wrap == WrapMode.Default) {
      if (isPlaying) {
        currentlyPlayingFramesCnt++;
      } else {
        currentlyPlayingFramesCnt--;
      }
      if (currentlyPlayingFramesCnt == 0 && onPlayFrameComplete != null) {
        onPlayFrameComplete();
      }
    }
  }

  #region accessors

  public int FrameIndex { get; set; }
  public string FrameName { get; set; }

  public bool Enabled {
    get { return enabled; }

    set {
      enabled = value;
      foreach (FrameObject frameObject in this) {
        if (frameObject) frameObject.Enabled = enabled;
      }
    }
  }

  /// <summary>
  /// Setting a direction also re-enables the container and every object, so reversed playback
  /// actually runs.
  /// </summary>
  public bool reverseAnimation {
    get { return isReversedAnimation; }
    set {
      enabled = true;
      isReversedAnimation = value;
      foreach (FrameObject frameObject in this) {
        if (frameObject) {
          frameObject.reverseAnimation = value;
          frameObject.Enabled = true;
        }
      }
    }
  }

  #endregion

  #region methods

  public void rewindAnimation(bool isReversed) {
    foreach (FrameObject frameObject in this) {
      if (frameObject) {
        frameObject.rewindAnimation(isReversed);
      }
    }
  }

  public void resetAnimation(float time = 0, bool isNormilzed = false) {
    var array = new FrameObject[Count];
    CopyTo(array);
    foreach (FrameObject frameObject in array) {
      if (frameObject) {
        frameObject.resetAnimation(time, isNormilzed);
      }
    }
  }

  /// <summary>
  /// Only the container flag flips here; each object gets the time to seek to when pausing.
  /// </summary>
  public void pause(bool isPause, float time = -1) {
    enabled = !isPause;
    foreach (FrameObject frameObject in this) {
      if (frameObject) {
        frameObject.pause(isPause, time);
      }
    }
  }

  public void AddObject(FrameObject item) {
    // Back-reference set before subscribing, so each object knows the container it belongs to.
    item.conteiner = this;
    item.onPlayAnimationStatusChange += onPlayAnimationStatusChange;
    Add(item);
  }

  public void ClearFrame() {
    foreach (FrameObject frameObject in this) {
      if (frameObject)
        frameObject.onPlayAnimationStatusChange -= onPlayAnimationStatusChange;
    }
    Clear();
  }

  #endregion
}
