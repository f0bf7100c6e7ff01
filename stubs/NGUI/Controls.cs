// Stand-in for NGUI's controls (the plug-in is not served): buttons, toggles, bars, table, scroll view, input, listener and the touch the host delivers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
  public List<EventDelegate> onClick = new List<EventDelegate>();
  /// <summary>
  /// isEnabled is only the component's enabled flag here; in NGUI it also depends on the collider,
  /// and its setter turns the collider on or off.
  /// </summary>
  public bool isEnabled { get { return enabled; } set { enabled = value; } }
  void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIToggle : MonoBehaviour {
  public static UIToggle current;
  public int group;
  public UIWidget activeSprite;
  public List<EventDelegate> onChange = new List<EventDelegate>();
  bool mOn;
  public bool value {
    get { return mOn; }
    set {
      if (value == mOn) return;
      mOn = value;
      if (value && group != 0)
        foreach (UIToggle t in FindObjectsOfType<UIToggle>()) if (t != this && t.group == group) t.value = false;
      // The sprite's alpha changes at once here; NGUI fades it with a tween unless instantTween is
      // set.
      if (activeSprite != null) activeSprite.alpha = value ? 1f : 0f;
      UIToggle prev = current;
      current = this;
      try { EventDelegate.Execute(onChange); } finally { current = prev; }
    }
  }
  void OnClick() { if (enabled && !(mOn && group != 0)) value = !mOn; }
}

public class UIProgressBar : MonoBehaviour {
  public static UIProgressBar current;
  public List<EventDelegate> onChange = new List<EventDelegate>();
  float mValue = 1f;
  public float value {
    get { return mValue; }
    set {
      float v = Mathf.Clamp01(value);
      if (v == mValue) return;
      mValue = v;
      UIProgressBar prev = current;
      current = this;
      try { EventDelegate.Execute(onChange); } finally { current = prev; }
    }
  }
}

public class UISlider : UIProgressBar {
  public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UITable : MonoBehaviour {
  public delegate void OnReposition();
  public OnReposition onReposition;
  public Vector2 padding;
  public List<Transform> children {
    get {
      var list = new List<Transform>();
      foreach (Transform t in transform) if (t.gameObject.activeSelf) list.Add(t);
      return list;
    }
  }
  /// <summary>
  /// Stacks the active children in one column by their UIWidget heights, ignoring columns and
  /// sorting; NGUI's table measures bounds and can use several columns and sorting.
  /// </summary>
  public void Reposition() {
    float y = 0;
    foreach (Transform t in children) {
      Vector3 p = t.localPosition;
      t.localPosition = new Vector3(p.x, -y - padding.y, p.z);
      UIWidget w = t.GetComponent<UIWidget>();
      y += (w != null ? w.height : 0) + padding.y * 2;
    }
    if (onReposition != null) onReposition();
  }
}

public class UIScrollView : MonoBehaviour {
  Vector3 start;
  void Awake() { start = transform.localPosition; }
  public void ResetPosition() { transform.localPosition = start; }
}

public class UIInput : MonoBehaviour {
  public UILabel label;
  string mDefault;
  public string defaultText { get { return mDefault; } set { mDefault = value; if (label != null) label.text = value; } }
}

public class UIEventListener : MonoBehaviour {
  public delegate void VoidDelegate(GameObject go);
  public VoidDelegate onClick;
  public static UIEventListener Get(GameObject go) {
    UIEventListener l = go.GetComponent<UIEventListener>();
    return l != null ? l : go.AddComponent<UIEventListener>();
  }
  void OnClick() { if (onClick != null) onClick(gameObject); }
}

public static class UICamera {
  public class MouseOrTouch { public Vector2 pos; }
  public static MouseOrTouch currentTouch;
  public static void Touch(Vector2 pos, Action during) {
    MouseOrTouch prev = currentTouch;
    currentTouch = new MouseOrTouch { pos = pos };
    try { during(); } finally { currentTouch = prev; }
  }
  public static void Click(GameObject go) {
    if (go == null || !go.activeInHierarchy) return;
    UIButton b = go.GetComponent<UIButton>();
    if (b != null && !b.isEnabled) return;
    Touch(Vector2.zero, () => go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver));
  }
}
