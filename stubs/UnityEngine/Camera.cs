// Stand-in for UnityEngine's Camera and AudioListener (the engine is not rebuilt): a plain perspective model, 60 degrees vertical, over Screen's size.
using System;
using System.Linq;

namespace UnityEngine {
  public class Camera : Behaviour {
    const double HalfFov = 30 * Math.PI / 180;
    public float depth { get; set; }
    public int cullingMask { get; set; } = -1;

    public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
    public static Camera main {
      // With no camera tagged MainCamera this falls back to any active camera, where Unity returns
      // null.
      get { var all = allCameras; return all.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? all.FirstOrDefault(); }
    }

    static float TanY => (float)Math.Tan(HalfFov);
    static float TanX => TanY * Screen.width / Screen.height;
    static Vector3 View(Vector3 s) => new Vector3((s.x / Screen.width * 2 - 1) * TanX, (s.y / Screen.height * 2 - 1) * TanY, 1);

    public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * View(position));
    public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * (View(position) * position.z);
    public Vector3 WorldToViewportPoint(Vector3 position) {
      var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      return new Vector3(l.x / l.z / TanX * 0.5f + 0.5f, l.y / l.z / TanY * 0.5f + 0.5f, l.z);
    }
  }

  public class AudioListener : Behaviour { }
}
