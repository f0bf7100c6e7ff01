/*
 * On each enable, sets components on this object from a single flag whose value is false. The
 * finger, shake, point-cloud, gyro and vignette components take the flag's value and are switched
 * off. Mouse camera control, Wiggler and BlurEffect take its inverse and are switched on. The
 * object named 031-Non-Blur-Camera gets its vignette switched back on.
 */
using UnityEngine;
//Can enable/disable Gestures and some Camers control based on platform
//Actually only supports disabling

public class PlatformManager : MonoBehaviour
{
	void OnEnable ()
	{
		DisableFeatchures();
	}

	void DisableFeatchures ()
	{
		bool disable = true; // Bad hack, but do the trick
		disable = false;


		// Each component is checked for null first, because any of them may be missing from this
		// object.
		if (GetComponent<FingerDownDetector>() != null)
			GetComponent<FingerDownDetector>().enabled = disable;

		if (GetComponent<ShakeRecognizer>() != null)
			GetComponent<ShakeRecognizer>().enabled = disable;

		if (GetComponent<PointCloudRegognizer>() != null)
			GetComponent<PointCloudRegognizer>().enabled = disable;

		if (GetComponent<FingerUpDetector>() != null)
			GetComponent<FingerUpDetector>().enabled = disable;

		if (GetComponent<FingerMotionDetector>() != null)
			GetComponent<FingerMotionDetector>().enabled = disable;

		if (GetComponent<GyroCameraControl>() != null)
			GetComponent<GyroCameraControl>().enabled = disable;

		if (GetComponent<MouseCameraControl>() != null)
			GetComponent<MouseCameraControl>().enabled = !disable;

        if (GetComponent<Wiggler>() != null)
            GetComponent<Wiggler>().enabled = !disable;

        if (GetComponent<BlurEffect>() != null)
			GetComponent<BlurEffect>().enabled = !disable;


        if (GetComponent<PP_Vignette>() != null)
            GetComponent<PP_Vignette>().enabled = disable;

        if (gameObject.name == "031-Non-Blur-Camera")
        {
            if (disable)
            {
                gameObject.SetActive(false);
            } else
            {
                if (GetComponent<PP_Vignette>() != null)
                    GetComponent<PP_Vignette>().enabled = true;
            }
        }
        
}


}
