// Stand-in for UnityEngine's AudioClip and AudioSource (the engine is not rebuilt): silent, but a playing clip's time advances with the frames.
namespace UnityEngine {
  public class AudioClip : Object {
    public AudioClip(string name, float length) { this.name = name; this.length = length; }
    public float length { get; }
    public bool isReadyToPlay => true;
  }

  public class AudioSource : Behaviour {
    AudioClip mClip;
    float mTime;
    public AudioClip clip { get => mClip; set { mClip = value; mTime = 0; isPlaying = false; } }
    public bool isPlaying { get; private set; }
    public float time {
      get => mTime;
      set => mTime = mClip == null ? 0 : Mathf.Clamp(value, 0, mClip.length);
    }

    public void Play() {
      if (mClip == null) return;
      if (mTime >= mClip.length) mTime = 0;
      isPlaying = true;
    }
    public void Pause() => isPlaying = false;
    public void Stop() { isPlaying = false; mTime = 0; }
    public void PlayOneShot(AudioClip clip) => Host.Write("PlayOneShot: " + (clip == null ? "null" : clip.name));

    internal override void EngineFrame(float dt) {
      if (!isPlaying || mClip == null) return;
      mTime += dt;
      // There is no loop setting: reaching the clip's length always stops and rewinds.
      if (mTime >= mClip.length) Stop();
    }
  }
}
