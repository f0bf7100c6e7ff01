/*
 * Acts as a lazily created singleton that other objects can be parented under via Register, so
 * destroying its GameObject removes them too. Get builds a "_Main" object when none exists, while
 * Awake keeps the first instance. With runTest set, Start runs a coroutine that pages through the
 * frames.
 */
using UnityEngine;
using System.Collections;

public class Main : MonoBehaviour
{
	private static Main instance;
	public string onRemoteNotificationOpenUrl = null;
	public Texture rtt1;
	public Texture rtt2;
	
	public static Main Get
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject().AddComponent<Main> ();
				instance.name = "_Main";
			}
			return instance;
		}
	}

	void Awake ()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			// A later instance only logs; instance keeps pointing at the first one.
			Debug.LogWarning (string.Format ("Removing Duplicate {0}", gameObject));
		}
	}

	public void Register (GameObject go)
	{
		go.transform.parent = gameObject.transform;
	}
	
	public bool runTest = false;
	public int testIterationLimit = 400;

	void Start ()
	{
		if(runTest) StartCoroutine (Test ());
	}
	
	
	private IEnumerator Test ()
	{
		CameraManager manager = CameraManager.Get;
		
		Debug.Log ("*************** Starting test ***************");
		// Sweeps forward to frame levelCount-1, then back to frame 1, retrying each step every
		// frame until the manager accepts it. The limit is checked only between full sweeps, so
		// the count can pass it.
		for(int i = 0; i < testIterationLimit; )
		{
			while (manager.CurrentFrameIndex < (Application.levelCount - 1))
			{
				Debug.Log ("*************** Test: #" + i++);
				while (!manager.NextFrame(true))
				{
					yield return new WaitForEndOfFrame ();
				}
			}
			
			while (manager.CurrentFrameIndex > 1)
			{
				Debug.Log ("*************** Test: #" + i++);
				while (!manager.PreviousFrame(true))
				{
					yield return new WaitForEndOfFrame ();
				}
			}
		}
		Debug.Log ("*************** Test DONE afert iteration " + testIterationLimit);
	}
}
