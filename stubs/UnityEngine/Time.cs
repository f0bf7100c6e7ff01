// Stand-in for UnityEngine.Time (the engine is not rebuilt): the clock that the host's frame loop sets.
namespace UnityEngine {
  public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static int frameCount { get; internal set; }
  }
}
