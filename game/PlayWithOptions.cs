using System.Collections;
using UnityEngine;

// The class can't share the name of its method PlayWithOptions (CS0542).
public static class PlayWithOptionsExtension
{
	/// <summary>
	/// Plays the named clip, waits until it has stopped, then calls onDone.
	/// </summary>
	public static IEnumerator PlayWithOptions (this Animation animation, string clip, System.Action onDone = null)
	{
		animation.Play (clip);
		while (animation.IsPlaying (clip))
		{
			yield return null;
		}
		if (onDone != null)
		{
			onDone ();
		}
	}
}
