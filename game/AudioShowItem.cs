/*
 * Holds two NGUI label references, a title and a time.
 */
#region

using UnityEngine;

#endregion

public class AudioShowItem : MonoBehaviour {
  public UILabel titleLabel;
  public UILabel timeLabel;
}
