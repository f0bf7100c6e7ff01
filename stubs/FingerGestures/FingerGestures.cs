// Stand-in for the FingerGestures plug-in (not served): gesture data, recognizer and detector components, and the host's entry points that deliver gestures as messages to objects with an enabled recognizer/detector.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures {
  [System.Flags]
  public enum SwipeDirection {
    Left = 1, Right = 2, Up = 4, Down = 8,
    UpperLeftDiagonal = 16, UpperRightDiagonal = 32, LowerLeftDiagonal = 64, LowerRightDiagonal = 128
  }

  public static void Swipe(SwipeDirection dir) { Send<SwipeRecognizer>("OnSwipe", new SwipeGesture { Direction = dir }); }
  public static void Tap(Vector2 pos) { Send<TapRecognizer>("OnTap", new TapGesture { Position = pos }); }
  public static void Drag(Vector2 delta) { Send<DragRecognizer>("OnDrag", new DragGesture { DeltaMove = delta }); }
  public static void FingerDown(Vector2 pos) { Send<FingerDownDetector>("OnFingerDown", new FingerDownEvent { Position = pos }); }
  public static void FingerMove(Vector2 pos) { Send<FingerMotionDetector>("OnFingerMove", new FingerMotionEvent { Position = pos }); }
  public static void FingerUp(Vector2 pos) { Send<FingerUpDetector>("OnFingerUp", new FingerUpEvent { Position = pos }); }
  public static void Sign(string name) { Send<PointCloudRegognizer>("OnCustomGesture", new PointCloudGesture { RecognizedTemplate = name }); }

  /// <summary>
  /// Gestures here come only from these calls, not from touch input as in FingerGestures; each
  /// active object with an enabled recognizer or detector gets the message once, under its
  /// EventMessageName when that is not null.
  /// </summary>
  static void Send<T>(string message, object gesture) where T : Behaviour {
    var done = new HashSet<GameObject>();
    foreach (T c in Object.FindObjectsOfType<T>())
      if (c && c.enabled && c.gameObject.activeInHierarchy && done.Add(c.gameObject))
        c.gameObject.SendMessage((c as GestureRecognizer)?.EventMessageName ?? message, gesture, SendMessageOptions.DontRequireReceiver);
  }
}

public class SwipeGesture { public FingerGestures.SwipeDirection Direction { get; internal set; } }
public class TapGesture { public Vector2 Position { get; internal set; } }
public class DragGesture { public Vector2 DeltaMove { get; internal set; } }
public class PointCloudGesture { public string RecognizedTemplate { get; internal set; } }

public class FingerEvent { public Vector2 Position { get; internal set; } }
public class FingerDownEvent : FingerEvent { }
public class FingerUpEvent : FingerEvent { }
public class FingerMotionEvent : FingerEvent { }

public class GestureRecognizer : MonoBehaviour { public string EventMessageName; }
public class SwipeRecognizer : GestureRecognizer { }
public class TapRecognizer : GestureRecognizer { }
public class DragRecognizer : GestureRecognizer { }
public class PointCloudRegognizer : GestureRecognizer { }
public class FingerDownDetector : MonoBehaviour { }
public class FingerUpDetector : MonoBehaviour { }
public class FingerMotionDetector : MonoBehaviour { }
