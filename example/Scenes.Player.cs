// The `player` scene: a PlaylistManager over the scene's PlaylistController; its rows come from a row
// prefab kept under an inactive holder. The platforms' playlist JSON is read from --playlist (a file or a URL).
using System.IO;
using System.Threading;
using UnityEngine;

public static partial class Scenes {
  static partial void RegisterPlayer() {
    Host.RegisterScene("player", Player);
  }

  /// <summary>
  /// With a null method no onClick delegate is added; the player row's Read button is made this
  /// way. No UILayer is passed, unlike in the hub's UI.
  /// </summary>
  static UIButton Button(string name, Transform parent, MonoBehaviour target, string method) {
    var button = Add<UIButton>(name, parent);
    if (method != null) button.onClick.Add(new EventDelegate(target, method));
    return button;
  }

  static string ReadText(string source) {
    // A source without "://" is read as a file path; a missing file throws.
    if (!source.Contains("://")) return File.ReadAllText(source);
    var www = new WWW(source);
    while (!www.isDone) Thread.Sleep(1);
    if (www.error != null) Debug.LogError("playlist: " + www.error);
    return www.text;
  }

  // Under the content root, so that going to the hub takes the player with it.
  static void Player() {
    // Main.Get must already exist when this scene is built, as its transform is the parent.
    Transform content = Main.Get.transform;
    Make("PlaylistController", content).AddComponent<PlaylistController>();
    GameObject root = Make("Player", content);
    root.AddComponent<UIPanel>();
    var pm = root.AddComponent<PlaylistManager>();
    pm.playlistName = "player";
    // The playlist option defaults to tests/data/playlist.json; it is read once, and the same
    // TextAsset serves the default, Android and iPhone fields.
    var playlist = new TextAsset("playlist", ReadText(Option("playlist", "tests/data/playlist.json")));
    pm.itemTextAssetDefault = pm.itemTextAssetAndroid = pm.itemTextAssetIPhone = playlist;
    pm.grid = Make("Grid", root.transform);
    pm.buttonPlayPause = Add<UIToggle>("PlayPause", root.transform);
    // Both onChange delegates name a PlaylistManager method as a string.
    pm.buttonPlayPause.onChange.Add(new EventDelegate(pm, "OnClickPlayPause"));
    pm.progressBar = Add<UISlider>("Progress", root.transform);
    pm.progressBar.onChange.Add(new EventDelegate(pm, "SetCurrentProgressTime"));
    Add<UILabel>("Label", pm.progressBar.transform);
    Add<UILabel>("Total", pm.progressBar.transform);
    pm.buttonRewind10s = Button("Rewind10s", root.transform, pm, "Rewind10s");
    pm.buttonRewind1m = Button("Rewind1m", root.transform, pm, "Rewind1m");
    pm.buttonDownloadAll = Button("DownloadAll", root.transform, pm, "OnClickDownloadAll");

    // The holder is a scene root of its own, not under the content root, and is inactive, so the
    // row template under it stays inactive.
    GameObject prefabs = Make("Prefabs");
    prefabs.SetActive(false);
    var row = Add<PlaylistItem>("Row", prefabs.transform);
    row.titleLabel = Add<UILabel>("Title", row.transform);
    row.timeLabel = Add<UILabel>("Time", row.transform);
    row.inactiveItemTextColor = Color.white;
    row.activeItemTextColor = Color.green;
    row.disabledItemTextColor = new Color(0.5f, 0.5f, 0.5f);
    row.background = Add<UISprite>("Background", row.transform).gameObject;
    row.backgroundEven = Add<UISprite>("BackgroundEven", row.transform).gameObject;
    // The download widget sits on the row itself; its Download button calls the widget's
    // OnClickDownload.
    var widget = row.downloadAudioWidget = row.gameObject.AddComponent<DownloadAudioWidget>();
    widget.downloadButton = Button("Download", row.transform, widget, "OnClickDownload");
    widget.readButton = Button("Read", row.transform, null, null);
    widget.progressBar = Add<UISlider>("DownloadBar", row.transform);
    widget.messagePanel = Make("Message", row.transform);
    widget.messageLabel = Add<UILabel>("Text", widget.messagePanel.transform);
    // The row is kept as itemPrefab, from which the manager's rows come.
    pm.itemPrefab = row.gameObject;
  }
}
