/*
 * Persistent singleton menu that switches its widgets between hidden, hub, content and player
 * layouts via Dispatch. When the drop-down panel starts to show, the layout is picked from which
 * objects exist in the scene. Taps toggle the panel unless they land on UI, and a swipe collapses
 * it and swallows the next tap. onGoToHub tears down the running content and reactivates the hub
 * camera and loading screen.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
	public UIDropDownPanel menuePanel;
	public GameObject chapterPanel;
	public GameObject titleLabel;
	public GameObject hubButton;
	public NavigationProgress navigationProgress;
	public IndicatorManager indicatorManager;
	public Timeline timeline;
	public LoadingHub loading;
	
	private Camera uiCamera;
	private Camera hudCamera;
	public bool skipTap = false;
	/// <summary>
	/// Starts true and is cleared when the content or player layout is entered; onGoToHub sets it
	/// again, so a hub return runs once per session.
	/// </summary>
	private bool ignore = true;
	
	private static MenuManager instance = null;
	public static MenuManager Get
	{
		get { return instance; }
	}
	void Awake ()
	{
		// Only the first instance survives and persists; later copies destroy their whole
		// GameObject.
		if (instance==null) 
		{
			DontDestroyOnLoad (this);
			instance = this;
			uiCamera = NGUITools.FindCameraForLayer (gameObject.layer);
			hudCamera = NGUITools.FindCameraForLayer (LayerMask.NameToLayer ("Default"));
			// On non-tablet screens the chapter panel shifts 50 units left, and UIRoot's manual
			// height follows the screen height.
			if (!Utils.IsTablet ())
			{
				chapterPanel.transform.localPosition = new Vector3(-50f, 0, 0);
				GetComponent<UIRoot> ().manualHeight = Screen.height;
			}
		}
		else
		{
			Destroy (gameObject);
		}
	}

	public void Dispatch (MenuState state)
	{
		switch (state)
		{
			case MenuState.HIDE:
				onHide ();
				break;

			case MenuState.HUB:
				onHub ();
				break;

			case MenuState.CONTENT:
				onContent ();
				break;
				
			case MenuState.PLAYER:
				onPlayer ();
				break;
		}
	}

	private void onHide ()
	{
		NGUITools.SetActive (menuePanel.gameObject, false);
	}
	
	private void onHub ()
	{
		NGUITools.SetActive (hubButton, false);
		NGUITools.SetActive (chapterPanel, false);
		NGUITools.SetActive (navigationProgress.gameObject, false);
		
		navigationProgress.Clear();
		NGUITools.SetActive (titleLabel, Utils.IsTablet ());
		
		indicatorManager.Hide ();
	}
	
	private void onContent ()
	{
		NGUITools.SetActive (hubButton, true);
		NGUITools.SetActive (titleLabel, false);
		NGUITools.SetActive (chapterPanel, true );
		
		navigationProgress.Init();
		NGUITools.SetActive (navigationProgress.gameObject, true);
		ignore = false;
	}
	private void onPlayer ()
	{
		NGUITools.SetActive (hubButton, true);
		NGUITools.SetActive (chapterPanel, false);
		NGUITools.SetActive (navigationProgress.gameObject, false);
		navigationProgress.Clear();
		
		NGUITools.SetActive (titleLabel, Utils.IsTablet ());
		indicatorManager.Hide ();
		ignore = false;
	}
	
	void Start ()
	{
		menuePanel.onStartVisibilityChange += OnStartVisibiltyChanged;
		NGUITools.SetActive (hubButton, false);
		// Invoked by name after 0.1 s, so renaming onHide silently stops the initial hide.
		Invoke ("onHide", 0.1f);
	}
	
	private void OnStartVisibiltyChanged (bool isVisible)
	{
		if (isVisible)
		{
			// No Main means the hub; Main plus a PlaylistManager means the player; Main alone
			// means content.
			if (FindObjectOfType < Main > () == null)
			{
				Dispatch (MenuState.HUB);
			}
			else if(isPlayer())
			{
				Dispatch (MenuState.PLAYER);
			}
			else
			{
				Dispatch (MenuState.CONTENT);
			}
		}
	}
	
	private bool isPlayer ()
	{
		return FindObjectOfType < PlaylistManager > () != null;
	}

	void OnSwipe (SwipeGesture gesture)
	{
		// After a swipe the next tap is ignored.
		skipTap = true;
		menuePanel.colapse();
	}
	
	void OnTap (TapGesture gesture)
	{
		if (skipTap)
		{
			skipTap = false;
			return;
		}
			
		// Taps that hit nothing, or hit a non-button object outside the menu's layer, toggle the
		// panel.
		if (!processHit (uiCamera.ScreenPointToRay (gesture.Position)))
		{
			menuePanel.toogle ();
		}
	}
	
	bool processHit (Ray ray)
	{
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit))
		{
			GameObject go = hit.collider.gameObject;
			
			// A button on another layer collapses the menu and consumes the tap; anything on the
			// menu's own layer just consumes it.
			if (go.layer != gameObject.layer)
			{
				if(go.GetComponent<UIButton>() == null)
					return false;
					
				menuePanel.colapse ();
			}
			
			return true;
		}
		
		return false;
	}
	
	public void onGoToHub ()
	{
		// Ignored while a frame is being revealed or loaded, or when a hub return is already under
		// way.
		if (ignore || CameraManager.Get.isRevilingFrame || FrameBuffer.Get.IsLoading)
			return;
		
		ignore = true;
		Dispatch (MenuState.HUB);
		
		Debug.LogWarning ("onGoToHub");
		// Reading Main.Get creates a _Main object when none exists.
		if (!Main.Get && !isPlayer () )
			return;
		
		MasterAudio.StopAllPlaylists ();
		
		
		NGUITools.SetActive (hudCamera.gameObject, true );

		loading.initPanels ();
		timeline.initPanels();
		
		// Waits for reveal and loading to finish before destroying Main's object and everything
		// registered under it.
		StartCoroutine(quitContent());
		AudioListener l = hudCamera.GetComponent<AudioListener> ();
		if (l)
			l.enabled = true;
		
		DynamicLocalization.instance.Rest();
		
		LoadingHub lh = loading.GetComponent<LoadingHub> ();
		if (lh) lh.enabled = true;
	}
	
	
	private System.Collections.IEnumerator quitContent(){
		// Polled every 0.2 s until CameraManager and FrameBuffer are both idle.
		while (CameraManager.Get.isRevilingFrame || FrameBuffer.Get.IsLoading)
		{
			yield return new WaitForSeconds (0.2F);
		}
		
		if (Main.Get!=null)
		{
			Destroy (Main.Get.gameObject);
		}
	}
}
