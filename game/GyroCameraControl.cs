using UnityEngine;
/// <summary>
/// Moves or rotates the camera from gyroscope input, or from the accelerometer when there is no
/// gyroscope.
/// </summary>
public class GyroCameraControl : MonoBehaviour
{// Both gyroscope and accelerometer are considered

	public bool linearMotion = false; // True : The gyro is used for camera motion, instead of camera rotation

	public float linearSensitivityX = 0.3f; // To adjust the importance of the gyro
	public float linearSensitivityY = 0.1f; // To adjust the importance of the gyro
	public Vector2 clambX = new Vector2 (-50, 50); // To limit the amplitude of the motion
	public Vector2 clambY = new Vector2 (-20, 20); 

	private bool hasGyro;
	private bool hasAccelerometer;
	private Gyroscope gyro;
	private Transform parentTransform;
	private Vector3 angleInit;
	private Quaternion rotFix = Quaternion.identity;
	private Quaternion quatMap;
	private Vector3 pos;
	private Vector3 rotationRate;

	/// <summary>
	/// Every orientation branch sets the same parent angles and the same fix quaternion, so the
	/// orientation never changes the result. Nothing is set in linear-motion mode.
	/// </summary>
	void InitCalibration (GameObject camParent)//For calibration
	{
		if (linearMotion == false) 
		{
			if (Screen.orientation == ScreenOrientation.LandscapeRight) {
				camParent.transform.eulerAngles = new Vector3 (90, 180, 0);
			} else if (Screen.orientation == ScreenOrientation.Portrait) {
				camParent.transform.eulerAngles = new Vector3 (90, 180, 0);
			} else if (Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
				camParent.transform.eulerAngles = new Vector3 (90, 180, 0);
			} else if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
				camParent.transform.eulerAngles = new Vector3 (90, 180, 0);
			} else {
				camParent.transform.eulerAngles = new Vector3 (90, 180, 0);
			}
			if (Screen.orientation == ScreenOrientation.LandscapeRight) {
				rotFix = new Quaternion (0, 0, 1, 0);
			} else if (Screen.orientation == ScreenOrientation.Portrait) {
				rotFix = new Quaternion (0, 0, 1, 0);
			} else if (Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
				rotFix = new Quaternion (0, 0, 1, 0);
			} else if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
				rotFix = new Quaternion (0, 0, 1, 0);
			} else {
				rotFix = new Quaternion (0, 0, 1, 0);
			}
		}

	}

	/// <summary>
	/// The camera is reparented under two new objects, parent inside grandparent, placed at the
	/// camera's position. Linear motion moves the parent's local position.
	/// </summary>
	public void Start ()
	{	// Setting up the camera - gyro mini-hierarchy

		Transform root = transform.parent;

		GameObject camParent = new GameObject ("GyroCamParent");//Create a GameObject to locate the camera position
		camParent.transform.position = transform.position;
		parentTransform = camParent.transform;
		transform.parent = parentTransform;

		GameObject camGrandParent = new GameObject ("GyroCamGrandParent");//Create a GameObject to set camera parent
		camGrandParent.transform.position = transform.position;
		camParent.transform.parent = camGrandParent.transform;
		// The grandparent takes the camera's old parent, so the rest of the scene hierarchy is
		// unchanged.
		camGrandParent.transform.parent = root;



		hasGyro =  SystemInfo.supportsGyroscope;
		hasAccelerometer = SystemInfo.supportsAccelerometer;


		// With neither sensor, calibration is skipped and nothing moves the camera.
		if (hasGyro) 
		{
			gyro = (Input.gyro);
			gyro.enabled = true;
			InitCalibration (camParent);
		} 
		else if (hasAccelerometer) 
		{
			InitCalibration (camParent);

		}else{

		}


	}


	/// <summary>
	/// Always returns identity, so rotation mode keeps the camera facing straight along its parent.
	/// </summary>
	Quaternion getGyroAttitude ()
	{

		return Quaternion.identity;
	}



	/// <summary>
	/// With only an accelerometer, the acceleration vector stands in for the rotation rate.
	/// </summary>
	public void updateRotationRate ()
	{
		if (hasGyro)
			rotationRate = gyro.rotationRate;
		else if (hasAccelerometer)
			rotationRate = Input.acceleration;

	}

	public void Update ()
	{// Called once per frame

		// Update only acts when a gyroscope exists, so an accelerometer-only device never moves
		// the camera here.
		if (hasGyro && this.gameObject.camera.enabled) 
		{

			if (linearMotion == false)
			{// Gyro for rotation
				transform.localRotation = getGyroAttitude();


			}else
			{// Gyro for linear motion
				updateRotationRate();

				pos = parentTransform.localPosition;

				// The y rotation rate drives horizontal position and the x rate drives vertical.
				// For example, a rate of 1 with sensitivity 0.3 gives 0.3 × π ≈ 0.94 units per
				// frame.
				pos.x -= rotationRate.y * linearSensitivityX * Mathf.PI;
				pos.y += rotationRate.x  * linearSensitivityY * Mathf.PI;


				// The offset builds up every frame, so the clamp is what keeps the parent inside
				// its range.
				pos.x = Mathf.Clamp(pos.x, clambX.x , clambX.y);
				pos.y = Mathf.Clamp (pos.y, clambY.x , clambY.y );

				parentTransform.localPosition = pos;

			}


		}


	}


}
