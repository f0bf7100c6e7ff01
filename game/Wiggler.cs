/*
 * Sways the object around its start position on x and y with sine waves, keeping z fixed.
 */
using UnityEngine;

public class Wiggler : MonoBehaviour 
{
	public Vector2 wiggleAmplitude					    = new Vector2(2.5f, 5);
	public Vector2 wiggleFrequency					    = new Vector2(.5f, .5f);

	private Vector2 wigglePhaze;

	private Vector3 wiggle;
	private Vector3 newPosition;
	private Vector3 originPosition;

	// Use this for initialization
	void Start () 
	{
		// Random phases per axis: x falls between 1 and 2 radians, y between 2 and 2π.
		wigglePhaze.x									= 2 * Mathf.PI / Random.Range(Mathf.PI, 2 * Mathf.PI);
		wigglePhaze.y									= 2 * Mathf.PI / Random.Range(1.0f, Mathf.PI);

		originPosition 									= transform.localPosition;
	}

	// Update is called once per frame
	void Update () 
	{
		// Frequency scales seconds into radians, so 0.5 gives one cycle every 12.6 seconds.
		wiggle.x 										= wiggleAmplitude.x * Mathf.Sin(wiggleFrequency.x * Time.time + wigglePhaze.x);
		wiggle.y										= wiggleAmplitude.y * Mathf.Sin(wiggleFrequency.y * Time.time + wigglePhaze.y);

		newPosition										= originPosition + wiggle;
		newPosition.z 									= originPosition.z;

		transform.localPosition 						= newPosition;
	}
}
