// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (the engine is not rebuilt), and the
// by-name message dispatch that calls a script's Awake, Update, SendMessage targets and so on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Component : Object {
    internal GameObject owner;

    public GameObject gameObject { get { return owner; } }
    public Transform transform { get { return owner.transform; } }
    public override string name { get { return owner.name; } set { owner.name = value; } }
    public string tag { get { return owner.tag; } set { owner.tag = value; } }

    internal virtual bool Runs { get { return !destroyed && owner.activeInHierarchy; } }
    internal virtual void EngineFrame(float dt) { }
    internal virtual void OnEngineEnable(bool on) { }

    public Component GetComponent(Type type) { return owner.GetComponent(type); }
    public T GetComponent<T>() { return owner.GetComponent<T>(); }
    public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
    public void SendMessage(string methodName) { owner.SendMessage(methodName); }
    public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
    public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }

    public Camera camera { get { return owner.camera; } }
    public Renderer renderer { get { return owner.renderer; } }
    public Animation animation { get { return owner.animation; } }
    public AudioSource audio { get { return owner.audio; } }
    public Collider collider { get { return owner.collider; } }
    public ParticleSystem particleSystem { get { return owner.GetComponent<ParticleSystem>(); } }
  }

  public class Behaviour : Component {
    internal bool enabledField = true;
    internal bool awoken;
    internal bool enableState;

    public bool enabled {
      get { return enabledField; }
      set {
        if (enabledField == value) return;
        enabledField = value;
        Host.Refresh(this);
      }
    }
    public bool isActiveAndEnabled { get { return enabledField && Runs; } }
    internal override bool Runs { get { return base.Runs && enabledField; } }
  }

  public class MonoBehaviour : Behaviour {
    internal bool started;
    internal readonly List<Coroutine> coroutines = new List<Coroutine>();

    public static void print(object message) { Debug.Log(message); }

    public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
    internal Coroutine StartCoroutine(IEnumerator routine, string methodName) {
      if (!gameObject.activeInHierarchy) {
        Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
        return null;
      }
      var co = new Coroutine(this, routine, methodName);
      coroutines.Add(co);
      co.MoveNext();
      return co;
    }
    public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
    public Coroutine StartCoroutine(string methodName, object value) {
      MethodInfo m = Messages.Find(GetType(), methodName, value);
      if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
        Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
        return null;
      }
      return StartCoroutine((IEnumerator) Messages.Invoke(this, m, value), methodName);
    }
    public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop(); }
    public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.routine == routine).ToList()) c.Stop(); }
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
    public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) c.Stop(); }

    public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
    /// <summary>
    /// A repeatRate of zero or less makes a single call here; Unity rejects such a rate with an
    /// exception.
    /// </summary>
    public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
    public void CancelInvoke() { Host.invokes.RemoveAll(i => i.target == this); }
    public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
    public bool IsInvoking(string methodName) { return Host.invokes.Any(i => i.target == this && i.method == methodName); }
  }

  // Finds a message's method by name on the runtime type, walking up its base types, private ones included.
  internal static class Messages {
    static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

    internal static MethodInfo[] Candidates(Type type, string name) {
      MethodInfo[] found;
      if (cache.TryGetValue((type, name), out found)) return found;
      found = new MethodInfo[0];
      for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
        found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
          .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
        if (found.Length > 0) break;
      }
      return cache[(type, name)] = found;
    }

    public static MethodInfo Find(Type type, string name, object arg) {
      MethodInfo[] all = Candidates(type, name);
      return all.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, arg))
        ?? all.FirstOrDefault(m => m.GetParameters().Length == 0)
        ?? all.FirstOrDefault(m => m.GetParameters().Length == 1 && arg == null);
    }

    static bool Accepts(Type p, object arg) {
      return arg == null ? !p.IsValueType : p.IsInstanceOfType(arg);
    }

    public static object Invoke(MonoBehaviour target, MethodInfo m, object arg) {
      try {
        return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
      } catch (TargetInvocationException e) {
        Host.ReportException(e.InnerException);
        return null;
      }
    }

    // Calls the message; an IEnumerator method runs as a coroutine. False when the target has no such method.
    public static bool Send(MonoBehaviour target, string name, object arg, bool includeDisabled) {
      if (target.destroyed || (!includeDisabled && !target.Runs)) return false;
      MethodInfo m = Find(target.GetType(), name, arg);
      if (m == null) return false;
      object result = Invoke(target, m, arg);
      if (result is IEnumerator && target.gameObject.activeInHierarchy) target.StartCoroutine((IEnumerator) result, name);
      return true;
    }
  }
}
