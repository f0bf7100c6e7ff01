// Stand-in for UnityEngine.Object (the engine is not rebuilt): identity, destroyed-is-null, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    string objName;
    internal bool destroyed;

    public virtual string name { get { return objName; } set { objName = value; } }

    static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
    public static bool operator ==(Object a, Object b) {
      if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !IsNull(o); }
    public override bool Equals(object o) { return o is Object && this == (Object) o || o == null && IsNull(this); }
    public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
    public override string ToString() { return name + " (" + GetType().FullName + ")"; }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) {
      if (IsNull(obj)) return;
      if (t > 0) Host.Later(t, () => Destroy(obj, 0f));
      else Host.QueueDestroy(obj);
    }
    public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }

    public static void DontDestroyOnLoad(Object obj) {
      GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
      if (go != null) go.transform.root.gameObject.keepOnLoad = true;
    }

    public static Object Instantiate(Object original) {
      return Instantiate(original, null, null);
    }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      return Instantiate(original, (Vector3?) position, (Quaternion?) rotation);
    }
    static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
      Component comp = original as Component;
      GameObject source = comp != null ? comp.gameObject : original as GameObject;
      // Any Object that is neither a GameObject nor a Component is handed back as is rather than
      // copied, unlike Unity, which clones such objects.
      if (source == null) return original;
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      Host.suspend++;
      GameObject copy;
      try {
        copy = CloneTree(source.transform, map).gameObject;
        copy.name = source.name + "(Clone)";
        foreach (var pair in map.ToList()) {
          if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
        }
        if (position.HasValue) copy.transform.position = position.Value;
        if (rotation.HasValue) copy.transform.rotation = rotation.Value;
      } finally {
        Host.suspend--;
      }
      Host.Refresh(copy);
      return comp != null ? (Object) map[comp] : copy;
    }

    static Transform CloneTree(Transform src, Dictionary<object, object> map) {
      var go = new GameObject(src.gameObject.name);
      go.layer = src.gameObject.layer;
      go.tag = src.gameObject.tag;
      go.activeSelfField = src.gameObject.activeSelf;
      Transform t = go.transform;
      t.localPosition = src.localPosition;
      t.localRotation = src.localRotation;
      t.localScale = src.localScale;
      map[src.gameObject] = go;
      map[src] = t;
      foreach (Component c in src.gameObject.components) {
        if (c is Transform) continue;
        Component nc = go.AddComponent(c.GetType());
        if (c is Behaviour) ((Behaviour) nc).enabledField = ((Behaviour) c).enabledField;
        map[c] = nc;
      }
      foreach (Transform child in src.children) CloneTree(child, map).SetParent(t, false);
      return t;
    }

    static readonly Type[] coreBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

    static void CopyFields(object from, object to, Type type, Dictionary<object, object> map) {
      for (Type ty = type; ty != null && Array.IndexOf(coreBases, ty) < 0 && ty != typeof(object); ty = ty.BaseType) {
        bool engine = ty.Assembly == typeof(Object).Assembly;
        foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
          if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
          object v;
          if (TryClone(f.GetValue(from), map, out v)) f.SetValue(to, v);
        }
      }
    }

    static bool TryClone(object v, Dictionary<object, object> map, out object result) {
      result = v;
      // A null field of a custom serializable class stays null in the clone here, while Unity's
      // serializer gives such a field a new default instance.
      if (v == null || v is string || v.GetType().IsValueType) return true;
      object mapped;
      if (v is Object) {
        if (map.TryGetValue(v, out mapped)) result = mapped;
        return true;
      }
      Type t = v.GetType();
      if (v is Array) {
        var src = (Array) v;
        var arr = Array.CreateInstance(t.GetElementType(), src.Length);
        for (int i = 0; i < src.Length; i++) { TryClone(src.GetValue(i), map, out mapped); arr.SetValue(mapped, i); }
        result = arr;
        return true;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        var list = (IList) Activator.CreateInstance(t);
        foreach (object item in (IList) v) { TryClone(item, map, out mapped); list.Add(mapped); }
        result = list;
        return true;
      }
      if (t.IsSerializable && !(v is IEnumerable) && !(v is Delegate)) {
        object copy = Activator.CreateInstance(t, true);
        CopyFields(v, copy, t, map);
        result = copy;
        return true;
      }
      return false;
    }

    public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
    public static T FindObjectOfType<T>() where T : Object { return (T) FindObjectOfType(typeof(T)); }
    public static Object[] FindObjectsOfType(Type type) {
      var found = new List<Object>();
      foreach (GameObject go in Host.objects.ToList()) {
        if (!go.activeInHierarchy) continue;
        if (type.IsInstanceOfType(go)) found.Add(go);
        found.AddRange(go.components.Where(type.IsInstanceOfType));
      }
      return found.ToArray();
    }
    public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
  }
}
