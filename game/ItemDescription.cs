/*
 * Sets up the description panel for an item. It places the panel on the left or right of a
 * timeline and sets the cover image. It then registers the Polish and English description text
 * under the key id-description, which its label's UIDynamicLocalize looks up.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public class ItemDescription : MonoBehaviour {
  public UITexture coverImage;
  public UILabel descriptionLabel;
  public Transform body;
  public UISprite timelineHorizontalLeft;
  public UISprite timelineHorizontalRight;

  public void init(Hashtable itemData, Texture2D cover, bool isRight, bool isTablet = true) {
    setupPosition(timelineHorizontalLeft, timelineHorizontalRight, body, isTablet, isRight);
    name = (string) itemData[@"id"] + "-description";

    if (cover && coverImage) {
      coverImage.mainTexture = cover;
    }

    UIDynamicLocalize localizer = descriptionLabel.GetComponent<UIDynamicLocalize>();
    localizer.key = name;

    Hashtable description = (Hashtable) itemData[@"description"];
    DynamicLocalization dl = DynamicLocalization.instance;
    dl.Add("Polish", name, (string)description[@"pl"]);
    dl.Add("English", name, (string)description[@"en"]);
  }

  /// <summary>
  /// On tablets, right-side items show the left connector and left-side items the right one, and a
  /// right-side body has its x mirrored. On other devices the body is centered at x 0.
  /// </summary>
  internal static void setupPosition(UISprite timelineHorizontalLeft, UISprite timelineHorizontalRight, Transform body, bool isTablet, bool isRight) {
    if (isTablet) {
      NGUITools.SetActive(timelineHorizontalLeft.gameObject, isRight);
      NGUITools.SetActive(timelineHorizontalRight.gameObject, !isRight);
    }

    if (isRight || !isTablet) {
      Vector3 localPosition = body.localPosition;
      localPosition.x = isTablet ? -localPosition.x : 0;

      body.localPosition = localPosition;
    }
  }

  /// <summary>
  /// Both connectors start hidden, and setupPosition shows one only on tablets.
  /// </summary>
  private void Awake() {
    NGUITools.SetActive(timelineHorizontalLeft.gameObject, false);
    NGUITools.SetActive(timelineHorizontalRight.gameObject, false);
  }
}
