using System.Collections;
using UnityEngine;

/// <summary>
/// An item that Timeline builds from its own asset bundle.
/// </summary>
public interface IItem
{
    void init(AssetBundle itemBundle, Hashtable itemData, Timeline timeline, bool isTablet = true);
}
