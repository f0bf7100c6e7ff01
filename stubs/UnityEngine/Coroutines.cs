// Stand-in for UnityEngine's coroutines (the engine is not rebuilt): yield instructions and their scheduling.
using System.Collections;

namespace UnityEngine {
  internal interface IYieldWait {
    bool keepWaiting { get; }
  }

  public class YieldInstruction { }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public sealed class WaitForEndOfFrame : YieldInstruction { }

  /// <summary>
  /// Progress and completion are plain writable fields here; in Unity they are read-only
  /// properties.
  /// </summary>
  public class AsyncOperation : YieldInstruction {
    public float progress;
    public bool isDone;
    public int priority;
    public bool allowSceneActivation = true;
  }

  public sealed class Coroutine : YieldInstruction {
    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator routine;
    internal readonly string methodName;
    internal bool done;
    object waitingOn;
    float resumeAt;
    int yieldedFrame;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
      this.owner = owner;
      this.routine = routine;
      this.methodName = methodName;
    }

    internal bool AtEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

    internal bool Ready {
      get {
        if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
        if (waitingOn is Coroutine) return ((Coroutine) waitingOn).done;
        if (waitingOn is AsyncOperation) return ((AsyncOperation) waitingOn).isDone;
        if (waitingOn is IYieldWait) return !((IYieldWait) waitingOn).keepWaiting;
        return Time.frameCount > yieldedFrame;
      }
    }

    internal void Stop() {
      done = true;
      owner.coroutines.Remove(this);
    }

    internal void MoveNext() {
      bool more;
      try {
        more = routine.MoveNext();
      } catch (System.Exception e) {
        Host.ReportException(e);
        more = false;
      }
      if (!more || done) {
        Stop();
        return;
      }
      waitingOn = routine.Current;
      yieldedFrame = Time.frameCount;
      if (waitingOn is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds) waitingOn).seconds;
    }
  }
}
