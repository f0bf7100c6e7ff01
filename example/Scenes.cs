// The scenes of the example's build list, built in code with only the objects the game's features need (no art: blank
// placeholders), as the engine would load them from the game's scene files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
  /// <summary>
  /// Every UI object uses this layer; the UI camera culls 1 &lt;&lt; 5 = 32, so it draws only this
  /// layer, while the HUD and main cameras cull mask 1, layer 0.
  /// </summary>
  public const int UILayer = 5;
  /// <summary>
  /// Filled by Register; Option reads it without a null check, so Register must run first.
  /// </summary>
  static Dictionary<string, string> options;

  /// <summary>
  /// Looks first in the registered map, then in an environment variable, then falls back; for
  /// example "runTest" is read from EXAMPLE_RUNTEST when the map lacks it.
  /// </summary>
  static string Option(string name, string fallback) {
    string value;
    if (options.TryGetValue(name, out value)) return value;
    return Environment.GetEnvironmentVariable("EXAMPLE_" + name.ToUpperInvariant()) ?? fallback;
  }

  public static void Register(Dictionary<string, string> opts) {
    options = opts;
    Resources.AddFolder(Path.Combine(AppContext.BaseDirectory, "Resources"));
    Host.RegisterScene("loader", Loader);
    Host.RegisterScene("main", MainScene);
    // Each pass declares its own name, so each lambda builds its own frame: frame1, frame2 and
    // frame3.
    for (int i = 1; i <= 3; i++) {
      string name = "frame" + i;
      Host.RegisterScene(name, () => PlainFrame(name));
    }
    // The jump frame also fires gotoFrame with "1" at 0.5 s of its clip.
    Host.RegisterScene("jump", () => PlainFrame("jump", 0.5f, "gotoFrame:1"));
    RegisterPlayer();
    RegisterMiniGames();
    RegisterGames();
    RegisterEffects();
  }

  // Each feature's part of the scenes stands in a file of its own (Scenes.*.cs).
  static partial void RegisterPlayer();
  static partial void RegisterMiniGames();
  static partial void RegisterGames();
  static partial void RegisterEffects();
  static partial void HubUI(MenuManager menu);
  static partial void LanguageUI(GameObject uiRoot);

  static GameObject Make(string name, Transform parent = null, int layer = 0) {
    var go = new GameObject(name);
    go.layer = layer;
    if (parent != null) go.transform.parent = parent;
    return go;
  }

  static T Add<T>(string name, Transform parent = null, int layer = 0) where T : Component {
    return Make(name, parent, layer).AddComponent<T>();
  }

  /// <summary>
  /// Events come as flat pairs of time and "function" or "function:argument"; a trailing unpaired
  /// item is skipped by the i + 1 bound.
  /// </summary>
  static AnimationClip Clip(Animation animation, string name, float length, WrapMode wrap, params object[] events) {
    var clip = new AnimationClip { length = length, wrapMode = wrap };
    for (int i = 0; i + 1 < events.Length; i += 2) {
      var evt = new AnimationEvent { time = Convert.ToSingle(events[i]) };
      string[] call = ((string) events[i + 1]).Split(':');
      evt.functionName = call[0];
      // For "gotoFrame:1" the event gets string "1", int 1 and float 1.
      if (call.Length > 1) {
        evt.stringParameter = call[1];
        int n;
        if (int.TryParse(call[1], out n)) evt.intParameter = n;
        // After a failed TryParse n is 0, so a non-integer argument gives int and float parameters
        // of 0.
        evt.floatParameter = n;
      }
      clip.AddEvent(evt);
    }
    animation.AddClip(clip, name);
    // The clip becomes the default clip but waits to be played, since playAutomatically is off.
    animation.clip = clip;
    animation.playAutomatically = false;
    return clip;
  }

  // loader: the progress sprite and the Black-Open clip; kept through the load of "main".
  static void Loader() {
    GameObject root = Make("Loader", null, UILayer);
    // The loader's root survives the load of the next scene.
    root.AddComponent<DontDestroyOnLoad>();
    var loader = root.AddComponent<Loader>();
    loader.progressSprite = Add<UISprite>("Progress", root.transform, UILayer);
    // The progress fill starts empty.
    loader.progressSprite.fillAmount = 0;
    Clip(root.AddComponent<Animation>(), "Black-Open", 1f, WrapMode.Once);
  }

  // main: the content root and the persistent HUD camera and UI root with the menu.
  static void MainScene() {
    Camera hud = Add<Camera>("HUD Camera");
    // Mask 1 is layer 0 only, so the HUD camera skips UI-layer objects.
    hud.cullingMask = 1;
    // Its listener is added but disabled.
    hud.gameObject.AddComponent<AudioListener>().enabled = false;
    hud.gameObject.AddComponent<DontDestroyOnLoad>();
    ContentRoot();
    UI(hud);
  }

  // The content root: Main with its "Main Camera" and the comic's settings; the levels after it are its frames.
  static void ContentRoot() {
    var main = Make("Main").AddComponent<Main>();
    int runTest;
    // Test mode turns on only for an integer option; "5" allows 5 iterations, while an empty or
    // non-numeric value leaves it off.
    if (int.TryParse(Option("runTest", ""), out runTest)) {
      main.runTest = true;
      main.testIterationLimit = runTest;
    }
    GameObject cam = Make("Main Camera", main.transform);
    cam.AddComponent<Camera>().cullingMask = 1;
    var mainCamera = cam.AddComponent<MainCamera>();
    // All four transitions get default parameters.
    mainCamera.frameForwardTransition = new XTransParam();
    mainCamera.frameBackwardTransition = new XTransParam();
    mainCamera.checkpointForwardTransition = new XTransParam();
    mainCamera.checkpointBackwardTransition = new XTransParam();
    cam.AddComponent<SwipeRecognizer>();
    cam.AddComponent<TapRecognizer>();
    cam.AddComponent<DragRecognizer>();

    var settings = Make("ComicSettingsManager", main.transform).AddComponent<ComicSettingsManager>();
    // frame2 stops at 1 s and at 1.25 s of its 1.5 s clip.
    settings.checkpoints.Add(new FrameCheckpoints {
      frameName = "frame2",
      checkpoints = new List<Checkpoint> { new Checkpoint { time = 1f }, new Checkpoint { time = 1.25f } }
    });
    // frame3's one checkpoint is its clip's end: reading it backward starts there.
    settings.checkpoints.Add(new FrameCheckpoints {
      frameName = "frame3",
      checkpoints = new List<Checkpoint> { new Checkpoint { time = 1.5f } }
    });
  }

  static void UI(Camera hud) {
    GameObject root = Make("UI Root", null, UILayer);
    root.AddComponent<UIRoot>();
    root.AddComponent<SwipeRecognizer>();
    root.AddComponent<TapRecognizer>();
    Add<Camera>("UI Camera", root.transform, UILayer).cullingMask = 1 << UILayer;
    var menu = root.AddComponent<MenuManager>();
    menu.menuePanel = Add<UIDropDownPanel>("Menu", root.transform, UILayer);
    // The chapter panel sits 10 units deep under the menu and carries a 2×2×1 collider.
    menu.chapterPanel = Make("ChapterPanel", menu.menuePanel.transform, UILayer);
    menu.chapterPanel.transform.localPosition = new Vector3(0, 0, 10);
    menu.chapterPanel.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
    menu.titleLabel = Add<UILabel>("Title", menu.menuePanel.transform, UILayer).gameObject;
    var hubButton = Add<UIButton>("HubButton", menu.menuePanel.transform, UILayer);
    // The hub button calls the menu's onGoToHub by name.
    hubButton.onClick.Add(new EventDelegate(menu, "onGoToHub"));
    menu.hubButton = hubButton.gameObject;
    menu.navigationProgress = Add<NavigationProgress>("NavigationProgress", menu.menuePanel.transform, UILayer);
    menu.navigationProgress.progressBar = Add<UISprite>("Bar", menu.navigationProgress.transform, UILayer);
    menu.navigationProgress.progressLabel = Add<UILabel>("Label", menu.navigationProgress.transform, UILayer);

    menu.indicatorManager = Add<IndicatorManager>("Indicators", root.transform, UILayer);
    menu.indicatorManager.Next = Add<UITweenable>("Next", menu.indicatorManager.transform, UILayer);
    menu.indicatorManager.Prev = Add<UITweenable>("Prev", menu.indicatorManager.transform, UILayer);
    menu.indicatorManager.InProgress = Add<UITweenable>("InProgress", menu.indicatorManager.transform, UILayer);

    menu.timeline = Add<Timeline>("Timeline", root.transform, UILayer);
    // The timeline starts hidden and the loading hub disabled; the catalog URL defaults to empty.
    menu.timeline.gameObject.SetActive(false);
    menu.loading = Add<LoadingHub>("Loading", root.transform, UILayer);
    menu.loading.timeline = menu.timeline;
    menu.loading.catalogUrl = Option("catalog", "");
    menu.loading.enabled = false;
    HubUI(menu);
    LanguageUI(root);
  }

  // A plain frame: a FrameCamera whose clip plays once, with a preloadNext() event and the events given.
  static void PlainFrame(string name, params object[] events) {
    GameObject root = Make(name);
    root.AddComponent<Camera>();
    // preloadNextTime is 0.5 s after binding.
    root.AddComponent<FrameCamera>().preloadNextTime = 0.5f;
    // The preloadNext event at 1 s comes first, then the caller's events; for jump the pairs are
    // 1/"preloadNext" and 0.5/"gotoFrame:1".
    Clip(root.AddComponent<Animation>(), name + "-anim", 1.5f, WrapMode.Once, new object[] { 1f, "preloadNext" }.Concat(events).ToArray());
    // The art child has its own renderer, FrameObject and 1 s clip.
    GameObject art = Make(name + "-art", root.transform);
    art.AddComponent<Renderer>();
    art.AddComponent<FrameObject>();
    Clip(art.AddComponent<Animation>(), name + "-art-anim", 1f, WrapMode.Once);
  }
}
