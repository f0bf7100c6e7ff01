// The host's input: one command a line, as the README describes ("The start").
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Commands {
  /// <summary>
  /// Parses with the invariant culture, so "0.5" reads the same on any machine; a missing or
  /// malformed argument throws instead of defaulting.
  /// </summary>
  static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

  /// <summary>
  /// Stops at end of input or as soon as Execute returns false for quit, so lines after quit are
  /// never read.
  /// </summary>
  public static void RunAll(TextReader input) {
    string line;
    while ((line = input.ReadLine()) != null) {
      if (!Execute(line)) break;
    }
  }

  // Carries out one command; false on quit.
  public static bool Execute(string line) {
    // Everything from the first '#' on is dropped, so "tap 10 20 # corner" yields the tokens tap,
    // 10 and 20; a blank or comment-only line yields none and returns before any echo.
    int hash = line.IndexOf('#');
    string[] a = (hash >= 0 ? line.Substring(0, hash) : line).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
    if (a.Length == 0) return true;
    // Echoes the tokens joined by single spaces, not the raw line, so extra spaces, tabs and the
    // comment do not appear in the log.
    Host.Write("> " + string.Join(" ", a));
    switch (a[0]) {
      case "quit": return false;
      // Arguments are indexed directly, so a command with too few arguments throws
      // IndexOutOfRangeException rather than printing the unknown-command message.
      case "wait": Host.Run(F(a[1])); break;
      case "swipe": FingerGestures.Swipe(Direction(a[1])); break;
      case "tap": FingerGestures.Tap(new Vector2(F(a[1]), F(a[2]))); break;
      case "drag": FingerGestures.Drag(new Vector2(F(a[1]), F(a[2]))); break;
      case "finger": Finger(a[1], new Vector2(F(a[2]), F(a[3]))); break;
      case "sign": FingerGestures.Sign(a[1]); break;
      case "click": WithObject(a[1], go => UICamera.Click(go)); break;
      // a[2] is parsed inside the action handed to UICamera.Touch, so it is only parsed when Touch
      // runs that action.
      case "slide": WithObject(a[1], go => UICamera.Touch(Vector2.zero, () => go.GetComponent<UISlider>().value = F(a[2]))); break;
      case "mouse": Input.SetMousePosition(F(a[1]), F(a[2])); break;
      case "button": Input.PressMouseButton(int.Parse(a[1])); break;
      case "wheel": Input.SetScroll(F(a[1])); break;
      // The key name is matched ignoring case, so "space" and "Space" give the same KeyCode; an
      // unknown name throws.
      case "key": Input.PressKey((KeyCode) Enum.Parse(typeof(KeyCode), a[1], true)); break;
      case "accel": Input.SetAcceleration(new Vector3(F(a[1]), F(a[2]), F(a[3]))); break;
      case "network":
        // "none" and "carrier" are the only special words; any other word, such as "wifi", selects
        // the local-area network.
        Application.internetReachability = a[1] == "none" ? NetworkReachability.NotReachable
          : a[1] == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
        break;
      case "set": Set(a); break;
      // Without a name Show gets null and lists the active roots.
      case "show": Show(a.Length > 1 ? a[1] : null); break;
      default: Host.Write("unknown command: " + a[0]); break;
    }
    return true;
  }

  /// <summary>
  /// Only the four diagonals have short names; any other name goes to Enum.Parse ignoring case,
  /// which throws for a name the enum lacks.
  /// </summary>
  static FingerGestures.SwipeDirection Direction(string name) {
    switch (name) {
      case "upperleft": return FingerGestures.SwipeDirection.UpperLeftDiagonal;
      case "upperright": return FingerGestures.SwipeDirection.UpperRightDiagonal;
      case "lowerleft": return FingerGestures.SwipeDirection.LowerLeftDiagonal;
      case "lowerright": return FingerGestures.SwipeDirection.LowerRightDiagonal;
      default: return (FingerGestures.SwipeDirection) Enum.Parse(typeof(FingerGestures.SwipeDirection), name, true);
    }
  }

  /// <summary>
  /// Any phase other than down or move, including a misspelt one, lifts the finger.
  /// </summary>
  static void Finger(string phase, Vector2 pos) {
    if (phase == "down") FingerGestures.FingerDown(pos);
    else if (phase == "move") FingerGestures.FingerMove(pos);
    else FingerGestures.FingerUp(pos);
  }

  /// <summary>
  /// An unrecognised setting name matches no case and does nothing, with no message.
  /// </summary>
  static void Set(string[] a) {
    switch (a[1]) {
      case "platform": Application.platform = (RuntimePlatform) Enum.Parse(typeof(RuntimePlatform), a[2], true); break;
      case "gyro":
        // "set gyro 0 1 0" has five tokens, so gyro support is on and the rotation is set; a bare
        // "set gyro" turns support off.
        SystemInfo.supportsGyroscope = a.Length > 4;
        if (a.Length > 4) Input.SetGyro(new Vector3(F(a[2]), F(a[3]), F(a[4])));
        break;
      case "accelerometer": SystemInfo.supportsAccelerometer = bool.Parse(a[2]); break;
      case "language": Application.systemLanguage = (SystemLanguage) Enum.Parse(typeof(SystemLanguage), a[2], true); break;
      case "screen":
        // screen needs width, height and dpi together; the sizes must be integers, while dpi may
        // have decimals.
        Screen.width = int.Parse(a[2]);
        Screen.height = int.Parse(a[3]);
        Screen.dpi = F(a[4]);
        break;
    }
  }

  static void WithObject(string name, Action<GameObject> action) {
    // Looks for an exact name match over every Transform; if several objects share the name, the
    // first one found is used.
    GameObject go = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    if (go == null) Host.Write("no active object " + name);
    else action(go);
  }

  static void Show(string name) {
    var roots = Host.Roots.Where(r => r.activeSelf).Select(r => r.transform).ToList();
    // A name replaces the roots with at most one transform of that name; if none matches, only the
    // cursor, GUI and transition lines are printed.
    if (name != null) roots = Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Take(1).ToList();
    foreach (Transform t in roots) Show(t, 0);
    if (Cursor.current != null) Host.Write("cursor: " + Cursor.current.name);
    foreach (string label in GUILayout.labels) Host.Write("gui: " + label);
    if (XTransitionToolkit.Last != null) {
      Host.Write("last transition: " + XTransitionToolkit.Last.SourceCamera + " -> " + XTransitionToolkit.Last.TargetCamera);
    }
  }

  static void Show(Transform t, int depth) {
    // An inactive object is skipped together with its whole subtree.
    if (!t.gameObject.activeSelf) return;
    var sb = new StringBuilder(new string(' ', depth * 2) + t.name);
    Vector3 p = t.localPosition;
    // The position is printed only when it is not zero, with at most two decimals, e.g. "
    // @(1,2.5,0)".
    if (p != Vector3.zero) sb.AppendFormat(CultureInfo.InvariantCulture, " @({0:0.##},{1:0.##},{2:0.##})", p.x, p.y, p.z);
    foreach (Component c in t.GetComponents<Component>()) {
      // The Transform is skipped because its position is already on the line.
      if (c is Transform) continue;
      sb.Append(" | " + c.GetType().Name);
      if (c is Behaviour && !((Behaviour) c).enabled) sb.Append(" off");
      if (c is Renderer && !((Renderer) c).enabled) sb.Append(" off");
      if (c is Renderer && ((Renderer) c).sortingLayerName != "Default") sb.Append(" layer=" + ((Renderer) c).sortingLayerName);
      if (c is FrameObject && ((FrameObject) c).isTriggerEnabled()) sb.Append(" trigger");
      Describe(c, sb);
    }
    Host.Write(sb.ToString());
    // Children are printed after their parent at depth + 1, two more spaces of indent per level.
    foreach (Transform child in t) Show(child, depth + 1);
  }

  /// <summary>
  /// The else-if chain adds the detail of the first type that matches only; a Renderer without a
  /// material falls through to the later checks.
  /// </summary>
  static void Describe(Component c, StringBuilder sb) {
    var inv = CultureInfo.InvariantCulture;
    if (c is UILabel) sb.AppendFormat(inv, " \"{0}\" {1}", ((UILabel) c).text, ((UILabel) c).color);
    else if (c is UISprite) sb.AppendFormat(inv, " {0} fill={1:0.##}", ((UISprite) c).spriteName, ((UISprite) c).fillAmount);
    else if (c is UITexture) sb.Append(" " + (((UITexture) c).mainTexture != null ? ((UITexture) c).mainTexture.name : "none"));
    else if (c is Renderer && ((Renderer) c).material != null) sb.Append(" " + ((Renderer) c).material.name);
    else if (c is UIToggle) sb.Append(" " + ((UIToggle) c).value);
    else if (c is UIProgressBar) sb.AppendFormat(inv, " {0:0.###}", ((UIProgressBar) c).value);
    else if (c is Animation) {
      // Looks up each clip's state by name and skips null ones; each is printed as name,
      // "(playing)" when enabled, time and speed, e.g. " art-anim(playing)@0.5x1".
      foreach (AnimationState s in ((Animation) c).clips.Select(clip => ((Animation) c)[clip.name]).Where(s => s != null)) {
        sb.AppendFormat(inv, " {0}{1}@{2:0.##}x{3:0.#}", s.name, s.enabled ? "(playing)" : "", s.time, s.speed);
      }
    }
  }
}
