// Stand-in for UnityEngine's legacy Animation (the engine is not rebuilt): clips with a length, a wrap mode
// and AnimationEvents, played in time; there are no curves, so nothing is posed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

  public sealed class AnimationEvent {
    public string functionName;
    public float time;
    public string stringParameter;
    public float floatParameter;
    public int intParameter;
    public Object objectReferenceParameter;
  }

  public sealed class AnimationClip : Object {
    public float length;
    public WrapMode wrapMode;
    internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
    public AnimationEvent[] events { get { return eventList.ToArray(); } }
    public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }
  }

  public sealed class AnimationState {
    internal readonly AnimationClip clip;
    internal bool fresh;
    public float time;
    public float speed = 1f;
    public bool enabled;
    public WrapMode wrapMode;

    internal AnimationState(AnimationClip clip) {
      this.clip = clip;
      wrapMode = clip.wrapMode;
    }
    public string name { get { return clip.name; } }
    public float length { get { return clip.length; } }
    public float normalizedTime {
      get { return length > 0 ? time / length : 0; }
      set { time = value * length; }
    }
  }

  public sealed class Animation : Behaviour {
    public AnimationClip clip;
    public bool playAutomatically = true;
    public List<AnimationClip> clips = new List<AnimationClip>();
    [NonSerialized] Dictionary<string, AnimationState> states;

    Dictionary<string, AnimationState> States {
      get {
        if (states == null) states = new Dictionary<string, AnimationState>();
        foreach (AnimationClip c in clips.Concat(clip != null ? new[] { clip } : new AnimationClip[0])) {
          if (!states.ContainsKey(c.name)) states[c.name] = new AnimationState(c);
        }
        return states;
      }
    }

    public void AddClip(AnimationClip newClip, string newName) {
      newClip.name = newName;
      clips.Add(newClip);
    }

    public AnimationState this[string name] {
      get {
        AnimationState s;
        return States.TryGetValue(name, out s) ? s : null;
      }
    }

    public bool isPlaying { get { return States.Values.Any(s => s.enabled); } }
    public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

    public bool Play() { return clip != null && Play(clip.name); }
    public bool Play(string name) {
      AnimationState s = this[name];
      if (s == null) return false;
      foreach (AnimationState other in States.Values) {
        if (other != s && other.enabled) Stop(other);
      }
      if (!s.enabled) {
        s.enabled = true;
        s.fresh = true;
      }
      return true;
    }

    public void Stop() { foreach (AnimationState s in States.Values) Stop(s); }
    public void Stop(string name) { AnimationState s = this[name]; if (s != null) Stop(s); }
    static void Stop(AnimationState s) {
      s.enabled = false;
      s.time = 0;
    }

    // Poses the objects at the states' times; this stand-in has no curves to pose.
    public void Sample() { }

    internal override void OnEngineEnable(bool on) {
      if (on && playAutomatically && clip != null && !isPlaying) Play();
    }

    internal override void EngineFrame(float dt) {
      foreach (AnimationState s in States.Values.ToList()) {
        if (s.enabled) Advance(s, dt);
      }
    }

    void Advance(AnimationState s, float dt) {
      float from = s.time, to = from + s.speed * dt, length = s.length;
      // PingPong counts as Loop here, so the clip restarts from zero each time, where Unity plays
      // it backwards on every second pass.
      bool loop = s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong;
      bool end = false;
      if (!loop && s.speed > 0 && to >= length) {
        to = length;
        end = s.wrapMode != WrapMode.ClampForever;
      } else if (s.speed < 0 && to <= 0) {
        to = 0;
        end = !loop;
      }
      bool fresh = s.fresh;
      s.fresh = false;
      s.time = loop && length > 0 && to > length ? to % length : to;
      if (end) Stop(s);
      var crossed = s.clip.eventList.Where(e => s.speed >= 0
          ? (e.time > from || fresh && e.time == from) && e.time <= to
          : e.time < from && e.time >= to);
      foreach (AnimationEvent e in (s.speed >= 0 ? crossed.OrderBy(e => e.time) : crossed.OrderByDescending(e => e.time)).ToList()) {
        Fire(e);
      }
    }

    void Fire(AnimationEvent e) {
      bool received = false;
      foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>()) {
        MethodInfo m = Messages.Candidates(b.GetType(), e.functionName).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
        if (m == null) continue;
        received = true;
        object arg = null;
        if (m.GetParameters().Length == 1) {
          Type p = m.GetParameters()[0].ParameterType;
          arg = p == typeof(string) ? e.stringParameter : p == typeof(float) ? e.floatParameter : p == typeof(int) ? (object) e.intParameter
            : p.IsEnum ? Enum.ToObject(p, e.intParameter)
            : p == typeof(AnimationEvent) ? e : (object) e.objectReferenceParameter;
        }
        Messages.Send(b, e.functionName, arg, true);
      }
      if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on '" + name + "' has no receiver!");
    }
  }
}
