using UnityEngine;

/// <summary>
/// Shows the reader's place among the frames (a sprite fill and an "n / count" label), refreshed as
/// each frame starts to play.
/// </summary>
public class NavigationProgress : MonoBehaviour
{
	public UISprite progressBar;
	public UILabel progressLabel;

	public void Init ()
	{
		CameraManager.onInProgresIndicator -= refresh;
		CameraManager.onInProgresIndicator += refresh;
		refresh ();
	}

	public void Clear ()
	{
		CameraManager.onInProgresIndicator -= refresh;
		show (0, 0);
	}

	void OnDestroy ()
	{
		CameraManager.onInProgresIndicator -= refresh;
	}

	private void refresh ()
	{
		int first = LevelManager.Get.getInitLoadedLevel () + 1;
		show (CameraManager.Get.CurrentFrameIndex - first + 1, LevelManager.Get.getLevelCount () - first);
	}

	private void show (int place, int count)
	{
		if (progressBar)
		{
			progressBar.fillAmount = count > 0 ? (float) place / count : 0f;
		}
		if (progressLabel)
		{
			progressLabel.text = count > 0 ? place + " / " + count : string.Empty;
		}
	}
}
