// Stand-in for the XTransitionToolkit camera-transition renderer (not served): keeps and prints the last transition instead of rendering it.
using System;
using UnityEngine;

[Serializable]
public class XTransParam {
  public Camera SourceCamera;
  public Camera TargetCamera;
}

public static class XTransitionToolkit {
  public static XTransParam Last { get; private set; }
  public static void AddTransition(XTransParam param, bool start) {
    Last = param;
    Host.Write("Transition: " + Name(param.SourceCamera) + " -> " + Name(param.TargetCamera));
  }
  static string Name(Camera c) { return c != null ? c.name : "null"; }
}
