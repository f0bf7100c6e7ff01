// The start: `dotnet run --project example -- SCENE [SCENE...] [--option value]`; the scenes form the build list,
// level 0 first, and commands come on standard input (see Commands).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program {
  public static int Main(string[] args) {
    var options = new Dictionary<string, string>();
    var scenes = new List<string>();
    for (int i = 0; i < args.Length; i++) {
      if (args[i].StartsWith("--")) options[args[i].Substring(2)] = i + 1 < args.Length ? args[++i] : "";
      else scenes.Add(args[i]);
    }
    if (scenes.Count == 0) {
      Console.Error.WriteLine("usage: example SCENE [SCENE...] [--catalog FILE] [--playlist FILE] [--runTest N]");
      return 2;
    }
    Scenes.Register(options);
    Host.SetBuildList(scenes.ToArray());
    Commands.RunAll(Console.In);
    return 0;
  }
}
