// Stand-in for UnityEngine.GameObject (the engine is not rebuilt): components, activation, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfField = true;
    internal bool keepOnLoad;
    public int layer;
    public string tag = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) {
      this.name = name;
      Host.objects.Add(this);
      AddComponent<Transform>();
    }

    public Transform transform { get { return (Transform) components[0]; } }
    public GameObject gameObject { get { return this; } }
    public bool activeSelf { get { return activeSelfField; } }
    public bool activeInHierarchy {
      get {
        if (destroyed || !activeSelfField) return false;
        Transform p = transform.parent;
        return p == null || p.gameObject.activeInHierarchy;
      }
    }

    public void SetActive(bool value) {
      if (activeSelfField == value) return;
      activeSelfField = value;
      Host.Refresh(this);
    }

    public Component AddComponent(Type type) {
      var c = (Component) Activator.CreateInstance(type, true);
      c.owner = this;
      components.Add(c);
      Host.Refresh(c);
      return c;
    }
    public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

    public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
    public T GetComponent<T>() { return (T) (object) GetComponent(typeof(T)); }
    public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
    public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
    public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) {
      var found = new List<T>();
      Collect(this, includeInactive, found);
      return found.ToArray();
    }
    static void Collect<T>(GameObject go, bool includeInactive, List<T> found) {
      if (!includeInactive && !go.activeInHierarchy) return;
      found.AddRange(go.GetComponents<T>());
      foreach (Transform child in go.transform.children.ToList()) Collect(child.gameObject, includeInactive, found);
    }

    public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      // Only a destroyed object is skipped, so an inactive one still gets the message here, where
      // Unity sends nothing to inactive objects.
      if (destroyed) return;
      bool received = false;
      foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
        received |= Messages.Send(b, methodName, value, true);
      }
      if (!received && options == SendMessageOptions.RequireReceiver) {
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
      }
    }
    public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
      // The options argument is ignored, so a broadcast that nothing receives logs nothing, where
      // Unity reports an error under RequireReceiver.
      foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>().ToList()) Messages.Send(b, methodName, parameter, true);
    }

    public static GameObject Find(string name) {
      foreach (GameObject go in Host.objects.ToList()) {
        if (!go.activeInHierarchy || go.transform.parent != null) continue;
        if (go.name == name) return go;
        int slash = name.IndexOf('/');
        if (slash > 0 && go.name == name.Substring(0, slash)) {
          Transform t = go.transform.Find(name.Substring(slash + 1));
          if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
      }
      return Host.objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
    }

    public Camera camera { get { return GetComponent<Camera>(); } }
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Animation animation { get { return GetComponent<Animation>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
  }
}
