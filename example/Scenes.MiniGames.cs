// Frames whose clip starts a swipe, scroll or sign interaction with an animation event.
using UnityEngine;

public static partial class Scenes {
  static partial void RegisterMiniGames() {
    // Each swipe frame has a one-second clip with one event at 0.5 s; the event string picks the
    // swipe variant and, after the colon, its parameter.
    SwipeFrame("swipe", "swipeHorizontal");
    SwipeFrame("swipeVertical", "swipeVertical");
    SwipeFrame("swipeDirectional", "swipeDirectional:9"); // Left | Down
    SwipeFrame("swipeForwardJump", "swipeHorizontalForwardJump:4");
    SwipeFrame("swipeReversedJump", "swipeHorizontalReversedJump:1");
    SwipeFrame("swipeForwardJumpTap", "swipeHorizontalForwardJumpWithTab:4");
    SwipeFrame("swipeReversedJumpTap", "swipeHorizontalReversedJumpWithTab:1");
    SwipeFrame("swipeBackTapForward", "swipeBackwardsHorizontalOnTapForward");
    Host.RegisterScene("scroll", ScrollFrame);
    Host.RegisterScene("sign", SignFrame);
  }

  // A frame root: camera, FrameCamera and its clip with the events ("time", "function:param", ...).
  static GameObject GameFrame(string name, float length, params object[] events) {
    GameObject root = Make(name);
    root.AddComponent<Camera>();
    root.AddComponent<FrameCamera>();
    Clip(root.AddComponent<Animation>(), name + "-anim", length, WrapMode.Once, events);
    return root;
  }

  static void SwipeFrame(string name, string evt) {
    // The lambda captures name and evt, so each registered scene builds its own root, named after
    // the scene, with a clip named name + "-anim".
    Host.RegisterScene(name, () => GameFrame(name, 1f, 0.5f, evt).AddComponent<InteractionSwipe>());
  }

  // Two objects scrub together: the camera and the art, each beginning and finishing its part.
  static void ScrollFrame() {
    // Both clips last 3 s, with begin at 0.5 and finish at 2.5; the parameter is 1 for the camera
    // and 2 for the art, which tells their two InteractionScroll parts apart.
    GameObject root = GameFrame("scroll", 3f, 0.5f, "beginInteraction:1", 2.5f, "finishInteraction:1");
    root.AddComponent<InteractionScroll>();
    GameObject art = Make("scroll-art", root.transform);
    art.AddComponent<FrameObject>();
    Clip(art.AddComponent<Animation>(), "scroll-art-anim", 3f, WrapMode.Once, 0.5f, "beginInteraction:2", 2.5f, "finishInteraction:2");
    art.AddComponent<InteractionScroll>();
  }

  static void SignFrame() {
    GameObject root = GameFrame("sign", 1f, 0.5f, "drawSign");
    root.AddComponent<FingerDownDetector>();
    root.AddComponent<FingerMotionDetector>();
    root.AddComponent<FingerUpDetector>();
    root.AddComponent<PointCloudRegognizer>();
    GameObject trail = Make("SignTrail", root.transform);
    // The trail object stays disabled under the root and is given to the sign interaction as its
    // trailPrefab.
    trail.AddComponent<TimedTrailRenderer>().enabled = false;
    var sign = root.AddComponent<InteractionSign>();
    sign.trailPrefab = trail;
    // The ok and error marks are children of the root, each with its own renderer and a 0.3 s
    // clip.
    sign.ok = Mark("SignOk", root);
    sign.error = Mark("SignError", root);
  }

  /// <summary>
  /// Returns the mark's FrameObject, the type the sign interaction's ok and error fields take.
  /// </summary>
  static FrameObject Mark(string name, GameObject root) {
    GameObject go = Make(name, root.transform);
    go.AddComponent<Renderer>();
    Clip(go.AddComponent<Animation>(), name + "-anim", 0.3f, WrapMode.Once);
    return go.AddComponent<FrameObject>();
  }
}
