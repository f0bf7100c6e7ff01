/*
 * Moves the attached particle renderer onto the named sorting layer once.
 */
using UnityEngine;

public class ParticleSortLayer : MonoBehaviour 
{
	public string					LayerName				= "Foreground";
	// Use this for initialization
	void Start () 
	{
		particleSystem.renderer.sortingLayerName 	= LayerName;
	}
}
