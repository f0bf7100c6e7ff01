using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the example's start in-process: its scenes, its build list and its commands, and keeps what it printed.
static class Session {
  // The tests' blocked threads must not starve the downloads' reads.
  static Session() { System.Threading.ThreadPool.SetMinThreads(16, 16); }

  public static string Run(string scenes, string script, Dictionary<string, string> options = null) {
    Host.Reset();
    string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    string saved;
    Application.persistentDataPath = options != null && options.TryGetValue("persistent", out saved) ? saved : Path.Combine(dir, "persistent");
    Application.temporaryCachePath = Path.Combine(dir, "cache");
    // The device as each test finds it.
    Application.systemLanguage = SystemLanguage.English;
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    SystemInfo.supportsGyroscope = false;
    SystemInfo.supportsAccelerometer = false;
    Screen.width = 1024;
    Screen.height = 768;
    Screen.dpi = 132;
    Input.SetMousePosition(0, 0);
    Input.SetAcceleration(Vector3.zero);
    Scenes.Register(options ?? new Dictionary<string, string>());
    Host.SetBuildList(scenes.Split(' '));
    return Continue(script);
  }

  // Runs more commands in the running session and returns what they printed.
  public static string Continue(string script) {
    var output = new StringBuilder();
    Host.Output = line => output.AppendLine(line);
    foreach (string line in script.Split('\n')) {
      if (!Commands.Execute(line)) break;
    }
    return output.ToString();
  }

  // Asserts that the parts appear in this order.
  public static void InOrder(string output, params string[] parts) {
    int at = 0;
    foreach (string part in parts) {
      int found = output.IndexOf(part, at, StringComparison.Ordinal);
      Assert.True(found >= 0, "expected '" + part + "' after position " + at + " in:\n" + output);
      at = found + part.Length;
    }
  }
}
