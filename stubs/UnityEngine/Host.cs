// The engine's host loop (stand-in; the engine is not rebuilt): the world of objects, the frame order, scene
// registration and loading, destruction, invokes. example/ and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public static class Host {
    public static Action<string> Output = Console.WriteLine;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static int suspend;
    static readonly List<Object> destroyQueue = new List<Object>();
    internal sealed class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }
    internal static readonly List<Invocation> invokes = new List<Invocation>();
    static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static readonly List<string> buildList = new List<string>();
    internal static int loadedLevel = -1;
    sealed class Load { public int index; public bool additive; public AsyncOperation op; }
    static readonly List<Load> loads = new List<Load>();

    public static void Write(string line) { Output(line); }
    internal static void ReportException(Exception e) { Write("Exception: " + e); }

    public static void RegisterScene(string name, Action build) { scenes[name] = build; }
    public static void SetBuildList(params string[] names) { buildList.Clear(); buildList.AddRange(names); }
    public static IEnumerable<GameObject> Roots { get { return objects.Where(o => o.transform.parent == null).ToList(); } }

    // Makes objects as a scene load does: every field is set before any Awake runs.
    public static void Build(Action build) {
      suspend++;
      try { build(); } finally { suspend--; }
      foreach (GameObject root in Roots) Refresh(root);
    }

    public static void Run(float seconds, float dt = 0.02f) {
      for (float t = 0; t < seconds - dt / 2; t += dt) Step(dt);
    }

    public static void Step(float dt) {
      if (WWW.pending > 0) System.Threading.Thread.Sleep((int) (dt * 1000));
      Time.deltaTime = dt;
      Time.time += dt;
      Time.frameCount++;
      if (loadedLevel < 0 && loads.Count == 0 && buildList.Count > 0) Perform(0, false);
      Input.BeginFrame();
      for (int i = 0; i < 10; i++) {
        var pending = Behaviours().Where(b => b.Runs && !b.started).ToList();
        if (pending.Count == 0) break;
        foreach (MonoBehaviour b in pending) {
          if (b.started || !b.Runs) continue;
          b.started = true;
          Messages.Send(b, "Start", null, false);
        }
      }
      // FixedUpdate runs exactly once per Step whatever dt is, unlike Unity, which runs it zero or
      // more times per frame on its fixed timestep.
      Call("FixedUpdate");
      Physics.StepTriggers();
      Call("Update");
      RunTimers();
      RunCoroutines(false);
      foreach (Animation a in Components().OfType<Animation>().ToList()) if (a.Runs) a.EngineFrame(dt);
      Call("LateUpdate");
      GUILayout.labels.Clear();
      // OnGUI is sent once per frame here, unlike Unity, which sends it at least twice per frame,
      // for its layout and repaint events.
      Call("OnGUI");
      foreach (Component c in Components().Where(c => !(c is Animation)).ToList()) if (c.Runs) c.EngineFrame(dt);
      RunCoroutines(true);
      ProgressLoads();
      foreach (Object o in destroyQueue.ToList()) {
        destroyQueue.Remove(o);
        // Writing a line for each destroyed root object is this host's own output; Unity logs
        // nothing when an object is destroyed.
        if (o is GameObject && !o.destroyed && ReferenceEquals(((GameObject) o).transform.parent, null)) Write("Destroyed " + o.name);
        DestroyNow(o);
      }
      Input.EndFrame();
    }

    static IEnumerable<Component> Components() { return objects.ToList().SelectMany(o => o.components.ToList()); }
    static List<MonoBehaviour> Behaviours() { return Components().OfType<MonoBehaviour>().ToList(); }

    static void Call(string message) {
      foreach (MonoBehaviour b in Behaviours()) if (b.started) Messages.Send(b, message, null, false);
    }

    static void RunCoroutines(bool endOfFrame) {
      foreach (MonoBehaviour b in Behaviours()) {
        foreach (Coroutine c in b.coroutines.ToList()) {
          if (c.done || c.AtEndOfFrame != endOfFrame) continue;
          if (b.destroyed || !b.gameObject.activeInHierarchy) c.Stop();
          else if (c.Ready) c.MoveNext();
        }
      }
    }

    internal static void Later(float delay, Action action) { timers.Add(new KeyValuePair<float, Action>(Time.time + delay, action)); }
    internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat) {
      invokes.Add(new Invocation { target = target, method = method, at = Time.time + delay, repeat = repeat });
    }

    static void RunTimers() {
      foreach (var timer in timers.Where(t => t.Key <= Time.time).ToList()) {
        timers.Remove(timer);
        timer.Value();
      }
      foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToList()) {
        if (!invokes.Contains(i)) continue;
        if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
        if (i.target.destroyed) invokes.Remove(i);
        else if (!Messages.Send(i.target, i.method, null, true)) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
      }
    }

    // Runs Awake, OnEnable and OnDisable as the object's activity and the components' enabled flags say.
    internal static void Refresh(GameObject go) {
      if (suspend > 0 || go.destroyed) return;
      foreach (Component c in go.components.ToList()) Refresh(c);
      foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
    }

    internal static void Refresh(Component c) {
      var b = c as Behaviour;
      if (suspend > 0 || b == null || b.destroyed) return;
      var mono = b as MonoBehaviour;
      bool active = b.gameObject.activeInHierarchy;
      if (active && mono != null && !mono.awoken) {
        mono.awoken = true;
        Messages.Send(mono, "Awake", null, true);
        active = b.gameObject.activeInHierarchy;
      }
      if (!active && mono != null) mono.StopAllCoroutines();
      bool want = active && b.enabledField && !b.destroyed;
      if (want == b.enableState) return;
      b.enableState = want;
      if (mono != null) Messages.Send(mono, want ? "OnEnable" : "OnDisable", null, true);
      b.OnEngineEnable(want);
    }

    internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

    internal static void DestroyNow(Object o) {
      if (o.destroyed) return;
      var go = o as GameObject;
      var comp = o as Component;
      // Destroying a Transform here destroys its whole GameObject and subtree, unlike Unity, which
      // refuses with an error and leaves the object in place.
      if (comp is Transform) go = comp.gameObject;
      if (go == null && comp == null) {
        o.destroyed = true;
        return;
      }
      if (go != null && go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
      var doomed = go != null ? Subtree(go) : new List<GameObject>();
      var comps = go != null ? doomed.SelectMany(g => g.components).ToList() : new List<Component> { comp };
      foreach (Behaviour b in comps.OfType<Behaviour>()) {
        if (!b.enableState) continue;
        b.enableState = false;
        if (b is MonoBehaviour) Messages.Send((MonoBehaviour) b, "OnDisable", null, true);
        b.OnEngineEnable(false);
      }
      foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>()) if (m.awoken) Messages.Send(m, "OnDestroy", null, true);
      foreach (Component c in comps) {
        c.destroyed = true;
        if (c is MonoBehaviour) ((MonoBehaviour) c).StopAllCoroutines();
        if (go == null) c.gameObject.components.Remove(c);
      }
      invokes.RemoveAll(i => i.target.destroyed);
      foreach (GameObject g in doomed) {
        g.destroyed = true;
        objects.Remove(g);
      }
    }

    static List<GameObject> Subtree(GameObject go) {
      var list = new List<GameObject> { go };
      foreach (Transform child in go.transform.children) list.AddRange(Subtree(child.gameObject));
      return list;
    }

    internal static int IndexOf(string name) { return buildList.IndexOf(name); }

    internal static AsyncOperation QueueLoad(int index, bool additive, bool async) {
      if (index < 0 || index >= buildList.Count) {
        Debug.LogError("Level (" + index + ") couldn't be loaded because it has not been added to the build settings.");
        return null;
      }
      var load = new Load { index = index, additive = additive, op = async ? new AsyncOperation() : null };
      loads.Add(load);
      return load.op;
    }

    static void ProgressLoads() {
      foreach (Load load in loads.ToList()) {
        if (load.op != null && load.op.progress < 0.9f) {
          // Async loads here gain 0.3 progress per Step up to 0.9 and complete on the following
          // Step, writing each value and then the loaded level; Unity's progress follows the real
          // load and it writes none of these lines.
          load.op.progress = Math.Min(0.9f, load.op.progress + 0.3f);
          Write("Loading level " + buildList[load.index] + ": " + load.op.progress.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
          continue;
        }
        loads.Remove(load);
        Perform(load.index, load.additive);
        if (load.op != null) {
          load.op.progress = 1f;
          load.op.isDone = true;
        }
      }
    }

    static void Perform(int index, bool additive) {
      string name = buildList[index];
      if (!additive) {
        foreach (GameObject root in Roots) if (!root.keepOnLoad) DestroyNow(root);
        loadedLevel = index;
      }
      Action build;
      Write("Loaded level " + index + " " + name + (additive ? " (additive)" : ""));
      if (scenes.TryGetValue(name, out build)) Build(build);
      else Debug.LogError("Scene '" + name + "' is not registered with the host.");
    }

    public static void Reset() {
      foreach (GameObject root in Roots) DestroyNow(root);
      objects.Clear();
      destroyQueue.Clear();
      invokes.Clear();
      timers.Clear();
      scenes.Clear();
      buildList.Clear();
      loads.Clear();
      loadedLevel = -1;
      suspend = 0;
      Time.time = 0;
      Time.frameCount = 0;
    }
  }
}
