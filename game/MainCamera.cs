/*
 * Persistent controller for the active FrameCamera. BindCamera makes a new camera current, plays a
 * forward or backward transition from the previous one, turns off the previous camera's post
 * effects and raises onBindComplete; the first bind skips everything but the event. Checkpoint
 * queries look up the frame's checkpoint list in the comic settings by name, measured at the bound
 * camera's animation time. Gesture messages are forwarded to subscribers, and swipes fall back to
 * frame navigation when none is attached.
 */
using UnityEngine;
using System.Collections;

public class MainCamera : MonoBehaviour
{
	private CameraManager manager;
	/// <summary>
	/// Holds the current camera; lastBindedCamera keeps the one it replaced, which serves as the
	/// transition source.
	/// </summary>
	private FrameCamera bindedCamera;
	private FrameCamera lastBindedCamera;
	
	private float lastFinger;
	
	public XTransParam frameForwardTransition;
	public XTransParam frameBackwardTransition;
	
	public XTransParam checkpointForwardTransition;
	public XTransParam checkpointBackwardTransition;

	/// <summary>
	/// No previous camera exists on the first bind, so BindCamera skips the transition for it.
	/// </summary>
	private bool firstTime = true;
	public float checkPointBuffer = 0.01f;

	public FrameCamera getBindedCamera(){
		return bindedCamera;
	}

	public delegate void BindCompleteHandler ();
	public event BindCompleteHandler onBindComplete;
	
	public delegate void OnSwipeHandler (SwipeGesture gesture);
	public event OnSwipeHandler onSwipe;
	
	public delegate void OnTapHandler (TapGesture gesture);
	public event OnTapHandler onTap;
	
	public delegate void OnDragHandler (DragGesture gesture);
	public event OnDragHandler onDrag;
	
	/// <summary>
	/// Turns off each known post effect on the current camera; each GetComponent result is checked,
	/// so missing effects are skipped.
	/// </summary>
	private void disableAllPosPrcess(){
		if(!bindedCamera) return;
		GlowEffect glow = bindedCamera.GetComponent<GlowEffect>();
		MotionBlur blur = bindedCamera.GetComponent<MotionBlur>();
		NoiseEffect noise = bindedCamera.GetComponent<NoiseEffect>();
		
		if( glow ) 	glow.enabled 	= false;
		if( blur ) 	blur.enabled  	= false;
		if( noise ) noise.enabled 	= false;
		
		disableVignettePosPrcess();
		disableRaindropsPosPrcess();
		
	}
	private void disableVignettePosPrcess(){
		if(!bindedCamera) return;
		PP_Vignette vignette = bindedCamera.GetComponent<PP_Vignette>();
		if( vignette ) vignette.enabled = false;
	}

	private void disableRaindropsPosPrcess(){
		PP_Raindrops raindrops = bindedCamera.GetComponent<PP_Raindrops>();
		if( raindrops ) raindrops.enabled = false;
	}

	private void SetEfectsForProfile(){
	}

	public void BindCamera (FrameCamera camera, bool isForwardTransition)
	{
		lastBindedCamera = bindedCamera;
		bindedCamera = camera;
		
		SetEfectsForProfile();
		
		// The first camera is only stored and reported; it is not activated and no transition
		// runs.
		if(firstTime){
			firstTime = false;
			sendBindComplete();
			return;
		}
		
		// Activated before the transition so the target camera is active when the transition
		// starts.
		bindedCamera.gameObject.SetActive(true);
		
		XTransParam trans = isForwardTransition? frameForwardTransition : frameBackwardTransition;
		makeTransition(trans, lastBindedCamera.camera, bindedCamera.camera);
		
		// Effects are switched off on the outgoing camera only after its transition is queued.
		GlowEffect glow = lastBindedCamera.GetComponent<GlowEffect>();
		MotionBlur blur = lastBindedCamera.GetComponent<MotionBlur>();
		NoiseEffect noise = lastBindedCamera.GetComponent<NoiseEffect>();
		PP_Vignette vignette = lastBindedCamera.GetComponent<PP_Vignette>();
		PP_Raindrops raindrops = lastBindedCamera.GetComponent<PP_Raindrops>();
		
		if( glow ) 	glow.enabled = false;
		if( blur ) 	blur.enabled = false;
		if( noise ) noise.enabled 	 = false;
		if( vignette ) vignette.enabled = false;
		if( raindrops ) raindrops.enabled = false;
		
		sendBindComplete();	
		
	}
	
	
	/// <summary>
	/// Source and target are the same camera, so the transition plays over the current view.
	/// </summary>
	public void makeCheckpointTransition(bool isForwardTransition){
		
		Camera cam = bindedCamera.camera;
		XTransParam trans = isForwardTransition? checkpointForwardTransition : checkpointBackwardTransition;
		makeTransition(trans, cam, cam);
		
	}
	
	private void makeTransition(XTransParam trans, Camera src, Camera target){
		// An unset transition field skips the transition entirely.
		if(trans == null) return;
		
		Debug.Log("makeTransition src: " + src + " target: " + target );
		
		trans.SourceCamera = src;
		trans.TargetCamera = target;
		XTransitionToolkit.AddTransition( trans, true );
	}

	private IEnumerator sentDelayedMessage (float delay)
	{
		yield return new WaitForSeconds (delay);
		yield return new WaitForEndOfFrame ();
		
		sendBindComplete();
	}

	private void sendBindComplete ()
	{
		if (onBindComplete != null)
		{
			onBindComplete ();
		}
	}
	
	public Checkpoint getCheckpoint(string frameName, bool isForward){
		Checkpoint c = null;
		// A time of zero is replaced by the animation length, so the search starts from the clip's
		// end; with a length of 8, time 0 becomes 8.
		float time = bindedCamera.getAnimationTime();
		if(time == 0) time = bindedCamera.getAnimationLength();
		
		// Find returns the first entry with this frame name, or null, in which case no checkpoint
		// is returned.
		FrameCheckpoints frameCheckpoints = ComicSettingsManager.Settings.checkpoints.Find(item => item.frameName == frameName);
		if(frameCheckpoints!=null){
			if(isForward)
				c = frameCheckpoints.getNext(time, checkPointBuffer);
			else
				c = frameCheckpoints.getPrev(time, checkPointBuffer);
		}
		
		
		// Used only in the log line below.
		float next_time = c!=null?  c.time : 0f;
		
		Debug.Log(frameName +  "@" + time + " =>" + next_time );
		return c;
	}
	
	public float getCurrentCheckpointTime(string frameName){
		Checkpoint c = null;
		float time = bindedCamera.getAnimationTime();
		if(time == 0) time = bindedCamera.getAnimationLength();
		
		FrameCheckpoints frameCheckpoints = ComicSettingsManager.Settings.checkpoints.Find(item => item.frameName == frameName);
		if(frameCheckpoints!=null)
			c = frameCheckpoints.getCurrent(time, 0f);
		
		// -1 marks that no checkpoint was found, keeping that case apart from a checkpoint at time
		// 0.
		float current_time = c!=null?  c.time : -1f;
		
		Debug.Log("getCurrentCheckpointTime: " + frameName +  "@" + time + " =>" + current_time );
		return current_time;
	}
	
	public Checkpoint getLastCheckpoint(string frameName){
		Checkpoint c = null;
		// One second past the animation length, so getPrev searches from beyond every time in the
		// clip.
		float time = bindedCamera.getAnimationLength() + 1.0f;
		
		FrameCheckpoints frameCheckpoints = ComicSettingsManager.Settings.checkpoints.Find(item => item.frameName == frameName);
		if(frameCheckpoints!=null)
			c = frameCheckpoints.getPrev(time, 0f);
		
		
		float next_time = c!=null?  c.time : 0f;
		
		Debug.Log(frameName +  "@" + time + " =>" + next_time );
		return c;
	}

	void Awake ()
	{
		DontDestroyOnLoad (this);
	}

	void Start ()
	{
		manager = CameraManager.Get;
		// Registers with the manager before requesting the first frame, so the manager already
		// knows this camera when NextFrame runs.
		manager.Register (this);
		
		manager.NextFrame (false);
	}

	void OnSwipe (SwipeGesture gesture)
	{
		Debug.Log("OnSwipe: " + gesture.Direction);
		// raise event
		if (onSwipe != null)
		{
			onSwipe (gesture);
		}
		else
		{
			// With no onSwipe subscriber, any leftward direction advances and any rightward one
			// goes back.
			if ((gesture.Direction & FingerGestures.SwipeDirection.Left) != 0 ||
			    (gesture.Direction & FingerGestures.SwipeDirection.UpperLeftDiagonal) != 0 ||
				(gesture.Direction & FingerGestures.SwipeDirection.LowerLeftDiagonal) != 0)
			{
				manager.NextFrame (false);
			}
			
			if ((gesture.Direction & FingerGestures.SwipeDirection.Right) != 0 ||
			    (gesture.Direction & FingerGestures.SwipeDirection.UpperRightDiagonal) != 0 ||
				(gesture.Direction & FingerGestures.SwipeDirection.LowerRightDiagonal) != 0)
			{
				manager.PreviousFrame (false);
			}
		}
	}

	void OnDrag (DragGesture gesture)
	{
		// raise event
		if (onDrag != null)
		{
			onDrag (gesture);
		}
		
	}
	
	void OnTap (TapGesture gesture)
	{
		// raise event
		if (onTap != null)
		{
			onTap (gesture);
		}
	}
}
