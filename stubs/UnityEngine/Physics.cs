// Stand-in for UnityEngine's physics (the engine is not rebuilt): box colliders in world space, raycasts, trigger enter/exit.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public class Collider : Component {
    public bool enabled { get; set; } = true;
    public bool isTrigger { get; set; }
    internal bool Live => enabled && gameObject.activeInHierarchy;
    internal virtual Vector3 LocalCenter => Vector3.zero;
    internal virtual Vector3 LocalSize => Vector3.one;

    internal void WorldBounds(out Vector3 min, out Vector3 max) {
      min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); max = -min;
      Vector3 c = LocalCenter, h = LocalSize * 0.5f;
      for (int i = 0; i < 8; i++) {
        var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
        min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
        max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
      }
    }

    // Slab test in the box's local space; the ray parameter is the same there since the map is affine.
    internal bool Intersect(Ray ray, out float dist) {
      dist = 0;
      Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
      Vector3 lo = LocalCenter - LocalSize * 0.5f, hi = LocalCenter + LocalSize * 0.5f;
      float near = 0, far = float.PositiveInfinity;
      for (int i = 0; i < 3; i++) {
        float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
        float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
        if (Math.Abs(di) < 1e-9f) { if (oi < l || oi > h) return false; continue; }
        float t1 = (l - oi) / di, t2 = (h - oi) / di;
        near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
        if (near > far) return false;
      }
      // A ray that starts inside the box hits at distance 0 here, unlike Unity, whose raycasts do
      // not report colliders the ray begins inside.
      dist = near;
      return true;
    }
  }

  public class BoxCollider : Collider {
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;
    internal override Vector3 LocalCenter => center;
    internal override Vector3 LocalSize => size;
  }

  public static class LayerMask {
    static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
    public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
  }

  public static class Physics {
    internal const int DefaultRaycastLayers = ~4;
    static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

    internal static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
      hitInfo = default;
      foreach (var c in Object.FindObjectsOfType<Collider>())
        if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Intersect(ray, out var t) && t <= distance
            && (hitInfo.collider == null || t < hitInfo.distance))
          hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
      return hitInfo.collider != null;
    }

    static bool Overlap(Collider a, Collider b) {
      a.WorldBounds(out var amin, out var amax); b.WorldBounds(out var bmin, out var bmax);
      return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
    }

    static void Send(Collider to, string msg, Collider other) => to.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);

    internal static void StepTriggers() {
      var all = Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.Live);
      var now = new HashSet<(Collider, Collider)>();
      for (int i = 0; i < all.Length; i++)
        for (int j = i + 1; j < all.Length; j++) {
          Collider a = all[i], b = all[j];
          // Trigger messages here need no Rigidbody and test world axis-aligned bounds, unlike
          // Unity, which needs a Rigidbody on one side and uses the box's true oriented shape.
          if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
            now.Add(touching.Contains((b, a)) ? (b, a) : (a, b));
        }
      foreach (var (a, b) in touching)
        if (a != null && b != null && !now.Contains((a, b))) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
      foreach (var (a, b) in now)
        if (!touching.Contains((a, b))) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
      touching.Clear();
      touching.UnionWith(now);
    }
  }
}
