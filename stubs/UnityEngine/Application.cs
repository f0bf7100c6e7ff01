// Stand-in for UnityEngine's Application device/settings part (the engine is not rebuilt): state the host sets.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine {
  public static partial class Application {
    static readonly string root = Path.Combine(Path.GetTempPath(), "UnityStandIn");
    public static string persistentDataPath { get; set; } = Path.Combine(root, "persistent");
    public static string temporaryCachePath { get; set; } = Path.Combine(root, "cache");
    public static RuntimePlatform platform { get; set; } = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
      : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
    /// <summary>
    /// Only English and Polish are recognised; any other language gives Unknown, where Unity
    /// reports the system language.
    /// </summary>
    public static SystemLanguage systemLanguage { get; set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch {
      "en" => SystemLanguage.English, "pl" => SystemLanguage.Polish, _ => SystemLanguage.Unknown };
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static bool runInBackground { get; set; }
    public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
    /// <summary>
    /// Only prints the URL; Unity opens it.
    /// </summary>
    public static void OpenURL(string url) => Host.Write("OpenURL: " + url);
  }

  public static class Screen {
    public static int width { get; set; } = 1024;
    public static int height { get; set; } = 768;
    public static float dpi { get; set; } = 132;
    public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
  }

  public static class SystemInfo {
    public static bool supportsGyroscope { get; set; }
    public static bool supportsAccelerometer { get; set; }
  }
}
