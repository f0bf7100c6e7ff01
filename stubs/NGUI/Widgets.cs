// Stand-in for NGUI's widgets, panel and root (the plug-in is not served): the state the game sets, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
  public Color color = Color.white;
  public int width = 100, height = 100;
  public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
  public virtual void MakePixelPerfect() {
    Vector3 p = transform.localPosition;
    transform.localPosition = new Vector3((float) System.Math.Round(p.x), (float) System.Math.Round(p.y), p.z);
  }
}

public class UILabel : UIWidget { public string text = ""; }

public class UISprite : UIWidget {
  public string spriteName;
  public float fillAmount = 1f;
}

public class UITexture : UIWidget {
  public Texture mainTexture;
  public override void MakePixelPerfect() {
    base.MakePixelPerfect();
    if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
  }
}

/// <summary>
/// The alpha is only stored here; in NGUI a panel's alpha also fades every widget drawn under it.
/// </summary>
public class UIPanel : MonoBehaviour { public float alpha = 1f; }

public class UIRoot : MonoBehaviour {
  public int manualHeight = 720;
  public static void Broadcast(string funcName, object param) {
    foreach (UIRoot r in FindObjectsOfType<UIRoot>())
      if (r) r.gameObject.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
  }
}
