using UnityEngine;

/// <summary>
/// A UI object shown or hidden with an alpha tween; hidden, its object is inactive. Whatever activates
/// the object shows it again.
/// </summary>
public class UITweenable : MonoBehaviour
{
	public float duration = 0.3f;
	protected bool visible = true;

	public event System.Action<bool> onStartVisibilityChange;

	protected bool isVisible
	{
		get { return visible && gameObject.activeSelf; }
	}

	public void expand (bool instant)
	{
		if (isVisible)
		{
			return;
		}
		visible = true;
		sendVisibilityChange ();
		NGUITools.SetActive (gameObject, true);
		tween (instant ? 0f : duration, 1f);
	}

	public void colapse ()
	{
		if (!isVisible)
		{
			return;
		}
		visible = false;
		sendVisibilityChange ();
		tween (duration, 0f);
	}

	void OnEnable ()
	{
		visible = true;
		tween (duration, 1f);
	}

	private void sendVisibilityChange ()
	{
		if (onStartVisibilityChange != null)
		{
			onStartVisibilityChange (visible);
		}
	}

	private void tween (float time, float alpha)
	{
		TweenAlpha ta = TweenAlpha.Begin (gameObject, time, alpha);
		EventDelegate.Set (ta.onFinished, onTweenFinished);
	}

	protected virtual void onTweenFinished ()
	{
		if (!visible)
		{
			NGUITools.SetActive (gameObject, false);
		}
	}
}
