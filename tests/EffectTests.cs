/*
 * Runs scripted sessions through the "camera" and "effects" frames. It checks camera placement
 * under mouse, gyro and accelerometer input, the wiggle's bounds, level loading order, moving
 * scene objects, and what survives leaving and re-entering a frame. Each test starts with
 * Session.Run, steps on in the same scene with Commands.Execute or Session.Continue, and reads
 * state through GameObject.Find. Both tests play the Reach swipe script first.
 */
using UnityEngine;
using Xunit;

// Camera motion and scene effects, in the frames "camera" and "effects".
public class EffectTests {
  const string Reach = "wait 0.5\nswipe left\nwait 2\nswipe left\n";

  static Transform Find(string name) { return GameObject.Find(name).transform; }

  [Fact]
  public void CamerasFollowTheMouseWiggleAndTheGyroAsPlatformManagerSetsThem() {
    string output = Session.Run("main frame1 camera", "set gyro 1 1 0\nmouse 1024 384\n" + Reach + "wait 1\nshow camera\nwait 2");
    Session.InOrder(output, "Blur-Camera @(20,0,0) | Camera | FingerDownDetector off | FingerUpDetector off"
      + " | FingerMotionDetector off | PointCloudRegognizer off | ShakeRecognizer off | GyroCameraControl off"
      + " | PP_Vignette off | BlurEffect | MouseCameraControl | PlatformManager",
      "031-Non-Blur-Camera @(", ",-10) | Camera | PP_Vignette | Wiggler | PlatformManager",
      "GyroCamParent @(-47.12,15.71,0)", "Gyro-Camera | Camera | GyroCameraControl");
    // The show two seconds earlier printed (20,0,0), so with the mouse held at (1024,384) this
    // camera reaches (50,0,0) only after the further wait.
    Assert.Equal(new Vector3(50, 0, 0), Find("Blur-Camera").localPosition);
    // The mouse sets the camera's place in its parent, wherever the parent stands.
    Find("camera").position = new Vector3(-100, 0, 0);
    Commands.Execute("wait 0.5");
    Assert.Equal(new Vector3(50, 0, 0), Find("Blur-Camera").localPosition);
    Assert.Equal(new Vector3(-50, 20, 0), Find("Gyro-Camera").parent.localPosition);
    Transform tilt = Find("Gyro-Tilt-Camera");
    // With the gyro, the tilt camera's own rotation stays identity while its parent holds the
    // world rotation Euler(90,180,0); both are compared as printed text.
    Assert.Equal(Quaternion.identity.ToString(), tilt.localRotation.ToString());
    Assert.Equal(Quaternion.Euler(90, 180, 0).ToString(), tilt.parent.rotation.ToString());
    Vector3 wiggle = Find("031-Non-Blur-Camera").localPosition;
    Commands.Execute("wait 0.5");
    Vector3 later = Find("031-Non-Blur-Camera").localPosition;
    // Samples half a second apart must differ, so the wiggle keeps moving. The later sample stays
    // within 2.5 on x and 5 on y, with z fixed at the -10 shown in its printed place.
    Assert.NotEqual(wiggle, later);
    Assert.True(Mathf.Abs(later.x) <= 2.5f && Mathf.Abs(later.y) <= 5 && later.z == -10, later.ToString());

    output = Session.Run("main frame1 camera", "set gyro\nset accelerometer true\naccel 1 1 0\n" + Reach + "wait 2\nshow camera");
    Session.InOrder(output, "  GyroCamGrandParent\n    GyroCamParent\n      Gyro-Camera");
    // With the accelerometer fed (1,1,0) instead, the tilt camera's own rotation becomes
    // Euler(0,30,0) rather than identity.
    Assert.Equal(Quaternion.Euler(0, 30, 0).ToString(), Find("Gyro-Tilt-Camera").localRotation.ToString());
  }

  [Fact]
  public void EffectsRunInTheirFrame() {
    string output = Session.Run("boot sky main frame1 effects", Reach + "wait 0.3\nshow Art\nwait 0.4\nshow effects\nwait 0.8\nshow Art");
    // Boot must load as level 0, then main as level 2, then sky added as level 1, and only then is
    // frame1 unloaded.
    Session.InOrder(output, "Loaded level 0 boot", "Loaded level 2 main\n", "Loaded level 1 sky (additive)", "UnloadFrame frame1",
      "56.1 165.75 196.34999 0.5", "[Art (FrameObject)] hide",
      "Art | Renderer off", "[Art (FrameObject)] show", "PlayOneShot: splash",
      "Sparks | ParticleSystem | Renderer layer=Foreground", "Fish @(5,0,0)\n    Bubble(Clone) @(1,2,3)\n",
      "Art | Renderer | AudioSource | FrameObject trigger", "changeAmbientSound: underwater",
      "Art | Renderer | AudioSource | FrameObject | ExplodeTrigger | Animation art-anim@0x1\n  Explosion\n");
    Assert.DoesNotContain("couldn't be loaded", output);
    Assert.NotNull(GameObject.Find("Sky"));
    Assert.Null(GameObject.Find("Boot"));
    Assert.Equal("waves", Object.FindObjectOfType<PlaylistController>().CurrentPlaylistClip.name);

    Transform balloon = Find("Balloon"), hippo = Find("Hippo");
    float y = balloon.localPosition.y, z = hippo.localPosition.z;
    Commands.Execute("wait 1");
    // A second later the balloon has moved and lies within 1 of y = 3, and the hippo has advanced
    // 0.45 to 0.5 along z, about half a unit per second.
    Assert.True(Mathf.Abs(balloon.localPosition.y - 3) <= 1 && balloon.localPosition.y != y);
    float dz = hippo.localPosition.z - z;
    Assert.True(dz >= 0.45f && dz <= 0.5f, "hippo moved " + dz);

    // Leaving the frame switches its camera's effects off; a second visit still has the ambient sound and one backdrop.
    GameObject frame = GameObject.Find("effects");
    Behaviour[] effects = { frame.GetComponent<GlowEffect>(), frame.GetComponent<MotionBlur>(), frame.GetComponent<NoiseEffect>(),
      frame.GetComponent<PP_Raindrops>() };
    Assert.All(effects, effect => Assert.True(effect.enabled));
    output = Session.Continue("swipe right\nwait 2\nswipe left\nwait 2");
    Session.InOrder(output, "Transition: effects -> frame1", "Transition: frame1 -> effects");
    // This is checked after coming back, so re-entering the frame does not switch the effects on
    // again.
    Assert.All(effects, effect => Assert.False(effect.enabled));
    Assert.Single(Object.FindObjectsOfType<Renderer>(), r => r.name == "Sky");
    var ambient = Object.FindObjectOfType<PlaylistController>();
    Assert.Equal(PlaylistController.PlaylistStates.Playing, ambient.PlaylistState);
    Assert.Equal("waves", ambient.CurrentPlaylistClip.name);
  }
}
