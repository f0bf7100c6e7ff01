using UnityEngine;

/// <summary>
/// Slides the object forward along local z at a fixed random speed chosen once.
/// </summary>
public class HippoEscape : MonoBehaviour {

    float speed;
    Vector3 originPosition;
    Vector3 moveVector;
    // Use this for initialization
    void Start () {
	    originPosition = transform.localPosition;
        // The step is per frame, not per second, so the actual speed depends on frame rate.
        speed = Random.Range(0.009f, 0.01f);
    }
	
	// Update is called once per frame
	void Update () {
        moveVector = transform.localPosition;
        moveVector.z += speed;
        transform.localPosition = moveVector;
    }
}
