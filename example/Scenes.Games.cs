// The frame games: shooting, knee shot, swim and its capture variant (VitalSigns).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
  static partial void RegisterGames() {
    Host.RegisterScene("shoot", Games.Shoot);
    Host.RegisterScene("knee", Games.Knee);
    Host.RegisterScene("swim", () => Games.Swim("swim", false));
    Host.RegisterScene("capture", () => Games.Swim("capture", true));
  }

  // Own helpers, apart from the other parts' ones.
  static class Games {
    static AudioClip Sound(string name) { return new AudioClip(name, 0.5f); }

    // Hidden until the game expands it.
    static T Panel<T>(string name, Transform parent) where T : Component {
      var panel = Add<T>(name, parent, UILayer);
      panel.gameObject.AddComponent<UIWidget>();
      panel.gameObject.SetActive(false);
      return panel;
    }

    // A frame object that is a root of its own (the frame unloads it); made before the frame's camera.
    static GameObject FrameRoot(string name, Vector3 position) {
      GameObject go = Make(name);
      go.transform.position = position;
      go.AddComponent<FrameObject>();
      return go;
    }

    // The frame's camera with its clip (the game's events on it) and a sound source.
    static GameObject GameFrame(string name, float length, params object[] events) {
      GameObject root = Make(name);
      root.AddComponent<Camera>();
      root.AddComponent<FrameCamera>();
      Clip(root.AddComponent<Animation>(), name + "-anim", length, WrapMode.Once, events);
      root.AddComponent<AudioSource>();
      return root;
    }

    static GameObject Effect(string name, Transform holder) {
      GameObject go = Make(name, holder);
      go.AddComponent<ParticleSystem>();
      return go;
    }

    // Shooting: the mouse moves the camera (aim), a click or tap shoots, a sign reloads; the target stands 10 ahead.
    public static void Shoot() {
      GameObject target = FrameRoot("Target", new Vector3(0, 0, 10));
      GameObject root = GameFrame("shoot", 1f, 0.2f, "beginShootInteraction");
      root.AddComponent<MouseCameraControl>().speed = 100;
      root.AddComponent<TapRecognizer>().EventMessageName = "OnTapToShoot";
      root.AddComponent<PointCloudRegognizer>();
      var shoot = root.AddComponent<ShootInteraction>();
      shoot.failTime = 10;
      shoot.shakeTarget = target.AddComponent<ShakeObject>();
      shoot.hitEfectSpown = shoot.winEfectSpown = target.transform;
      GameObject prefabs = Make("Prefabs", root.transform);
      prefabs.SetActive(false);
      shoot.onHitEfect = Effect("HitEffect", prefabs.transform);
      shoot.onWinEfect = Effect("WinEffect", prefabs.transform);
      shoot.trailPrefab = Make("Trail", root.transform);
      shoot.trailPrefab.AddComponent<TimedTrailRenderer>().enabled = false;
      shoot.hitClip = Sound("hit");
      shoot.winClip = Sound("win");
      shoot.failClip = Sound("fail");
      shoot.gameOverPanel = Panel<UISpringPanel>("GameOver", root.transform);

      shoot.aim = Add<Aim>("Aim", root.transform, UILayer);
      shoot.aim.camera = root.GetComponent<Camera>();
      shoot.aim.target = target.transform;
      shoot.aim.marker = Make("Marker", shoot.aim.transform, UILayer);
      shoot.aim.marker.AddComponent<Renderer>();

      var amo = Add<Amo>("Amo", root.transform, UILayer);
      shoot.amo = amo;
      amo.gameObject.AddComponent<AudioSource>();
      amo.gameObject.AddComponent<ShakeRecognizer>();
      amo.reloadTime = 1;
      amo.shotClip = Sound("shot");
      amo.emptyClip = Sound("empty");
      amo.reloadClip = Sound("reload");
      amo.amoPanel = Panel<UITweenable>("AmoPanel", amo.transform);
      amo.bullets = new List<UIToggle>();
      for (int i = 1; i <= 3; i++) {
        var bullet = Add<UIToggle>("Bullet" + i, amo.amoPanel.transform, UILayer);
        bullet.activeSprite = bullet.gameObject.AddComponent<UISprite>();
        amo.bullets.Add(bullet);
      }
      amo.reloadPanel = Panel<UISpringPanel>("ReloadPanel", amo.transform);
      amo.reloadingPanel = Panel<UISpringPanel>("ReloadingPanel", amo.transform);
      amo.reloadProgres = Add<UISlider>("ReloadProgress", amo.reloadingPanel.transform, UILayer);
      amo.reloadProgres.value = 0;
      amo.reloadShape = Panel<UITweenable>("ReloadShape", amo.transform);
      amo.reloadShapePC = Panel<UITweenable>("ReloadShapePC", amo.transform);
    }

    static Animation Anim(string name, Transform parent) {
      var animation = Make(name, parent).AddComponent<Animation>();
      Clip(animation, name + "-anim", 1f, WrapMode.Once);
      return animation;
    }

    // Knee shot: the frame's clip is the slow motion; the knee's collider stands 5 ahead, in the middle of the view.
    public static void Knee() {
      GameObject root = GameFrame("knee", 3f, 0.2f, "beginKneeShotInteraction", 2.5f, "failKneeShotInteraction");
      var knee = root.AddComponent<KneeShotInteraction>();
      knee.cursorTexture = new Texture2D(32, 32) { name = "crosshair" };
      knee.redBackground = Anim("RedBackground", root.transform);
      knee.deadScreen = Anim("DeadScreen", root.transform);
      knee.trigger = Anim("Trigger", root.transform);
      knee.triggerText = Anim("TriggerText", root.transform);
      knee.shotClip = Sound("shot");
      knee.hitClips = new List<AudioClip> { Sound("hit1"), Sound("hit2") };
      knee.failTapClip = Sound("failTap");
      var collider = Add<BoxCollider>("Knee", root.transform);
      collider.transform.localPosition = new Vector3(0, 0, 5);
      collider.gameObject.AddComponent<KneeTriggerController>().kneeShotInteraction = knee;
    }

    static void Herd(GameObject world, float z, float depth) {
      var herd = Add<BoxCollider>("SwimingScene-HippoHerd", world.transform);
      herd.transform.localPosition = new Vector3(0, 0, z);
      herd.size = new Vector3(1, 1, depth);
      herd.isTrigger = true;
    }

    // Swim: the frame's camera swims forward (along z) into the herd's trigger. The frame's world (its root)
    // stands apart in x (capture at 10), so a preloaded frame's herd is out of the way. The capture variant
    // has VitalSigns instead and two herds: a thin one at 4 and a deep one from 10 to 16.
    public static void Swim(string name, bool vitals) {
      GameObject world = FrameRoot(name, Vector3.zero);
      Herd(world, vitals ? 4 : 5, 1);
      if (vitals) Herd(world, 13, 6);
      GameObject root = GameFrame(name + "-camera", 1f, vitals ? new object[0] : new object[] { 0.2f, "beginSwimInteraction" });
      root.transform.parent = world.transform;
      root.AddComponent<BoxCollider>();
      root.AddComponent<SwimCameraController>();
      var over = Panel<UISpringPanel>("GameOver", root.transform);
      var restart = Panel<UISpringPanel>("RestartPanel", root.transform);
      if (!vitals) {
        var swim = root.AddComponent<SwimInteraction>();
        swim.dieTime = 8;
        swim.gameOverPanel = over;
        swim.restartPanel = restart;
        return;
      }
      var signs = root.AddComponent<VitalSigns>();
      signs.capturingTime = 2;
      signs.decayTime = 2;
      signs.dieTime = 8;
      signs.gameOverPanel = over;
      signs.restartPanel = restart;
      signs.capturePanel = Panel<UISpringPanel>("CapturePanel", root.transform);
      signs.captureProgress = Add<UISlider>("CaptureBar", signs.capturePanel.transform, UILayer);
      signs.captureProgress.value = 0;
      world.transform.position = new Vector3(10, 0, 0);
    }
  }
}
