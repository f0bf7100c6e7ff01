// Stand-in for UnityEngine.Application's level loading (the engine is not rebuilt): scenes that the host registered.
namespace UnityEngine {
  public static partial class Application {
    public static int levelCount { get { return Host.buildList.Count; } }
    public static int loadedLevel { get { return Host.loadedLevel; } }
    public static string loadedLevelName { get { return Host.loadedLevel < 0 ? "" : Host.buildList[Host.loadedLevel]; } }

    public static void LoadLevel(int index) { Host.QueueLoad(index, false, false); }
    public static void LoadLevel(string name) { LoadLevel(Host.IndexOf(name)); }
    public static void LoadLevelAdditive(int index) { Host.QueueLoad(index, true, false); }
    public static void LoadLevelAdditive(string name) { LoadLevelAdditive(Host.IndexOf(name)); }
    public static AsyncOperation LoadLevelAsync(int index) { return Host.QueueLoad(index, false, true); }
    public static AsyncOperation LoadLevelAsync(string name) { return LoadLevelAsync(Host.IndexOf(name)); }
    public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Host.QueueLoad(index, true, true); }
    public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LoadLevelAdditiveAsync(Host.IndexOf(name)); }
  }
}
