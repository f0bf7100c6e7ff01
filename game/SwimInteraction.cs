/*
 * Runs a timed swim round. Each frame a death timer counts up, and once it reaches dieTime, Fail
 * shows the game-over panel and calls PreviousFrame with failDelay. Entering the trigger of the
 * object named SwimingScene-HippoHerd sets isCapturing, and the next Update turns that straight
 * into Win, which calls NextFrame with winDelay. Both outcomes set suspendDeath and remove the
 * camera gesture handlers that beginSwimInteraction added.
 */
using UnityEngine;

public class SwimInteraction : InteractionBase {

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
	public UISpringPanel restartPanel;

	void	OnEnable()
	{
		suspendDeath													= false;
		isCapturing 													= false;
		// Each enable starts a fresh round with the timer at zero.
		capturedTime													= time = 0;
	}

	// Update is called once per frame
	void 	Update()
	{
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
		// Death is checked first, so if both happen in one frame, Fail runs and Win still follows.
		CheckIfDead ();
		CheckIfCapturing ();
	}

	void 	CheckIfCapturing() 
	{
		if (isCapturing) 
		{
			Win();
		} 
	}

	void	CheckForReset()
	{
		if (isWaitingForRestart) 
		{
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

			// With dieTime 15 at 60 fps, Fail runs after about 900 frames; suspendDeath then stops
			// the timer.
			if (time >= dieTime)
				Fail();
		}
	}

	void 	Bind ()
	{
		// mainCamera is kept so Unbind removes the same handlers; with no main camera, nothing is
		// added.
		mainCamera 														= CameraManager.Get.MainCamera;
		
		if (mainCamera) 
		{
			mainCamera.onTap											+= OnTapToReset;
			mainCamera.onSwipe											+= OnSwipeSwim;
		}
	}

	void 	beginSwimInteraction()
	{
		Debug.Log ("On beginSwimInteraction");

		Bind ();
	}

	void 	Unbind()
	{
		if (mainCamera)
		{
			mainCamera.onTap											-= OnTapToReset;
			mainCamera.onSwipe											-= OnSwipeSwim;
		}
	}

	void 	Win()
	{
		Debug.Log ("Win @ SwimInteraction");

		// Clearing isCapturing stops Win from running again on later frames.
		isCapturing 													= false;
		suspendDeath 													= true;

		Unbind ();
		NextFrame (winDelay);
	}

	void 	Fail()
	{
		Debug.Log ("Fail @ SwimInteraction");
		suspendDeath 													= true;

		Unbind ();

		gameOverPanel.expand();
		restartPanel.colapse();

		PreviousFrame (failDelay);
	}

	void 	OnSwipeSwim (SwipeGesture gesture)
	{
		Debug.Log ("On SwipeSwip @ SwimInteraction");
	}

	void 	OnTapToReset(TapGesture gesture)
	{
		Debug.Log ("OnTapToReset@SwimInteraction");
	}

	void 	OnCaptureDone ()
	{
		Debug.Log("Capture succesfull ! Go to next frame");

		isCapturing 													= false;
		suspendDeath 													= true;

		Win ();
	}

	void 	OnTriggerEnter (Collider other)
	{
		// Matched by object name, so only a collider with exactly this name counts.
		if (other.name == "SwimingScene-HippoHerd") 
		{
			isCapturing 												= true;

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
