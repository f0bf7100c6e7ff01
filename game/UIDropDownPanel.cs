using UnityEngine;

/// <summary>
/// A tweened panel that toggles; its submit button hides it and, once hidden, runs the validate
/// delegate (which may show it again).
/// </summary>
public class UIDropDownPanel : UITweenable
{
	public UIEventListener submitButton;

	private System.Action validateSubmit;
	private bool submitted;

	void Awake ()
	{
		if (submitButton)
		{
			submitButton.onClick += onSubmit;
		}
	}

	public void toogle ()
	{
		if (isVisible)
		{
			colapse ();
		}
		else
		{
			expand (false);
		}
	}

	public void SetValidateSubmitDelegate (System.Action callback)
	{
		validateSubmit = callback;
	}

	private void onSubmit (GameObject go)
	{
		submitted = true;
		colapse ();
	}

	protected override void onTweenFinished ()
	{
		base.onTweenFinished ();
		if (submitted && !visible)
		{
			submitted = false;
			if (validateSubmit != null)
			{
				validateSubmit ();
			}
		}
	}
}
