// Stand-in for UnityEngine.Transform (the engine is not rebuilt): the hierarchy and local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    Transform parentField;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Transform parent {
      get { return parentField; }
      set { SetParent(value, true); }
    }

    public void SetParent(Transform value, bool worldPositionStays) {
      if (ReferenceEquals(value, parentField)) return;
      Vector3 pos = position;
      Quaternion rot = rotation;
      if (parentField != null) parentField.children.Remove(this);
      parentField = value;
      if (value != null) value.children.Add(this);
      if (worldPositionStays) {
        position = pos;
        rotation = rot;
      }
      Host.Refresh(gameObject);
    }

    public Transform root { get { return parentField == null ? this : parentField.root; } }
    public int childCount { get { return children.Count; } }
    public Transform GetChild(int index) { return children[index]; }
    public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

    public Transform Find(string path) {
      Transform t = this;
      foreach (string part in path.Split('/')) {
        t = t.children.Find(c => c.name == part);
        if (t == null) return null;
      }
      return t;
    }

    public Vector3 lossyScale {
      get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
    }
    public Quaternion rotation {
      get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
      set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
    }
    public Vector3 position {
      get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
      set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
    }
    public Vector3 eulerAngles {
      get { return rotation.eulerAngles; }
      set { rotation = Quaternion.Euler(value); }
    }
    public Vector3 localEulerAngles {
      get { return localRotation.eulerAngles; }
      set { localRotation = Quaternion.Euler(value); }
    }

    /// <summary>
    /// Points are scaled by lossyScale, the component-wise product of local scales, before one
    /// rotation. Unity applies each level's scale in its own rotated frame, so a rotated child
    /// under a non-uniformly scaled parent lands elsewhere in Unity.
    /// </summary>
    public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
    public Vector3 InverseTransformPoint(Vector3 p) {
      Vector3 local = Quaternion.Inverse(rotation) * (p - position);
      Vector3 s = lossyScale;
      return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
    }
  }
}
