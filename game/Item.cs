/*
 * Abstract base for catalog items built from a Hashtable of item data. init names the object by
 * its id and registers translated strings with DynamicLocalization under keys of the form id.key.
 * It then initializes one download widget per bundle entry and relocalizes child labels.
 */
#region

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public abstract class Item : MonoBehaviour, IItem {
  public enum State {
    COMMING_SOON,
    DOWNLOAD,
    INCOMPLETE,
    DOWNLOADING,
    READ,
  }

  public List<DownloadIssueWidget> downloadIssueWidgets;

  [HideInInspector]
  public Timeline timeline;

  protected bool mInitDone = false;
  protected AssetBundle itemBundle;

  public virtual void init(AssetBundle itemBundle, Hashtable itemData, Timeline timeline, bool isTablet = true) {
    this.name = (string) itemData[@"id"];
    this.itemBundle = itemBundle;
    this.timeline = timeline;

    var localizations = (Hashtable) itemData[@"translations"];
    if (localizations != null) {
      DynamicLocalization dl = DynamicLocalization.instance;
      // translations maps each key to a table of ISO codes, e.g. {"title": {"pl": ...}} adds
      // id.title for Polish; any code other than "pl" is stored as English.
      foreach (string key in localizations.Keys) {
        var values = (Hashtable) localizations[key];
        foreach (string localKey in values.Keys) {
          dl.Add(DynamicLocalization.ISOToName(localKey), name + "." + key, (string) values[localKey]);
        }
      }
    }

    ArrayList bundles = (ArrayList) itemData[@"bundles"];
    if (bundles != null) {
      for (int i = 0; i < bundles.Count; i++) {
        // Bundles beyond the widget list are skipped; a count mismatch is only logged below.
        if (i >= downloadIssueWidgets.Count) break;

        var bundle = (Hashtable) bundles[i];
        var widget = downloadIssueWidgets[i];
        string bundleName = name + "_" + i;
        widget.init(bundleName, this, bundle);
      }
    }

    int cnt = bundles == null ? 0 : bundles.Count;

    if (downloadIssueWidgets.Count != cnt) {
        Debug.LogWarning(string.Format("DownloadIssueWidgets count and bundles count does not equal {0} != {1}", downloadIssueWidgets.Count, cnt));
    }

    // Runs after all Add calls so labels pick up the new strings.
    DynamicLocalization.LocalizeChildren(gameObject);
    mInitDone = true;
  }


  public abstract bool isType(ItemType type);
}
