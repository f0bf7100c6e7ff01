// Stand-in for UnityEngine's Input (the engine is not rebuilt): mouse, keys, wheel, accelerometer and gyro that the host sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Gyroscope {
    public bool enabled { get; set; }
    public Vector3 rotationRate { get; internal set; }
  }

  public static class Input {
    static readonly HashSet<int> pendingButtons = new HashSet<int>(), buttonsDown = new HashSet<int>();
    static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
    static float pendingScroll, scroll;

    public static Vector3 mousePosition { get; private set; }
    public static Vector3 acceleration { get; private set; }
    public static Gyroscope gyro { get; } = new Gyroscope();

    public static void SetMousePosition(float x, float y) => mousePosition = new Vector3(x, y, 0);
    public static void PressMouseButton(int button) => pendingButtons.Add(button);
    public static void PressKey(KeyCode key) => pendingKeys.Add(key);
    public static void SetScroll(float delta) => pendingScroll += delta;
    public static void SetAcceleration(Vector3 a) => acceleration = a;
    public static void SetGyro(Vector3 rotationRate) => gyro.rotationRate = rotationRate;

    public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    /// <summary>
    /// Only "Mouse ScrollWheel" is known in this stub; any other name throws, even Unity's default
    /// axes such as "Horizontal", which Unity itself would answer.
    /// </summary>
    public static float GetAxis(string axisName) =>
      axisName == "Mouse ScrollWheel" ? scroll : throw new ArgumentException("Input Axis " + axisName + " is not setup.");

    internal static void BeginFrame() {
      buttonsDown.UnionWith(pendingButtons); pendingButtons.Clear();
      keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
      scroll = pendingScroll; pendingScroll = 0;
      if (!buttonsDown.Contains(0)) return;
      foreach (var cam in Camera.allCameras.OrderByDescending(c => c.depth))
        if (Physics.Raycast(cam.ScreenPointToRay(mousePosition), out var hit, float.PositiveInfinity, cam.cullingMask & Physics.DefaultRaycastLayers)) {
          hit.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
          return;
        }
    }

    internal static void EndFrame() {
      buttonsDown.Clear(); keysDown.Clear(); scroll = 0;
    }
  }
}
