/*
 * Runs a timed round with a gradual capture. While inside the HippoHerd trigger, capturedTime
 * fills a slider over capturingTime seconds, and outside it drains again. A full slider ends the
 * capture, stops the death timer and starts the countdown to the restart panel; reaching dieTime
 * instead shows game over. All checks run from Update in a fixed order.
 */
using UnityEngine;

public class VitalSigns : MonoBehaviour {

	private bool isCapturing											= false;
	private bool suspendDeath											= false;
	private bool isWaitingForRestart									= false;

	public float capturingTime											= 5.0f;
	public float dieTime 												= 15f;
	public float failDelay												= 4;
	public float winDelay												= 2;
	public bool canDie													= true;
	public float decayTime 												= 10f;

	private float time													= 0;
	private float capturedTime 											= 0f;
	private MainCamera mainCamera;
	public UISpringPanel gameOverPanel;
	public UISpringPanel capturePanel;
	public UISpringPanel restartPanel;
	public UISlider captureProgress;

	// Use this for initialization
	void 	Start () 
	{
		suspendDeath													= false;
		isCapturing 													= false;
		capturedTime													= time = 0;
	}
	
	// Update is called once per frame
	void 	Update () {

		CheckSwimmerState();
	}

	void 	Reset()
	{
		suspendDeath													= false;
		isCapturing 													= false;
		capturedTime 													= time = 0;
		restartPanel.colapse();
		gameOverPanel.colapse();

		GetComponent<SwimCameraController>().Reset();
	}

	void 	CheckSwimmerState()
	{
		// Death is checked first, so on the frame time reaches dieTime, suspendDeath stops the
		// capture before it can complete.
		CheckIfDead ();
		CheckIfCapturing ();
		// The restart check reuses the death timer, which a capture clears.
		CheckForReset();
	}

	void 	CheckIfCapturing() 
	{
		if (isCapturing && !suspendDeath) 
		{
			capturedTime 												+= Time.deltaTime;
			// For example, capturingTime 5 and capturedTime 2 put the slider at 0.4.
			captureProgress.sliderValue = Mathf.Clamp01(capturedTime / capturingTime);

			// Clamp01 returns exactly 1 once capturedTime reaches capturingTime, so the equality
			// test is reached.
			if (captureProgress.sliderValue == 1)
				OnCaptureDone();
		} 
		else if (captureProgress.sliderValue > 0) 
		{
			// The drain rate is scaled so a full bar empties in decayTime seconds: with
			// capturingTime 5 and decayTime 10, capturedTime drops by 0.5 per second.
			capturedTime 												-= Time.deltaTime * (capturingTime / decayTime);
			captureProgress.sliderValue = Mathf.Clamp01(capturedTime / capturingTime);

			// capturedTime can go below zero here, so the next capture starts slightly behind.
			if (captureProgress.sliderValue == 0)
				capturePanel.colapse();
		}
	}

	void	CheckForReset()
	{
		if (isWaitingForRestart) 
		{
			// Only runs after a capture; once time reaches winDelay, expand is called on every
			// frame.
			time 														+= Time.deltaTime;

			if (time >= winDelay) 
			{
				restartPanel.expand();
			}
		}
	}

	void 	CheckIfDead() 
	{
		if (canDie && !suspendDeath) 
		{
			time 														+= Time.deltaTime;

			// Game over stops the timer and the capture.
			if (time >= dieTime)
			{
				suspendDeath 											= true;
				gameOverPanel.expand();
				capturePanel.colapse();
			}
		}
	}

	void 	Bind ()
	{
		mainCamera 														= CameraManager.Get.MainCamera;
		
		if (mainCamera) 
		{
			mainCamera.onTap											+= OnTapToReset;
			mainCamera.onSwipe											+= OnSwipeSkip;
		}
	}

	void 	Unbind()
	{
		// Stops any pending Invoke calls on this component before the gesture handlers are
		// removed.
		CancelInvoke ();

		if (mainCamera)
		{
			mainCamera.onTap											-= OnTapToReset;
			mainCamera.onSwipe											-= OnSwipeSkip;
		}
	}

	void 	OnSwipeSkip (SwipeGesture gesture)
	{
		Debug.Log ("OnSwipeSkip@SwimInteraction");
	}

	void 	OnTapToReset(TapGesture gesture)
	{
		Debug.Log ("OnTapToReset@SwimInteraction");
	}

	void 	OnCaptureDone ()
	{
		Debug.Log("Capture succesfull ! Go to next frame");

		isCapturing 													= false;
		// The restart panel opens winDelay seconds from now.
		isWaitingForRestart												= true;
		// suspendDeath halts the death timer and keeps CheckIfCapturing in its drain branch.
		suspendDeath 													= true;
		time 															= 0;

		capturePanel.colapse();
	}

	void 	OnTriggerEnter (Collider other)
	{
		if (other.name == "SwimingScene-HippoHerd") 
		{
			isCapturing 												= true;
			// The panel opens on entry; exit only stops filling, and the panel closes when the bar
			// drains to zero.
			capturePanel.expand();

			Debug.Log ("Suspicious OnTriggerEnter occured");
		}
	}

	void 	OnTriggerExit (Collider other)
	{
		if (other.name == "SwimingScene-HippoHerd") 
		{
			isCapturing 												= false;

			Debug.Log ("Suspicious OnTriggerLeave occured");
		}
	}
}
