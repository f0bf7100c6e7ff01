using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The comic's settings set in the scene: the checkpoints of each frame. The latest one awake wins.
/// </summary>
public class ComicSettingsManager : MonoBehaviour
{
	private static ComicSettingsManager instance;
	public List<FrameCheckpoints> checkpoints = new List<FrameCheckpoints> ();

	public static ComicSettingsManager Settings
	{
		get
		{
			// A scene without settings gets an empty one, so frames simply have no checkpoints.
			if (instance == null)
			{
				instance = new GameObject ("ComicSettingsManager").AddComponent<ComicSettingsManager> ();
			}
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
	}
}
