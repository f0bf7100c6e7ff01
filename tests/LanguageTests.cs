/*
 * Checks language choice and switching. Each test runs the main scene, often with Saved options
 * naming a persistent folder and the language toggles. It then reads labels, sprites, textures and
 * saved prefs. Fresh folders from NewDir keep one test's saved choice out of the next, except
 * where a test reuses one on purpose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The language at start, the PL/EN toggles and what follows them.
public class LanguageTests {
  static Dictionary<string, string> Saved(string dir, string toggles = "PL,EN") {
    return new Dictionary<string, string> { { "persistent", dir }, { "languageToggles", toggles } };
  }

  /// <summary>
  /// The folder is not created here; PlayerPrefs.Save creates it when the first value is written.
  /// </summary>
  static string NewDir() { return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")); }

  [Fact]
  public void TogglesSwitchLabelsSpritesTexturesMaterialsAndUrls() {
    string output = Session.Run("main", "set language Polish\nwait 0.1\nshow\nclick EN\nwait 0.1\nshow\nclick Website");
    Session.InOrder(output, "Current Language: Polish", "PL | UIToggle True", "LanguageLabel | UILabel \"Język\"",
      "Flag | UISprite flag_pl", "HubLabel | UILabel \"Strona główna\"", "TitleImage | UITexture title_pl",
      "Sign | Renderer sign_pl", "> click EN", "EN | UIToggle True", "LanguageLabel | UILabel \"Language\"",
      "Flag | UISprite flag_en", "HubLabel | UILabel \"Hub\"", "TitleImage | UITexture title_en",
      "Sign | Renderer sign_en", "OpenURL: https://example.com/en");
    Assert.DoesNotContain("Exception", output);
  }

  [Fact]
  public void SystemLanguageDecidesUntilAChoiceIsSaved() {
    // A German system with nothing saved starts in English.
    Assert.Contains("Current Language: English", Session.Run("main", "set language German\nwait 0.1", Saved(NewDir())));
    string dir = NewDir();
    // The same folder serves both runs: clicking EN in the first saves the choice, so the second
    // starts in English despite a Polish system.
    Assert.Contains("Current Language: Polish", Session.Run("main", "set language Polish\nwait 0.1\nclick EN", Saved(dir)));
    string next = Session.Run("main", "set language Polish\nwait 0.1\nshow HubLabel", Saved(dir));
    Session.InOrder(next, "Current Language: English", "HubLabel | UILabel \"Hub\"");
  }

  [Fact]
  public void ToggleNamedOtherThanPlOrEnWarnsAndIsLeftOut() {
    // The DE toggle warns and, when clicked, leaves the labels Polish; EN still switches them.
    string output = Session.Run("main", "set language Polish\nwait 0.1\nclick DE\nwait 0.1\nshow HubLabel\nclick EN\nshow HubLabel",
      Saved(NewDir(), "PL,EN,DE"));
    Session.InOrder(output, "Warning: Unknown Language: DE", "> click DE", "HubLabel | UILabel \"Strona główna\"",
      "> click EN", "HubLabel | UILabel \"Hub\"");
  }

  [Fact]
  public void LanguageWithNoFileClearsTheTableAndForgetsTheSavedChoice() {
    Application.persistentDataPath = NewDir();
    // SetString writes the prefs file into the new folder at once, so the run starts with German
    // saved.
    PlayerPrefs.SetString("Language", "German");
    string output = Session.Run("main", "set language Polish\nwait 0.1", Saved(Application.persistentDataPath));
    // The saved choice is dropped and the first listed language loads, not the system's.
    Assert.Contains("Current Language: English", output);
    Assert.Equal("English", PlayerPrefs.GetString("Language"));
    // Setting a language with no file, German here, empties the table, so Localize returns the
    // key. It also deletes the saved Language key, which read English just before.
    DynamicLocalization.instance.currentLanguage = "German";
    Assert.Equal("RETRY", DynamicLocalization.Localize("RETRY"));
    Assert.False(PlayerPrefs.HasKey("Language"));
  }

  [Fact]
  public void RuntimeTranslationsFollowTheSwitch() {
    Session.Run("main", "set language Polish\nwait 0.1");
    var item = new GameObject("issue").AddComponent<ItemSimple>();
    // Setting parent keeps the world position. downloadIssueWidgets needs a list before init, and
    // the key issue1.title pairs the decoded id with its title translations.
    item.transform.parent = GameObject.Find("UI Root").transform;
    item.downloadIssueWidgets = new List<DownloadIssueWidget>();
    var title = new GameObject("ItemTitle").AddComponent<UILabel>();
    title.transform.parent = item.transform;
    title.gameObject.AddComponent<UIDynamicLocalize>().key = "issue1.title";
    item.init(null, (Hashtable) JSON.JsonDecode("{\"id\":\"issue1\",\"translations\":{\"title\":{\"pl\":\"Zeszyt\",\"en\":\"Issue\"}}}"), null);
    Assert.Equal("Zeszyt", title.text);
    Commands.Execute("click EN");
    Assert.Equal("Issue", title.text);
    Commands.Execute("click PL");
    Assert.Equal("Zeszyt", title.text);
  }
}
