// Stand-in for UnityEngine's Debug (the engine is not rebuilt): prints through the host.
namespace UnityEngine {
  public static class Debug {
    static string S(object m) => m == null ? "Null" : m.ToString();
    public static void Log(object message) => Host.Write(S(message));
    public static void LogWarning(object message) => Host.Write("Warning: " + S(message));
    public static void LogError(object message) => Host.Write("Error: " + S(message));
  }
}
