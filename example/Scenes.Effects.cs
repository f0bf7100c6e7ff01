// A frame of moving cameras, a frame of scene effects, a boot scene and the backdrop it loads on awake.
using UnityEngine;

public static partial class Scenes {
  static partial void RegisterEffects() {
    Host.RegisterScene("boot", () => {
      GameObject boot = Make("Boot");
      boot.AddComponent<LoadLevelOnAwake>().levelName = "main";
      Add<LoadLevelOnAwake>("Idle", boot.transform);
      var backdrop = Add<LoadLevelOnAwake>("Backdrop", boot.transform);
      backdrop.levelName = "sky";
      backdrop.additive = true;
    });
    Host.RegisterScene("sky", Sky);
    Host.RegisterScene("camera", CameraFrame);
    Host.RegisterScene("effects", EffectsFrame);
  }

  // sky: the backdrop and the ambient sound's controller, loaded once beside main, so every frame shares them.
  static void Sky() {
    Add<Renderer>("Sky");
    var ambient = Add<PlaylistController>("Ambient");
    ambient.gameObject.AddComponent<AudioSource>();
    ambient.loopPlaylist = ambient.isAutoAdvance = true;
    var waves = new MasterAudio.Playlist { playlistName = "underwater" };
    waves.MusicSettings.Add(new MusicSetting { songName = "waves", clip = new AudioClip("waves", 5) });
    MasterAudio.CreatePlaylist(waves);
  }

  static Transform EffectFrame(string name) {
    GameObject root = Make(name);
    root.AddComponent<Camera>();
    root.AddComponent<FrameCamera>();
    Clip(root.AddComponent<Animation>(), name + "-anim", 1.5f, WrapMode.Once);
    return root.transform;
  }

  static T Off<T>(GameObject go) where T : Behaviour {
    T c = go.AddComponent<T>();
    c.enabled = false;
    return c;
  }

  // Mouse parallax and blur on one camera, wiggle on "031-Non-Blur-Camera", both set by PlatformManager; a gyro
  // camera moving its parent and one turning.
  static void CameraFrame() {
    Transform root = EffectFrame("camera");
    GameObject blur = Add<Camera>("Blur-Camera", root).gameObject;
    blur.AddComponent<FingerDownDetector>();
    blur.AddComponent<FingerUpDetector>();
    blur.AddComponent<FingerMotionDetector>();
    blur.AddComponent<PointCloudRegognizer>();
    blur.AddComponent<ShakeRecognizer>();
    blur.AddComponent<GyroCameraControl>();
    blur.AddComponent<PP_Vignette>();
    Off<BlurEffect>(blur);
    Off<MouseCameraControl>(blur).speed = 20;
    blur.AddComponent<PlatformManager>();

    GameObject still = Add<Camera>("031-Non-Blur-Camera", root).gameObject;
    still.transform.localPosition = new Vector3(0, 0, -10);
    still.AddComponent<PP_Vignette>();
    Off<Wiggler>(still);
    still.AddComponent<PlatformManager>();

    Add<Camera>("Gyro-Camera", root).gameObject.AddComponent<GyroCameraControl>().linearMotion = true;
    Transform tilt = Add<Camera>("Gyro-Tilt-Camera", root).transform;
    tilt.localEulerAngles = new Vector3(0, 30, 0);
    tilt.gameObject.AddComponent<GyroCameraControl>();
  }

  // A camera with post effects, hovering, hippo, explosion, sorted particles, underwater tint, prefabs, and art whose
  // clip hides and shows it, plays a sound, sets its trigger, changes the ambient playlist and explodes.
  static void EffectsFrame() {
    Transform root = EffectFrame("effects");
    root.gameObject.AddComponent<GlowEffect>();
    root.gameObject.AddComponent<MotionBlur>();
    root.gameObject.AddComponent<NoiseEffect>();
    root.gameObject.AddComponent<PP_Raindrops>();
    Add<Hovering>("Balloon", root).transform.localPosition = new Vector3(0, 3, 0);
    Add<HippoEscape>("Hippo", root).transform.localPosition = new Vector3(0, 0, 5);
    GameObject sparks = Make("Sparks", root);
    sparks.AddComponent<ParticleSystem>();
    sparks.AddComponent<Renderer>();
    sparks.AddComponent<ParticleSortLayer>();
    Add<UnderWater>("Water", root);

    GameObject holder = Make("Prefabs", root);
    holder.SetActive(false);
    Transform bubble = Make("Bubble", holder.transform).transform;
    bubble.localPosition = new Vector3(1, 2, 3);
    bubble.localScale = new Vector3(2, 2, 2);
    Transform fish = Make("Fish", root).transform;
    fish.localPosition = new Vector3(5, 0, 0);
    var prefabs = Add<FramePrefabInstantiator>("Instantiator", root);
    prefabs.prefabs = new System.Collections.Generic.List<PrefabDescriptor> {
      new PrefabDescriptor { prefab = bubble.gameObject, parent = fish }
    };

    GameObject art = Make("Art", root);
    art.AddComponent<Renderer>();
    art.AddComponent<AudioSource>();
    art.AddComponent<FrameObject>();
    GameObject boom = Make("Explosion", art.transform);
    boom.SetActive(false);
    art.AddComponent<ExplodeTrigger>().explosion = boom;
    AnimationClip clip = Clip(art.AddComponent<Animation>(), "art-anim", 1.4f, WrapMode.Once, 0.2f, "hide",
      0.4f, "show", 0.6f, "enableTrigger", 0.8f, "changeAmbientSound:underwater", 1f, "explode", 1.2f, "disableTrigger");
    clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "playSFX", objectReferenceParameter = new AudioClip("splash", 1) });
  }
}
