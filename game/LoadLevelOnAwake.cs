/*
 * On Awake, loads the named scene, adding it to the current one if additive is set; an empty or
 * null name loads nothing.
 */
using UnityEngine;

public class LoadLevelOnAwake : MonoBehaviour
{
	public string levelName;
	public bool additive;
	
	void Awake () {
		if (!string.IsNullOrEmpty(levelName))
		{
			if (additive == false)
				Application.LoadLevel(levelName);
			else
				Application.LoadLevelAdditive (levelName);
		}
	}
}
