// Stand-in for NGUI's NGUITools, EventDelegate, TweenAlpha and ByteReader (the plug-in is not served).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools {
  public static void SetActive(GameObject go, bool state) { if (go) go.SetActive(state); }
  public static bool GetActive(Behaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }
  public static void Destroy(Object obj) {
    if (!obj) return;
    GameObject go = obj as GameObject;
    if (go != null) go.transform.parent = null;
    Object.Destroy(obj);
  }
  public static GameObject AddChild(GameObject parent, GameObject prefab) {
    GameObject go = (GameObject) Object.Instantiate(prefab);
    if (go != null && parent != null) {
      Transform t = go.transform;
      t.parent = parent.transform;
      t.localPosition = Vector3.zero;
      t.localRotation = Quaternion.identity;
      t.localScale = Vector3.one;
      go.layer = parent.layer;
    }
    return go;
  }
  public static Camera FindCameraForLayer(int layer) {
    foreach (Camera c in Object.FindObjectsOfType<Camera>()) if ((c.cullingMask & (1 << layer)) != 0) return c;
    return null;
  }
  public static T FindInParents<T>(GameObject go) where T : Component {
    for (Transform t = go != null ? go.transform : null; t != null; t = t.parent) {
      T c = t.GetComponent<T>();
      if (c != null) return c;
    }
    return null;
  }
}

[Serializable]
public class EventDelegate {
  public delegate void Callback();
  public MonoBehaviour target;
  public string methodName;
  Callback mCall;
  EventDelegate() { }
  public EventDelegate(Callback call) { mCall = call; }
  public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
  public static void Set(List<EventDelegate> list, Callback call) {
    list.Clear();
    list.Add(new EventDelegate(call));
  }
  public static void Execute(List<EventDelegate> list) {
    if (list == null) return;
    foreach (EventDelegate d in list.ToArray()) {
      if (d.mCall != null) d.mCall();
      else if (d.target) {
        MethodInfo m = d.target.GetType().GetMethod(d.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null) throw new MissingMethodException(d.target.GetType().Name, d.methodName);
        m.Invoke(d.target, null);
      }
    }
  }
}

public class TweenAlpha : MonoBehaviour {
  public float from = 1f, to = 1f, duration = 1f;
  public List<EventDelegate> onFinished = new List<EventDelegate>();
  float mTime;
  public float value {
    get { UIWidget w = GetComponent<UIWidget>(); if (w != null) return w.alpha; UIPanel p = GetComponent<UIPanel>(); return p != null ? p.alpha : 1f; }
    set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; else { UIPanel p = GetComponent<UIPanel>(); if (p != null) p.alpha = value; } }
  }
  /// <summary>
  /// A zero duration is applied on the next Update here, which also runs onFinished; NGUI's Begin
  /// applies it at once.
  /// </summary>
  public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
    TweenAlpha tw = go.GetComponent<TweenAlpha>();
    if (tw == null) tw = go.AddComponent<TweenAlpha>();
    tw.from = tw.value;
    tw.to = alpha;
    tw.duration = duration;
    tw.mTime = 0;
    tw.enabled = true;
    return tw;
  }
  void Update() {
    mTime += Time.deltaTime;
    float f = duration > 0 ? Mathf.Clamp01(mTime / duration) : 1f;
    value = Mathf.Lerp(from, to, f);
    if (f < 1f) return;
    enabled = false;
    EventDelegate.Execute(onFinished);
  }
}

public class ByteReader {
  readonly string mText;
  public ByteReader(TextAsset asset) { mText = asset.text; }
  public Dictionary<string, string> ReadDictionary() {
    var dict = new Dictionary<string, string>();
    var reader = new StringReader(mText);
    for (string line; (line = reader.ReadLine()) != null; ) {
      line = line.Trim();
      if (line.Length == 0 || line.StartsWith("//")) continue;
      int eq = line.IndexOf('=');
      if (eq <= 0) continue;
      dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
    }
    return dict;
  }
}
