using UnityEngine;

/// <summary>
/// Jitters position and rotation around the pose captured when a shake begins, then restores
/// that pose.
/// </summary>
public class ShakeObject : MonoBehaviour {
	public float shake_decay = 0.01f;
	public float shake_intensity = 0.05f;
    Vector3 originPosition;
    Quaternion originRotation;
    private float current_shake_decay;
    private float current_shake_intensity;

    private bool dirty;

    void Update () {
		if(current_shake_intensity > 0){
			// Intensity drops by a fixed amount every frame. With the defaults, 0.05 / 0.01 gives
			// about five frames of shaking.
			transform.position = originPosition + Random.insideUnitSphere * current_shake_intensity ;
            // The raw quaternion components are perturbed without normalising.
            transform.rotation = new Quaternion(
                originRotation.x + Random.Range(-current_shake_intensity, current_shake_intensity) * .2f,
                originRotation.y + Random.Range(-current_shake_intensity, current_shake_intensity) * .2f,
                originRotation.z + Random.Range(-current_shake_intensity, current_shake_intensity) * .2f,
                originRotation.w + Random.Range(-current_shake_intensity, current_shake_intensity) * .2f); 

			current_shake_intensity -= current_shake_decay;
		}
        else if(dirty)
        {
            dirty = false;
            transform.rotation = originRotation;
            transform.position = originPosition;
        }
	}

	/// <summary>
	/// Calling this again during a shake keeps the origin captured when the shake began.
	/// </summary>
	public void Shake(){
		if(!dirty){
			originPosition = transform.position;
			originRotation = transform.rotation;
		}
		current_shake_intensity = shake_intensity;
		current_shake_decay = shake_decay;
        dirty = true;
	}
}
