/*
 * Shows a loading screen for the "main" scene. A coroutine waits one second and then loads the
 * scene asynchronously at high background priority, while Update copies the load progress into the
 * sprite's fill. When loading is done, the "Black-Open" animation plays, and its completion
 * callback deactivates and destroys this object 0.1 seconds later. LevelDescriptor and
 * ChapterDescriptor are serializable records of a level and its chapter.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelDescriptor {
	public string name;
	public string url;
	public int version;
	public ChapterDescriptor chapter;

	public LevelDescriptor(string name, string url, int version){
		this.name = name;
		this.url = url;
		this.version = version;
	}

	public string DebugString() {
		return string.Format("Level Name: {0} - {1}", name, chapter !=null ? chapter.DebugString() : "no chapter");
	}
}

[System.Serializable]
public class ChapterDescriptor {
	
	public string numberRoman { get; set; }
	
	public int number { get; set; }
	
	public int index { get; set; }

	public int size { get; set; }
	
	public int levelIndex;
	
	public ChapterType type;

	public ChapterDescriptor(int levelIndex, ChapterType type){
		this.type = type;
		this.levelIndex = levelIndex;
	}

	public string DebugString() {
		return string.Format("Chapter Type: {0}, StartLevel: {1}, Index {2}, Number: {3}", type, levelIndex, index, number);
	}

	public int realLevelIndex {
		get {
			// Adds one to levelIndex, so a levelIndex of 0 gives 1.
			return this.levelIndex + 1;
		}
	}
}


public class Loader : MonoBehaviour {

	public UISprite progressSprite;

	private AsyncOperation async = null;

	private void Start() {
	    StartCoroutine("Load");
	}
	
	private IEnumerator Load(){
		// The previous priority is kept so it can be restored after the scene finishes loading.
		ThreadPriority backupPriority = Application.backgroundLoadingPriority;
        Application.backgroundLoadingPriority = ThreadPriority.High;
		
	    yield return new WaitForSeconds(1.0f);
		async = Application.LoadLevelAsync("main");
	    yield return async; // wait to load main scene
		
		Application.backgroundLoadingPriority = backupPriority;
	}

	private void Update() {
		// async stays null during the first second, so the sprite is untouched until loading
		// starts.
		if(this.async != null) {
			progressSprite.fillAmount = this.async.progress;
			if(this.async.isDone) {
				// Clearing async makes the transition play only once.
				async = null;
				this.PlayTransitionAnimation(delegate() {
					Invoke("Destroy", 0.1f);
				});
			}
		}
	}

	private void PlayTransitionAnimation(System.Action onDone = null) {
		StartCoroutine(this.animation.PlayWithOptions("Black-Open", onDone));
	}

	private void Destroy(){
		NGUITools.SetActive(gameObject, false);
		NGUITools.Destroy(this.gameObject);
	}
}
