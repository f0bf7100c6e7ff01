/*
 * Shows either an in-progress indicator or previous/next arrows in response to CameraManager
 * events. Navigation flags are combined into a State, and Dispatch expands or collapses each tween
 * to match. Enabling or disabling the component hides all three.
 */
using System;
using UnityEngine;

public class IndicatorManager : MonoBehaviour
{
	[Flags]
	private enum State { NONE = 0x00, INPROGRES = 0x02, PREV = 0x04, NEXT = 0x08 , BOUTH = NEXT | PREV }
	
	public UITweenable Next;
	public UITweenable Prev;
	public UITweenable InProgress;
	
	public void Hide ()
	{
		InProgress.colapse ();
		Next.colapse ();
		Prev.colapse ();
	}

	private void Dispatch (State state)
	{
		switch (state)
		{
			case State.NONE:
				Hide ();
				break;
				
			case State.INPROGRES:
				InProgress.expand(false);
				Next.colapse ();
				Prev.colapse ();
				break;
				
			case State.NEXT:
			case State.PREV:
			case State.BOUTH:
				
				InProgress.colapse ();
				// This branch is shared by the single-flag and combined cases: with only PREV set,
				// Next collapses and Prev expands.
				if ((state & State.NEXT) != 0)
				{
					Next.expand(false);
				}
				else
				{
					Next.colapse ();
				}
				
				if ((state & State.PREV) != 0)
				{
					Prev.expand(false);
				}
				else
				{
					Prev.colapse ();
				}

				break;
				
			default:
				break;
		}
	}
	
	void OnEnable()
	{
		Dispatch (State.NONE);
	}
	
	void OnDisable ()
	{
		Dispatch (State.NONE);
	}
	
	void Awake ()
	{
		// Subscribed for the object's lifetime rather than per enable, and removed in OnDestroy so
		// the static events keep no handler of a destroyed object.
		CameraManager.onInProgresIndicator += onInProgresIndicator;
		CameraManager.onNavigationIndicator += onNavigationIndicator;
	}
	
	void OnDestroy ()
	{
		CameraManager.onInProgresIndicator -= onInProgresIndicator;
		CameraManager.onNavigationIndicator -= onNavigationIndicator;
	}
	
	void onInProgresIndicator ()
	{
		Debug.Log ("onInProgresIndicator");
		Dispatch (State.INPROGRES);
	}
	
	void onNavigationIndicator (bool showPrev, bool showNext)
	{
		Debug.Log (string.Format ("onNavigationIndicator prev:{0}, next:{1}", showPrev, showNext));
		State state = State.NONE;
		if (showPrev)
		{
			state |= State.PREV;
		}
		if (showNext) 
		{
			state |= State.NEXT;
		}
		Dispatch (state);
	}
}
