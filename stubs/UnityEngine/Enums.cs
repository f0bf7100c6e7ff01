// Stand-in for UnityEngine's enums (the engine is not rebuilt): the members the game and the host use.
namespace UnityEngine {
  public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
  public enum SystemLanguage { English = 10, German = 13, Polish = 30, Unknown = 42 }
  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
  public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
  public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
  public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, R = 114 }
  public enum CursorMode { Auto, ForceSoftware }
  public enum AudioType { MPEG = 13, OGGVORBIS = 14 }
  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
