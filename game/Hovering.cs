/*
 * Bobs the object up and down around its starting local height and leaves x and z as they are.
 */
using UnityEngine;

public class Hovering : MonoBehaviour {
    public float amplitude = 1;
    public float frequency = 1;

    Vector3 originPosition;
    Vector3 hoverPosition;

    // Use this for initialization
    void Start () {
	    originPosition = transform.localPosition;
    }


    void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
    }

	// Update is called once per frame
	void Update () {
        hoverPosition = transform.localPosition;
        // With amplitude 1 and frequency 1, y stays within origin ±1 and completes one cycle every
        // 2π seconds.
        hoverPosition.y = originPosition.y + amplitude * Mathf.Sin(frequency * Time.time); 
        transform.localPosition = hoverPosition;
    }
}
