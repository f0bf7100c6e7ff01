/*
 * Base component for objects placed in a frame. When a "Main Camera" exists, it registers with
 * FrameBuffer on Awake and samples its animation at time zero. It controls its first clip through
 * speed: pausing stops Once or Default clips, and resuming restores the stored direction. Update
 * reports changes in isPlaying through onPlayAnimationStatusChange, which FrameContainer counts.
 * An object without a clip sends a fake start/stop pair half a second apart, so the count still
 * settles.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class FrameObject : MonoBehaviour {
  public delegate void PlayAnimationStatusChangeHandler(bool isPlaying, WrapMode wrap);

  private bool enableTriggerStatus = false;
  /// <summary>
  /// Speed used on resume: 1 forward or -2 reversed, set through reverseAnimation.
  /// </summary>
  private float animationDirection = 1;
  protected bool isCamera = false;
  private bool lastPlayStatus = false;


  /// <summary>
  /// Set when there is no clip to report, so Update sends a fake status pair once.
  /// </summary>
  private bool sendPlayStatus;
  public FrameContainer conteiner { get; set; }


  public event PlayAnimationStatusChangeHandler onPlayAnimationStatusChange;

  // Use this for initialization
  protected void Awake() {
    if (GameObject.Find("Main Camera") != null) {
      FrameBuffer.Get.Register(this);
      resetAnimation();
    }
  }

  #region contect events

  public void pause(bool isPause, float time = -1) {
    Enabled = !isPause;
    if (isPause && time >= 0 && !isCamera) {
      resetAnimation(time);
    }
  }

  /// <summary>
  /// Plays the clip and samples its pose at time, in seconds or 0..1 when isNormilzed, then
  /// restores the state's enabled flag. It also resets the direction to forward.
  /// </summary>
  public void resetAnimation(float time = 0, bool isNormilzed = false) {
    if (animation && animation.clip) {
      reverseAnimation = false;
      animation.Play();
      AnimationState state = animation[animation.clip.name];
      bool wasEnabled = state.enabled;
      state.enabled = true;
      if (isNormilzed)
        state.normalizedTime = time;
      else
        state.time = time;
      animation.Sample();
      state.enabled = wasEnabled;
    } else sendPlayStatus = true;
  }

  public float getAnimationTime() {
    if (animation && animation.clip) {
      return animation[animation.clip.name].time;
    }
    return 0;
  }

  public float getAnimationSpeed() {
    if (animation && animation.clip) {
      return animation[animation.clip.name].speed;
    }
    return 0;
  }

  public float getAnimationLength() {
    if (animation && animation.clip) {
      return animation[animation.clip.name].length;
    }
    return 0;
  }

  // Update is called once per frame
  private void Update() {
    // Edge-triggered: only a change in isPlaying since the last check is reported.
    if (animation && lastPlayStatus != animation.isPlaying) {
      lastPlayStatus = animation.isPlaying;
      if (onPlayAnimationStatusChange != null) {
        sendPlayStatus = false;
        AnimationState state = animation[animation.clip.name];
        onPlayAnimationStatusChange(animation.isPlaying, state.wrapMode);
      }
    } else if (sendPlayStatus) {
      sendPlayStatus = false;
      StartCoroutine(sendFakeAnimationStatusChange());
    }
  }

  /// <summary>
  /// Mirrors the MonoBehaviour enabled flag and pauses or resumes the clip to match; a disabled
  /// component also stops receiving Update.
  /// </summary>
  public bool Enabled {
    get { return enabled; }

    set {
      if (animation) {
        pauseAnimation = !value;
      }
      enabled = value;
    }
  }


  public bool pauseAnimation {
    set {
      if (animation && animation.clip) {
        AnimationState state = animation[animation.clip.name];

        // Looping clips keep running at speed 1 while paused; only Once or Default clips stop at
        // speed 0.
        if (value) {
          if (state.wrapMode == WrapMode.Once || state.wrapMode == WrapMode.Default)
            state.speed = 0.0f;
          else state.speed = 1.0f;
        } else {
          // Resuming uses the stored direction, for example -2 after reverseAnimation is set to
          // true.
          state.speed = animationDirection;
        }
      }
    }
  }

  public bool reverseAnimation {
    set { animationDirection = (value ? -2 : 1); }
  }

  public void rewindAnimation(bool isReversed) {
    if (animation && animation.clip) {
      AnimationState state = animation[animation.clip.name];
      // Rewind runs at double speed in the chosen direction, independent of the stored direction.
      state.speed = (isReversed ? -2 : 2);
    }
  }

  #endregion

  #region api

  public void changeAmbientSound(string soundTheme) {
    AudioThemeManager.Get.changeAmbientSound(soundTheme);
  }

  public void hide() {
    Debug.Log("[" + this + "] hide");
    renderer.enabled = false;
  }

  public void show() {
    Debug.Log("[" + this + "] show");
    renderer.enabled = true;
  }

  private void playSFX(AudioClip clip) {
    audio.PlayOneShot(clip);
  }

  public void enableTrigger() {
    enableTriggerStatus = true;
  }

  public void disableTrigger() {
    enableTriggerStatus = false;
  }

  public bool isTriggerEnabled() {
    return enableTriggerStatus;
  }

  #endregion

  #region helpers

  /// <summary>
  /// Wrap Default makes the container count these events, so each clipless object adds one playing
  /// entry and then removes it.
  /// </summary>
  private IEnumerator sendFakeAnimationStatusChange() {
    if (onPlayAnimationStatusChange != null) {
      onPlayAnimationStatusChange(true, WrapMode.Default);
      yield return new WaitForSeconds(0.5f);
      onPlayAnimationStatusChange(false, WrapMode.Default);
    }
  }

  #endregion
}
