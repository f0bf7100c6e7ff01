// The hub's part of the main scene: the Timeline's panels and prefabs, the assets the catalog's bundles name,
// and "issue1", the content root the issues' bundles open. example/data holds a catalog and its bundles: serve that folder
// on 127.0.0.1:8000 (python3 -m http.server 8000 --bind 127.0.0.1 -d example/data) and pass --catalog http://127.0.0.1:8000/catalog.json.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
  static partial void HubUI(MenuManager menu) {
    // Read opens issue1 as content; reached as a frame of the content before it, it is a plain frame.
    Host.RegisterScene("issue1", () => {
      if (GameObject.Find("Main Camera") == null) ContentRoot();
      else PlainFrame("issue1");
    });
    Timeline tl = menu.timeline;
    Transform t = tl.transform;
    tl.items = Add<UITable>("Items", Add<UIScrollView>("View", t, UILayer).transform, UILayer).transform;
    tl.backgroundParent = Make("Background", t, UILayer).transform;
    tl.errorPanel = Add<UIDropDownPanel>("ErrorPanel", t, UILayer);
    Text("ErrorNetwork", tl.errorPanel.transform);
    tl.errorPanel.submitButton = Add<UIEventListener>("Retry", tl.errorPanel.transform, UILayer);
    tl.celluralNetworkPanel = Prompt("Cellural", t, "CelluralNetwork",
      out tl.celluralNetworkConfirmButtonListener, out tl.celluralNetworkCancelButtonListener);
    tl.cancelDowlnoadOnReadPanel = Prompt("Read", t, "CancelDownloadOnRead",
      out tl.cancelDowlnoadOnReadConfirmButtonListener, out tl.cancelDowlnoadOnReadCancelButtonListener);
    tl.freeDiskSpaceErrorPanel = Add<Panel>("FreeDiskSpacePanel", t, UILayer);
    Text("FreeDiskSpaceError", tl.freeDiskSpaceErrorPanel.transform);
    menu.loading.loadingPanel = Make("LoadingPanel", menu.loading.transform, UILayer);

    // Prefabs are kept under an inactive holder; the bundles' assets are registered by the keys their bytes name.
    Transform held = Make("Prefabs", menu.transform, UILayer).transform;
    held.gameObject.SetActive(false);
    tl.itemPrefab = LegacyRow(held);
    tl.itemDescriptionPrefab = DescriptionRow(held);
    AssetBundle.RegisterPrefab("logo", Make("Logo", held, UILayer));
    AssetBundle.RegisterPrefab("background", Make("Backdrop", held, UILayer));
    foreach (string key in new[] { "issue1_cover", "issue1_en", "issue1_pl", "issue1_description" }) {
      AssetBundle.RegisterPrefab(key, new Texture2D(1, 1) { name = key });
    }
    AssetBundle.RegisterPrefab("rich-row", BundleRow<ItemRich>(held, "Rich", "rich1", 1));
    AssetBundle.RegisterPrefab("simple-row", BundleRow<ItemSimple>(held, "Simple", "simple1", 1));
    AssetBundle.RegisterPrefab("player-row", BundleRow<ItemPlayer>(held, "Player", "player1", 0));
  }

  // A prompt whose answers (the Timeline listens to them) also hide it, as its buttons' onClick is set in the scene.
  static GameObject Prompt(string name, Transform parent, string key, out UIEventListener yes, out UIEventListener no) {
    var panel = Add<Panel>(name + "Panel", parent, UILayer);
    Text(key, panel.transform);
    yes = Add<UIEventListener>(name + "Confirm", panel.transform, UILayer);
    no = Add<UIEventListener>(name + "Cancel", panel.transform, UILayer);
    foreach (UIEventListener answer in new[] { yes, no }) {
      answer.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(panel, "colapse"));
    }
    return panel.gameObject;
  }

  static UILabel Text(string key, Transform parent, string name = null) {
    var label = Add<UILabel>(name ?? key, parent, UILayer);
    label.gameObject.AddComponent<UIDynamicLocalize>().key = key;
    return label;
  }

  static void Sides(Transform row, out UISprite left, out UISprite right) {
    left = Add<UISprite>("Left", row, UILayer);
    right = Add<UISprite>("Right", row, UILayer);
  }

  static GameObject LegacyRow(Transform held) {
    var row = Add<UIWidget>("ItemRow", held, UILayer);
    row.height = 300;
    var item = row.gameObject.AddComponent<ItemLegacy>();
    item.downloadIssueWidgets = new List<DownloadIssueWidget>();
    item.body = Make("Body", row.transform, UILayer).transform;
    Sides(row.transform, out item.timelineHorizontalLeft, out item.timelineHorizontalRight);
    item.coverImage = Add<UITexture>("Cover", item.body, UILayer);
    item.titleImage = Add<UITexture>("TitleImage", item.body, UILayer).gameObject.AddComponent<LocalizeUITexture>();
    item.downloadButton = Add<UIButton>("Download", item.body, UILayer);
    item.readButton = Add<UIButton>("Read", item.body, UILayer);
    DownloadIssuePanel p = item.downloadPanel = Add<DownloadIssuePanel>("DownloadPanel", item.body, UILayer);
    p.downloadProgressBar = Add<UISlider>("TotalBar", p.transform, UILayer);
    p.downloadProgressBarColor = Add<UISprite>("BarColor", p.downloadProgressBar.transform, UILayer);
    p.resumeButton = Add<UIButtonDisabler>("Resume", p.transform, UILayer);
    p.resumeButton.transform.localPosition = new Vector3(-80, 0, 0);
    p.cancelButton = Add<UIButton>("Cancel", p.transform, UILayer);
    p.cancelButtonLabel = Add<UILabel>("CancelLabel", p.cancelButton.transform, UILayer);
    p.cancelButton.transform.localPosition = new Vector3(80, 0, 0);
    p.info = Add<UIPanel>("Info", p.transform, UILayer);
    p.downloadLabel = Text("Downloading", p.info.transform);
    p.progressLabel = Add<UILabel>("ProgressLabel", p.info.transform, UILayer);
    p.messageLabel = Add<UILabel>("Message", p.info.transform, UILayer);
    item.body.localPosition = new Vector3(200, 0, 0);
    return row.gameObject;
  }

  static GameObject DescriptionRow(Transform held) {
    var row = Add<UIWidget>("DescriptionRow", held, UILayer);
    var item = row.gameObject.AddComponent<ItemDescription>();
    item.body = Make("Body", row.transform, UILayer).transform;
    Sides(row.transform, out item.timelineHorizontalLeft, out item.timelineHorizontalRight);
    item.coverImage = Add<UITexture>("Cover", item.body, UILayer);
    item.descriptionLabel = Text("", item.body, "Text");
    item.body.localPosition = new Vector3(-200, 0, 0);
    return row.gameObject;
  }

  // A typed item's row as its bundle brings it: title and description labels keyed by the item's translations,
  // and one DownloadIssueWidget for each bundle it can take.
  static GameObject BundleRow<T>(Transform held, string name, string id, int widgets) where T : Item {
    var row = Add<UIWidget>(name + "Row", held, UILayer);
    var item = row.gameObject.AddComponent<T>();
    item.downloadIssueWidgets = new List<DownloadIssueWidget>();
    Text(id + ".title", row.transform, name + "Title");
    Text(id + ".description", row.transform, name + "Description");
    for (int i = 0; i < widgets; i++) {
      var w = Add<DownloadIssueWidget>(name + "Widget", row.transform, UILayer);
      w.downloadButton = Add<UIButton>(name + "Download", w.transform, UILayer);
      w.readButton = Add<UIButton>(name + "Read", w.transform, UILayer);
      w.progressBar = Add<UISlider>(name + "Progress", w.transform, UILayer);
      w.messagePanel = Make(name + "Message", w.transform, UILayer);
      w.messageLabel = Add<UILabel>(name + "MessageLabel", w.messagePanel.transform, UILayer);
      item.downloadIssueWidgets.Add(w);
    }
    return row.gameObject;
  }
}
